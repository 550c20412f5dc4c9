/*
 * Edits the list of users authorized for one board, and only for the Set action.
 * CreateChildControls validates ForumID, takes the board from ForumContext, and redirects if none
 * is found, then loads the skin. On first load the board name is shown, and the stored
 * "|"-separated names are shown one per line. On postback Submit turns the lines back into a
 * "|"-separated list, dropping blank entries, and saves it through Auth_User.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Data.Admin;
using ValviNix.Config;

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_AuthUser : AdminBase
	{
		private string skinFileName       = "ValviNix_AuthUser.ascx";
		private HttpRequest Request       = HttpContext.Current.Request;
		private HttpResponse Response     = HttpContext.Current.Response;
		private Components.ValviNixForum valvinixForum     = null;
		private TextBox AuthUsers         = null;
		private Literal ForumName         = null;
		private Button Submit             = null;
		
		public ValviNix_AuthUser()
		{

		}
		~ValviNix_AuthUser()
		{
			this.valvinixForum = null;
		}
		protected override void CreateChildControls()
		{
			if(ValviNix.BBS.Globals.Admin.ActionType() == ActionType.Set)
			{
				// The query string is only checked here; the board object itself comes from
				// ForumContext.
				if(Request.QueryString["ForumID"] == null || Request.QueryString["ForumID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["ForumID"]))
				{
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
				}
							
				ForumContext formcontext = new ForumContext();
				this.valvinixForum          = formcontext.ValviNixForum;
				formcontext              = null;
				// A board that cannot be found redirects, so later code can read valvinixForum
				// without a null check.
				if(valvinixForum == null)
				{
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数，系统中暂时不存在你要查找的版面。");
				}
				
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
			//首先取得与该Skin中的各控件的应用
			this.ForumName	         = (Literal)skin.FindControl("ForumName");
			this.AuthUsers	         = (TextBox)skin.FindControl("AuthUsers");
			this.Submit              = (Button)skin.FindControl("Submit");
			
			//-------------------页面启动-----------
			if(!Page.IsPostBack)
			{
				this.ForumName.Text  = valvinixForum.ForumName;
				if(valvinixForum.ForumUsers != "")
				{
					// For example, stored "amy|bob" is shown as two lines.
					this.AuthUsers.Text  = valvinixForum.ForumUsers.Replace("|","\r\n");
				}
			}
			else
			{
				this.Submit.Click += new EventHandler(Submit_Click);
			}
		}

		/// <summary>
		/// 下一步操作
		/// </summary>
		private void Submit_Click(object sender, System.EventArgs e)
		{
			//如果有值
			string users     = "";
			if(this.AuthUsers.Text.Trim() != "")
			{
				// Line breaks become commas before the split, so commas typed by the admin also
				// separate names, and quotes are removed. "amy\r\n\r\nbob" becomes "amy,,bob",
				// which splits to "amy", "" and "bob" and ends as "amy|bob". Entries are not
				// trimmed, so " bob" keeps its space.
				string[] tempUser = this.AuthUsers.Text.Trim().Replace("'","").Replace("\r\n",",").Split(',');
				//过滤掉空的输入
				for(int i=0;i<tempUser.Length;i++)
				{
					if(tempUser[i] != "")
					{
						if(users == "")
						{
							users = tempUser[i];
						}
						else
						{
							users = users + "|" + tempUser[i];
						}
					}
				}
				tempUser = null;
			}
			Data.Admin.ValviNixForum hdlabform      = new Data.Admin.ValviNixForum();
			// An empty text box sends an empty string as the user list.
			hdlabform.Auth_User(this.valvinixForum.ForumID,users);
			hdlabform                 = null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=认证版面用户成功。");
		}
	}
}
