/*
 * Page-level base control. Its constructor raises the script timeout and opens the database,
 * OnLoad runs UserOnline, and OnUnload closes the database. CreateChildControls turns off client
 * and proxy caching and uses the page name as the default skin. UserOnline triggers the daily
 * update and handles logout and hidden-mode requests. It also refreshes the last-login time and
 * records which board the visitor is in, with throttled online-list updates. On board pages it
 * enforces access rules through CheckForumLogin, where the first failing check redirects to the
 * message page.
 */
namespace ValviNix.BBS.Controls
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	using ValviNix.BBS.Data;
	using ValviNix.BBS.Components ;
	using ValviNix.Config ;


	/// <summary>
	///		ValviNixBBS 的摘要说明。
	/// </summary>
	public class ValviNixBBS : BaseControls
	{
		#region Property
		/// <summary>
		/// 该页面名称
		/// </summary>
		public String PageName
		{
			// Write-only; the value becomes the skin file name when no SkinFileName is set.
			set{ pagename=value; }
		}

		#endregion

		// 可自定义的皮肤设置
		private String pagename				= "ValviNixBBS";

		ValviNix.BBS.Globals.Globals globals;

		#region Constructor

		/// <summary>
		///	构造函数
		/// </summary>
		public ValviNixBBS()
		{
			// 更改脚本超时时间，以便产生文件需要时间
			HttpContext.Current.Server.ScriptTimeout = 100 ;

			// 打开数据库
			BaseData.OpenDataBase() ;
		}

		/// <summary>
		/// 创建子控件
		/// </summary>
		protected override void CreateChildControls()
		{
			//*********************************
			// HTTP 标题禁止缓存处理：开始
			// 禁用客户端缓存
			HttpContext.Current.Response.Expires = -1;
			// 禁用代理服务器缓存
			HttpContext.Current.Response.ExpiresAbsolute = DateTime.Now;
			// 禁用代理服务器缓存
			HttpContext.Current.Response.CacheControl = "no-cache";
			// HTTP 标题禁止缓存处理：结束
			//*********************************
			
			// 自定义皮肤赋值
			if (SkinFileName == null)
				SkinFileName = pagename;

			// 父级方法的调用
			base.CreateChildControls();
		}

		/// <summary>
		///		按照预定义的皮肤设置信息进行皮肤初始化
		/// </summary>
		protected override void InitializeSkin(Control skin)
		{

			
		}

		#endregion

		// 释放实例
		~ValviNixBBS()
		{
			globals				= null ;
		}

		#region Events Response
		/// <summary>
		///		作为"当被置入页时"的事件的响应
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// 初始化全局实例
			globals = new ValviNix.BBS.Globals.Globals();
			// 在线人员状态
			UserOnline() ;

			// 父方法的调用
			base.OnLoad(e);
		}

		/// <summary>
		///		结束页面事件
		/// </summary>
		protected override void OnUnload(EventArgs e)
		{
			// 释放网页连接
			BaseData.CloseDataBase() ;

			// 父级方法的调用
			base.OnUnload(e);
		}
		#endregion

		/*--------- 公共方法区------- -*/

		// 检查是否在线状态是否需要更新
		private void UserOnline()
		{
			// The daily update runs when at least a full day has passed since LastPostInfo[6], or
			// when today's day-of-month is later. For example, a last post at 23:50 on the 4th and
			// a visit at 00:10 on the 5th give Days 0 but dayDiff 1, so it runs.
			TimeSpan during ;
			during = new TimeSpan() ; //初始化 timeSpan实例
			// 检查论坛总体数据的改变
			during = DateTime.Now - Convert.ToDateTime(Globals.Globals.ValviNixBBSInfo.LastPostInfo[6]) ;
			int dayDiff = DateTime.Now.Day - Convert.ToDateTime(Globals.Globals.ValviNixBBSInfo.LastPostInfo[6]).Day;
			if (during.Days > 0 || dayDiff > 0)
				Globals.Globals.IHDLabBBS.ValviNixUpdateOneDay() ;

			// The title from the skin has the ValviNixBBSInfo[0,0] text and all single quotes
			// removed. Its first two characters are then dropped and the result is capped at 255
			// characters: a 100-character result yields 98, and a 300-character result yields 255.
			// At least two characters must remain, or Substring throws.
			String sInfo = Globals.ValviNixSkin.GetTitle("--").Replace(Globals.Globals.ValviNixBBSInfo[0,0],"").Replace("'","");
			if( sInfo.Length - 2 <= 255 )
			{
				sInfo = sInfo.Substring(2); 
			}
			else
			{
				sInfo = sInfo.Substring(2,255);
			}
			// 检查是否需要在线时间更新//检查是否是从帖子浏览页面
			Boolean IsShowPost = false;
			// Only on the post display page is the session's "ValviNixTopic" cleared, and
			// IsShowPost then forces the online update below past the 120-second throttle.
			if ( Config.CurrentPageName().Replace("/","").ToLower() == "valvinixshowpost.aspx")
			{
				// 情空帖子计时器
				HttpContext.Current.Session["ValviNixTopic"] = null ;
				IsShowPost =  true;
			}

			ValviNixUsers valvinixUsers = new ValviNixUsers();
			// CheckUserTure runs before GetUser is read; the user object it returns drives every
			// check below.
			valvinixUsers.CheckUserTure();
			ValviNixUser user		= valvinixUsers.GetUser;
	
			// 登陆离开清空SESSION
			// 隐身离开更新状态
			if( Globals.Action.ActionType() == ValviNix.BBS.Enum.ActionType.Logout )
			{
				// For Logout, sType "1" sets the hidden flag to 1 and "0" sets it to 0. Any other
				// value clears the online record and cookies and calls UserLogout. Every branch
				// redirects, so nothing below runs for this action.
				if( HttpContext.Current.Request.QueryString["sType"] == "1" )
				{
					// 隐身标志为1
					Globals.Globals.IHDLabBBS.UserHiddenOnline(user.UserID,user.UserName,1);
					HttpContext.Current.Response.Redirect("ValviNixBBS.aspx");
				}
				else if( HttpContext.Current.Request.QueryString["sType"] == "0" )
				{
					// 隐身标志为0
					Globals.Globals.IHDLabBBS.UserHiddenOnline(user.UserID,user.UserName,0);
					HttpContext.Current.Response.Redirect("ValviNixBBS.aspx");
				}
				else
				{
					Globals.Globals.IHDLabBBS.UserLogout(user.UserID);
					ValviNixUsers.EmptyCookies();
					ValviNixUsers.UserLogout() ;
					HttpContext.Current.Response.Redirect("ValviNixBBS.aspx");
				}
			}

			// 检查是否要进行上次登陆时间的改变
			during = new TimeSpan() ; //初始化 timeSpan实例
			// More than one full day since the last login calls UpdateUserLastLogin with true.
			// Otherwise, a visible user (UserHidden 0) is refreshed with false once the elapsed
			// seconds exceed ValviNixBBSInfo[37,1] minutes times 60; a setting of "20" gives 1200
			// seconds. In both cases the user object is updated and NeedUpdate is called.
			during = DateTime.Now.Subtract(user.UserLastLogin);
			// 如果上次登陆大于0天
			if (during.Days > 0)
			{
				Globals.Globals.IHDLabBBS.UpdateUserLastLogin(user.UserID,true);
				// 这里应该开始改变缓存用户数据中的数据
				user.UserLastLogin	= DateTime.Now;
				valvinixUsers.NeedUpdate(user.UserName);
			}
			else if( user.UserHidden == 0 && during.TotalSeconds > int.Parse( Globals.Globals.ValviNixBBSInfo[37,1] )* 60 )
			{
				Globals.Globals.IHDLabBBS.UpdateUserLastLogin(user.UserID,false);
				// 这里应该开始改变缓存用户数据中的数据
				user.UserLastLogin	= DateTime.Now;
				valvinixUsers.NeedUpdate(user.UserName);
			}

			// 获取最新的站点实例
			ForumContext forumContext		= new ForumContext() ;
			ValviNixForum valvinixForum			= forumContext.ValviNixForum ;
			// Moving to a different board is recorded at once. Staying on the same board is
			// recorded only after 120 seconds since LastTime, or on the post display page.
			if ( valvinixForum != null )
			{
				// 资料跟踪区域
				if(user.ForumID != valvinixForum.ForumID)
				{
					user.ForumID			= valvinixForum.ForumID	;
					user.LastTime			= DateTime.Now ;
					valvinixUsers.UpdateUserData(user);
					Globals.Globals.IHDLabBBS.UserActiveOnline(valvinixUsers.ValviNixOnline(sInfo,user));
				}
				else
				{
					// 时间间隔的设定
					during = new TimeSpan() ; //初始化 timeSpan实例
					during = DateTime.Now - user.LastTime ;
					// 隔大于120秒检查
					if( during.TotalSeconds > 120 || IsShowPost )
					{
						user.ForumID		= valvinixForum.ForumID	;
						user.LastTime		= DateTime.Now ;
						valvinixUsers.UpdateUserData(user) ;
						Globals.Globals.IHDLabBBS.UserActiveOnline( valvinixUsers.ValviNixOnline(sInfo,user) ) ;
					}
				}
				// 检查认证用户
				if( !user.ForumMaster )
					CheckForumLogin(valvinixForum,user) ;
				// 检查隐含版面
				if( valvinixForum.Forum_Setting[5] == "1" && !user.Master && !user.SuperForumMaster && !user.ForumMaster && user.UserGroupID != 3 )
					HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=本版面为版主会议室，请确认您的级别为版主以上后进入。") ;

			}
			else
			{
				// ForumID 0 marks a visitor who is outside any board; the same
				// change-or-120-seconds rule applies.
				if( user.ForumID != 0 )
				{
					user.ForumID		= 0 ;
					user.LastTime		= DateTime.Now ;
					valvinixUsers.UpdateUserData(user) ;
					Globals.Globals.IHDLabBBS.UserActiveOnline(valvinixUsers.ValviNixOnline(sInfo,user));
				}
				else
				{
					// 时间间隔的设定
					during = new TimeSpan() ; //初始化 timeSpan实例
					during = DateTime.Now - user.LastTime ;
					// 隔大于120秒检查
					if( during.TotalSeconds > 120 || IsShowPost )
					{
						user.ForumID		= 0 ;
						user.LastTime		= DateTime.Now ;
						valvinixUsers.UpdateUserData(user) ;
						Globals.Globals.IHDLabBBS.UserActiveOnline( valvinixUsers.ValviNixOnline(sInfo,user) ) ;
					}
				}
			}
			// 释放实例
			valvinixForum			= null ;
			forumContext		= null ;
			user				= null ;
			valvinixUsers			= null ;
		}

		// 检查认证用户
		private void CheckForumLogin( ValviNixForum valvinixForum, ValviNixUser user )
		{
			// 认证版面
			if( valvinixForum.Forum_Setting[1] == "1" )
			{
				// An authenticated board (Forum_Setting[1] "1") refuses guests and refuses
				// everyone when ForumUsers is empty. Otherwise the user name must equal one entry
				// of the "|"-separated list after trimming both sides, with a case-sensitive
				// match. For example, "userA| userB" admits "userB".
				if( user.UserID == 0)
					HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=本版面为认证版面，请<a href=\"ValviNixLogin.aspx\">登录</a>并确认您的用户名已经得到管理员的认证后进入。") ;
				else if( valvinixForum.ForumUsers == "" )
					HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=本版面为认证版面，请确认您的用户名已经得到管理员的认证后进入。") ;
				else
				{
					Boolean Has = false;
					foreach ( string per in valvinixForum.ForumUsers.Split('|') )
					{
						if ( per.Trim() == user.UserName.Trim() )
						{
							Has = true;
							break;
						}
					}
					if ( Has == false )
						HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=本版面为认证版面，请确认您的用户名已经得到管理员的认证后进入。") ;
				}
			}
			// VIP认证
			if( valvinixForum.Forum_Setting[2] == "1" )
			{
				// A VIP board refuses users whose UserIsVIP is 0, and refuses VIP users once
				// UserVIPOver is now or in the past.
				if (user.UserIsVIP == 0)
					HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=本版面为VIP版面，请确认您是VIP用户后进入。");
				else
				{
					TimeSpan during = new TimeSpan() ; //初始化 timeSpan实例
					during = DateTime.Now - user.UserVIPOver ;
					if (during.TotalSeconds >= 0)
						HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=本版面为VIP版面，请确认您是VIP用户并且您的VIP账号未过期后进入。");
				}
			}
			// With Forum_Setting[4] "1", a UserGroupSetting[40] of "0" is refused.
			if( valvinixForum.Forum_Setting[4] == "1" )
			{
				if( user.UserGroupSetting[40] == "0" )
					HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有权限进入隐含版面！") ;
			}
			// Forum_Setting[6] "1" refuses everyone who reaches this method.
			if( valvinixForum.Forum_Setting[6] == "1" )
			{
				HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=此版面已经锁定，您没有权限访问。") ;
			}
			// A UserGroupSetting[0] of "0" is refused on every board, whatever the board's
			// settings.
			if( user.UserGroupSetting[0] == "0" )
			{
				HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有在本版面浏览帖子的权限。") ;
			}
		}
	}
}
