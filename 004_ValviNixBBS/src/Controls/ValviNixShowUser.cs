/*
 * Renders a forum member's profile page. CreateChildControls checks that the viewer's group may
 * view profiles and reads UserID or UserName from the query string. It then loads that member
 * through Globals.IHDLabBBS and decides whether the viewer may see the private fields.
 * InitializeSkin fills each named Literal in the skin from the fields user and isUserSelf, so it
 * relies on CreateChildControls having set them. Any failed check redirects to
 * ValviNixMessage.aspx with a message.
 */
namespace ValviNix.BBS.Controls
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using ValviNix.Config;
    using ValviNix.BBS.Globals;
    using ValviNix.BBS.Enum;
    using ValviNix.BBS.Components;

	/// <summary>
	/// ValviNixShowUser 控件
	/// </summary>
	public class ValviNixShowUser : ValviNix.BBS.Controls.ChildControls
	{
		/// <summary>
		/// Default skin, used only when no SkinFileName was set from outside.
		/// </summary>
		private string skinFileName = "ValviNixShowUser.ascx";
		private ValviNixUser user = null;
		/// <summary>
		/// Set when the viewer owns the profile or is a master; it lets the UserInfo fields show
		/// even when the owner has hidden them.
		/// </summary>
		private bool isUserSelf = false;
        /// <summary>
        /// Taken from HttpContext.Current when the control is constructed, so the control must be
        /// created during a request.
        /// </summary>
        private HttpRequest Request = HttpContext.Current.Request;
        private HttpResponse Response = HttpContext.Current.Response;
		//初始化 ValviNixShowUser 类的新实例
		public ValviNixShowUser():base() 
		{
		}
		//释放类所使用的所有资源
		~ValviNixShowUser()
		{
			user = null;
		}

		/// <summary>
		/// CreateChildControls
		/// 创建ChildControls
		/// </summary>
		protected override void CreateChildControls()
		{
			//获得上下文类
            ValviNixUsers u = new ValviNixUsers();

            //获得当前用户
            ValviNixUser CurrentUser = u.GetUser;

            u = null;

            // The viewer's group may view profiles only when UserGroupSetting[1] is exactly "1".
            if (CurrentUser.UserGroupSetting[1] != "1")
            {
                CurrentUser = null;
                // Response.Redirect(url) ends the request, so the lines below do not run for a
                // denied viewer.
                Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有查看本页的权限，请<a href=\"ValviNixLogin.aspx\">登陆</a>或者联系管理员。");
            }

			//解析页面参数
			string UserName = "";
			int UserID = 0;

			// UserID takes precedence, and UserName is read only when the UserID key is absent
			// altogether.
			if(null == Request.QueryString["UserID"])
			{
				// A name must be non-empty and pass Config.CheckUserName, and it is then passed
				// through Config.CheckStr before use.
				if(null == Request.QueryString["UserName"] || Request.QueryString["UserName"] == "" || !Config.CheckUserName(Request.QueryString["UserName"]))
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
				else
					UserName = Config.CheckStr(Request.QueryString["UserName"]);
			}
			else
			{
				// A negative ID is clamped to 0, which the check below rejects. For example,
				// UserID=-5 becomes 0 with UserName still "", so the request redirects.
				if(Request.QueryString["UserID"] == "" || !Config.ValviNixIsInteger(Request.QueryString["UserID"]))
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
				else
				{
					UserID = Convert.ToInt32(Request.QueryString["UserID"]);
					if(UserID < 0)
						UserID = 0;
				}
			}

			if(UserID == 0 && UserName == "")
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");

			// At this point one of UserID or UserName is set: a positive ID selects lookup by ID,
			// otherwise lookup by name.
			ShowUserMode showUserMode = ShowUserMode.UserID;
			if(UserID > 0)
				showUserMode = ShowUserMode.UserID;
			else if(UserName != "")
				showUserMode = ShowUserMode.UserName;
			
			user = Globals.IHDLabBBS.ValviNixShowUser(UserID,UserName,showUserMode);
			
			// A null result means no such member exists.
			if(null == user)
			{
                CurrentUser = null;
                Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=系统中暂时不存在你要查找的用户。");
			}

			// The viewer counts as "self" for privacy when the IDs match or when
			// CurrentUser.Master is set.
			if(user.UserID == CurrentUser.UserID)
				isUserSelf = true;
			else if(CurrentUser.Master)
				isUserSelf = true;

            CurrentUser = null;

			// The forum-master list is looked up by group ID and name and stored on user, so
			// InitializeSkin can print it.
			user.ForumMasterList = Globals.IHDLabBBS.ForumMasterList(user.UserGroupID,user.UserName);

			if(null == this.SkinFileName)
				this.SkinFileName = this.skinFileName;

			// The base call runs last, after user and isUserSelf are ready for InitializeSkin.
			base.CreateChildControls();
		}

		/// <summary>
		/// InitializeSkin
		/// 初始化TemplateSkin的控件
		/// 用用户信息初始化模板
		/// </summary>
		protected override void InitializeSkin(Control skin)
		{

			//初始化HDLabShowUser.ascx
			Literal UserSex = (Literal)skin.FindControl("UserSex");
			// The byte UserSex selects "女" only when it equals 1, and any other value gives "男".
			UserSex.Text = IIf(user.UserSex,"女","男");

			Literal UserBirthday = (Literal)skin.FindControl("UserBirthday");
			// An empty birthday shows the placeholder "未填".
			UserBirthday.Text = IIIf(user.UserBirthday,"未填");

			Literal UserEmail = (Literal)skin.FindControl("UserEmail");
			// The address is HTML-encoded both in the mailto href and in the visible text.
			UserEmail.Text = "<a href=\"mailto:" + HttpUtility.HtmlEncode(user.UserEmail) + "\">" + HttpUtility.HtmlEncode(user.UserEmail) + "</a>";

			Literal UserQQ = (Literal)skin.FindControl("UserQQ");
			UserQQ.Text = IIIf(user.QQ,"未填");

			Literal UserICQ = (Literal)skin.FindControl("UserICQ");
			UserICQ.Text = IIIf(user.ICQ,"未填");

			Literal UserMSN = (Literal)skin.FindControl("UserMSN");
			UserMSN.Text = IIIf(user.MSN,"未填");

			Literal HomePage = (Literal)skin.FindControl("HomePage");
			// An empty homepage gives the placeholder. An http or https address becomes an encoded
			// link that opens a new window, and any other value is shown as encoded plain text.
			HomePage.Text = IIIf(user.HomePage,IsWebUrl(user.HomePage) ? "<a href=\"" + HttpUtility.HtmlEncode(user.HomePage) + "\" target=\"_blank\">" + HttpUtility.HtmlEncode(user.HomePage) + "</a>" : HttpUtility.HtmlEncode(user.HomePage),"未填");

			Literal UserInfo0 = (Literal)skin.FindControl("UserInfo0");
			// Each of the fifteen UserInfo fields is shown when the viewer is "self" or the
			// owner's UserSetting[1] is "1", and as "保密" otherwise.
			UserInfo0.Text = IIf(user.UserSetting[1],isUserSelf,user.UserInfo[0],"保密");

			Literal UserInfo1 = (Literal)skin.FindControl("UserInfo1");
			UserInfo1.Text = IIf(user.UserSetting[1],isUserSelf,user.UserInfo[1],"保密");

			Literal UserInfo2 = (Literal)skin.FindControl("UserInfo2");
			UserInfo2.Text = IIf(user.UserSetting[1],isUserSelf,user.UserInfo[2],"保密");

			Literal UserInfo3 = (Literal)skin.FindControl("UserInfo3");
			UserInfo3.Text = IIf(user.UserSetting[1],isUserSelf,user.UserInfo[3],"保密");

			Literal UserInfo4 = (Literal)skin.FindControl("UserInfo4");
			UserInfo4.Text = IIf(user.UserSetting[1],isUserSelf,user.UserInfo[4],"保密");

			Literal UserInfo5 = (Literal)skin.FindControl("UserInfo5");
			UserInfo5.Text = IIf(user.UserSetting[1],isUserSelf,user.UserInfo[5],"保密");

			Literal UserInfo6 = (Literal)skin.FindControl("UserInfo6");
			UserInfo6.Text = IIf(user.UserSetting[1],isUserSelf,user.UserInfo[6],"保密");

			Literal UserInfo7 = (Literal)skin.FindControl("UserInfo7");
			UserInfo7.Text = IIf(user.UserSetting[1],isUserSelf,user.UserInfo[7],"保密");

			Literal UserInfo8 = (Literal)skin.FindControl("UserInfo8");
			UserInfo8.Text = IIf(user.UserSetting[1],isUserSelf,user.UserInfo[8],"保密");

			Literal UserInfo9 = (Literal)skin.FindControl("UserInfo9");
			UserInfo9.Text = IIf(user.UserSetting[1],isUserSelf,user.UserInfo[9],"保密");

			Literal UserInfo10 = (Literal)skin.FindControl("UserInfo10");
			UserInfo10.Text = IIf(user.UserSetting[1],isUserSelf,user.UserInfo[10],"保密");

			Literal UserInfo11 = (Literal)skin.FindControl("UserInfo11");
			UserInfo11.Text = IIf(user.UserSetting[1],isUserSelf,user.UserInfo[11],"保密");

			Literal UserInfo12 = (Literal)skin.FindControl("UserInfo12");
			UserInfo12.Text = IIf(user.UserSetting[1],isUserSelf,user.UserInfo[12],"保密");

			Literal UserInfo13 = (Literal)skin.FindControl("UserInfo13");
			UserInfo13.Text = IIf(user.UserSetting[1],isUserSelf,user.UserInfo[13],"保密");

			Literal UserInfo14 = (Literal)skin.FindControl("UserInfo14");
			UserInfo14.Text = IIf(user.UserSetting[1],isUserSelf,user.UserInfo[14],"保密");

			Literal UserGrade = (Literal)skin.FindControl("UserGrade");
			UserGrade.Text = user.UserGrade;

			Literal UserBestTopic = (Literal)skin.FindControl("UserBestTopic");
			UserBestTopic.Text = user.UserBestTopic.ToString();

			Literal UserRegTime = (Literal)skin.FindControl("UserRegTime");
			UserRegTime.Text = user.UserRegTime.ToString();

			Literal UserDelNum = (Literal)skin.FindControl("UserDelNum");
			UserDelNum.Text = user.UserDelTopic.ToString();

			Literal UserPostNum = (Literal)skin.FindControl("UserPostNum");
			UserPostNum.Text = user.UserPostNum.ToString();

			Literal UserDelCount = (Literal)skin.FindControl("UserDelCount");
			// Zero posts is handled apart to avoid dividing by zero. Otherwise the ratio is
			// deletions*100/posts, so 3 deletions out of 40 posts gives "7.5%".
			if(user.UserPostNum == 0)
				UserDelCount.Text = "0%";
			else
				UserDelCount.Text = Convert.ToString(Convert.ToDouble(user.UserDelTopic * 100)/Convert.ToDouble(user.UserPostNum)) + "%";

			Literal UserMoney = (Literal)skin.FindControl("UserMoney");
			UserMoney.Text = user.UserMoney.ToString();

			Literal UserLoginNum = (Literal)skin.FindControl("UserLoginNum");
			UserLoginNum.Text = user.UserLoginNum.ToString();

			Literal UserClassName = (Literal)skin.FindControl("UserClassName");
			UserClassName.Text = user.UserClassName;

			Literal UserLastLogin = (Literal)skin.FindControl("UserLastLogin");
			UserLastLogin.Text = user.UserLastLogin.ToString();

			Literal UserExperience = (Literal)skin.FindControl("UserExperience");
			UserExperience.Text = user.UserExperience.ToString();

			Literal UserMoneyCount = (Literal)skin.FindControl("UserMoneyCount");
			UserMoneyCount.Text = user.UserMoney.ToString();

			Literal UserFace = (Literal)skin.FindControl("UserFace");
			UserFace.Text = "<img border=\"0\" src=\"" + user.UserFace + "\" width=\"" + user.FaceWidth.ToString() + "\" height=\"" + user.FaceHeight.ToString() + "\">";

			bool isItemMaster = false;
			// Holding any of the three master roles sets the flag passed to GetUserStats.
			if(user.Master || user.SuperForumMaster || user.ForumMaster)
				isItemMaster = true;
			Components.ValviNixOnline valvinixOnline = Globals.IHDLabBBS.GetUserStats(user.UserID,isItemMaster);

			// A null result from GetUserStats means the member is not online, and both fields show
			// "离线".
			if(null == valvinixOnline)
			{
				Literal UserStats = (Literal)skin.FindControl("UserStats");
				UserStats.Text = "离线";

				Literal UserOnlineTime = (Literal)skin.FindControl("UserOnlineTime");
				UserOnlineTime.Text = "离线";
			}
			else
			{
				Literal UserStats = (Literal)skin.FindControl("UserStats");
				UserStats.Text = valvinixOnline.UserStats;

				TimeSpan onlineTimeSpan = new TimeSpan();
				// Online time is measured from ComeTime to now. For example, 1 day, 2 hours, 3
				// minutes and 4 seconds renders as "[在线]1天2小时3分4秒".
				onlineTimeSpan = DateTime.Now.Subtract(valvinixOnline.ComeTime);

				Literal UserOnlineTime = (Literal)skin.FindControl("UserOnlineTime");
				UserOnlineTime.Text = "[在线]" + onlineTimeSpan.Days + "天" + onlineTimeSpan.Hours + "小时" + onlineTimeSpan.Minutes + "分" + onlineTimeSpan.Seconds + "秒";
			}

			Literal ForumMasterList = (Literal)skin.FindControl("ForumMasterList");
			ForumMasterList.Text = user.ForumMasterList;

		}

		//HDLab函数流程控制（单字符）
		private string IIf(byte Expression,string TrueStr,string FalseStr)
		{
			// Only the exact value 1 selects TrueStr.
			if(Expression == 1)
				return TrueStr;
			else
				return FalseStr;
		}

		//HDLab函数流程控制（双字符）
		private string IIf(string Type,bool IsUserSelf,string TrueStr,string FalseStr)
		{
			// Being the owner or a master wins outright. Otherwise Type must be exactly "1" to
			// show the value.
			if(IsUserSelf)
				return TrueStr;
			else if(Type == "1")
				return	TrueStr;
			else	
				return FalseStr;
		}

		//HDLab函数流程控制（单字符）
		private string IIIf(string Str,string ReturnStr)
		{
			// Only the empty string is replaced, so a null Str comes back as null.
			if(Str == "")
				return ReturnStr;
			else
				return Str;
		}

		//判断是否为 http/https 地址
		private bool IsWebUrl(string Str)
		{
			// Null is not a web URL. Otherwise leading spaces are trimmed and the scheme prefix is
			// compared without regard to case.
			if(null == Str)
				return false;
			string s = Str.Trim();
			return s.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || s.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
		}

		//HDLab函数流程控制（三字符）
		private string IIIf(string Str,string TrueStr,string FalseStr)
		{
			// Only the empty string selects FalseStr, so a null Str selects TrueStr.
			if(Str == "")
				return FalseStr;
			else
				return TrueStr;
		}

	}
}
