using System.Web.UI.WebControls;

namespace ValviNix.Editor
{
	/// <summary>
	/// 编辑器的启动方式
	/// </summary>
	public enum EditorMode
	{
		HtmlEditMode,
		QuickMode
	}

	/// <summary>
	/// 帖子编辑器：一个多行文本框，回发时取回 Text（UBB 代码）
	/// </summary>
	public class ValviNixEditor : TextBox
	{
		public ValviNixEditor()
		{
			TextMode = TextBoxMode.MultiLine;
			Rows = 12;
			Columns = 80;
		}

		/// <summary>
		/// 编辑器支持文件所在目录（文本框不使用）
		/// </summary>
		public string SupportFolder { get; set; }

		/// <summary>
		/// 启动方式（文本框不区分）
		/// </summary>
		public EditorMode StartMode { get; set; }
	}
}
