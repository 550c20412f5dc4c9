/*
 * Renders the reply tree of a topic, either around one post or as a topic-wide list, and emits
 * client script that drives paging in the calling page. CreateChildControls resolves the forum and
 * topic, chooses topic mode when Action is "topiclist" in any case, and picks the matching skin
 * file. InitializeSkin checks the query through CheckRequest and fetches one page of the tree. It
 * then binds the rows with a mode-specific ItemCreated handler that escapes titles for JavaScript
 * strings, and registers the script for that mode.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.Config;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// ValviNixShowTree 的摘要说明。
	/// </summary>
	[ParseChildren(true)]
	public class ValviNixShowTree : ChildControls
	{
		/// <summary>
		/// Captured from HttpContext.Current when the control is constructed, so it has to be
		/// created during a request.
		/// </summary>
		HttpRequest Request = HttpContext.Current.Request;
		HttpResponse Response = HttpContext.Current.Response;
		private string skinFileName = "ValviNixShowTree.ascx";

		[Bindable(true),Category("Skin"),DefaultValue("ValviNixTopicShowTree.ascx")]
		public string TopicSkinFileName 
		{
			set
			{
				topicSkinFileName = value;
			}
		}

		//控件名称
		[Bindable(true),Category("ClientID"),DefaultValue("ValviNixTreeList")]
		public string ControlName
		{
			set{controlName= value;}
		}
		private string controlName = "ValviNixTreeList";

		private ValviNixForum valvinixForum = null;
		private Components.ValviNixTopicList valvinixTopic= null;
		private int currentPage=1;
		/// <summary>
		/// Page size is read from site setting [32,1] at construction, not from the forum's own
		/// settings.
		/// </summary>
		private int pageSize = int.Parse(Globals.Globals.ValviNixBBSInfo[32,1]);
		private int nowPostID=0;
		private string topicSkinFileName=@"ValviNixTopicShowTree.ascx";
		private bool isTopic=false;

		public ValviNixShowTree()
		{
		}

		~ValviNixShowTree()
		{
			valvinixForum = null;
			valvinixTopic = null;
		}


		protected override void CreateChildControls()
		{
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

			#region Action

			if(Request.QueryString["Action"] == null || Request.QueryString["Action"] == "")
				isTopic = false;
			else
			if(Request.QueryString["Action"].Trim().ToLower() == "topiclist")
				isTopic = true;
			else isTopic = false;

			#endregion

			// Discards saved view state of child controls, so the chosen skin starts without
			// earlier child state.
			ClearChildViewState();

			if(isTopic)
				SkinFileName = topicSkinFileName;
			else
				SkinFileName = skinFileName;

			base.CreateChildControls();
		}

		protected override void InitializeSkin(Control skin)
		{
			// Runs here, after isTopic was set in CreateChildControls, because it skips PostID
			// checks in topic mode.
			CheckRequest();
			TreeMode treeMode=TreeMode.Nomal;
			if(isTopic)
				treeMode = TreeMode.Topic; 
			ValviNixTopicCollection valvinixTopicPostCollection = Globals.Globals.IHDLabBBS.ShowTreeList(valvinixForum.ForumID/*版面ID*/,valvinixTopic.TopicID,currentPage/*读取的页数*/,pageSize/*页尺寸*/,valvinixTopic.PostTable/*帖子分表ID*/,treeMode
				);
			Repeater repeater = (Repeater)skin.FindControl(controlName);
			if(!isTopic)
				repeater.ItemCreated += new RepeaterItemEventHandler(repeater_ItemCreated);
			else
				repeater.ItemCreated += new RepeaterItemEventHandler(Topicrepeater_ItemCreated);
			repeater.DataSource = valvinixTopicPostCollection;
			repeater.DataBind();
			repeater.Dispose();
			repeater = null;

			if(isTopic)
			{
				string jsStr = "<script language=\"javascript\">\r\n var ForumID='"+valvinixForum.ForumID+"';\r\n var TopicID='"+valvinixTopic.TopicID+"';\r\n </script>";
				Page.RegisterClientScriptBlock("Script",jsStr);
				// With ReAction=1, the script writes the pager into the parent document's followTd
				// cell for this topic. Otherwise it hides the parent's follow rows and adds a
				// plus-image link that reloads this page into OnlineHiddenFrame with ReAction=1.
				if(Request.QueryString["ReAction"] == "1")
				{
					jsStr = "<script language=\"javascript\">\r\n tmpstr += showpage("+currentPage+","+valvinixTopicPostCollection.TopicCount.ToString()+","+this.pageSize+","+this.valvinixForum.ForumID+","+ valvinixTopic.TopicID +");\r\n parent.document.getElementById(\"followTd"+valvinixTopic.TopicID +"\").innerHTML = tmpstr;</script>";
				}
				else
				{
					jsStr = "<script language=\"javascript\">\r\n if(document.all)\r\n {\r\n parentfollow.style.display=\"none\";\r\n }\r\n parentfollowTd.style.display=\"none\";\r\n parentfollowImg.innerHTML='<a href=\"ValviNixShowTree.aspx?ForumID="+valvinixForum.ForumID+"&TopicID="+valvinixTopic.TopicID+"&Action=TopicList&ReAction=1\" target=\"OnlineHiddenFrame\"  title=\"展开帖子列表\"><img src=\""+Globals.ValviNixSkin.GetImages()+"plus.gif\" border=\"0\" ></a>';</script>";
				}
				Page.RegisterStartupScript("Script1",jsStr);
			}
			else
			{
				// PostID is inserted from the raw query string. In this mode CheckRequest has
				// already redirected unless it is an integer of at least 1.
				string cScript = "<script language=\"javascript\">\r\n showpage("+currentPage+","+valvinixTopicPostCollection.TopicCount+","+this.pageSize+","+this.valvinixForum.ForumID+","+ valvinixTopic.TopicID +",";
				cScript += ""+Request.QueryString["PostID"]+","+nowPostID+");\r\n </script>";
				Page.RegisterStartupScript("Script2",cScript);
			}
		}

		#region 列表显示相关
		private void repeater_ItemCreated(object sender,RepeaterItemEventArgs e)
		{
			Components.ValviNixPost post = (Components.ValviNixPost)e.Item.DataItem;
			if(post != null)
			{
				if(post.PostID == nowPostID)
					post.Topic = "<font class=\"FontClass1\">" + post.Topic + "</font>";
				// Backslashes are doubled before quotes are escaped, so the backslashes added for
				// quotes are not doubled again. Line breaks are removed so the title fits one
				// single-quoted script string; for example, it's becomes it\'s.
				post.Topic = post.Topic.Replace("\\","\\\\").Replace("'","\\'").Replace("\r","").Replace("\n","");
				// Indents Content by Layer - 1 groups of four non-breaking spaces, so Layer 3 gets
				// two groups and Layer 1 gets none.
				for(int i = 1;i<=post.Layer;i++)
				{
					if(i>1)
						post.Content = "&nbsp;&nbsp;&nbsp;&nbsp;" + post.Content;
				}
			}
			post = null;
		}


		private void Topicrepeater_ItemCreated(object sender,RepeaterItemEventArgs e)
		{
			Components.ValviNixPost post = (Components.ValviNixPost)e.Item.DataItem;
			if(post != null)
				post.Topic = post.Topic.Replace("\\","\\\\").Replace("'","\\'").Replace("\r","").Replace("\n","");
			post = null;
		}
		#endregion

		private void CheckRequest()
		{
			if(!isTopic)
			{
				bool error = false;
				// In post mode, PostID must be an integer of at least 1. NowPostID falls back to
				// PostID when it is missing, not an integer, or below 1.
				if(Request.QueryString["PostID"] == null || Request.QueryString["PostID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["PostID"]))
					error = true;
				else if(int.Parse(Request.QueryString["PostID"])<1)
					error = true;

				if(error)
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");

				if(Request.QueryString["NowPostID"] == null || Request.QueryString["NowPostID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["NowPostID"]))
				{
					nowPostID = int.Parse(Request.QueryString["PostID"]);
				}
				else if(int.Parse(Request.QueryString["NowPostID"])<1)
				{
					nowPostID = int.Parse(Request.QueryString["PostID"]);
				}
				else
				{
					nowPostID = int.Parse(Request.QueryString["NowPostID"]);
				}

			}

			// Page falls back to 1 when missing or not an integer, and is clamped to at least 1.
			if(Request.QueryString["Page"] == null || Request.QueryString["Page"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["Page"]))
				currentPage=1;
			else
				currentPage=int.Parse(Request.QueryString["Page"]);
			if(currentPage < 1)
				currentPage = 1;
		}
	}
}
