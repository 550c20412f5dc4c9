/*
 * Shows a table of permission flags for one user group, or for the current user's own group, in
 * the current section or site-wide. CreateChildControls loads the user and the section. With no
 * Action, InitializeSkin reads the requested group's section settings through GetUserSpecil and
 * falls back to the group's default string in UserGroupCollection. With Action=userinfo it uses
 * the user's own UserGroupSetting array. The values fill Literals UserGroupSetting0 to
 * UserGroupSetting53, mostly as a tick or cross through CheckValue.
 */
namespace ValviNix.BBS.Controls
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using ValviNix;
	using ValviNix.BBS.Components;

	public class ValviNixPermission : ChildControls
	{
		private string skinFileName = "ValviNixPermission.ascx";
		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		private ValviNixUser user = null;
		private ValviNixForum valvinixForum = null;
		/// <summary>
		/// Group 6 is used whenever the UserGroupID query value is missing, not an integer or below
		/// 1, and on the userinfo path, which never parses it.
		/// </summary>
		private int userGroupID = 6;
		/// <summary>
		/// Filled in InitializeSkin before any CheckValue call. It is indexed directly up to 53, so
		/// it needs at least 54 entries.
		/// </summary>
		private string[] UserGroupSetting = null;
		private Literal ActionInfo = null;
		private Literal ActionTitle = null;
		private DropDownGroups MyDropDownGroups = null;
		private int forumID = 0;

		public ValviNixPermission()
		{
		}

		~ValviNixPermission()
		{
			user = null;
			valvinixForum = null;
		}

        protected override void CreateChildControls()
		{
			ValviNixUsers valvinixUsers = new ValviNixUsers();
			user = valvinixUsers.GetUser;
			valvinixUsers = null;
			ForumContext forumContext = new ForumContext();
			valvinixForum = forumContext.ValviNixForum;
			// forumID stays 0 outside a section and is passed to GetUserSpecil as it is.
			if (valvinixForum == null)
				forumID = 0;
			else
				forumID = valvinixForum.ForumID;
			forumContext = null;
			if (this.SkinFileName == null)
				this.SkinFileName = skinFileName;
			base.CreateChildControls ();
		}

		protected override void InitializeSkin (Control skin)
		{
			ActionInfo = (Literal) skin.FindControl ("ActionInfo");
			ActionTitle = (Literal) skin.FindControl ("ActionTitle");
			MyDropDownGroups = (DropDownGroups) skin.FindControl ("MyDropDownGroups");
			// The URL ends with UserGroupID= so that a group ID can follow it. The section ID is
			// included only inside a section.
			if (valvinixForum == null)
				MyDropDownGroups.Url = "ValviNixPermission.aspx?UserGroupID=";
			else
				MyDropDownGroups.Url = "ValviNixPermission.aspx?ForumID=" + valvinixForum.ForumID + "&UserGroupID=";
			if (Request.QueryString["Action"] == null || Request.QueryString["Action"] == "")
			{
				// CheckRequest runs only on this branch, so the login check and the UserGroupID
				// parsing do not apply to Action=userinfo.
				CheckRequest ();
				bool resultCustom = false;
				// A non-empty result marks the text as custom. An empty or null result falls back
				// to the group's default settings string.
				string userGroupSetting = Globals.Globals.IHDLabBBS.GetUserSpecil (userGroupID,forumID,BBS.Enum.SpecilType.Group);
				if (userGroupSetting == null || userGroupSetting == "")
				{
					// An unknown group ID ends the response on the message page, so the Split
					// below is reached only with a string.
					if (Globals.Globals.UserGroupCollection.ContainsKey (userGroupID) == false)
						Response.Redirect ("ValviNixMessage.aspx?MessageType=0&Messages=系统中不存在你要查找的用户组·");
					else
						userGroupSetting = (string) Globals.Globals.UserGroupCollection[userGroupID];
				}
				else
					resultCustom = true;
				// Split gives one value per index. For example "1,0,1" yields UserGroupSetting[1]
				// == "0".
				UserGroupSetting = userGroupSetting.Split (',');
				ActionTitle.Visible = true;
				ActionInfo.Visible = true;
                if (valvinixForum == null)
                {
					// The site-wide text uses the site name from ValviNixBBSInfo[0,0], while the
					// section text below uses ForumName.
					ActionInfo.Text = "您所查看的用户组在 <b>" + Globals.Globals.ValviNixBBSInfo[0,0] + "</b> 使用的是{$Permission$}，具体的权限列表如下";
					if (resultCustom)
						ActionInfo.Text = ActionInfo.Text.Replace ("{$Permission$}","自定义权限");
					else
						ActionInfo.Text = ActionInfo.Text.Replace ("{$Permission$}","默认设置");
				}
                else
                {
					ActionInfo.Text =  "您所查看的用户组在 <b>" + valvinixForum.ForumName + "</b> 使用的是{$Permission$}，具体的权限列表如下";
					if (resultCustom)
						ActionInfo.Text = ActionInfo.Text.Replace ("{$Permission$}","自定义权限");
					else
						ActionInfo.Text = ActionInfo.Text.Replace ("{$Permission$}","默认设置");
				}
			}
			else
			{
				// Action is trimmed and lower-cased, so "UserInfo " matches. Any other value ends
				// on the parameter-error page.
				string stAction = Request.QueryString["Action"].Trim ().ToLower ();
				if (stAction == "userinfo")
				{
					// The user's own array is shown, and the drop-down and title are hidden
					// because no group is chosen in this mode.
					UserGroupSetting = user.UserGroupSetting;
					MyDropDownGroups.Visible = false;
					ActionTitle.Visible = false;
					ActionInfo.Visible = true;
                    if (valvinixForum == null)
					{
						ActionInfo.Text =  "您所属的用户组在 <b>" + Globals.Globals.ValviNixBBSInfo[0,0] + "</b> 使用的是{$Permission$}，具体的权限列表如下";
						// FoundUserPer, not a lookup result, picks the custom or default wording
						// here.
						if (user.FoundUserPer)
							ActionInfo.Text = ActionInfo.Text.Replace ("{$Permission$}","自定义权限");
						else
							ActionInfo.Text = ActionInfo.Text.Replace ("{$Permission$}","默认设置");
					}
                    else
					{
						// This branch also uses the site name, so the section name never appears
						// in the userinfo text.
						ActionInfo.Text =  "您所属的用户组在 <b>" + Globals.Globals.ValviNixBBSInfo[0,0] + "</b> 使用的是{$Permission$}，具体的权限列表如下";
						if (user.FoundUserPer)
							ActionInfo.Text = ActionInfo.Text.Replace ("{$Permission$}","自定义权限");
						else
							ActionInfo.Text = ActionInfo.Text.Replace ("{$Permission$}","默认设置");
					}
				}
                else
                    Response.Redirect ("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
			}
			// Set in both modes. In userinfo mode the value is still the initial 6.
			MyDropDownGroups.SelectValue = userGroupID;
			//设置权限值
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting0");
			// From here ActionInfo is only a scratch reference. Every Literal with ID
			// UserGroupSetting{n} must exist in the skin, or the Text assignment throws.
			ActionInfo.Text = CheckValue (0);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting1");
			ActionInfo.Text = CheckValue (1);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting2");
			ActionInfo.Text = CheckValue (2);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting3");
			ActionInfo.Text = CheckValue (3);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting4");
			ActionInfo.Text = CheckValue (4);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting5");
			ActionInfo.Text = CheckValue (5);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting6");
			ActionInfo.Text = CheckValue (6);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting7");
			ActionInfo.Text = CheckValue (7);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting8");
			// Indexes 8, 10, 11, 12, 44, 45, 46, 48 and 52 are written as their raw text rather
			// than as a tick or a cross.
			ActionInfo.Text = UserGroupSetting[8];
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting9");
			ActionInfo.Text = CheckValue (9);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting10");
			ActionInfo.Text = UserGroupSetting[10];
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting11");
			ActionInfo.Text = UserGroupSetting[11];
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting12");
			ActionInfo.Text = UserGroupSetting[12];
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting13");
			ActionInfo.Text = CheckValue (13);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting14");
			ActionInfo.Text = CheckValue (14);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting15");
			ActionInfo.Text = CheckValue (15);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting16");
			ActionInfo.Text = CheckValue (16);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting17");
			ActionInfo.Text = CheckValue (17);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting18");
			ActionInfo.Text = CheckValue (18);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting19");
			ActionInfo.Text = CheckValue (19);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting20");
			ActionInfo.Text = CheckValue (20);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting21");
			ActionInfo.Text = CheckValue (21);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting22");
			ActionInfo.Text = CheckValue (22);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting23");
			ActionInfo.Text = CheckValue (23);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting24");
			ActionInfo.Text = CheckValue (24);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting25");
			ActionInfo.Text = CheckValue (25);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting26");
			ActionInfo.Text = CheckValue (26);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting27");
			ActionInfo.Text = CheckValue (27);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting28");
			ActionInfo.Text = CheckValue (28);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting29");
			ActionInfo.Text = CheckValue (29);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting30");
			ActionInfo.Text = CheckValue (30);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting31");
			ActionInfo.Text = CheckValue (31);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting32");
			ActionInfo.Text = CheckValue (32);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting33");
			ActionInfo.Text = CheckValue (33);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting34");
			ActionInfo.Text = CheckValue (34);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting35");
			ActionInfo.Text = CheckValue (35);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting36");
			ActionInfo.Text = CheckValue (36);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting37");
			ActionInfo.Text = CheckValue (37);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting38");
			ActionInfo.Text = CheckValue (38);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting39");
			ActionInfo.Text = CheckValue (39);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting40");
			ActionInfo.Text = CheckValue (40);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting41");
			ActionInfo.Text = CheckValue (41);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting42");
			ActionInfo.Text = CheckValue (42);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting43");
			ActionInfo.Text = CheckValue (43);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting44");
			ActionInfo.Text = UserGroupSetting[44];
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting45");
			ActionInfo.Text = UserGroupSetting[45];
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting46");
			ActionInfo.Text = UserGroupSetting[46];
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting47");
			ActionInfo.Text = CheckValue (47);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting48");
			ActionInfo.Text = UserGroupSetting[48];
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting49");
			ActionInfo.Text = CheckValue (49);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting50");
			ActionInfo.Text = CheckValue (50);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting51");
			ActionInfo.Text = CheckValue (51);
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting52");
			ActionInfo.Text = UserGroupSetting[52];
			ActionInfo = (Literal) skin.FindControl ("UserGroupSetting53");
			ActionInfo.Text = CheckValue (53);
		}

		/// <summary>
		/// Only the exact string "1" gives a tick. "0", an empty string or any other value gives
		/// the bold cross in FontClass1.
		/// </summary>
		private string CheckValue (int i)
		{
			if (UserGroupSetting[i] == "1")
				return "√";
			else
				return "<b><font class=FontClass1>×</font></b>";
		}

		private void CheckRequest ()
		{
			// A viewer with UserID 0 is redirected to a message with a login link before any group
			// is read.
			if (user.UserID == 0)
			{
				user = null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有查看本页的权限，请<a href=\"ValviNixLogin.aspx\">登陆</a>或者联系管理员。");
			}
			// For example, UserGroupID=abc or UserGroupID=0 gives group 6, while UserGroupID=3
			// gives 3.
			if (Request.QueryString["UserGroupID"] == null || Request.QueryString["UserGroupID"] == "" || Config.Config.ValviNixIsInteger(Request.QueryString["UserGroupID"]) == false)
				userGroupID = 6;
			else
				userGroupID = int.Parse (Request.QueryString["UserGroupID"]);
			if (userGroupID < 1)
				userGroupID = 6;
		}
	}
}
