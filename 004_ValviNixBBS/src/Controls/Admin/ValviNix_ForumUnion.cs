/*
 * Merges one forum into another. InitializeSkin binds two forum drop-downs and wires the submit
 * button on every request. The click handler checks the posted source and target forum IDs, asks
 * the data layer to merge them, and reports the outcome by redirecting to the message page.
 */
namespace ValviNix.BBS.Controls.Admin
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	/// <summary>
	/// 合并论坛控件。
	/// </summary>
	public class ValviNix_ForumUnion : AdminBase
	{
		private string skinFileName="ValviNix_ForumUnion.ascx";
		private HttpRequest Request=HttpContext.Current.Request;
		private HttpResponse Response=HttpContext.Current.Response;
		private DropDownForum MyDropDownForum=null;
		private DropDownForum MyNewDropDownForum=null;
		private Button Submit=null;



		public ValviNix_ForumUnion()
		{
		}



		protected override void CreateChildControls()
		{
			if(SkinFileName==null)
				SkinFileName=skinFileName;
			base.CreateChildControls();
		}



		protected override void InitializeSkin(Control skin)
		{
			this.MyDropDownForum=(DropDownForum) skin.FindControl("MyDropDownForum");
			this.MyNewDropDownForum=(DropDownForum) skin.FindControl("MyNewDropDownForum");
			this.Submit=(Button) skin.FindControl("Submit");
			this.Submit.Click +=new EventHandler(this.Submit_Click);
		}
		#region 更新WEB事件代码
		private void Submit_Click(object sender, System.EventArgs e)
		{
			// A posted value of 0 means no forum was chosen. Response.Redirect ends the response,
			// so the later checks and the merge don't run.
			if(Request.Form["OldForumID"]=="0" || Request.Form["NewForumID"]=="0")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请选择正确的源版面或者目标版面。");
			if(Request.Form["NewForumID"]==Request.Form["OldForumID"])
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请不要在相同版面内进行操作。");

			BBS.Data.Admin.ValviNixTopic forumunion=new BBS.Data.Admin.ValviNixTopic();
			// The target (NewForumID) is passed first, then the source (OldForumID).
			BBS.Enum.ForumStatus nReturn=forumunion.ValviNix_ForumUnion(int.Parse(Request.Form["NewForumID"]),int.Parse(Request.Form["OldForumID"]));
			forumunion=null;
			// ChildForum means the target lies under the source. Any status other than the two
			// checked here falls through with no redirect.
			if(nReturn==BBS.Enum.ForumStatus.ChildForum)
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=不能将一个版面合并到其下属版面中。");
			else if(nReturn==BBS.Enum.ForumStatus.Success)
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=合并成功，已经将被合并版面中的所有数据转入您所选择的目标版面。");
		}
		#endregion
	}
}
