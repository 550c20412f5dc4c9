/*
 * Provides the add/edit form for forum administrators. CreateChildControls loads the skin only for
 * the Add or Edit action and hides the control otherwise. InitializeSkin binds the skin's
 * controls, fills them on first display and wires the submit handler. For Edit, ShowValue loads
 * the record named by the AdminID query string. Submit_Click validates the input, builds a
 * ValviNixAdmin component and passes it to Admin_Add or Admin_Edit, and each of its paths ends
 * with a redirect to the message page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.BBS.Globals;
using ValviNix.BBS.Types;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Components;

using ValviNix.Config;

namespace ValviNix.BBS.Controls.Admin
{

	public class ValviNix_Admin : AdminBase
	{
		private string skinFileName = "ValviNix_Admin.ascx";

		/// <summary>
		/// Both are captured from HttpContext.Current when the control is constructed, so it can
		/// only be created during a request.
		/// </summary>
		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;

		//错误提示
		private string[] ErrorString = "管理员名称不能为空，请返回输入管理员名称。|管理员密码不能为空，请返回输入管理员密码。|前台用户不能为空，请输入前台用户名。|系统中不存在此用户，请返回重新输入。|系统中暂时不存在你要查找的管理员数据。".Split(new Char[] {'|'});
		/// <summary>
		/// Index 0 and 1 are the button captions for add and edit, 2 is the add heading, and 3 is
		/// the edit heading whose {$AdminName$} placeholder ShowValue replaces.
		/// </summary>
		private string[] LanguageString = "添 加|编 辑|添加论坛管理员|编辑论坛管理员{$AdminName$}".Split(new Char[] {'|'});

		private TextBox AdminName = null;
		private TextBox AdminPassword = null;
		private TextBox FrontUser = null;
		private RadioButtonList EnableMulti = null;
		private Button Submit = null;
		private Literal ActionName = null;



		public ValviNix_Admin()
		{
		}



		protected override void CreateChildControls()
		{
			if (Globals.Admin.ActionType() == ActionType.Add || Globals.Admin.ActionType() == ActionType.Edit)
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
			ActionName = (Literal)skin.FindControl("ActionName");
			AdminName = (TextBox)skin.FindControl("AdminName");
			AdminPassword = (TextBox)skin.FindControl("AdminPassword");
			FrontUser = (TextBox)skin.FindControl("FrontUser");
			EnableMulti = (RadioButtonList)skin.FindControl("EnableMulti");
			Submit = (Button)skin.FindControl("Submit");

			//Show
			if (!Page.IsPostBack)
			{
				// The add captions are set first and then overridden for Edit. This happens only
				// on first display, because view state carries the texts across postbacks.
				Submit.Text = LanguageString[0];
				ActionName.Text = LanguageString[2];
				if (Globals.Admin.ActionType() == ActionType.Edit)
				{
					Submit.Text = LanguageString[1];
					ShowValue();
				}
			}

			// The handler is attached on every request, including postbacks, so that the Click
			// event can be raised.
			Submit.Click +=new EventHandler(Submit_Click);
		}


		private void ShowValue()
		{
			//检测传递来的参数
			if (Request.QueryString["AdminID"]==null || Request.QueryString["AdminID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["AdminID"]))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

			// Response.Redirect ends the request, so reaching this line means AdminID is a
			// non-empty integer string.
			ValviNix.BBS.Data.Admin.ValviNixAdmin admin = new ValviNix.BBS.Data.Admin.ValviNixAdmin();
			ValviNix.BBS.Components.ValviNixAdmin admins = admin.Admin(int.Parse(Request.QueryString["AdminID"]));
			admin=null;

			if (admins==null)
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=" + ErrorString[4]);


			AdminName.Text = admins.AdminName;
			FrontUser.Text = admins.FrontUser;
			// The front user is shown but locked on edit, and Submit_Click reads that box only for
			// Add.
			FrontUser.Enabled = false;
			
			// A stored value of 1 selects the second radio item and any other value selects the
			// first, so the skin's item order must match this mapping.
			if (admins.EnableMulti==1)
				EnableMulti.Items[1].Selected = true;
			else
				EnableMulti.Items[0].Selected = true;

			ActionName.Text = LanguageString[3].Replace("{$AdminName$}", admins.AdminName);

			admins=null;

		}



		//Event
		private void Submit_Click(object sender, EventArgs e)
		{
			// Errors accumulate and are joined with '$'. For example, an empty name plus an empty
			// password gives message 0, then "$", then message 1.
			bool IsError = false;
			string ErrorMess = "";

			if (AdminName.Text.Trim() == "")
			{
				IsError = true;
				ErrorMess = ErrorString[0];
			}

			if (Globals.Admin.ActionType() == ActionType.Add)
			{
				if (AdminPassword.Text.Trim() == "")
				{
					IsError = true;
					if (ErrorMess == "")
						ErrorMess = ErrorString[1];
					else
						ErrorMess  = ErrorMess + "$"+ErrorString[1];
				}

				// The existence check through CheckUserVoid runs only when the front user box is
				// not empty, so at most one of messages 2 and 3 is added.
				if (FrontUser.Text.Trim() == "")
				{
					IsError = true;
					if (ErrorMess == "")
						ErrorMess = ErrorString[2];
					else
						ErrorMess  = ErrorMess + "$"+ErrorString[2];
				}
				else if (!Globals.Globals.IHDLabBBS.CheckUserVoid(Config.Config.CheckStr(FrontUser.Text.Trim()), "", Enum.CheckUserMode.UserName))
				{
					IsError = true;
					if (ErrorMess == "")
						ErrorMess = ErrorString[3];
					else
						ErrorMess  = ErrorMess + "$"+ErrorString[3];
				}
			}

			// The redirect ends the request, so nothing below runs when validation fails.
			if (IsError)
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages="+ErrorMess);


			bool IsAdd = true;
			ValviNix.BBS.Data.Admin.ValviNixAdmin admin = new ValviNix.BBS.Data.Admin.ValviNixAdmin();

			ValviNix.BBS.Components.ValviNixAdmin admins = new ValviNix.BBS.Components.ValviNixAdmin();

			admins.AdminName = Config.Config.CheckStr(AdminName.Text.Trim());
			// The posted radio value is parsed as a byte, so the skin's item values must be
			// numeric.
			admins.EnableMulti = byte.Parse(EnableMulti.SelectedValue);
			// New or edited records are reset to these fixed values for flag, lock state, login
			// count and login time, and the caller's IP is recorded.
			admins.AdminFlag = "0";
			admins.LastLogin = DateTime.Now;
			admins.AdminLastIP = Config.Config.UserTrueIP();
			admins.LastActiveTime = DateTime.Now;
			admins.IsLocked = 0;
			admins.LoginNum = 0;
	
			if (Globals.Admin.ActionType() == ActionType.Add)
			{
				// The password is stored as a 32-character MD5 hash of the trimmed text.
				admins.AdminPassword = Config.Config.MD5(AdminPassword.Text.Trim(), MD5Type.Bit32, true);
				admins.FrontUser = Config.Config.CheckStr(FrontUser.Text.Trim());
				admin.Admin_Add(admins);
			}
			else
			{
				// Edit takes the record id from the AdminID query string, which stays on the URL
				// across the postback.
				admins.AdminID = int.Parse(Request.QueryString["AdminID"]);
				// An empty password box sends an empty string to Admin_Edit instead of a hash.
				if (AdminPassword.Text.Trim() !="")
					admins.AdminPassword = Config.Config.MD5(AdminPassword.Text.Trim(), MD5Type.Bit32, true);
				else
					admins.AdminPassword ="";
				admin.Admin_Edit(admins);
				IsAdd = false;
			}

			admin=null;
			admins=null;


			// The message embeds the raw trimmed name from the text box.
			if (IsAdd)
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=添加论坛管理员"+ AdminName.Text.Trim()+"成功。");
			else
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=编辑论坛管理员"+ AdminName.Text.Trim()+"成功。");

		}

	}
}
