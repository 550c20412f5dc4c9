/*
 * Runs the bulk post moves between boards, shown only for the Move action. One form moves posts
 * older than N days, and the other moves all posts by one user name. Each handler checks its text
 * input and reads the old and new board ids from posted form fields. It refuses the move when the
 * two ids are equal, calls ValviNixTopic and redirects with the result.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.Config;

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_AllMove : AdminBase
	{
		private string skinFileName		   = "ValviNix_AllMove.ascx";
		private HttpRequest Request        = HttpContext.Current.Request;
		private HttpResponse Response      = HttpContext.Current.Response;
		private TextBox TimeLimited        = null;
		private TextBox UserName           = null;
		private Button Submit_TimeLimited  = null;
		private Button Submit_UserName     = null;		
		
		public ValviNix_AllMove()
		{

		}

		protected override void CreateChildControls()
		{
			if(ValviNix.BBS.Globals.Admin.ActionType() == ActionType.Move)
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
			this.UserName                = (TextBox)skin.FindControl("UserName");
			this.Submit_TimeLimited      = (Button)skin.FindControl("Submit_TimeLimited");
			this.Submit_UserName         = (Button)skin.FindControl("Submit_UserName");
			//-------------------页面启动-----------
			if(Page.IsPostBack)
			{
				// Handlers are attached only on postback. A first load needs no setup because the
				// board ids come straight from Request.Form.
				this.Submit_TimeLimited.Click     += new EventHandler(Submit_TimeLimited_Click);
				this.Submit_UserName.Click        += new EventHandler(Submit_UserName_Click);			
			}
		}

		private void Submit_TimeLimited_Click(object sender, System.EventArgs e)
		{
			//检测是否填写正确参数
			if(this.TimeLimited.Text.Trim() == "" || !Config.Config.ValviNixIsInteger(this.TimeLimited.Text.Trim())){
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			}

			//判断新老版面是否在同一个版面
			if(int.Parse(Request.Form["Date_OldForumID"]) == int.Parse(Request.Form["Date_NewForumID"]))
			{
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=不能在同一版面下进行移动操作。");
			}
			// This is reached only when the two boards differ, e.g. 3 and 5. The arguments are
			// days, then old board, then new board.
			ValviNixTopic topic  = new ValviNixTopic();
			topic.Post_Move_Date(int.Parse(this.TimeLimited.Text.Trim()),int.Parse(Request.Form["Date_OldForumID"]),int.Parse(Request.Form["Date_NewForumID"]));
			topic             = null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=移动" + this.TimeLimited.Text.Trim() + "天前的帖子数据成功。");
		}

		private void Submit_UserName_Click(object sender, System.EventArgs e)
		{
			//检测是否填写正确参数
			if(this.UserName.Text.Trim() == "") {
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			}

			//判断新老版面是否在同一个版面
			if(int.Parse(Request.Form["User_OldForumID"]) == int.Parse(Request.Form["User_NewForumID"]))
			{
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=不能在同一版面下进行移动操作。");
			}

			ValviNixTopic topic  = new ValviNixTopic();
			// The user name is passed through CheckStr. A false result is reported as the user not
			// existing.
			bool result       = topic.Move_Post_User(Config.Config.CheckStr(this.UserName.Text.Trim()),int.Parse(Request.Form["User_OldForumID"]),int.Parse(Request.Form["User_NewForumID"]));
			topic             = null;
			if(result)
			{
				Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=移动" + this.UserName.Text.Trim() + "的帖子数据成功。");
			}
			else
			{
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=系统中不存你要查找的用户。");
			}
		}
	}
}
