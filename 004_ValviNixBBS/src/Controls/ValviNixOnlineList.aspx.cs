/*
 * Shows a paged list of online visitors, filtered to the current section when ForumContext gives a
 * nonzero ForumID. CreateChildControls captures the forum ID and the viewer before the skin loads.
 * InitializeSkin then reads the page number, fetches one page through ValviNixOnlineList and binds
 * it. The ItemCreated handler rewrites each row's fields into HTML, or masks them, according to
 * the viewer's rights and site settings. A ValviNixSplitPage control receives the total, page size
 * and base URL for its page links.
 */
namespace ValviNix.BBS.Controls
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using ValviNix;
	using ValviNix.BBS.Components;

	public class ValviNixOnlineList : ChildControls
	{
		public string ControlName
		{
			set { controlName = value; }
		}

		private string skinFileName = "ValviNixOnlineList.ascx";
		private string controlName = "ValviNixOnlineList";
		private int forumID = 0;
		private int currentPage = 1;
		/// <summary>
		/// Read from site setting 32 when the control is constructed, so a non-numeric value makes
		/// int.Parse throw at construction.
		/// </summary>
		private int pageSize = int.Parse(Globals.Globals.ValviNixBBSInfo[32,1]);
		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		private ValviNixUser user = null;

		public ValviNixOnlineList()
		{
		}

		~ValviNixOnlineList()
		{
			user = null;
		}

		protected override void CreateChildControls()
		{
			ForumContext forumContext = new ForumContext();
			forumID = forumContext.ForumID;
			forumContext = null;
			ValviNixUsers valvinixUsers = new ValviNixUsers();
			user = valvinixUsers.GetUser;
			valvinixUsers = null;
			if (this.SkinFileName == null)
				this.SkinFileName = skinFileName;
			base.CreateChildControls ();
		}

		protected override void InitializeSkin (Control skin)
		{
			CheckRequest ();
			ValviNixOnlineCollection onlineCollection = Globals.Globals.IHDLabBBS.ValviNixOnlineList (forumID, currentPage, pageSize);
			Repeater rpList = (Repeater) skin.FindControl (controlName);
			// The handler is attached before DataBind so that it runs for every bound row.
			rpList.ItemCreated +=new RepeaterItemEventHandler(repeater_ItemCreated);
			rpList.DataSource = onlineCollection;
			rpList.DataBind ();

			ValviNixSplitPage pageList = (ValviNixSplitPage) skin.FindControl ("MyValviNixSplitPage");
			// The pager's total is the UserOnline count of the returned collection.
			pageList.TotalRec = onlineCollection.UserOnline;
			pageList.CurrentPage = currentPage;
			pageList.PageSize = pageSize;
			string argsUrl = "ValviNixForumStat.aspx?Action=Online";
			// The section ID is kept in page links only when one is set, so paging stays within
			// the section.
			if (forumID > 0)
				argsUrl += "&ForumID=" + forumID;
			pageList.FileUrl = argsUrl;
			onlineCollection = null;
		}

		protected void repeater_ItemCreated(object sender, RepeaterItemEventArgs e)
		{
			string strLockGuest = "设置为保密";
			bool Permission = false;
			// Permission is true for a master or when the viewer's group setting 35 is "1". It
			// shows IP, status, times and browser whatever site settings 39, 41, 42 and 43 say.
			if (user.Master || user.UserGroupSetting[35] == "1")
				Permission = true;
			Components.ValviNixOnline valvinixOnline = (Components.ValviNixOnline) e.Item.DataItem;
			if (valvinixOnline != null)
			{
				//UserGroupPic
				if (valvinixOnline.UserID > 0 && valvinixOnline.UserID != user.UserID && user.UserID > 0)
				{
					// The group icon becomes a message link only for a logged-in viewer looking at
					// another registered user. The name is URL-encoded and single quotes become
					// %27 because it sits inside a JavaScript string.
					string toUser = HttpUtility.UrlEncode (valvinixOnline.UserName, Request.ContentEncoding).Replace ("'", "%27");
					valvinixOnline.UserGroupPic = "<a href=\"JavaScript:openScript('ValviNixSms.aspx?Action=New&ToUser=" + toUser + "',500,400)\"><img src=\"" + Globals.ValviNixSkin.GetImages () + valvinixOnline.UserGroupPic + "\" title=\"" + valvinixOnline.UserGroup + "\" border=\"0\"></a>";
				}
				else
					valvinixOnline.UserGroupPic = "<img src=\"" + Globals.ValviNixSkin.GetImages () + valvinixOnline.UserGroupPic + "\" title=\"" + valvinixOnline.UserGroup + "\" border=\"0\">";
				//UserName
				string userName = HttpUtility.HtmlEncode (valvinixOnline.UserName);
				// Rows with UserID 0 or less get the encoded name as plain text, without a profile
				// link.
				if (valvinixOnline.UserID > 0)
					valvinixOnline.UserName = "<a href=\"ValviNixShowUser.aspx?UserID=" + valvinixOnline.UserID + "\" target=\"_blank\">" + userName + "</a>";
				else
					valvinixOnline.UserName = userName;
				//UserIP
				if (Permission || Globals.Globals.ValviNixBBSInfo[39,1] == "1")
					valvinixOnline.UserIP = "<a href=\"ValviNixLockIP.aspx?IP=" + HttpUtility.HtmlEncode (valvinixOnline.UserIP) + "\">" + HttpUtility.HtmlEncode (valvinixOnline.UserIP) + "</a>";
				else
					valvinixOnline.UserIP = strLockGuest;
				//UserStats
				if (! Permission && Globals.Globals.ValviNixBBSInfo[41,1] == "0")
					valvinixOnline.UserStats = strLockGuest;
				//ComeTime
				if (! Permission && Globals.Globals.ValviNixBBSInfo[42,1] == "0")
				{
					valvinixOnline.ComeTime = DateTime.MinValue;
					valvinixOnline.LastTime = DateTime.MinValue;
				}
				//UserAgent
				if (Permission || Globals.Globals.ValviNixBBSInfo[43,1] == "1")
					valvinixOnline.Browser = HttpUtility.HtmlEncode (valvinixOnline.Browser.Replace ("|", ", ").Replace ("Microsoft Internet Explorer", "IE").Replace ("Netscape", "NC"));
				else
					valvinixOnline.Browser = strLockGuest;
			}
			valvinixOnline = null;
		}

		private void CheckRequest ()
		{
			// A missing, empty or non-integer Page falls back to 1, and so does any value below 1,
			// e.g. Page=0 or Page=-3.
			if (Request.QueryString["Page"] == null || Request.QueryString["Page"] == "" || Config.Config.ValviNixIsInteger(Request.QueryString["Page"]) == false)
				currentPage = 1;
			else
				currentPage = int.Parse (Request.QueryString["Page"]);
			if (currentPage < 1)
				currentPage = 1;
		}
	}
}
