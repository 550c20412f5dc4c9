/*
 * Serves the user search page only when the current action is FindUser; otherwise the control
 * hides itself. It requires a logged-in user who passes the permission tests. It then either loads
 * the search form skin or, when a ReAction query value is present, changes one user's state and
 * redirects to the message page. InitializeSkin binds the skin's inputs to the fields and hooks
 * Submit_Click, which turns them into a query string and transfers to the manager page.
 */
namespace ValviNix.BBS.Controls
{
	#region 引用命名空间
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using ValviNix.BBS.Enum;
	using ValviNix.BBS.Components;
	using ValviNix.BBS.Globals;
	#endregion

	/// <summary>
	/// 搜索用户页面
	/// </summary>
	public class ValviNixUserSearch : ChildControls
	{
		private string skinFileName = "ValviNixUserSearch.ascx";

		/// <summary>
		/// Request and Response are captured from the current context when the control is
		/// constructed.
		/// </summary>
		private HttpRequest Request	= HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		private ValviNixUser user = null;

		//每页显示数量
		private TextBox MaxList = null;
		//用户名
		private TextBox UserName = null;
		//是否全字匹配
		private CheckBox ChkUserName = null;
		//Email地址
		private TextBox UserEmail = null;
		//即时通讯工具号码
		private TextBox UserIM = null;
		//注册IP
		private TextBox UserLastIP = null;
		//自定义头衔
		private TextBox UserTitle = null;
		//签名
		private TextBox UserSign = null;
		//真实姓名
		private TextBox UserReal = null;
		//登陆次数大于的搜索时间段名称
		private TextBox LoginSearch = null;
		//登陆次数小于的搜索时间段名称
		private TextBox NotLoginSearch = null;
		//注册时间段名称
		private TextBox RegSearch = null;
		//发帖数搜索时间段名称
		private TextBox PostSearch = null;

		private Button Submit = null;

		public ValviNixUserSearch()
		{
		}
		
		#region ASP系统控件的创建
		
		/// <summary>
		/// Each Response.Redirect here ends the request, so later steps only run for users who
		/// passed the earlier checks.
		/// </summary>
		protected override void CreateChildControls()
		{			
			if(ValviNix.BBS.Globals.Action.ActionType() == ActionType.FindUser)
			{
				ValviNixUsers Users = new ValviNixUsers();
				user = Users.GetUser;
				Users = null;

				//当前用户为空的时候
				if(user.UserID == 0)
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有查看该页的权限，请登陆或者联系管理员。");

				// Per1 is true only if UserGroupSetting[37] is "1" and the user is Master, is
				// SuperForumMaster, has FoundUserPer or has a UserGroupID above 2. For example,
				// group 3 with "1" passes, while any user with "0" fails every test.
				bool Per1 = false;
				// Per2 gates the lock, block and unlock actions and is set by the same tests as
				// Per1.
				bool Per2 = false;

				//管理员1
				if((user.Master || user.SuperForumMaster) && user.UserGroupSetting[37] == "1")
					Per1 = true;
				//管理员2――论坛管理员
				if(user.UserGroupID > 2 && user.UserGroupSetting[37] == "1")
					Per1 = true;
				//特殊权限
				if(user.FoundUserPer && user.UserGroupSetting[37] == "1")
					Per1 = true;
				else if(user.FoundUserPer && user.UserGroupSetting[37] == "0")
					Per1 = false;

				if(!Per1)
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有管理用户的权限。");

				//管理员1
				if((user.Master || user.SuperForumMaster) && user.UserGroupSetting[37] == "1")
					Per2 = true;
				//管理员2――论坛管理员
				if(user.UserGroupID > 2 && user.UserGroupSetting[37] == "1")
					Per2 = true;
				//特殊权限
				if(user.FoundUserPer && user.UserGroupSetting[37] == "1")
					Per2 = true;
				else if(user.FoundUserPer && user.UserGroupSetting[37] == "0")
					Per2 = false;
					
				// An absent or empty ReAction shows the search form. Any other value is lowercased
				// and matched against lockuser, plockuser and unlockuser; an unmatched value
				// creates no controls and does not redirect.
				string ReAction = Request.QueryString["ReAction"];
				if(ReAction == null || ReAction == "")
				{
					// A skin name set by the page takes precedence over the default file.
					if(SkinFileName==null) 
						SkinFileName = skinFileName;

					base.CreateChildControls();
				}
				else
				{
					ReAction = ReAction.ToLower();
					if(ReAction == "lockuser")
					{
						//锁定用户
						if(Per2)
						{
							// UpdateUserState takes the target ID, the new state (1 lock, 2 block,
							// 0 restore, as the messages show) and the acting user's group; false
							// means the target ranks higher. A missing or non-numeric UserID makes
							// int.Parse throw.
							if(Globals.IHDLabBBS.UpdateUserState(int.Parse(Request.QueryString["UserID"]),1,user.UserGroupID))
								Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=锁定用户成功，您的操作已经记录至论坛日志。");
							else
								Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您不能锁定等级比你高的用户。");
						}
						else
							Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有锁定用户的权限。");
					}
					else if(ReAction == "plockuser")
					{
						//屏蔽用户
						if(Per2)
						{
							if(Globals.IHDLabBBS.UpdateUserState(int.Parse(Request.QueryString["UserID"]),2,user.UserGroupID))
								Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=屏蔽用户成功，您的操作已经记录至论坛日志。");
							else
								Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您不能屏蔽等级比你高的用户。");
						}
						else
							Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有屏蔽用户的权限。");
					}
					else if(ReAction == "unlockuser")
					{
						//解除用户锁定或屏蔽
						if(Per2)
						{
							if(Globals.IHDLabBBS.UpdateUserState(int.Parse(Request.QueryString["UserID"]),0,user.UserGroupID))
								Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=解除用户锁定成功，您的操作已经记录至论坛日志。");
							else
								Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您不能解除等级比你高的用户的锁定或屏蔽状态。");
						}
						else
							Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有解除锁定用户的权限。");
					}
				}
			}
			else
				Visible = false;
		}

