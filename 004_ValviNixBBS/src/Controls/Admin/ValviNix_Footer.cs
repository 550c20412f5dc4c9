/*
 * Renders the admin page footer by loading ValviNix_Footer.ascx unless another skin file was set
 * first. InitializeSkin binds nothing, so the skin shows as authored.
 */
namespace ValviNix.BBS.Controls.Admin
{
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	/// <summary>
	/// 通用页脚控件。
	/// </summary>
	public class ValviNix_Footer : AdminBase
	{
		private string skinFileName="ValviNix_Footer.ascx";



		public ValviNix_Footer()
		{
		}



		protected override void CreateChildControls()
		{
			if(SkinFileName==null)
				SkinFileName=skinFileName;
			base.CreateChildControls();
		}



		protected override void InitializeSkin(Control skin)
		{
			
		}
	}
}
