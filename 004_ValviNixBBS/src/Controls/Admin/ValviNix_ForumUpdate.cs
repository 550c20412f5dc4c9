/*
 * Admin tools that rebuild forum statistics and repair post data. CreateChildControls picks a mode
 * from the action type: Update runs a forum rebuild directly and ends the response, Default loads
 * the skin, and anything else hides the control. The long-running handlers share one pattern:
 * validate input, raise the script timeout, and clear the parent's controls. They then draw the
 * progress page with ValviNix_Flush.WriterBar using IDs img1 and txt1, and pass those same IDs to
 * a ValviNixUpdate method.
 */
namespace ValviNix.BBS.Controls.Admin
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	/// <summary>
	/// 更新论坛数据。
	/// </summary>
	public class ValviNix_ForumUpdate : AdminBase
	{
		private string skinFileName="ValviNix_ForumUpdate.ascx";
		private HttpRequest Request=HttpContext.Current.Request;
		private HttpResponse Response=HttpContext.Current.Response;
		private TextBox LastInfo_BeginID=null;
		private TextBox LastInfo_EndID=null;
		private CheckBox LastInfo_All=null;
		private TextBox UBB_BeginID=null;
		private TextBox UBB_EndID=null;
		private TextBox UpdateDate=null;
		private CheckBox UBB_All=null;
		private CheckBox IsDelHtml=null;
		private Button Submit_UpdateForum=null;
		private Button Submit_UpdateAll=null;
		private Button Submit_Repair=null;
		private Button Submit_UpdateUBB=null;
		private Button Submit_UpdateTopTopic=null;



		public ValviNix_ForumUpdate()
		{
		}



		protected override void CreateChildControls()
		{
			// In Update mode the control renders nothing itself. Response.End stops the page after
			// the streamed progress output, so no further markup follows it.
			if(BBS.Globals.Action.ActionType()==BBS.Enum.ActionType.Update)
			{
				this.Visible=false;
				this.Forum_Update();
				Response.End();
			}
			else if(BBS.Globals.Action.ActionType()==BBS.Enum.ActionType.Default)
			{
				if(SkinFileName==null)
					SkinFileName=skinFileName;
				base.CreateChildControls();
			}
			else
				this.Visible=false;
		}



		protected override void InitializeSkin(Control skin)
		{
			this.LastInfo_BeginID=(TextBox) skin.FindControl("LastInfo_BeginID");
			this.LastInfo_EndID=(TextBox) skin.FindControl("LastInfo_EndID");
			this.LastInfo_All=(CheckBox) skin.FindControl("LastInfo_All");
			this.Submit_UpdateForum=(Button) skin.FindControl("Submit_UpdateForum");
			this.Submit_UpdateAll=(Button) skin.FindControl("Submit_UpdateAll");
			this.Submit_Repair=(Button) skin.FindControl("Submit_Repair");
			this.UBB_BeginID=(TextBox) skin.FindControl("UBB_BeginID");
			this.UBB_EndID=(TextBox) skin.FindControl("UBB_EndID");
			this.UpdateDate=(TextBox) skin.FindControl("UpdateDate");
			this.UBB_All=(CheckBox) skin.FindControl("UBB_All");
			this.IsDelHtml=(CheckBox) skin.FindControl("IsDelHtml");
			this.Submit_UpdateUBB=(Button) skin.FindControl("Submit_UpdateUBB");
			this.Submit_UpdateTopTopic=(Button) skin.FindControl("Submit_UpdateTopTopic");

			// Every button is wired on every request, so ASP.NET can raise whichever one was
			// posted.
			Submit_UpdateForum.Click +=new EventHandler(this.Submit_UpdateForum_Click);
			Submit_UpdateAll.Click +=new EventHandler(this.Submit_UpdateAll_Click);
			Submit_Repair.Click +=new EventHandler(this.Submit_Repair_Click);
			Submit_UpdateUBB.Click +=new EventHandler(this.Submit_UpdateUBB_Click);
			Submit_UpdateTopTopic.Click +=new EventHandler(this.Submit_UpdateTopTopic_Click);
		}
		#region 更新WEB事件代码
		private void Submit_UpdateAll_Click(object sender, System.EventArgs e)
		{
			BBS.Data.Admin.ValviNixUpdate update=new BBS.Data.Admin.ValviNixUpdate();
			BBS.Components.ValviNixBBSInfo myValviNixBBSInfo=update.ValviNix_UpdateAll();
			update=null;
			int topCount=0;
			// Splitting an empty string would yield one element, so the empty list is checked
			// first; a list of "12,15,20" counts as 3.
			if(myValviNixBBSInfo.TopTopicList!="")
					topCount=myValviNixBBSInfo.TopTopicList.Split(',').Length;
			// Each {$Name$} placeholder is replaced below by the matching value from the summary
			// returned by ValviNix_UpdateAll. TopTopicList is replaced by the count, not by the
			// list itself.
			string messages="更新论坛总数据成功！$全部论坛共有{$PostCount$}篇贴子，{$TopicCount$}篇主题，总固顶主题共{$TopTopicList$}篇，今日有{$TodayCount$}篇帖子，有{$UserCount$}用户，最新加入为{$LastUser$}。";
			messages=messages.Replace("{$TopicCount$}",myValviNixBBSInfo.TopicCount.ToString());
			messages=messages.Replace("{$PostCount$}",myValviNixBBSInfo.PostCount.ToString());
			messages=messages.Replace("{$TodayCount$}",myValviNixBBSInfo.TodayCount.ToString());
			messages=messages.Replace("{$UserCount$}",myValviNixBBSInfo.UserCount.ToString());
			messages=messages.Replace("{$TopTopicList$}",topCount.ToString());
			messages=messages.Replace("{$LastUser$}",myValviNixBBSInfo.LastUser);
			myValviNixBBSInfo=null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages="+messages);
		}



		private void Submit_UpdateForum_Click(object sender, System.EventArgs e)
		{
			// Clearing the parent's controls drops the page's normal skin output, so only the
			// streamed progress page reaches the browser.
			Parent.Controls.Clear();
			this.Forum_Update();
		}



		private void Forum_Update()
		{
			// ScriptTimeout is in seconds; this very large value keeps a long rebuild from being
			// cut off by the request timeout.
			HttpContext.Current.Server.ScriptTimeout=999999999;
			ValviNix_Flush.WriterBar("Images/bar3.gif","img1","txt1");
			int ForumID=0;
			// A missing, empty or non-integer ForumID falls back to 0.
			if(Request.QueryString["ForumID"]==null || Request.QueryString["ForumID"]=="" || !ValviNix.Config.Config.ValviNixIsInteger(Request.QueryString["ForumID"]))
				ForumID=0;
			else
				ForumID=int.Parse(Request.QueryString["ForumID"]);

			BBS.Data.Admin.ValviNixUpdate update=new BBS.Data.Admin.ValviNixUpdate();
			// These element IDs must match those given to WriterBar above, since they name the bar
			// image and the percent span on the page.
			update.Update_Forum(ForumID,"img1","txt1");
			update=null;
		}



		private void Submit_Repair_Click(object sender, System.EventArgs e)
		{

			// Both IDs must be integers, and End must not be below Begin: Begin 100 with End 50
			// redirects to the error message.
			if(LastInfo_BeginID.Text.Trim()=="" || !Config.Config.ValviNixIsInteger(LastInfo_BeginID.Text.Trim()))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			if(LastInfo_EndID.Text.Trim()=="" || !Config.Config.ValviNixIsInteger(LastInfo_EndID.Text.Trim()))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			if(int.Parse(LastInfo_EndID.Text.Trim())<int.Parse(LastInfo_BeginID.Text.Trim()))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			// These steps follow the checks because once WriterBar flushes output,
			// Response.Redirect can no longer send the browser elsewhere.
			HttpContext.Current.Server.ScriptTimeout=999999999;
			Parent.Controls.Clear();
			ValviNix_Flush.WriterBar("Images/bar3.gif","img1","txt1");

			BBS.Data.Admin.ValviNixUpdate update=new BBS.Data.Admin.ValviNixUpdate();
			update.Update_Post(int.Parse(LastInfo_BeginID.Text.Trim()),int.Parse(LastInfo_EndID.Text.Trim()),LastInfo_All.Checked,"img1","txt1");
			update=null;
		}



		private void Submit_UpdateUBB_Click(object sender, System.EventArgs e)
		{
			// Same rules as the repair range: two integers, with End not below Begin, checked
			// before any output is flushed.
			if(UBB_BeginID.Text.Trim()=="" || !Config.Config.ValviNixIsInteger(UBB_BeginID.Text.Trim()))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			if(UBB_EndID.Text.Trim()=="" || !Config.Config.ValviNixIsInteger(UBB_EndID.Text.Trim()))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			if(int.Parse(UBB_EndID.Text.Trim())<int.Parse(UBB_BeginID.Text.Trim()))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			HttpContext.Current.Server.ScriptTimeout=999999999;
			Parent.Controls.Clear();
			ValviNix_Flush.WriterBar("Images/bar3.gif","img1","txt1");

			BBS.Data.Admin.ValviNixUpdate update=new BBS.Data.Admin.ValviNixUpdate();
			update.Update_UBB(int.Parse(UBB_BeginID.Text.Trim()),int.Parse(UBB_EndID.Text.Trim()),UBB_All.Checked,"img1","txt1");
			update=null;
		}



		#region 固顶主题修复
		private void Submit_UpdateTopTopic_Click(object sender, System.EventArgs e)
		{
			// This handler has no input to validate, so controls are cleared at once. ForumID is
			// read the same way as in Forum_Update and defaults to 0.
			Parent.Controls.Clear();
			HttpContext.Current.Server.ScriptTimeout=999999999;
			ValviNix_Flush.WriterBar("Images/bar3.gif","img1","txt1");
			int ForumID=0;
			if(Request.QueryString["ForumID"]==null || Request.QueryString["ForumID"]=="" || !ValviNix.Config.Config.ValviNixIsInteger(Request.QueryString["ForumID"]))
				ForumID=0;
			else
				ForumID=int.Parse(Request.QueryString["ForumID"]);
			BBS.Data.Admin.ValviNixUpdate update=new BBS.Data.Admin.ValviNixUpdate();
			update.UpdateTopTopic(ForumID,"img1","txt1");
			update=null;
		}
		#endregion
		#endregion
	}
}
