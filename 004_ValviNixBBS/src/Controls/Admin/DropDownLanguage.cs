/*
 * Renders an HTML select of languages from the file-cache entry "ValviNixBBS_Language", read as a
 * NameValueCollection. Each key is shown as the label and its value is posted. The option whose
 * key equals SelectValue (default "zh-cn") is marked selected.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Collections.Specialized;


using ValviNix.Config;
using ValviNix.ValviNixCache;


namespace ValviNix.BBS.Controls.Admin
{
	public class DropDownLanguage : UserControl
	{

		private string name = "BBS_Setting1";
		/// <summary>
		/// 菜单名
		/// </summary>
		public string Name
		{
			set{name=value;}
		}


		private string selectValue = "zh-cn";
		/// <summary>
		/// 默认选中的值
		/// </summary>
		public string SelectValue
		{
			set{selectValue = value;}
		}

		private string text;
		/// <summary>
		/// 显示文本
		/// </summary>
		public string Text
		{
			set{text = value;}
		}

		protected override void Render(HtmlTextWriter writer) 
		{
			StringBuilder strBuild = new StringBuilder();

			//显示菜单开始
			strBuild.Append("<Select name=\""+ name +"\">\r\n");


			//输出默认文本
			if (text != null && text != "")
				strBuild.Append("<Option Value=\"0\">"+text+"</Option>\r\n");

			// The cached object is cast directly, so that cache entry must hold a
			// NameValueCollection.
			NameValueCollection nvcLanguage = (NameValueCollection) ValviNixCache.ValviNixCache.ReadObject("ValviNixBBS_Language", CacheType.File);

			// Options follow the collection's index order, which is the order in which its keys
			// were added.
			for (int i=0; i<nvcLanguage.Count; i++)
			{
				// The key is compared, not the value, so SelectValue "zh-cn" selects the entry
				// keyed "zh-cn" whatever value it posts.
				if (selectValue == nvcLanguage.Keys[i])
					strBuild.Append("<Option Value=\""+nvcLanguage[i]+"\" Selected>"+nvcLanguage.Keys[i]+"</Option>\r\n");
				else
					strBuild.Append("<Option Value=\""+nvcLanguage[i]+"\">"+nvcLanguage.Keys[i]+"</Option>\r\n");
			}
			nvcLanguage=null;

			//显示菜单结尾
			strBuild.Append("</Select>");

			//导出HTML代码
			writer.Write(strBuild.ToString());

			//释放strBuild
			strBuild = null;


			base.Render(writer);
		}

	}
}
