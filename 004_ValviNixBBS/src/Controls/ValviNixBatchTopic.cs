/*
 * Batch moderation page for one board's topic list. CreateChildControls runs only for the Batch
 * action. It loads the user, redirects guests, requires a board from ForumContext and computes
 * permission flags in ChkUserPerr. The base class then builds the skin, which calls
 * InitializeSkin. InitializeSkin parses the query string, binds one page of topics and the pager
 * on first load, and wires Submit. Submit_Click takes the checked topic IDs and the chosen action
 * index, checks the matching flag, calls BatchTopic with that index as the operation code and
 * redirects to the message page.
 */
namespace ValviNix.BBS.Controls
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	using ValviNix.BBS.Data;
	using ValviNix.BBS.Data.Admin;
	using ValviNix.BBS.Components ;
	using ValviNix.Config ;

	/// <summary>
	/// ValviNixBatchTopic 的摘要说明。
	/// </summary>
	public class ValviNixBatchTopic : ChildControls
	{
		/// <summary>
		/// 设置显示主题的控件名称
		/// </summary>
		public String ControlName
		{
			// Sets the ID of the Repeater that InitializeSkin looks up to show topics.
			set{ controlName=value; }
		}

		public ValviNixBatchTopic()
		{
		}

		// 继承 Web 属性
		#region Property

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}
		protected override void OnUnload(EventArgs e)
		{
			base.OnUnload (e) ;
		}

		#endregion

		// 可自定义的皮肤设置
		#region Skin

		private String skinFileName = "ValviNixBatchTopic.ascx";
		// 显示主题的控件名称
		private string controlName="ValviNixBatchTopic";

		#endregion

		// 继承网站变量
		#region Http

		private HttpRequest	Request		= HttpContext.Current.Request;
		private HttpResponse Response	= HttpContext.Current.Response;

		#endregion

		// 虚拟参数
		private Components.ValviNixForum valvinixForum		 = null;
		/// <summary>
		/// CheckRequest fills forumID, topicMode and currentPage; when the query omits them they
		/// keep 0, 0 and 1.
		/// </summary>
		private int forumID					= 0;
		private byte topicMode				= 0;
		private int currentPage				= 1;
		private Components.ValviNixUser user				= null;
		/// <summary>
		/// Every Can flag starts false and is set only in ChkUserPerr, which runs before the skin
		/// is built, so Submit_Click sees the final values.
		/// </summary>
		private Boolean CanTopicMode		= false;
		private Boolean CanLockTopic		= false;
		private Boolean CanMoveTopic		= false;
		private Boolean CanDelTopic			= false;
		private Boolean CanTopTopic			= false;
		private Boolean CanZTopTopic		= false;
		private Boolean CanQTopTopic		= false;
		private Boolean CanBestTopic		= false;

		#region Form Controls

		/// <summary>
		/// Looked up only on first load, so it stays null on postback.
		/// </summary>
		private ValviNixSplitPage MyValviNixSplitPage	= null;
		private RadioButtonList ActionCheck		= null;
		private DropDownForum MyMoveTopic_ForumID	= null;
		private DropDownDissertation MyMoveTopicMode	= null;
		private Button Submit					= null;

		#endregion

		/// <summary>
		///		建立控件树
		/// </summary>
		protected override void CreateChildControls()
		{
			// 如果操作是批量管理时调用
			if( Globals.Action.ActionType() == ValviNix.BBS.Enum.ActionType.Batch )
			{
				// 获取用户权限
				ValviNixUsers valvinixUsers	= new ValviNixUsers() ;
				user				= valvinixUsers.GetUser ;
				valvinixUsers			= null ;

				// 没有登陆的用户跳转到消息页面
				if( user.UserID == 0 )
				{
					user			= null ;
					// The incoming ForumID query value is passed on to the message page; the
					// redirect ends the response.
					Response.Redirect("ValviNixMessage.aspx?ForumID=" + Request.QueryString["ForumID"] + "&MessageType=0&Messages=您没有查看本页的权限，请<a href=\"ValviNixLogin.aspx\">登陆</a>或者联系管理员。");
				}

				// 获取站点实例
				ForumContext forumContext = new ForumContext() ;
				valvinixForum				= forumContext.ValviNixForum ;
				// Without a board the page cannot list topics or read Forum_Setting, so it
				// redirects.
				if ( valvinixForum == null )
				{
					HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=没有找到你所需要的版面。");
				}	
				forumContext			= null ;
			
				// 自定义皮肤赋值
				if (SkinFileName == null)
					SkinFileName = skinFileName;	

				// 检查用户权限
				ChkUserPerr() ;

				// 父方法的调用
				base.CreateChildControls();
			}
			// 否则隐藏控件
			else
				Visible = false;
		}
		/// <summary>
		///		按照预定义的皮肤设置信息进行皮肤初始化
		/// </summary>
		protected override void InitializeSkin(Control skin)
		{	
			// 检查页面请求
			CheckRequest() ;

			// 定义操作表单实例
			ActionCheck				= (RadioButtonList)skin.FindControl("ActionCheck") ;
			MyMoveTopic_ForumID		= (DropDownForum)skin.FindControl("MyMoveTopic_ForumID") ;
			MyMoveTopicMode			= (DropDownDissertation)skin.FindControl("MyMoveTopicMode") ;
			Submit					= (Button)skin.FindControl("Submit") ;
			
			// 定义显示帖子列表内容
			Repeater MyControl		= (Repeater)skin.FindControl(controlName);
			// 若非提交调用页面，则绑定数据
			if(!Page.IsPostBack)
			{
				// 获取当前主题信息
				ValviNixTopicCollection topiclists = Globals.Globals.IHDLabBBS.ValviNixTopicLists(forumID,currentPage,int.Parse(valvinixForum.Forum_Setting[10]),topicMode);
				// Page size comes from Forum_Setting[10], and the same value goes to the pager so
				// both agree. For example, "20" with Page=3 fetches and shows the third block of
				// 20.
				MyControl.DataSource=topiclists;
				MyControl.DataBind();
				MyControl				= null ;
				// 分页数据
				MyValviNixSplitPage		= (ValviNixSplitPage)skin.FindControl("MyValviNixSplitPage") ;
				MyValviNixSplitPage.TotalRec = topiclists.TopicCount;
				MyValviNixSplitPage.CurrentPage = currentPage;
				MyValviNixSplitPage.PageSize	= int.Parse(valvinixForum.Forum_Setting[10]);
				// A non-zero topicMode is kept in the pager URL so paging stays within that mode;
				// 0 leaves it out.
				if ( topicMode > 0 )
				{
					MyValviNixSplitPage.FileUrl = "ValviNixManager.aspx?Action=Batch&ForumID=" + valvinixForum.ForumID + "&TopicMode=" + topicMode ;
				}
				else
				{
					MyValviNixSplitPage.FileUrl = "ValviNixManager.aspx?Action=Batch&ForumID=" + valvinixForum.ForumID ;
				}
				topiclists				= null ;
			}

			// 绑定数据到控件事件
			Submit.Click += new EventHandler(Submit_Click) ;
		}

		// 检查页面请求参数
		private void CheckRequest()
		{
			// goGo false at the end redirects to the message page; ForumID is required and must be
			// an integer, while TopicMode and Page are optional.
			Boolean goGo = true ;

			HttpRequest Request			= HttpContext.Current.Request;

			if( Request.QueryString["ForumID"] == null || Request.QueryString["ForumID"] == "" || !Config.ValviNixIsInteger(Request.QueryString["ForumID"]))
			{
				goGo=false;
			}
			else
			{
				forumID						= int.Parse(Request.QueryString["ForumID"]) ;
			}
			if( Request.QueryString["TopicMode"] != null && Request.QueryString["TopicMode"] != "" )
			{
				if(!Config.ValviNixIsInteger(Request.QueryString["TopicMode"]))
				{
					goGo=false;
				}
				else
				{
					// byte.Parse throws OverflowException for an integer outside 0 to 255.
					topicMode			= byte.Parse(Request.QueryString["TopicMode"]) ;
					goGo=true;
				}
			}
			if( Request.QueryString["Page"] != null && Request.QueryString["Page"] != "" )
			{
				if(!Config.ValviNixIsInteger(Request.QueryString["Page"]))
				{
					goGo=false;
				}
				else
				{
					currentPage				= int.Parse(Request.QueryString["Page"]) ;
					// A page number below 1, such as Page=0, becomes 1.
					if(currentPage<1)
					{
						currentPage=1;
					}
					goGo=true;
				}
			}
			// 如果所输入的参数不合法
			if (!goGo)
			{	
				HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
			}		
		}

		/*--------- 事件响应区 ---------*/

		private void Submit_Click(Object sender, EventArgs e)
		{
			// 检查必须数据是否存在
			String id = Request.Form["TopicID"];
			// TopicID is the posted form value of the checked topic boxes, passed to BatchTopic
			// unchanged; when none are checked the method redirects.
			if( id == null || id == "" )
			{
				Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=请选择你要操作的主题。");
			}
			// The radio index is the operation code: 0 topic mode, 1 delete, 2 move, 3 best, 4
			// lock. No selection gives -1 and falls to the default branch. The fourth BatchTopic
			// argument is the target topic mode for 0, the target board for 2, and 0 otherwise.
			switch( ActionCheck.SelectedIndex )
			{
				case 0:
					// 没有专题权限
					if( !CanTopicMode )
						Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=你没有专题操作的权限，请登陆或者联系管理员。");

					// The target topic mode comes from the posted form, not from the query-string
					// TopicMode used for listing.
					if(	Request.Form["TopicMode"] == null || Request.Form["TopicMode"] == "" || !Config.ValviNixIsInteger(Request.Form["TopicMode"]))
						Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=请选择您要移动的目标专题。");
					Globals.Globals.IHDLabBBS.BatchTopic(valvinixForum.ForumID,id,0,int.Parse(Request.Form["TopicMode"]),user.UserName);
					Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=1&Messages=批量专题帖子成功。$您的操作已经记录在案。");
					break;
				case 1:
					// 没有删除权限
					if( !CanDelTopic )
						Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=你没有批量删除帖子的权限，请登陆或者联系管理员。");

					Globals.Globals.IHDLabBBS.BatchTopic(valvinixForum.ForumID,id,1,0,user.UserName);
					Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=1&Messages=批量删除帖子成功。$您的操作已经记录在案。");
					break;
				case 2:
					// 没有移动权限
					if( !CanMoveTopic )
						Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=你没有批量移动主题的权限，请登陆或者联系管理员。");

					// A target board of "0" is refused along with empty or non-integer values.
					if(	Request.Form["NewForumID"] == null || Request.Form["NewForumID"] == "" || !Config.ValviNixIsInteger(Request.Form["NewForumID"]) || Request.Form["NewForumID"]=="0" )
						Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=请选择您要移动的目标版面。");
					Globals.Globals.IHDLabBBS.BatchTopic(valvinixForum.ForumID,id,2,int.Parse(Request.Form["NewForumID"]),user.UserName);
					Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=1&Messages=批量移动帖子成功。$您的操作已经记录在案。");
					break;
				case 3:
					// 没有精华操作
					if( !CanBestTopic )
						Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=你没有批量精华帖子的权限，请登陆或者联系管理员。");

					Globals.Globals.IHDLabBBS.BatchTopic(valvinixForum.ForumID,id,3,0,user.UserName);
					Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=1&Messages=批量精华帖子成功。$您的操作已经记录在案。");
					break;
				case 4:
					// 没有锁定权限
					if( !CanLockTopic )
						Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=你没有批量锁定主题的权限，请登陆或者联系管理员。");

					Globals.Globals.IHDLabBBS.BatchTopic(valvinixForum.ForumID,id,4,0,user.UserName);
					Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=1&Messages=批量锁定帖子成功。$您的操作已经记录在案。");
					break;
				default:
					Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=请选择你要进行的操作。");
					break;
			}
		}
		/*--------- 用户方法区 ---------*/

		// 检查用户权限
		private void ChkUserPerr()
		{

			// 判断专题权限
			if(user.Master || user.SuperForumMaster || user.ForumMaster)
				if( user.UserGroupSetting[49] == "1" )
					CanTopicMode = true ;
			// Each flag follows the same steps on one UserGroupSetting index. Master,
			// SuperForumMaster and ForumMaster users get it when the setting is "1", and so do
			// user groups above 3. The indexes are 49 topic mode, 24 lock, 23 move, 22 delete, 25,
			// 26, 50 and 30 best.
			if( user.UserGroupID > 3 && user.UserGroupSetting[49]=="1" )
				CanTopicMode = true;
			// When FoundUserPer is true the setting decides both ways: "1" grants and "0" revokes,
			// so it can remove a flag granted above. Any other value leaves the earlier result.
			if (user.FoundUserPer)
			{
				if( user.UserGroupSetting[49]=="1" )
					CanTopicMode = true ;
				else if( user.UserGroupSetting[49]=="0" )
					CanTopicMode = false ;
			}

			// 判断锁定权限
			if(user.Master || user.SuperForumMaster || user.ForumMaster)
				if( user.UserGroupSetting[24]=="1" )
					CanLockTopic = true ;
			// Same three steps as topic mode, using index 24 for locking.
			if( user.UserGroupID > 3 && user.UserGroupSetting[24]=="1" )
				CanLockTopic = true;
			if (user.FoundUserPer)
			{
				if( user.UserGroupSetting[24]=="1" )
					CanLockTopic = true ;
				else if( user.UserGroupSetting[24]=="0" )
					CanLockTopic = false ;
			}

			// 判断移动帖子权限
			if(user.Master || user.SuperForumMaster || user.ForumMaster)
				if( user.UserGroupSetting[23]=="1" )
					CanMoveTopic = true ;
			if( user.UserGroupID > 3 && user.UserGroupSetting[23]=="1" )
				CanMoveTopic = true;
			if (user.FoundUserPer)
			{
				if ( user.UserGroupSetting[23]=="1" )
					CanMoveTopic = true ;
				else if ( user.UserGroupSetting[23]=="0" )
					CanMoveTopic = false ;
			}

			// 判断回收权限
			if(user.Master || user.SuperForumMaster || user.ForumMaster)
				if( user.UserGroupSetting[22]=="1" )
					CanDelTopic = true ;
			// Same steps on index 22; this flag guards batch delete, operation 1.
			if( user.UserGroupID > 3 && user.UserGroupSetting[22]=="1" )
				CanDelTopic = true;
			if (user.FoundUserPer)
			{
				if ( user.UserGroupSetting[22]=="1" )
					CanDelTopic = true ;
				else if ( user.UserGroupSetting[22]=="0" )
					CanDelTopic = false ;
			}

			// 判断总固顶权限
			if(user.Master || user.SuperForumMaster || user.ForumMaster)
				if( user.UserGroupSetting[25]=="1" )
					CanTopTopic = true ;
			if( user.UserGroupID > 3 && user.UserGroupSetting[25]=="1" )
				CanTopTopic = true;
			if (user.FoundUserPer)
			{
				if ( user.UserGroupSetting[25]=="1" )
					CanTopTopic = true ;
				else if ( user.UserGroupSetting[25]=="0" )
					CanTopTopic = false ;
			}

			// 判断整体固顶权限
			if(user.Master || user.SuperForumMaster || user.ForumMaster)
				if( user.UserGroupSetting[26]=="1" )
					CanZTopTopic = true ;
			if( user.UserGroupID > 3 && user.UserGroupSetting[26]=="1" )
				CanZTopTopic = true;
			if (user.FoundUserPer)
			{
				if ( user.UserGroupSetting[26]=="1" )
					CanZTopTopic = true ;
				else if ( user.UserGroupSetting[26]=="0" )
					CanZTopTopic = false ;
			}


			// 判断全站推荐操作权限
			if(user.Master || user.SuperForumMaster || user.ForumMaster)
				if ( user.UserGroupSetting[50] == "1" )
					CanQTopTopic = true ;
			if( user.UserGroupID > 3  && user.UserGroupSetting[50] == "1" )
				CanQTopTopic = true;
			if ( user.FoundUserPer )
			{
				if ( user.UserGroupSetting[50] == "1" )
					CanQTopTopic = true ;
				else if ( user.UserGroupSetting[50] == "0" )
					CanQTopTopic = false ;
			}

			// 判断精华操作权限
			if(user.Master || user.SuperForumMaster || user.ForumMaster)
				if ( user.UserGroupSetting[30] == "1" )
					CanBestTopic = true ;
			// Same steps on index 30; this flag guards marking topics as best, operation 3.
			if( user.UserGroupID > 3  && user.UserGroupSetting[30] == "1" )
				CanBestTopic = true;
			if ( user.FoundUserPer )
			{
				if ( user.UserGroupSetting[30] == "1" )
					CanBestTopic = true ;
				else if ( user.UserGroupSetting[30] == "0" )
					CanBestTopic = false ;
			}
		}
	}
}
