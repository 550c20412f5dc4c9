/*
 * Lists the topics of one forum, one page at a time. OnLoad resolves the forum from ForumContext
 * and redirects when none is found; CreateChildControls, the skin setup and the item handler all
 * read that forum's settings, and OnUnload drops the reference. When the skin is initialized,
 * CheckRequest reads ForumID, TopicMode and Page from the query string. One page of topics is then
 * fetched and bound to a repeater, the pager is set up, and the forum's masters, picture,
 * description and name are copied into the skin. As each topic item is created, it receives a tree
 * toggle, a state icon and, for topics that span several pages, a row of page links.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ValviNix.Config;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls
{
	public class ValviNixTopicList : ChildControls
	{

		//版面ID
		private int forumID=0;

		//话题模式
		private byte topicMode=0;

		//当前页
		private int currentPage=1;

		//皮肤文件
		private string skinFileName="ValviNixTopicList.ascx";

		//控件ID
		private string controlName="ValviNixTopicList";

		//树型展开图片
		private string treeNodeExpand="plus.gif";

		//树型未展开图片
		private string treeNodeClose="nofollow.gif";

		//全局固顶图片
		private string allTop="alltop.gif";

		//区固顶图片
		private string areaTop="areatop.gif";

		//固顶图片
		private string top="top.gif";

		//话题状态图片
		private string openTopic="opentopic.gif";

		//热门话题状态图片
		private string hotTopic="hottopic.gif";

		//锁定话题状态图片
		private string lockTopic="locktopic.gif";

		//精华话题状态图片
		private string bestTopic="besttopic.gif";

		//投票话题状态图片
		private string voteTopic="votetopic.gif";

		//分页图片
		private string pageListPic="pagelist.gif";

		//分页控件
		private ValviNixSplitPage MyValviNixSplitPage=null;

		//版主信息
		private System.Web.UI.WebControls.Literal ShowForumMaster=null;

		//版面图片
		private System.Web.UI.WebControls.Literal ShowForumPic=null;

		//版面说明
		private System.Web.UI.WebControls.Literal ShowForumReadme=null;

		//版面名称
		private System.Web.UI.WebControls.Literal ShowForumName=null;

		#region 主要属性

		/// <summary>
		/// 控件 ID
		/// </summary>
		public string ControlName
		{
			set
			{
				controlName=value;
			}
		}

		/// <summary>
		/// 树型展开图片
		/// </summary>
		public string TreeNodeExpand
		{
			set
			{
				treeNodeExpand=value;
			}
		}

		/// <summary>
		/// 树型未展开图片
		/// </summary>
		public string TreeNodeClose
		{
			set
			{
				treeNodeClose=value;
			}
		}

		/// <summary>
		/// 全局固顶图片
		/// </summary>
		public string AllTop
		{
			set
			{
				allTop=value;
			}
		}

		/// <summary>
		/// 区固顶图片
		/// </summary>
		public string AreaTop
		{
			set
			{
				areaTop=value;
			}
		}

		/// <summary>
		/// 固顶图片
		/// </summary>
		public string Top
		{
			set
			{
				top=value;
			}
		}

		/// <summary>
		/// 话题状态图片
		/// </summary>
		public string OpenTopic
		{
			set
			{
				openTopic=value;
			}
		}

		/// <summary>
		/// 热点话题状态图片
		/// </summary>
		public string HotTopic
		{
			set
			{
				hotTopic=value;
			}
		}

		/// <summary>
		/// 锁定话题状态图片
		/// </summary>
		public string LockTopic
		{
			set
			{
				lockTopic=value;
			}
		}

		/// <summary>
		/// 精华话题状态图片
		/// </summary>
		public string BestTopic
		{
			set
			{
				bestTopic=value;
			}
		}

		/// <summary>
		/// 投票话题状态图片
		/// </summary>
		public string VoteTopic
		{
			set
			{
				voteTopic=value;
			}
		}

		/// <summary>
		/// 分页图片
		/// </summary>
		public string PageListPic
		{
			set
			{
				pageListPic=value;
			}
		}
		#endregion

		//这里是框架区
		private ValviNix.BBS.Components.ValviNixForum valvinixForum=null;

		/// <summary>
		/// Overrides method OnLoad 
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			ForumContext valvinixForumContext=new ForumContext();
			valvinixForum=valvinixForumContext.ValviNixForum;
			// A missing forum redirects to the message page. Response.Redirect ends the response,
			// so the later stages never see a null forum.
			if(valvinixForum==null)
			{
				HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=没有找到你所需要的版面。");
			}
			valvinixForumContext=null;
			base.OnLoad(e);
		}

		/// <summary>
		/// 重载卸载函数
		/// </summary>
		/// <param name="e"></param>
		protected override void OnUnload(EventArgs e)
		{
			valvinixForum=null;
			base.OnUnload(e);
		}

		/// <summary>
		/// 重载创建子控件方法
		/// </summary>
		protected override void CreateChildControls()
		{
			// When setting 0 of the forum is "1", the list is hidden and no skin is chosen or
			// loaded.
			if(valvinixForum.Forum_Setting[0]=="1")
			{
				Visible=false;
			}
			else
			{
				if(SkinFileName==null) SkinFileName=skinFileName;
				base.CreateChildControls();
			}
		}

		/// <summary>
		/// 重载皮肤处理函数
		/// </summary>
		/// <param name="skin"></param>
		protected override void InitializeSkin(Control skin)
		{
			// CheckRequest must run first: it fills forumID, currentPage and topicMode for the
			// query below, or redirects on bad input.
			CheckRequest();
			Repeater rp=(Repeater)skin.FindControl(controlName);
			rp.ItemCreated+=new RepeaterItemEventHandler(ValviNixTopicList_ItemCreated);

			// Setting 10 of the forum is the number of topics per page. It is used both here for
			// the query and below for the pager.
			ValviNixTopicCollection topicCollection=ValviNix.BBS.Globals.Globals.IHDLabBBS.ValviNixTopicLists(forumID,currentPage,int.Parse(valvinixForum.Forum_Setting[10]),topicMode);
			rp.DataSource=topicCollection;
			rp.DataBind();
			rp=null;

			//设置分页
			MyValviNixSplitPage=(ValviNixSplitPage)skin.FindControl("MyValviNixSplitPage");		
			// The pager's total comes from the collection's TopicCount.
			MyValviNixSplitPage.TotalRec=topicCollection.TopicCount;
			MyValviNixSplitPage.CurrentPage=currentPage;
			MyValviNixSplitPage.PageSize=int.Parse(valvinixForum.Forum_Setting[10]);
			// TopicMode enters the pager URL only when it is above zero, so the default mode keeps
			// the shorter URL. The forum ID in the URL comes from the loaded forum, not from the
			// query string.
			if(topicMode>0)
			{
				MyValviNixSplitPage.FileUrl="ValviNixTopicList.aspx?ForumID="+valvinixForum.ForumID+"&TopicMode="+topicMode;
			}
			else
			{
				MyValviNixSplitPage.FileUrl="ValviNixTopicList.aspx?ForumID="+valvinixForum.ForumID;
			}
			topicCollection=null;

			//设置版面信息
			ShowForumMaster=(Literal)skin.FindControl("ShowForumMaster");
			// ShowForumMaster is used without a null check, so the skin must contain it. The
			// picture, description and name literals below are optional.
			ShowForumMaster.Text=valvinixForum.ShowForumMaster;
			
			ShowForumPic=(Literal)skin.FindControl("ShowForumPic");
			if(ShowForumPic!=null)
			{
				ShowForumPic.Text=valvinixForum.ShowForumPic;
			}

			ShowForumReadme=(Literal)skin.FindControl("ShowForumReadme");
			if(ShowForumReadme!=null)
			{
				ShowForumReadme.Text=valvinixForum.ForumReadme;
			}

			ShowForumName=(Literal)skin.FindControl("ShowForumName");
			if(ShowForumName!=null)
			{
				ShowForumName.Text=valvinixForum.ForumName;
			}
		}

		/// <summary>
		/// 重载 ItemCreated 方法
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void ValviNixTopicList_ItemCreated(object sender, RepeaterItemEventArgs e)
		{
			ValviNix.BBS.Components.ValviNixTopicList dataItem=null;
			dataItem = (ValviNix.BBS.Components.ValviNixTopicList) e.Item.DataItem;
			// Items rebuilt without data have no DataItem and are skipped. ItemCreated fires
			// before the item binds, so the template shows the HTML generated here.
			if (dataItem != null)
			{
				string[] forumSetting=valvinixForum.Forum_Setting;
				//处理主题树型状态
				if(dataItem.ReplyCount>0)
				{
					// A topic with replies gets a link that loads its reply tree into the frame
					// named OnlineHiddenFrame. A topic without replies gets a plain image.
					dataItem.TreeNode="<a href=\"ValviNixShowTree.aspx?ForumID="+dataItem.ForumID+"&TopicID="+dataItem.TopicID+"&Action=TopicList&ReAction=1\" target=\"OnlineHiddenFrame\" Title=\"展开帖子列表\"><img src=\""+ValviNix.BBS.Globals.ValviNixSkin.GetImages()+treeNodeExpand+"\" align=\"absmiddle\" border=\"0\"></a>";
				}
				else
				{
					dataItem.TreeNode="<img src=\""+ValviNix.BBS.Globals.ValviNixSkin.GetImages()+treeNodeClose+"\" align=\"absmiddle\" border=\"0\">";
				}
				
				//处理主题状态图片
				if(dataItem.IsTop==3)
				{
					// The first matching case wins, in this order: board-wide top (3), area top
					// (2), top (1), best, vote, locked, hot, then open. A locked best topic
					// therefore shows the best icon.
					dataItem.StatePic="<img src=\""+ValviNix.BBS.Globals.ValviNixSkin.GetImages()+allTop+"\" align=\"absmiddle\" border=\"0\" alt=\"总固顶主题\">";
				}
				else if(dataItem.IsTop==2)
				{
					dataItem.StatePic="<img src=\""+ValviNix.BBS.Globals.ValviNixSkin.GetImages()+areaTop+"\" align=\"absmiddle\" border=\"0\" alt=\"区固顶主题\">";
				}
				else if(dataItem.IsTop==1)
				{
					dataItem.StatePic="<img src=\""+ValviNix.BBS.Globals.ValviNixSkin.GetImages()+top+"\" align=\"absmiddle\" border=\"0\" alt=\"固顶主题\">";
				}
				else if(dataItem.IsBest==1)
				{
					dataItem.StatePic="<img src=\""+ValviNix.BBS.Globals.ValviNixSkin.GetImages()+bestTopic+"\" align=\"absmiddle\" border=\"0\" alt=\"精华主题\">";
				}
				else if(dataItem.IsVote==1)
				{
					dataItem.StatePic="<img src=\""+ValviNix.BBS.Globals.ValviNixSkin.GetImages()+voteTopic+"\" align=\"absmiddle\" border=\"0\" alt=\"投票主题\">";
				}
				else if(dataItem.IsLocked==1)
				{
					dataItem.StatePic="<img src=\""+ValviNix.BBS.Globals.ValviNixSkin.GetImages()+lockTopic+"\" align=\"absmiddle\" border=\"0\" alt=\"锁定的主题\">";
				}
				else if(dataItem.ReplyCount>=int.Parse(forumSetting[26]))
				{
					// A topic is hot when its reply count reaches setting 26. With a threshold of
					// 20, a topic with 20 replies and none of the earlier flags shows the hot
					// icon.
					dataItem.StatePic="<img src=\""+ValviNix.BBS.Globals.ValviNixSkin.GetImages()+hotTopic+"\" align=\"absmiddle\" border=\"0\" alt=\"热门主题\">";
				}
				else
				{
					dataItem.StatePic="<img src=\""+ValviNix.BBS.Globals.ValviNixSkin.GetImages()+openTopic+"\" align=\"absmiddle\" border=\"0\" alt=\"开放主题\">";
				}

				//处理该主题的分页
				//初始化分页值
				int totalPageNum=1;
				//设置分页
				// The topic's pages hold its first post and the replies, ReplyCount+1 posts in all.
				if(dataItem.ReplyCount+1>int.Parse(forumSetting[11]))
				{
					// Rounds the page count up, using setting 11 as posts per page. For example,
					// 24 replies at 10 per page make 25 posts; 25 % 10 is 5, so 25 / 10 + 1 gives
					// 3 pages.
					if((dataItem.ReplyCount+1)%int.Parse(forumSetting[11])==0)
					{
						totalPageNum=(dataItem.ReplyCount+1)/int.Parse(forumSetting[11]);
					}						
					else
					{
						totalPageNum=(dataItem.ReplyCount+1)/int.Parse(forumSetting[11])+1;
					}
					//当主题总页数大于 1 的情况
					if(totalPageNum>1)
					{						
						dataItem.PageList="[ <img src=\""+ValviNix.BBS.Globals.ValviNixSkin.GetImages()+pageListPic+"\" align=\"absmiddle\" border=\"0\">";
						// Links start at page 2, and pages 2 to 9 are always linked. With exactly
						// 10 pages, page 10 is linked too. With more, page 10 becomes "...." and
						// only the last page is linked after it, so 15 pages give links 2–9,
						// "....", 15.
						for(int i=2;i<=totalPageNum;i++)
						{
							if(i<10)
							{
								dataItem.PageList+="<a href=\"ValviNixShowPost.aspx?ForumID="+dataItem.ForumID+"&TopicID="+dataItem.TopicID+"&Page="+i.ToString()+"\"><font class=FontClass1> "+i.ToString()+" </font></a>";			
							}							
							if(totalPageNum == 10 && i == 10)
							{
								dataItem.PageList += "<a href=\"ValviNixShowPost.aspx?ForumID=" + dataItem.ForumID + "&TopicID=" + dataItem.TopicID + "&Page=" + i.ToString() + "\"><font class=FontClass1> " + i.ToString() + " </font></a>";
							}
							else if(totalPageNum>10 && i==10)
							{
								dataItem.PageList+="....";
							}
							else if(totalPageNum>10 && i==totalPageNum)
							{
								dataItem.PageList += "<a href=\"ValviNixShowPost.aspx?ForumID=" + dataItem.ForumID + "&TopicID=" + dataItem.TopicID + "&Page=" + i.ToString() + "\"><font class=FontClass1> " + i.ToString() + " </font></a>";
							}
						}
						dataItem.PageList+=" ]";
					}
				}
				// LastUpdateUrl receives the page count as text. It is "1" when the topic fits on
				// one page.
				dataItem.LastUpdateUrl=totalPageNum.ToString();
			}
			dataItem=null;
		}

		#region 辅助部分
		/// <summary>
		/// 检查用户传递参数是否合法
		/// </summary>
		private void CheckRequest()
		{
			//标记变量:
			bool verify=true;
			//HttpRequest 对象
			HttpRequest Request=HttpContext.Current.Request;  

			//检查 ForumID
			if(Request.QueryString["ForumID"]==null||Request.QueryString["ForumID"]==""||!ValviNix.Config.Config.ValviNixIsInteger(Request.QueryString["ForumID"]))
			{
				// A missing, empty or non-integer ForumID marks the request invalid.
				verify=false;
			}
			else
			{
				forumID=int.Parse(Request.QueryString["ForumID"]);
			}
			//检查 topicMode
			if(Request.QueryString["TopicMode"]!=null&&Request.QueryString["TopicMode"]!="")
			{
				// TopicMode and Page are optional: when absent or empty they keep their defaults
				// of 0 and 1.
				if(!ValviNix.Config.Config.ValviNixIsInteger(Request.QueryString["TopicMode"]))
				{
					verify=false;
				}
				else
				{
					topicMode =byte.Parse(Request.QueryString["TopicMode"]);
					verify=true;
				}
			}

			if(Request.QueryString["Page"]!=null&&Request.QueryString["Page"]!="")
			{
				if(!ValviNix.Config.Config.ValviNixIsInteger(Request.QueryString["Page"]))
				{
					verify=false;
				}
				else
				{
					currentPage=int.Parse(Request.QueryString["Page"]);
					// A page number below 1 is raised to 1, so Page=0 shows the first page.
					if(currentPage<1) currentPage=1;
					verify=true;
				}
			}//<--检查 Page 如果推荐了对应参数-->

			//不合法的提示
			if(!verify)
			{
				// When verify is still false at this point, the user is sent to the message page
				// and the response ends.
				HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
			}
		}
		#endregion
	}//<--class 定义部分-->
}//<--namespace 定义部分-->
