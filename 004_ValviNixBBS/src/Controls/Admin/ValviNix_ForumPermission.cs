/*
 * Loads the forum-permission skin, falling back to ValviNix_ForumPermission.ascx when no skin file
 * was set. It hides itself on every postback, so the skin renders only on the first request.
 */
namespace ValviNix.BBS.Controls.Admin
{
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	/// <summary>
	/// 编辑论坛权限。
	/// </summary>
	public class ValviNix_ForumPermission : AdminBase
	{
		private string skinFileName="ValviNix_ForumPermission.ascx";



		public ValviNix_ForumPermission()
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
			if(Page.IsPostBack)
				this.Visible=false;
		}
	}
}
