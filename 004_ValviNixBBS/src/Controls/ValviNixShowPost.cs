/*
 * Renders one page of posts in a topic as a skinned control. CreateChildControls resolves the
 * current forum, topic and user and redirects to the message page when one is missing or the user
 * may not view the topic, then picks the skin file. InitializeSkin reads the query string through
 * CheckRequest and fetches the page of posts. It binds them to a repeater whose ItemCreated
 * handler rewrites each post's online icon, signature, moderator links and floor label, and then
 * fills the pager, tree toggle, title, optional vote box and read counter. In tree mode (SkinType
 * 1) it also emits a hidden iframe that loads ValviNixShowTree.aspx for the same topic.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;
using ValviNix.XML;
using ValviNix.Config;
using System.Web;
using ValviNix.BBS.Enum;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// ValviNixShowPost 的摘要说明。
	/// </summary>
	[ParseChildren(true)]
	public class ValviNixShowPost : ChildControls
	{
		private ValviNixForum valvinixForum = null;
		private Components.ValviNixTopicList valvinixTopic= null;
		private ValviNixUser user = null;
		/// <summary>
		/// CheckRequest fills topicID, postID, skinType and currentPage from the query string.
		/// postID falls back to topicID, and currentPage stays at least 1.
		/// </summary>
		private int topicID=0;
		private int postID=0;
		private byte skinType=0;
		private int currentPage=1;
		private string skinFileName = "ValviNixShowPost.ascx";
		//控件名称
		[Bindable(true),Category("ClientID"),DefaultValue("ValviNixShowPost")]
		public string ControlName
		{
			set{controlName= value;}
		}
		private string controlName = "ValviNixShowPost";

		//在线图片
		[Bindable(true),Category("Skin"),DefaultValue("ofMale.gif")]
		public string OffMale
		{
			set{offMale = value;}
		}
		/// <summary>
		/// The four image names are appended to the skin image folder in
		/// ValviNixShowPost_ItemCreated. UserSex 1 picks the FeMale pair and any other value picks
		/// the Male pair.
		/// </summary>
		private string offMale = "ofMale.gif";

		[Bindable(true),Category("Skin"),DefaultValue("ofFeMale.gif")]
		public string OffFeMale
		{
			set{offFeMale = value;}
		}
		private string offFeMale = "ofFeMale.gif";

		[Bindable(true),Category("Skin"),DefaultValue("Male.gif")]
		public string Male
		{
			set{male = value;}
		}
		private string male = "Male.gif";

		[Bindable(true),Category("Skin"),DefaultValue("FeMale.gif")]
		public string FeMale
		{
			set{feMale = value;}
		}
		private string feMale = "FeMale.gif";
		

		
		//签名的分割线
		[Bindable(true),Category("Skin"),DefaultValue("----------------------------------------------<br>")]
		public string SignLine
		{
			set{signLine = value;}
		}
		private string signLine = "----------------------------------------------<br>";

		//主题管理按钮
		[Bindable(true),Category("Skin"),DefaultValue("")]
		public string ActionSeparator
		{
			set{actionSeparator = value;}
		}
		/// <summary>
		/// Goes before every action link except the first, so the edit link is never preceded by
		/// it.
		/// </summary>
		private string actionSeparator = "";

		[Bindable(true),Category("Skin"),DefaultValue("")]
		public string EditPost
		{
			set{editPost = value;}
		}
		/// <summary>
		/// Link texts for the action anchors. They are empty by default, so a skin that sets none
		/// gets anchors with only a title tooltip.
		/// </summary>
		private string editPost = "";

		[Bindable(true),Category("Skin"),DefaultValue("")]
		public string CopyPost
		{
			set{copyPost = value;}
		}
		private string copyPost = "";

		[Bindable(true),Category("Skin"),DefaultValue("")]
		public string BestPost
		{
			set{bestPost = value;}
		}
		private string bestPost = "";

		[Bindable(true),Category("Skin"),DefaultValue("")]
		public string LockPost
		{
			set{lockPost = value;}
		}
		string lockPost = "";
		[Bindable(true),Category("Skin"),DefaultValue("")]
		public string DeletePost
		{
			set{deletePost = value;}
		}
		private string deletePost = "";
		/// <summary>
		/// Indexed by casting ValviNixAction members, so the order of these entries has to match
		/// those enum values. Each entry becomes a link's title.
		/// </summary>
		private string[] actionString = "编辑这个帖子|删除跟帖|复制这个帖子到其它版面|解除精华|精华|解除单帖屏蔽|单帖屏蔽".Split('|');
		//楼层
		private string[] FloorString = "楼主|第<font class=\"FontClass1\">{$Floor$}</font>楼".Split('|');

		/// <summary>
		/// Running floor counter. CheckRequest seeds it with the count of posts on earlier pages,
		/// and each bound post increments it.
		/// </summary>
		private int floor = 0;

		/// <summary>
		/// Skin controls looked up in InitializeSkin. Apart from the vote box and ShowTreeList,
		/// they are used without a null check, so the skin must contain them.
		/// </summary>
		private ValviNixSplitPages MyValviNixSplitPage = null;
		private HyperLink HyTreeShow=null;
		private Literal ShowTitle = null;
		private ValviNixShowVote MyValviNixShowVote = null;
		private Literal ReadCount = null; 

	 
		public ValviNixShowPost()
		{ 
		}
		~ValviNixShowPost()
		{
			user = null;
			valvinixForum = null;
			valvinixTopic = null;
		}

		protected override void CreateChildControls()
		{
			// Response.Redirect(string) ends the current request, so a failed forum or topic
			// lookup does not run on with a null reference.
			ForumContext forumContext = new ForumContext();
			valvinixForum = forumContext.ValviNixForum;
			if(valvinixForum == null)
				HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=没有找到你所需要的版面。");
			forumContext =null;

			TopicContext topicContext = new TopicContext();
			valvinixTopic = topicContext.ValviNixTopic;
			if(valvinixTopic == null)
				HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数，您要查找的主题在系统暂时不存在！");
			topicContext = null;	

			ValviNixUsers hdlabuser = new ValviNixUsers();
			user = hdlabuser.GetUser;
			hdlabuser = null;
			// A user whose group setting at index 2 is "0" may open only topics they wrote. For
			// any other topic they are sent to the message page.
			if(user.UserGroupSetting[2] == "0" && user.UserID != valvinixTopic.UserID)
				HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=你在本版面没有查看其他人发布的主题的权限！");

			// The default skin file is used only when the page has not set one.
			if(SkinFileName==null)
				SkinFileName = skinFileName;
			base.CreateChildControls();
		}

		protected override void InitializeSkin(Control skin)
		{
			// Must run first, because it fills topicID, postID, currentPage, skinType and the
			// floor seed used by the query and the pager below.
			CheckRequest();
			Repeater repeater = (Repeater)skin.FindControl(controlName);
			// Attached before DataBind because ItemCreated fires during binding. The handler edits
			// each ValviNixPost before the item template's bindings read it.
			repeater.ItemCreated += new RepeaterItemEventHandler(ValviNixShowPost_ItemCreated);
			ValviNixTopicCollection valvinixTopicPostCollection = Globals.Globals.IHDLabBBS.ValviNixPostLists(valvinixForum.ForumID/*版面ID*/,topicID/*主题ID*/,postID/*帖子ID*/,currentPage/*读取的页数*/,int.Parse(valvinixForum.Forum_Setting[11])/*页尺寸*/,valvinixTopic.PostTable/*帖子分表ID*/,skinType);
			repeater.DataSource = valvinixTopicPostCollection;
			repeater.DataBind();
			repeater.Dispose();
			repeater = null;
			
			MyValviNixSplitPage=(ValviNixSplitPages)skin.FindControl("MyValviNixSplitPage");
			// The pager's total comes from the collection's TopicCount. Its page size comes from
			// the same forum setting the query used, so page numbers line up with the rows
			// fetched.
			MyValviNixSplitPage.TotalRec=valvinixTopicPostCollection.TopicCount;
			MyValviNixSplitPage.CurrentPage=currentPage;
			MyValviNixSplitPage.PageSize = int.Parse(valvinixForum.Forum_Setting[11]);
			string fileUrl = "ValviNixShowPost.aspx?ForumID="+valvinixForum.ForumID+"&TopicID="+valvinixTopic.TopicID+"";
			// postID is non-zero whenever a TopicID was given, since CheckRequest copies topicID
			// into it, so page links normally keep a PostID.
			if(postID != 0)
				fileUrl += "&PostID="+postID;
			MyValviNixSplitPage.FileUrl=fileUrl;
		
			valvinixTopicPostCollection = null;

			HyTreeShow=(HyperLink)skin.FindControl("HyTreeShow");
			ShowTitle = (Literal)skin.FindControl("ShowTitle");
			MyValviNixShowVote = (ValviNixShowVote)skin.FindControl("MyValviNixShowVote");
			// The vote box is optional in the skin. When present, it shows only for topics with
			// IsVote 1 and a positive VoteID.
			if(MyValviNixShowVote !=null)
				if(valvinixTopic.IsVote == 1 && valvinixTopic.VoteID > 0)
					MyValviNixShowVote.Visible = true;
				else
					MyValviNixShowVote.Visible = false;

			// The skin stores two image names in ImageUrl, separated by '|'. Tree mode shows index
			// 0 and links to SkinType=0. Flat mode shows index 1 and links to SkinType=1.
			string[] pTreeImg = HyTreeShow.ImageUrl.Split('|');
			string ParentTemplateUrl = this.Page.TemplateSourceDirectory;
			// Makes sure the template directory ends with '/', so "/bbs" becomes "/bbs/" before
			// paths are appended.
			if(ParentTemplateUrl.LastIndexOf("/") != (ParentTemplateUrl.Length - 1))
				ParentTemplateUrl = ParentTemplateUrl + "/";
			if(skinType == 1)
			{
				HyTreeShow.ImageUrl = ParentTemplateUrl+Globals.ValviNixSkin.GetImages() +pTreeImg[0];
				HyTreeShow.NavigateUrl = ParentTemplateUrl+"ValviNixShowPost.aspx?ForumID="+valvinixForum.ForumID.ToString()+"&TopicID="+topicID +"&PostID="+postID +"&SkinType=0";
			}
			else
			{
				HyTreeShow.ImageUrl = ParentTemplateUrl+Globals.ValviNixSkin.GetImages() + pTreeImg[1];
				HyTreeShow.NavigateUrl = ParentTemplateUrl+"ValviNixShowPost.aspx?ForumID="+valvinixForum.ForumID.ToString()+"&TopicID="+topicID +"&PostID="+postID +"&SkinType=1";
			}

			ShowTitle.Text = Config.Config.ValviNixTopicType(valvinixTopic.Title,valvinixTopic.TopicType);

			if(skinType == 1)
			{
				Literal ShowTreeList=(Literal)skin.FindControl("ShowTreeList");
				if( ShowTreeList != null)
				{
					// The zero-sized iframe named OnlineHiddenFrame loads ValviNixShowTree.aspx
					// for this topic and post. The two empty spans after it are placeholders with
					// fixed ids for client script.
					ShowTreeList.Text = "<iframe width=\"0\" height=\"0\" src=\"ValviNixShowTree.aspx?ForumID="+valvinixForum.ForumID+"&Page=1&TopicID="+valvinixTopic.TopicID+"&PostID="+postID+"&nowPostID="+postID+"\" name=\"OnlineHiddenFrame\"></iframe>\r\n";
					ShowTreeList.Text += "<span id=ShowTreeSpan></span>\r\n ";
					ShowTreeList.Text += "<table class=\"TableWidth\" align=\"center\"><tr><td><span id=ShowPageList></span></td></tr></table>\r\n";
				}
			}

			ReadCount=(Literal)skin.FindControl("ReadCount");
			// Shows ReadCount + 1 so the current visit is counted; for example, a stored 41
			// displays as 42.
			ReadCount.Text="您是本帖的第 <b>{$ReadCount$}</b> 个阅读者".Replace("{$ReadCount$}",Convert.ToString(valvinixTopic.ReadCount+1));

		}
		#region 分页贴显示相关
		/// <summary>
		/// Runs for every repeater item. Header, footer and separator items carry no DataItem,
		/// hence the null check.
		/// </summary>
		protected void ValviNixShowPost_ItemCreated(object sender,RepeaterItemEventArgs e)
		{
			Components.ValviNixPost post = null;
			post = (Components.ValviNixPost)e.Item.DataItem;

			if( post != null )
			{
				#region 在线状态判断
				TimeSpan onLineTimeSpan;
				onLineTimeSpan = new TimeSpan((long)0);
				// A poster counts as offline when hidden, or when the time since their last login
				// exceeds site setting [37,1] read as minutes; for example, 20 gives a 1200-second
				// limit.
				onLineTimeSpan = System.DateTime.Now.Subtract(post.UserLastLogin);
				if(post.UserHidden == (int)HiddenAction.Hidden ||
					onLineTimeSpan.TotalSeconds>int.Parse(Globals.Globals.ValviNixBBSInfo[37,1])*60)
				{//离开
					if(post.UserSex ==1)
						post.UserOnlinePic = "<img src=\""+Globals.ValviNixSkin.GetImages() +offFeMale+"\" align=\"absmiddle\" border=\"0\" alt=\"美女呀，离线，快来找我吧！\">";
						else
						post.UserOnlinePic = "<img src=\""+Globals.ValviNixSkin.GetImages() +offMale+"\" align=\"absmiddle\" border=\"0\" alt=\"帅哥哟，离线，有人找我吗？\">";
				}
				else
				{//在线
					if(post.UserSex ==1)
						post.UserOnlinePic = "<img src=\""+Globals.ValviNixSkin.GetImages() +feMale+"\" align=\"absmiddle\" border=\"0\" alt=\"美女呀，在线，快来找我吧！\">";
						else
						post.UserOnlinePic = "<img src=\""+Globals.ValviNixSkin.GetImages() +male+"\" align=\"absmiddle\" border=\"0\" alt=\"帅哥哟，在线，有人找我吗？\">";
				}
				#endregion
				#region 签名
				// The separator is prepended first. The lock and IsSign rules below may then clear
				// the whole signature, separator included.
				post.UserSign = signLine+post.UserSign;
				#endregion
				#region 管理操作
				// Every post gets edit, copy, best-toggle and lock-toggle links, and replies also
				// get a delete link. Each link passes ForumID, RootID as TopicID, and PostID.
				post.Action =  "<a href=\"ValviNixEditPost.aspx?ForumID="+post.ForumID +"&TopicID="+post.RootID+"&PostID="+post.PostID+"\" title=\""+actionString[(int)ValviNixAction.EditPost]+"\">"+editPost+"</a>";
				if(post.ParentID != 0)//根帖不允许删除
					post.Action +=  actionSeparator+"<a href=\"ValviNixPostings.aspx?Action=DelPost&ForumID="+post.ForumID +"&TopicID="+post.RootID+"&PostID="+post.PostID+"&UserID="+post.UserID+"\" title=\""+actionString[(int)ValviNixAction.DeletePost]+"\">"+deletePost+"</a>";
				post.Action +=  actionSeparator+"<a href=\"ValviNixPostings.aspx?Action=CopyPost&ForumID="+post.ForumID +"&TopicID="+post.RootID+"&PostID="+post.PostID+"&UserID="+post.UserID+"\" title=\""+actionString[(int)ValviNixAction.CopyPost]+"\">"+copyPost+"</a>";
				if(post.IsBest==1)
					post.Action +=  actionSeparator+"<a href=\"ValviNixPostings.aspx?Action=UnBest&ForumID="+post.ForumID +"&TopicID="+post.RootID+"&PostID="+post.PostID+"&UserID="+post.UserID+"\" title=\""+actionString[(int)ValviNixAction.Unbest]+"\">"+bestPost+"</a>";
				else
					post.Action +=  actionSeparator+"<a href=\"ValviNixPostings.aspx?Action=IsBest&ForumID="+post.ForumID +"&TopicID="+post.RootID+"&PostID="+post.PostID+"&UserID="+post.UserID+"\" title=\""+actionString[(int)ValviNixAction.Isbest]+"\">"+bestPost+"</a>";
				
				// A post whose author is locked (UserLock or SingleLock), or which is locked
				// itself, gets the unlock link, a fixed notice in place of its content and no
				// signature. Every other post gets the lock link.
				if(post.UserIsLocked == (int)LockSet.UserLock || 
					post.UserIsLocked == (int)LockSet.SingleLock ||
					post.IsLocked == (int)LockPostSet.LockPost)
				{
					post.Action +=  actionSeparator+"<a href=\"ValviNixPostings.aspx?Action=NoSingerLock&ForumID="+post.ForumID +"&TopicID="+post.RootID+"&PostID="+post.PostID+"&UserID="+post.UserID+"\" title=\""+actionString[(int)ValviNixAction.Nolock]+"\">"+lockPost+"</a>";
					post.Content = "================================<br><FONT color=#00008b>该用户发言已被管理员屏蔽</font><br>================================";
					post.UserSign = "";
				}
				else
				{
					post.Action +=  actionSeparator+"<a href=\"ValviNixPostings.aspx?Action=SingerLock&ForumID="+post.ForumID +"&TopicID="+post.RootID+"&PostID="+post.PostID+"&UserID="+post.UserID+"\" title=\""+actionString[(int)ValviNixAction.Lock]+"\">"+lockPost+"</a>";
				}
				#endregion
				#region 是否允许签名显示
				if(post.IsSign == 0)
					post.UserSign = "";
				#endregion
				#region 楼层值
				// Example: with page size 10 on page 3, floor is seeded to 20, so the posts are
				// labelled 20, 21 and so on. On page 1, the first post gets the FloorString[0]
				// label instead of a number.
				if(floor==0)
					post.Floor=this.FloorString[0];
				else
					post.Floor=this.FloorString[1].Replace("{$Floor$}",floor.ToString());
				floor++;
				#endregion
			}
			
			post = null;
		}
		#endregion

		/// <summary>
		/// Parses TopicID, PostID, Page and SkinType, and each value present must pass
		/// ValviNixIsInteger. error is true when the value checked is accepted. Each check
		/// overwrites it, and a final false redirects to the message page.
		/// </summary>
		private void CheckRequest()
		{
			bool error = true;
			HttpRequest Request=HttpContext.Current.Request;
			if(Request.QueryString["TopicID"] != null && Request.QueryString["TopicID"] != "" && Config.Config.ValviNixIsInteger(Request.QueryString["TopicID"]))
			{
				topicID = int.Parse(Request.QueryString["TopicID"]);
				error = true;
			}
			else
				error = false;


			if(Request.QueryString["PostID"] != null && Request.QueryString["PostID"] != "")
			{
				if( !Config.Config.ValviNixIsInteger(Request.QueryString["PostID"]))
					error = false;
				else
				{
					error = true;
					postID=int.Parse(Request.QueryString["PostID"]);
				}
			}

			// A missing or zero PostID falls back to the topic ID.
			if(postID ==0)
				postID = topicID;

			if(Request.QueryString["Page"] != null && Request.QueryString["Page"] != "")
			{
				if( !Config.Config.ValviNixIsInteger(Request.QueryString["Page"]))
				{
					error = false;
					currentPage=1;
				}
				else
				{
					currentPage=int.Parse(Request.QueryString["Page"]);
					// Pages below 1 are clamped to 1.
					if(currentPage < 1)
						currentPage = 1;
					error = true;
				}
			}

			if(Request.QueryString["SkinType"] != null && Request.QueryString["SkinType"] != "")
			{
				if( !Config.Config.ValviNixIsInteger(Request.QueryString["SkinType"]))
					error = false;
				else
				{
					// Only the value 1 is treated as tree mode in this control; any other value
					// renders the flat view.
					skinType= byte.Parse(Request.QueryString["SkinType"]);
					error = true;
				}
			}



			if (error==false)
				HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");

			// Seeds the floor counter with the number of posts on earlier pages, using the forum
			// page-size setting that the query also uses.
			floor=(currentPage-1)* int.Parse(valvinixForum.Forum_Setting[11]);
		}

		#region ShowAstro
		/// <summary>
		/// 星座判断
		/// </summary>
		/// <param name="UserBirthday">生日</param>
		/// <returns>星座</returns>
		private string ShowAstro(string UserBirthday)
		{
			if(UserBirthday!="")
			{
				string UserAstro = "";	//用户星座
				string[] birthdayList; 
				string birthday;//正式日期
				int userMonth,userDay,userYear;//年，月，日

				birthdayList = UserBirthday.Split(' ');
				birthday = birthdayList[0];

				userMonth=0;
				userDay=0;
				userYear=0;

				birthdayList = birthday.Split('-');
				userYear = int.Parse(birthdayList[0]);
				userMonth = int.Parse(birthdayList[1]);
				userDay = int.Parse(birthdayList[2]);

				
				switch(userMonth)
				{
					case 1: break;
					case 2: break;
					case 3: break;
					case 4: break;
					case 5: break;
					case 6: break;
					case 7: break;
					case 8: break;
					case 9: break;
					case 10: break;
					case 11: break;
					case 12: break;
				}


				return UserAstro;
			}
			else
				return string.Empty;
		}
		#endregion
	}
}
