/*
 * Manages a logged-in user's favourites, and guests are redirected away first. With no Action in
 * the query string, InitializeSkin lists one page of the user's favourites and sets up the pager.
 * Action=add builds a favourite from the topic and forum in the current context and stores it.
 * Action=del removes a favourite by FavID for the current user, and any other action is rejected.
 * Both add and del finish with a redirect to the message page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// ValviNixFavList 收藏夹列表
	/// </summary>
	public class ValviNixFavList:ChildControls
	{
		private string skinFileName="ValviNixFavList.ascx";
		public string ControlName
		{
			set{controlName=value;}
		}
		private ValviNixUser user=null;
		private System.Web.HttpRequest Request=HttpContext.Current.Request;
		private System.Web.HttpResponse Response=HttpContext.Current.Response;    
		private string controlName="ValviNixFavList";
		private int currentPage=1;
		/*============================================================*/
		public ValviNixFavList()
		{
			
		}
		/*============================================================*/
		protected override void CreateChildControls()
		{
			ValviNixUsers Users=new ValviNixUsers();
			user=Users.GetUser;
			Users=null;
			if (user.UserID==0) 
			{ 
				user=null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有查看本页的权限，请<a href=\"ValviNixLogin.aspx\">登陆</a>或者联系管理员。");
			}
			if (SkinFileName==null)  SkinFileName=skinFileName;
			base.CreateChildControls();
		}
		/*============================================================*/
		protected override void InitializeSkin(System.Web.UI.Control skin)
		{
			// A missing or empty Action means listing mode.
			if (Request.QueryString["Action"]==null || Request.QueryString["Action"]=="")
			{
				CheckRequest();
				// Setting [32,1] is the page size for both the query and the pager below, so the
				// two stay in step.
				Components.ValviNixFavList favs=Globals.Globals.IHDLabBBS.ValviNixFavList(user.UserID,currentPage,Int32.Parse(Globals.Globals.ValviNixBBSInfo[32,1]));
				Repeater repeater=(Repeater)skin.FindControl(controlName);
				repeater.DataSource=favs;
				repeater.DataBind();
				repeater=null;

				ValviNixSplitPage MyValviNixSplitPage=(ValviNixSplitPage)skin.FindControl("MyValviNixSplitPage");
				MyValviNixSplitPage.TotalRec=favs.FavCount;
				MyValviNixSplitPage.CurrentPage=currentPage;
				MyValviNixSplitPage.PageSize=Int32.Parse(Globals.Globals.ValviNixBBSInfo[32,1]);
				MyValviNixSplitPage.FileUrl="ValviNixFavList.aspx?";
			}
			else
			{
				// Trimming and lowercasing let " ADD " or "Del" match.
				string Action=Request.QueryString["Action"].Trim().ToLower();
				#region 加入收藏
				if (Action=="add")
				{
					TopicContext Context=new TopicContext();
					Components.ValviNixTopicList valvinixTopic=Context.ValviNixTopic;
					Context=null;
					// Both the topic and the forum must resolve from the request, or the user is
					// redirected before any favourite is built.
					if(valvinixTopic==null)  
						Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数，您要查找的主题在系统暂时不存在！");
					ForumContext valvinixContext=new ForumContext();
					ValviNixForum valvinixForum=valvinixContext.ValviNixForum;
					valvinixContext=null;
					if (valvinixForum == null) HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=没有找到你所需要的版面。");
					ValviNixFav outFav=new ValviNixFav();
					// The stored link points to the post page with both the forum id and the topic
					// id.
					outFav.PostUrl="ValviNixShowPost.aspx?ForumID="+valvinixForum.ForumID+"&TopicID="+valvinixTopic.TopicID;
					outFav.Topic=valvinixTopic.Title;
					outFav.UserID=user.UserID;
					outFav.UserName=user.UserName;
					valvinixTopic=null;
					valvinixForum=null;
					// A false result is reported as the topic already being in the favourites.
					if (Globals.Globals.IHDLabBBS.ValviNixAddFav(outFav))
					{
						outFav=null;
						Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=加入收藏成功。");
					}
					else
					{
						outFav=null;
						Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=你选择的主题已经在你的收藏夹中存在。");
					}
				}
				#endregion
				#region 删除收藏
				else if (Action=="del")
				{
					// FavID must be an integer. The current user's id is passed with it, and a
					// false result is reported as trying to delete someone else's entry.
					if (Request.QueryString["FavID"]==null || Request.QueryString["FavID"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["FavID"])) Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
					if (Globals.Globals.IHDLabBBS.DelValviNixFav(Int32.Parse(Request.QueryString["FavID"]),user.UserID))
						Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=删除收藏夹内容成功。");
					else
						Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=你不能删除别人收藏夹中的内容。");
				}
				#endregion
				else
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
			}
			user=null;
		}
		/*============================================================*/
		private void CheckRequest()
		{
			// Same page parsing as elsewhere: a missing or non-integer Page gives 1, and values
			// below 1 are clamped to 1.
			if (Request.QueryString["Page"]==null || Request.QueryString["Page"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["Page"])) 
				currentPage=1;
			else
				currentPage=Int32.Parse(Request.QueryString["Page"]);
			if (currentPage<1) 
				currentPage=1;
		}
		/*============================================================*/
	}
}
