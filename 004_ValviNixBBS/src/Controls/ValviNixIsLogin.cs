/*
 * Shows the ValviNixIsLogin.ascx skin only to signed-in users. CreateChildControls loads the
 * current user and, when UserID is above 0, picks the default skin if none is set and builds it;
 * for guests it hides the control.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// Summary description for ValviNixIsLogin.
	/// </summary>
	public class ValviNixIsLogin : ChildControls
	{
		private string skinFileName="ValviNixIsLogin.ascx";

		public ValviNixIsLogin()
		{
		}

		#region CreateChildControls
		protected override void CreateChildControls()
		{
			ValviNixUsers hdu=new ValviNixUsers();
			ValviNixUser hdlu=hdu.GetUser;
			hdu=null;

			#region 无权限
			if(hdlu.UserID>0)
			{
				if(SkinFileName==null)
					SkinFileName=skinFileName;

				base.CreateChildControls();
			}
			else
				Visible=false;
			#endregion
		}
		#endregion

		#region InitializeSkin
		protected override void InitializeSkin(Control skin)
		{
		}
		#endregion
	}
}