		#endregion

		#region 获取皮肤控件

		/// <summary>
		/// Looks up each input by ID in the loaded skin; a missing ID leaves that field null, and a
		/// missing Submit makes the handler hookup throw.
		/// </summary>
		protected override void InitializeSkin(Control skin)
		{
			this.MaxList = (TextBox)skin.FindControl("MaxList");
			this.UserName = (TextBox)skin.FindControl("UserName");
			this.ChkUserName = (CheckBox)skin.FindControl("ChkUserName");
			this.UserEmail = (TextBox)skin.FindControl("UserEmail");
			this.UserIM = (TextBox)skin.FindControl("UserIM");
			this.UserLastIP = (TextBox)skin.FindControl("UserLastIP");
			this.UserTitle = (TextBox)skin.FindControl("UserTitle");
			this.UserSign = (TextBox)skin.FindControl("UserSign");
			this.UserReal = (TextBox)skin.FindControl("UserReal");
			this.LoginSearch = (TextBox)skin.FindControl("LoginSearch");
			this.NotLoginSearch = (TextBox)skin.FindControl("NotLoginSearch");
			this.RegSearch = (TextBox)skin.FindControl("RegSearch");
			this.PostSearch = (TextBox)skin.FindControl("PostSearch");
			this.Submit = (Button)skin.FindControl("Submit");

			this.Submit.Click += new EventHandler(Submit_Click);
		}

		#endregion
		
		/// <summary>
		/// Builds a search query with SearchType=0. Text boxes are trimmed, the checkbox becomes 1
		/// or 0, and the group, grade and count selectors are read straight from Request.Form. For
		/// example, a MaxList of " 20 " becomes &amp;MaxList=20.
		/// </summary>
		private void Submit_Click(object sender, EventArgs e)
		{
			string Url = "ValviNixManager.aspx?Action=UserSearch&SearchType=0";
			Url = Url + "&MaxList=" + MaxList.Text.Trim();
			Url = Url + "&UserName=" + UserName.Text.Trim();
			if(ChkUserName.Checked)
				Url = Url + "&ChkUserName=1";
			else
				Url = Url + "&ChkUserName=0";
			Url = Url + "&UserGroupID=" + Request.Form["UserGroupID"];
			Url = Url + "&UserGradeName=" + Request.Form["UserGradeName"];
			Url = Url + "&UserEmail=" + UserEmail.Text.Trim();
			Url = Url + "&UserIM=" + UserIM.Text.Trim();
			Url = Url + "&UserLastIP=" + UserLastIP.Text.Trim();
			Url = Url + "&UserTitle=" + UserTitle.Text.Trim();
			Url = Url + "&UserSign=" + UserSign.Text.Trim();
			Url = Url + "&UserReal=" + UserReal.Text.Trim();
			Url = Url + "&LoginNum=" + Request.Form["LoginNum"];
			Url = Url + "&LoginSearch=" + LoginSearch.Text.Trim();
			Url = Url + "&NotLoginNum=" + Request.Form["NotLoginNum"];
			Url = Url + "&NotLoginSearch=" + NotLoginSearch.Text.Trim();
			Url = Url + "&RegNum=" + Request.Form["RegNum"];
			Url = Url + "&RegSearch=" + RegSearch.Text.Trim();
			Url = Url + "&PostNum=" + Request.Form["PostNum"];
			Url = Url + "&PostSearch=" + PostSearch.Text.Trim();

			// Server.Transfer runs the manager page within this request, so the browser address
			// does not change while that page reads these values from its query string.
			HttpContext.Current.Server.Transfer(Url);
		}
	}
}
