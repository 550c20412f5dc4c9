/*
 * Lists forum administrators or deletes one, depending on the admin action type. For All, the skin
 * loads and InitializeSkin binds Admin_List to the Repeater whose id is ControlName. For Del,
 * Delete removes the record named by the AdminID query string and redirects. Any other action
 * hides the control.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Data.Admin;

using ValviNix.Config;

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_AdminList : AdminBase
	{
		private string skinFileName = "ValviNix_AdminList.ascx";

		public string ControlName
		{
			set{controlName = value;}
		}

		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;

		private string controlName = "ValviNix_AdminList";


		public ValviNix_AdminList()
		{
		}



		protected override void CreateChildControls()
		{
			if (Globals.Admin.ActionType() == ActionType.Del)
			{
				// The control is hidden and no skin is loaded, because Delete always ends in a
				// redirect.
				this.Visible = false;
				Delete();
			}
			else if (Globals.Admin.ActionType() == ActionType.All)
			{
				if (SkinFileName == null) 				
					SkinFileName = skinFileName;

				base.CreateChildControls();
			}
			else
				this.Visible = false;
		}


		protected override void InitializeSkin(Control skin) 
		{
			ValviNix.BBS.Data.Admin.ValviNixAdmin admin = new ValviNix.BBS.Data.Admin.ValviNixAdmin();
			// The Repeater id defaults to "ValviNix_AdminList" and can be changed through
			// ControlName before the skin loads.
			Repeater dls = (Repeater)skin.FindControl(controlName);
			dls.DataSource = admin.Admin_List();
			dls.DataBind();
			dls.Dispose();
			dls = null;
			admin=null;
		}

		private void Delete()
		{
			//检测传递来的参数
			if (Request.QueryString["AdminID"]==null || Request.QueryString["AdminID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["AdminID"]))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

			// Reaching this line means the earlier redirect did not fire, so AdminID parses as an
			// integer.
			ValviNix.BBS.Data.Admin.ValviNixAdmin admin = new ValviNix.BBS.Data.Admin.ValviNixAdmin();
			admin.Admin_Delete(int.Parse(Request.QueryString["AdminID"]));
			admin=null;
			// The confirmation echoes the raw AdminID query value.
			Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=删除第"+Request.QueryString["AdminID"]+"号论坛管理员。");
		}
		
	}
}
