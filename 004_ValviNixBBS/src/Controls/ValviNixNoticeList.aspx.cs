/*
 * Lists the notices of the current forum section and lets permitted users delete selected ones.
 * CreateChildControls loads the user and redirects to a message page unless group setting 32 is
 * "1" for a master, forum master or super forum master, or for a user with FoundUserPer. It then
 * records the section's ForumID. InitializeSkin binds the filtered notices for a List action and
 * wires the Submit button, whose handler checks the posted NoticeID list before calling the delete
 * method.
 */
namespace ValviNix.BBS.Controls
{
	using System;
	using System.Collections;
	using System.Text.RegularExpressions;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using ValviNix;
	using ValviNix.BBS.Components;

	public class ValviNixNoticeList : ChildControls
	{
		private Button Submit = null;
		private string skinFileName = "ValviNixNoticeList.ascx";
		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		private ValviNixUser user = null;
		private ValviNixForum valvinixForum = null;
		private int forumID = 0;
		public string ControlName
		{
			set { controlName = value; }
		}
		private string controlName = "ValviNixNoticeList";

		public ValviNixNoticeList()
		{
		}

		~ValviNixNoticeList()
		{
			user = null;
			valvinixForum = null;
		}

        protected override void CreateChildControls()
		{
			ValviNixUsers valvinixUsers = new ValviNixUsers();
			user = valvinixUsers.GetUser;
			valvinixUsers = null;
			bool blResult;
			// Both branches require setting 32 to be "1". The role test only decides whether
			// FoundUserPer is also needed.
			if (user.Master || user.ForumMaster || user.SuperForumMaster)
			{
				if (user.UserGroupSetting[32] == "1")
					blResult = true;
				else
					blResult = false;
			}
			else
			{
				if (user.FoundUserPer)
				{
					if (user.UserGroupSetting[32] == "1")
						blResult = true;
					else
						blResult = false;
				}
				else
					blResult = false;
			}
			if (blResult == false)
			{
				user = null;
				// Response.Redirect(string) ends the response, so the rest of the setup does not
				// run after a denial.
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有查看本页的权限，请<a href=\"ValviNixLogin.aspx\">登陆</a>或者联系管理员。");
			}

			ForumContext forumContext = new ForumContext();
			valvinixForum = forumContext.ValviNixForum;
			forumContext = null;
			if ( valvinixForum != null )
				forumID = valvinixForum.ForumID;

			if (this.SkinFileName == null)
				this.SkinFileName = skinFileName;
			base.CreateChildControls ();
		}

		protected override void InitializeSkin (Control skin)
		{
			if (Globals.Action.ActionType() == BBS.Enum.ActionType.List)
			{
				// ControlName can change this ID, so the repeater's ID in the skin must match the
				// value set.
				Repeater repeater = (Repeater) skin.FindControl (controlName);
				repeater.DataSource = DataSource ();
				repeater.DataBind ();
			}
			else
				base.Visible = false;
			// The button is looked up and wired even when the list is hidden, so the skin must
			// always contain a control with ID Submit.
			Submit = (Button) skin.FindControl ("Submit");
			Submit.Click += new EventHandler(Submit_Click);
		}
		
		private ArrayList DataSource ()
		{
			ArrayList arrayList = new ArrayList ();
			Components.ValviNixNotice valvinixNotice = null;
			ArrayList noticeCollection = Globals.Globals.ValviNixNoticeCollection;
            // Filters the shared notice collection by forumID. Without a section forumID stays 0,
            // so only notices with ForumID 0 are listed.
            foreach (Object o in noticeCollection)
			{
				valvinixNotice = (Components.ValviNixNotice) o;
				if ( valvinixNotice.ForumID == forumID )
					arrayList.Add (valvinixNotice);
			}
			valvinixNotice = null;
			noticeCollection = null;
			return arrayList;
		}

		private void Submit_Click(object sender, System.EventArgs e)
		{
			if (Request.Form["NoticeID"] == null || Request.Form["NoticeID"] == "")
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
			// Only digits, commas and whitespace pass, e.g. "3, 7,12", and anything else ends on
			// the parameter-error page. Null or empty input was already redirected by the check
			// above.
			if (Request.Form["NoticeID"] != null && !Regex.IsMatch(Request.Form["NoticeID"], @"^[0-9,\s]+$"))
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");

			if (Globals.Globals.IHDLabBBS.DelValviNixNotice(Request.Form["NoticeID"].Replace("'","")) == true)
				Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=删除公告成功。");
			else
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=删除公告失败。");
		}
	}
}
