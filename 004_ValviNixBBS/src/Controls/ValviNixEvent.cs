/*
 * Shows a paged list of event log entries, optionally limited to the forum in the current context.
 * CreateChildControls rejects users whose group setting [21] is "0" and records the forum id,
 * which stays 0 when no forum is given. InitializeSkin reads the page number, fetches one page of
 * logs, and binds them to the repeater named by controlName. It then sets up the pager with the
 * total count. While items are created, authors are masked for non-masters.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.BBS.Globals;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// ValviNixEvent:事件
	/// </summary>
	public class  ValviNixEvent:ChildControls
	{
		private System.Web.HttpRequest Request=HttpContext.Current.Request;
		private System.Web.HttpResponse Response=HttpContext.Current.Response;    
		private string skinFileName="ValviNixEvent.ascx";
		/// <summary>
		/// Settable so a skin can name a different repeater to bind.
		/// </summary>
		private string controlName="ValviNixEvent";
		public string ControlName
		{
			set{controlName=value;}
		}
		/// <summary>
		/// The page size comes from setting [32,1] and is parsed when the control is constructed.
		/// </summary>
		private int currentPage=1,pageSize=Int32.Parse(Globals.Globals.ValviNixBBSInfo[32,1]);
		private ValviNixUser user=null;
		private ValviNixForum valvinixForum=null;
		private int forumID=0;
		/*============================================================*/
		public ValviNixEvent()
		{
		}
		/*============================================================*/
		~ValviNixEvent()
		{
			user=null;
			valvinixForum=null;
		}
		/*============================================================*/
		protected override void CreateChildControls()
		{
			ValviNixUsers Users=new ValviNixUsers();
			user=Users.GetUser;
			Users=null;
			if (user.UserGroupSetting[21]=="0") 
			{ 
				user=null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有查看本页的权限，请<a href=\"ValviNixLogin.aspx\">登陆</a>或者联系管理员。");
			}

			ForumContext valvinixContext=new ForumContext();
			valvinixForum=valvinixContext.ValviNixForum;
			valvinixContext=null;
			// With no forum, forumID stays 0 and the pager URL below carries no ForumID.
			if (valvinixForum!=null) forumID=valvinixForum.ForumID;
			if (SkinFileName==null)  SkinFileName=skinFileName;
			base.CreateChildControls();
		}
		/*============================================================*/
		protected override void InitializeSkin(System.Web.UI.Control skin)
		{
			CheckRequest();
			ValviNixLogs logs=Globals.Globals.IHDLabBBS.ValviNixEvent(forumID,currentPage,pageSize);
			
			Repeater repeater=(Repeater)skin.FindControl(controlName);

			// The handler is attached before DataBind so it runs for the items this bind creates.
			repeater.ItemCreated+=new RepeaterItemEventHandler(repeater_ItemCreated);

			repeater.DataSource=logs;
			repeater.DataBind();

			ValviNixSplitPage MyValviNixSplitPage=(ValviNixSplitPage)skin.FindControl("MyValviNixSplitPage");
			MyValviNixSplitPage.CurrentPage=currentPage;
			MyValviNixSplitPage.PageSize=pageSize;
			MyValviNixSplitPage.TotalRec=logs.LogCount;
			string strUrl="ValviNixEvent.aspx?";
			if (forumID>0) strUrl+="ForumID="+forumID;
			MyValviNixSplitPage.FileUrl=strUrl;
			MyValviNixSplitPage.DefaultText="事件数";
			logs=null;
		}
		/*============================================================*/
		protected void repeater_ItemCreated(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
		{
			// DataItem is null for header, footer and separator items, hence the null check. A
			// non-master sees the author as "保密" when no forum is selected, or when the forum's
			// setting [40] is "0".
			ValviNixLog log=(ValviNixLog)e.Item.DataItem;
			if (log!=null && user.Master!=true)
			{
				if (forumID==0) log.Author="保密";
				else
					if (valvinixForum.Forum_Setting[40]=="0") log.Author="保密";
			}
			log=null;
		}
		/*============================================================*/
		private void CheckRequest()
		{
			// A missing, empty or non-integer Page falls back to 1, and values below 1 are
			// clamped. For example, Page=-3 gives 1. No upper bound is applied.
			if (Request.QueryString["Page"]==null || Request.QueryString["Page"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["Page"])) 
				currentPage=1;
			else
				currentPage=Int32.Parse(Request.QueryString["Page"]);
			if (currentPage<1) 
				currentPage=1;
		}
		/*============================================================*/
	}
	/*============================================================*/
}
