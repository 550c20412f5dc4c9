/*
 * Lists user groups and deletes custom ones. For the All action, the skin's Repeater is bound to
 * ValviNixUserGroups, and an ItemCreated handler fills each row's user count and delete link. For
 * Del, Delete validates UserGroupID, refuses ids below 8, calls DeleteGroup and redirects. Any
 * other action hides the control.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Components;
using ValviNix.BBS.Data.Admin;

using ValviNix.Config;

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_UserGroups : AdminBase
	{
		private string skinFileName = "ValviNix_UserGroups.ascx";

		public string ControlName
		{
			set{controlName = value;}
		}

		private string controlName = "ValviNixUserGroups";

		public ValviNix_UserGroups()
		{
		}



		protected override void CreateChildControls()
		{
			if (Globals.Admin.ActionType() == ActionType.All)
			{
				if (SkinFileName == null) 				
					SkinFileName = skinFileName;

				base.CreateChildControls();
			}
			else if (Globals.Admin.ActionType() == ActionType.Del)
			{
				Delete();
				Visible = false;
			}
			else
				this.Visible = false;
		}


		protected override void InitializeSkin(Control skin) 
		{
			Repeater groups = (Repeater)skin.FindControl(controlName);
			// The handler is attached before DataBind so that it runs as each item is created from
			// data.
			groups.ItemCreated += new RepeaterItemEventHandler(repeater_ItemCreated);
			groups.DataSource = Globals.Globals.IHDLabBBS.ValviNixUserGroups();
			groups.DataBind();
		}

		private void repeater_ItemCreated(object sender, RepeaterItemEventArgs e)
		{
			// DataItem is null for header, footer and separator items, and for items re-created
			// from view state, so those are skipped.
			ValviNix.BBS.Components.BaseUserGroup user = (ValviNix.BBS.Components.BaseUserGroup)e.Item.DataItem;
			if(user!=null)
			{
				// The user count is queried once per row, so the number of queries grows with the
				// number of groups.
				user.UserCount = Globals.Globals.IHDLabBBS.CountUserFromGroups(user.UserGroupID);
				// The UserGradePic field is reused to carry the delete link. Ids up to 7 get none,
				// matching Delete's rule: for example, 7 gets no link and 8 gets one.
				if(user.UserGroupID>7)
					user.UserGradePic = " | <a href=\"ValviNix_UserGroup.aspx?ActionType=Del&UserGroupID="+user.UserGroupID+"\">删除</a>";
				else
					user.UserGradePic = "";
			}
		}

		private void Delete()
		{
			HttpRequest Request = HttpContext.Current.Request;
			if (Request.QueryString["UserGroupID"]==null || Request.QueryString["UserGroupID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["UserGroupID"]))
				HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

			// Reaching this line means UserGroupID is an integer string. Because the redirect ends
			// the request, ids 0 to 7 never reach DeleteGroup.
			if (int.Parse(Request.QueryString["UserGroupID"]) <8)
				HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=系统默认用户组不能删除。");


			ValviNix.BBS.Data.Admin.ValviNixUserGroup group = new ValviNix.BBS.Data.Admin.ValviNixUserGroup();
			group.DeleteGroup(int.Parse(Request.QueryString["UserGroupID"]));
			group = null;

			HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=删除用户组成功。");

		}
	}
}
