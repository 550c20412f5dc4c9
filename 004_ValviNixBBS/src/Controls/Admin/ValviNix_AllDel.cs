/*
 * Runs the bulk-deletion tools, shown only for the Delete action. There are four forms: posts
 * older than N days in a board, posts with no reply older than N days, all posts by one user name
 * in a board, and users who have not logged in within a chosen number of days. Each handler checks
 * its input and calls a ValviNixTopic method, reading board ids from posted form fields by name.
 * It then redirects to the message page. Click handlers are attached only on postback; the board
 * dropdowns are looked up only on first load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.XML;
using ValviNix.Config;

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_AllDel : AdminBase
	{
		private string skinFileName		 = "ValviNix_AllDel.ascx";
		private HttpRequest Request      = HttpContext.Current.Request;
		private HttpResponse Response    = HttpContext.Current.Response;
		private TextBox TimeLimited      = null;
		private Button Submit_TimeLimited = null;
		private TextBox NoReply          = null;
		private Button Submit_NoReply    = null;
		private TextBox UserName    = null;
		private Button Submit_UserName   = null;		
		private DropDownList NoLogin     = null;
		private Button Submit_NoLogin    = null;
		private DropDownForum MyTimeForumIDDropDownForum = null;
		private DropDownForum MyNoReplyForumIDDropDownForum = null;
		private DropDownForum MyUserNameForumIDDropDwonForum = null;
		
		public ValviNix_AllDel()
		{

		}

		protected override void CreateChildControls()
		{
			if(ValviNix.BBS.Globals.Admin.ActionType() == ActionType.Delete)
			{
				if(SkinFileName == null)
				{
					SkinFileName = skinFileName;
				}		
				base.CreateChildControls();
			}
			else
			{
				this.Visible = false;
			}
		}

		protected override void InitializeSkin(Control skin)
		{
			//基本设置
			this.TimeLimited             = (TextBox)skin.FindControl("TimeLimited");
			this.NoReply                 = (TextBox)skin.FindControl("NoReply");
			this.UserName                = (TextBox)skin.FindControl("UserName");
			this.NoLogin                 = (DropDownList)skin.FindControl("NoLogin");
			this.Submit_TimeLimited      = (Button)skin.FindControl("Submit_TimeLimited");
			this.Submit_NoReply          = (Button)skin.FindControl("Submit_NoReply");
			this.Submit_UserName         = (Button)skin.FindControl("Submit_UserName");
			this.Submit_NoLogin          = (Button)skin.FindControl("Submit_NoLogin");
			//-------------------页面启动-----------
			if(!Page.IsPostBack)
			{
				// These references are fetched only on first load. The handlers read board ids
				// from Request.Form fields (TimeForumID, NoReplyForumID, UserNameForumID), not
				// from these fields.
				this.MyTimeForumIDDropDownForum               = (DropDownForum)skin.FindControl("MyTimeForumIDDropDownForum");
				this.MyNoReplyForumIDDropDownForum            = (DropDownForum)skin.FindControl("MyNoReplyForumIDDropDownForum");
				this.MyUserNameForumIDDropDwonForum           = (DropDownForum)skin.FindControl("MyUserNameForumIDDropDwonForum");
			}
			else
			{
				// Button events fire only on postback, which is the only time the handlers are
				// attached.
				this.Submit_TimeLimited.Click                 += new EventHandler(Submit_TimeLimited_Click);
				this.Submit_NoReply.Click                     += new EventHandler(Submit_NoReply_Click);
				this.Submit_UserName.Click                    += new EventHandler(Submit_UserName_Click);
				this.Submit_NoLogin.Click                     += new EventHandler(Submit_NoLogin_Click);
			}
		}

		private void Submit_TimeLimited_Click(object sender, System.EventArgs e)
		{
			//检测是否填写正确参数
			if(this.TimeLimited.Text.Trim() == "" || !Config.Config.ValviNixIsInteger(this.TimeLimited.Text.Trim())){
				// Redirect ends the request here, so the day count parsed below is always integer
				// text.
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			}

			ValviNixTopic topic  = new ValviNixTopic();
			// The board id goes first and the day count second; for example, TimeForumID 4 and
			// "30" become the call (4, 30).
			topic.Post_DeleteN(int.Parse(Request.Form["TimeForumID"]),int.Parse(this.TimeLimited.Text.Trim()));
			topic             = null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=删除" + this.TimeLimited.Text.Trim() + "天前的帖子成功。");
		}

		private void Submit_NoReply_Click(object sender, System.EventArgs e)
		{
			//检测是否填写正确参数
			if(this.NoReply.Text.Trim() == "" || !Config.Config.ValviNixIsInteger(this.NoReply.Text.Trim())){
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			}

			ValviNixTopic topic  = new ValviNixTopic();
			// Same argument order as the age-based delete: board id, then day count.
			topic.Post_DeleteNoReply(int.Parse(Request.Form["NoReplyForumID"]),int.Parse(this.NoReply.Text.Trim()));
			topic             = null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=删除" + this.NoReply.Text.Trim() + "天前没有回复的帖子成功。");
		}

		private void Submit_UserName_Click(object sender, System.EventArgs e)
		{
			//检测是否填写正确参数
			if(this.UserName.Text.Trim() == "") {
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			}

			ValviNixTopic topic  = new ValviNixTopic();
			// The name is passed through CheckStr before use, and the name comes before the board
			// id here. The redirect message shows the raw trimmed text.
			topic.Post_DeleteUserName(Config.Config.CheckStr(this.UserName.Text.Trim()),int.Parse(Request.Form["UserNameForumID"]));
			topic             = null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=删除" + this.UserName.Text.Trim() + "的所有帖子。");
		}

		private void Submit_NoLogin_Click(object sender, System.EventArgs e)
		{
			ValviNixTopic topic  = new ValviNixTopic();
			// The day count comes from the dropdown's own item values rather than typed text, so
			// no integer check is done first.
			topic.User_Delete_Date(int.Parse(this.NoLogin.SelectedValue.Trim()));
			topic             = null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=删除" + this.NoLogin.SelectedValue.Trim() +"天内没有登陆的用户。");
		}		
	}
}
