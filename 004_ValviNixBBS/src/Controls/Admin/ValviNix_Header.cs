/*
 * Renders the admin page header by loading ValviNix_Header.ascx unless another skin file was set
 * first. InitializeSkin binds nothing, so the skin shows as authored.
 */
namespace ValviNix.BBS.Controls.Admin
{
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	/// <summary>
	/// 通用页头控件。
	/// </summary>
	public class ValviNix_Header : AdminBase
	{
		private string skinFileName="ValviNix_Header.ascx";



		public ValviNix_Header()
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
