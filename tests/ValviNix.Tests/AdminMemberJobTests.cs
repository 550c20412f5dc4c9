/*
 * Drives the forum's admin pages for member groups, grades, member classes, members, the IP
 * library, friend links, extension menus and skins, then checks the outcome in three places: the
 * message page the admin is redirected to, the database rows read through Site.Sql, and the
 * anonymous front pages. Most tests add their own rows under names made unique by Unique, so they
 * do not depend on earlier runs and seldom clean up. Where a test changes shared state (the
 * default skin, forum 2's skin, members with posts), a finally block restores it or deletes the
 * member.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace ValviNix.Tests
{
	/// <summary>The admin area's member and look-and-feel jobs: groups, grades, member classes, members, the IP library,
	/// friend links, extension menus and skins.</summary>
	public class AdminMemberJobTests
	{
		/// <summary>
		/// Admin pages report by redirecting to a message page with the text in the query string,
		/// so the URL-decoded last URL carries both MessageType (1 for success, 0 for an error, as
		/// the asserts show) and the message itself.
		/// </summary>
		static string Message(Site site)
		{
			return HttpUtility.UrlDecode(site.LastUrl);
		}

		/// <summary>
		/// Appends the first six hex digits of a fresh GUID, giving about 16.7 million suffixes per
		/// prefix; names must differ between runs because most tests leave their rows behind.
		/// </summary>
		static string Unique(string prefix)
		{
			return prefix + Guid.NewGuid().ToString("N").Substring(0, 6);
		}

		/// <summary>A front member as a new registration leaves it: first grade of the ordinary members, no posts.</summary>
		static string NewMember(string prefix)
		{
			// AdminJobTests.Member creates the account; the update below then resets grade,
			// picture and counters, so tests that count posts or check the selected grade start
			// from zero.
			string name = Unique(prefix);
			AdminJobTests.Member(name);
			Site.Sql("update ValviNixUser set UserGrade='新手上路', UserGradePic='level1.gif', UserPostNum=0, UserTopicNum=0 where UserName='" + name + "'");
			return name;
		}

		/// <summary>The values a browser posts for the repeated fields of a list form (inputs not disabled, raw selects' chosen options).</summary>
		static string Posted(string html, string name)
		{
			// Inputs whose tag text contains "Disabled" (case-sensitive) are skipped, as a browser
			// would skip them; an input with no value attribute yields an empty string. Selects
			// must match the exact form `<Select name="x" >`, and each contributes the numeric
			// Value of its option marked Selected, or an empty string if none is. All input values
			// come before all select values, so the order matches the page only when a field is
			// rendered one way throughout.
			var values = Regex.Matches(html, "<input[^>]*name=\"" + name + "\"[^>]*>").Cast<Match>().Where(m => !m.Value.Contains("Disabled"))
				.Select(m => HttpUtility.HtmlDecode(Regex.Match(m.Value, "value=\"([^\"]*)\"").Groups[1].Value))
				.Concat(Regex.Matches(html, "<Select name=\"" + name + "\" >(.*?)</Select>", RegexOptions.Singleline).Cast<Match>()
					.Select(m => Regex.Match(m.Groups[1].Value, "Value=\"(\\d+)\" Selected").Groups[1].Value));
			// Joined with commas as a repeated form field is posted, e.g. inputs valued "a" and
			// "b" give "a,b".
			return string.Join(",", values);
		}

		/// <summary>
		/// Adds a group, edits it from the link on the list page, and checks that unposted fields
		/// survive the edit.
		/// </summary>
		[Fact]
		public void AGroupIsAddedAndItsPermissionsEditedFromTheList()
		{
			var site = AdminJobTests.Admin();
			string name = Unique("组");
			site.Post("admin/ValviNix_UserGroup.aspx?ActionType=Add", "Submit", "UserGroupName", name, "UserGroupPic", "g.gif", "UserGroupSetting10", "9");
			Assert.Contains("MessageType=1&Messages=操作成功！", Message(site));
			string id = Site.Sql("select UserGroupID from ValviNixUserGroups where UserGroupName='" + name + "'");
			// Only setting 10 was posted (as 9); the entries around it come from the page's other
			// fields.
			Assert.StartsWith("1,1,1,1,1,1,1,1,0,1,9,20,500,", Site.Sql("select UserGroupSetting from ValviNixUserGroups where UserGroupID=" + id));

			// The list page HTML-encodes the link's ampersands as &amp;, so the match is decoded
			// before it is used as a URL.
			string edit = HttpUtility.HtmlDecode(Regex.Match(site.Text("admin/ValviNix_UserGroup.aspx"), "href=\"(ValviNix_UserGroup.aspx\\?ActionType=Edit&amp;UserGroupID=" + id + "&amp;[^\"]*)\"").Groups[1].Value);
			Assert.Contains("value=\"" + name + "\"", site.Text("admin/" + edit));
			site.Post("admin/" + edit, "Submit", "UserGroupName", name + "改", "UserGroupSetting11", "33");
			Assert.Contains("操作成功！", Message(site));
			// The first ten settings take 20 characters ("1," or "0," each), so substr from 21 for
			// 4 characters covers settings 10 and 11: "9" kept from the add and "33" from the
			// edit, while the picture, not posted in the edit, keeps "g.gif".
			Assert.Equal(name + "改|g.gif|9,33", Site.Sql("select UserGroupName||'|'||UserGroupPic||'|'||substr(UserGroupSetting,21,4) from ValviNixUserGroups where UserGroupID=" + id));
			// The renamed group is offered as a parent in the add-grade form.
			Assert.Contains("<Option Value=\"" + id + "\">" + name + "改</Option>", site.Text("admin/ValviNix_UserGrade.aspx?ActionType=Add"));
		}

		/// <summary>
		/// Blank name, blank picture and an existing group name are each refused.
		/// </summary>
		[Theory]
		[InlineData("", "g.gif", "请输入用户组名称。")]
		[InlineData("空图组", "", "请输入用户组图片。")]
		[InlineData("贵宾", "g.gif", "您输入的用户组名称已经存在")]
		public void AGroupNeedsANewNameAndAPicture(string name, string picture, string message)
		{
			var site = AdminJobTests.Admin();
			site.Post("admin/ValviNix_UserGroup.aspx?ActionType=Add", "Submit", "UserGroupName", name, "UserGroupPic", picture);
			Assert.Contains(message, Message(site));
			Assert.Equal("1", Site.Sql("select count(*) from ValviNixUserGroups where UserGroupName='贵宾'"));
		}

		[Fact]
		public void ADeletedGroupGoesWithItsGradesAndItsMembersBecomeRegisteredUsers()
		{
			var site = AdminJobTests.Admin();
			string group = Unique("组"), member = NewMember("group");
			site.Post("admin/ValviNix_UserGroup.aspx?ActionType=Add", "Submit", "UserGroupName", group, "UserGroupPic", "g.gif");
			string id = Site.Sql("select UserGroupID from ValviNixUserGroups where UserGroupName='" + group + "'");
			// A grade is stored as a row of ValviNixUserGroups whose ParentID is the group, which
			// is why the member is pointed at the highest ID with that parent, i.e. the grade just
			// added.
			site.Post("admin/ValviNix_UserGrade.aspx?ActionType=Add", "Submit", "ParentID", id, "UserGradeName", Unique("等级"), "LeastPost", "0", "UserGradePic", "level1.gif");
			Site.Sql("update ValviNixUser set UserGroupID=(select max(UserGroupID) from ValviNixUserGroups where ParentID=" + id + "), UserGroup='" + group + "' where UserName='" + member + "'");

			string delete = "ValviNix_UserGroup.aspx?ActionType=Del&UserGroupID=" + id;
			Assert.Contains("\"" + delete + "\">删除</a>", site.Text("admin/ValviNix_UserGroup.aspx"));
			site.Text("admin/" + delete);
			Assert.Contains("MessageType=1&Messages=删除用户组成功。", Message(site));
			// One query returns three values: no row left with the group's ID or parent, then the
			// member's new UserGroupID and group name, both reset to group 4.
			Assert.Equal("0|4|注册用户", Site.Sql("select (select count(*) from ValviNixUserGroups where UserGroupID=" + id + " or ParentID=" + id + ")||'|'||UserGroupID||'|'||UserGroup from ValviNixUser where UserName='" + member + "'"));
			Assert.DoesNotContain(group, site.Text("admin/ValviNix_UserGroup.aspx"));
		}

		/// <summary>
		/// A member put on a grade with LeastPost 0 writes two posts in forum 2 and is expected on
		/// the grade with LeastPost 2 afterwards.
		/// </summary>
		[Fact]
		public void AGradeOfANewGroupIsReachedByAMembersPostsAndGetsItsOwnPermissions()
		{
			string member = NewMember("grade");
			string userID = Site.Sql("select UserID from ValviNixUser where UserName='" + member + "'");
			var site = AdminJobTests.Admin();
			string group = Unique("组"), first = Unique("等级"), grade = Unique("等级");
			site.Post("admin/ValviNix_UserGroup.aspx?ActionType=Add", "Submit", "UserGroupName", group, "UserGroupPic", "g.gif");
			string groupID = Site.Sql("select UserGroupID from ValviNixUserGroups where UserGroupName='" + group + "'");
			// Two grades under the new group: the starting one at 0 posts and the target one at 2
			// posts with its own picture.
			site.Post("admin/ValviNix_UserGrade.aspx?ActionType=Add", "Submit", "ParentID", groupID, "UserGradeName", first, "LeastPost", "0", "UserGradePic", "level1.gif");
			site.Post("admin/ValviNix_UserGrade.aspx?ActionType=Add", "Submit", "ParentID", groupID, "UserGradeName", grade, "LeastPost", "2", "UserGradePic", "levelx.gif");
			Assert.Contains("添加用户等级" + grade + "成功。", Message(site));
			// Moves the member onto the new group's first grade through the admin edit form.
			site.Submit(site.Text("admin/ValviNix_User.aspx?ActionType=Edit&UserID=" + userID), "Submit", "UserGroupID", groupID, "UserGrade", first);
			try
			{
				var writer = new Site();
				writer.LogIn(member, "admin");
				BoardJobTests.Write(writer, "ValviNixPost.aspx?ForumID=2", Unique("等级帖"), "第一帖的内容");
				BoardJobTests.Write(writer, "ValviNixPost.aspx?ForumID=2", Unique("等级帖"), "第二帖的内容");
				// The grade is checked only after a fresh log-in, following the two posts.
				new Site().LogIn(member, "admin");
				Assert.Equal("2|" + groupID + "|" + grade + "|levelx.gif", Site.Sql("select UserPostNum||'|'||UserGroupID||'|'||UserGrade||'|'||UserGradePic from ValviNixUser where UserID=" + userID));

				// With permissions of its own the grade shows as a group, and its members move into it.
				string id = Site.Sql("select UserGroupID from ValviNixUserGroups where UserGradeName='" + grade + "'");
				string edit = Regex.Match(site.Text("admin/ValviNix_UserGrade.aspx"), "href=\"(ValviNix_UserGrade.aspx\\?ActionType=Edit&UserGroupID=" + id + "&[^\"]*)\"").Groups[1].Value;
				// A grade without permissions of its own is listed with IsShow=0.
				Assert.Equal("ValviNix_UserGrade.aspx?ActionType=Edit&UserGroupID=" + id + "&UserGroupName=" + group + "&UserGradeName=" + grade + "&IsShow=0&ParentID=" + groupID, edit);
				Assert.Contains("编辑论坛用户等级权限 &gt;&gt; " + group + " &gt;&gt; " + grade, site.Text("admin/" + edit));
				site.Post("admin/" + edit, "Submit", "IsCustom", "1", "UserGroupSetting12", "777");
				Assert.Contains("操作成功！", Message(site));
				Assert.Contains("&UserGradeName=" + grade + "&IsShow=1&ParentID=" + groupID, site.Text("admin/ValviNix_UserGrade.aspx"));
				// In SQLite the LIKE yields 1 or 0; the third value is the member's UserGroupID,
				// which now equals the grade's own ID.
				Assert.Equal("1|1|" + id, Site.Sql("select IsShow||'|'||(UserGroupSetting like '%,777,%')||'|'||(select UserGroupID from ValviNixUser where UserID=" + userID + ") from ValviNixUserGroups where UserGroupID=" + id));
			}
			finally
			{
				// The member has posts and a changed group, so it is removed even when an assert
				// fails.
				Site.Sql("delete from ValviNixUser where UserID=" + userID);
			}
		}

		/// <summary>
		/// Resubmits the whole grade list as a browser would, with one grade renamed and its post
		/// count changed.
		/// </summary>
		[Fact]
		public void SavingTheGradeListKeepsAddedGroupsAsGroups()
		{
			var site = AdminJobTests.Admin();
			string group = Unique("组"), grade = Unique("等级");
			site.Post("admin/ValviNix_UserGroup.aspx?ActionType=Add", "Submit", "UserGroupName", group, "UserGroupPic", "g.gif");
			string groupID = Site.Sql("select UserGroupID from ValviNixUserGroups where UserGroupName='" + group + "'");
			site.Post("admin/ValviNix_UserGrade.aspx?ActionType=Add", "Submit", "ParentID", groupID, "UserGradeName", grade, "LeastPost", "7", "UserGradePic", "l.gif");
			string id = Site.Sql("select UserGroupID from ValviNixUserGroups where UserGradeName='" + grade + "'");

			string list = site.Text("admin/ValviNix_UserGrade.aspx");
			Assert.Contains("ValviNix_UserGroup.aspx?ActionType=Edit&UserGroupID=" + groupID + "&UserGroupPic=g.gif&UserGroupName=" + group + "\">", list);
			// The regex changes only a whole entry equal to 7: "-1,0,7,17" becomes "-1,0,8,17".
			// The grade's name is unique, so the Replace touches only its entry.
			site.Submit(list, "Submit", "UserGroupID", Posted(list, "UserGroupID"), "UserGradeName", Posted(list, "UserGradeName").Replace(grade, grade + "改"),
				"LeastPost", Regex.Replace(Posted(list, "LeastPost"), "(^|,)7(?=,|$)", "${1}8"), "UserGradePic", Posted(list, "UserGradePic"), "ParentID", Posted(list, "ParentID"));
			Assert.Contains("批量保存用户等级信息成功。", Message(site));
			Assert.Equal(grade + "改|8|" + groupID, Site.Sql("select UserGradeName||'|'||LeastPost||'|'||ParentID from ValviNixUserGroups where UserGroupID=" + id));
			// The group's own row comes through the batch save still marked as a group, with
			// LeastPost -1 and ParentID 0.
			Assert.Equal("-1|0", Site.Sql("select LeastPost||'|'||ParentID from ValviNixUserGroups where UserGroupID=" + groupID));
		}

		/// <summary>
		/// All blank fields are reported together, joined by "$"; a non-numeric post count is
		/// refused on its own.
		/// </summary>
		[Theory]
		[InlineData("", "", "", "等级名称不能为空，请返回输入等级名称。$最少发帖不能为空，请返回输入最少发帖数。$等级图片不能为空，请返回输入等级图片。")]
		[InlineData("坏等级", "x", "l.gif", "最少发帖数必须为整数。")]
		public void AGradeNeedsANamePictureAndWholePostCount(string name, string leastPost, string picture, string message)
		{
			var site = AdminJobTests.Admin();
			site.Post("admin/ValviNix_UserGrade.aspx?ActionType=Add", "Submit", "ParentID", "4", "UserGradeName", name, "LeastPost", leastPost, "UserGradePic", picture);
			Assert.Contains(message, Message(site));
			// No row named as in the second case may exist after either case.
			Assert.Equal("0", Site.Sql("select count(*) from ValviNixUserGroups where UserGradeName='坏等级'"));
		}

		[Fact]
		public void AMemberClassIsAddedRenamedAndDeleted()
		{
			var site = AdminJobTests.Admin();
			string first = Unique("门派"), second = Unique("门派");
			// Posting to the page without UserClassID adds a class; with UserClassID it edits that
			// class.
			site.Post("admin/ValviNix_UserClass.aspx", "Submit", "UserClassName", first);
			Assert.Contains("添加论坛门派" + first + "成功。", Message(site));
			site.Post("admin/ValviNix_UserClass.aspx", "Submit", "UserClassName", second);
			string id = Site.Sql("select UserClassID from ValviNixUserClass where UserClassName='" + first + "'");
			Assert.Contains("value=\"" + first + "\"", site.Text("admin/ValviNix_UserClass.aspx?UserClassID=" + id));
			site.Post("admin/ValviNix_UserClass.aspx?UserClassID=" + id, "Submit", "UserClassName", first + "改");
			Assert.Contains("编辑论坛门派" + first + "改成功。", Message(site));
			site.Text("admin/ValviNix_UserClass.aspx?ActionType=Del&UserClassID=" + id);
			Assert.Contains("删除ID为" + id + "的论坛门派成功。", Message(site));
			string list = site.Text("admin/ValviNix_UserClass.aspx");
			Assert.DoesNotContain(first, list);
			Assert.Contains("<td>" + second + "</td>", list);
			// An empty class name is refused.
			site.Post("admin/ValviNix_UserClass.aspx", "Submit", "UserClassName", "");
			Assert.Contains("请输入论坛门派名称。", Message(site));
		}

		[Fact]
		public void AMemberIsEditedMovedToAGroupAndLockedOutOfTheFront()
		{
			string member = NewMember("edit");
			string id = Site.Sql("select UserID from ValviNixUser where UserName='" + member + "'");
			var site = AdminJobTests.Admin();
			string form = site.Text("admin/ValviNix_User.aspx?ActionType=Edit&UserID=" + id);
			Assert.Contains("value=\"" + member + "\"", form);
			// The grade set by NewMember is preselected in the edit form.
			Assert.Contains("<Option Value=\"新手上路\" Selected>", form);
			try
			{
				// Submit posts the form's fields as the page rendered them, replacing only the
				// named ones.
				site.Submit(form, "Submit", "UserTitle", "新头衔", "UserGroupID", "7", "UserIsLocked", "1", "UserInfo6", "龙");
				Assert.Contains("编辑用户" + member + "的信息成功。", Message(site));
				// Five columns joined by four separators, yet the expected text has six:
				// UserSmsList itself holds "0|0|" followed by the member's name. Group 7 brings
				// its name with it into UserGroup.
				Assert.Equal("新头衔|7|贵宾|1|0|0|" + member, Site.Sql("select UserTitle||'|'||UserGroupID||'|'||UserGroup||'|'||UserIsLocked||'|'||UserSmsList from ValviNixUser where UserID=" + id));
				var front = new Site();
				front.LogIn(member, "admin");
				// The front log-in of the locked member ends on the message page.
				Assert.Contains("您的用户名已经被锁定", Message(front));
			}
			finally
			{
				Site.Sql("delete from ValviNixUser where UserID=" + id);
			}
		}

		/// <summary>
		/// Custom settings for one member in forum 2 are written to ValviNixSpecil and removed
		/// again.
		/// </summary>
		[Fact]
		public void AMembersOwnPermissionsInABoardAreSavedAndCleared()
		{
			string member = NewMember("perm");
			string id = Site.Sql("select UserID from ValviNixUser where UserName='" + member + "'");
			var site = AdminJobTests.Admin();
			string page = "admin/ValviNix_UserPermission.aspx?ActionType=Set&UserID=" + id + "&ForumID=2";
			// The member's edit page links to the per-board permission page.
			Assert.Contains("ValviNix_UserPermission.aspx?ActionType=Set&UserID=" + id + "&ForumID=", site.Text("admin/ValviNix_User.aspx?ActionType=Edit&UserID=" + id));
			Assert.Contains("编辑用户 " + member + " 在 默认版面 的权限", site.Text(page));
			site.Post(page, "Submit", "IsCustom", "1", "UserGroupSetting10", "3");
			Assert.Contains("操作成功！", Message(site));
			// Only setting 10 was posted (as 3); the saved row lies in ValviNixSpecil with
			// SpecilType 0 for this member and board.
			Assert.StartsWith("1,1,1,1,1,1,1,1,0,1,3,", Site.Sql("select Specil_Setting from ValviNixSpecil where SpecilType=0 and ForumID=2 and UserID=" + id));
			// On reload the IsCustom "yes" radio is checked.
			Assert.Contains("value=\"1\" checked=\"checked\"", Regex.Match(site.Text(page), "<input[^>]*IsCustom_1[^>]*>").Value);
			// Turning IsCustom off deletes every special row of the member, not only the one for
			// forum 2.
			site.Post(page, "Submit", "IsCustom", "0");
			Assert.Equal("0", Site.Sql("select count(*) from ValviNixSpecil where UserID=" + id));
			Site.Sql("delete from ValviNixUser where UserID=" + id);
		}

		[Fact]
		public void AnAddressRangeInTheLibraryIsNamedOnTheFrontIPPage()
		{
			var site = AdminJobTests.Admin();
			site.Post("admin/ValviNix_IPAddress.aspx?ActionType=Add", "Submit", "BeginIP", "10.14.0.0", "EndIP", "10.14.255.255", "Country", "测试国", "City", "甲城");
			Assert.Contains("添加IP成功。", Message(site));
			site.Post("admin/ValviNix_IPAddress.aspx?ActionType=Add", "Submit", "BeginIP", "10.15.1.0", "EndIP", "10.15.1.255", "Country", "测试国", "City", "乙城");
			Assert.Contains("来自：测试国 甲城", site.Text("ValviNixLockIP.aspx?IP=10.14.3.4"));

			// Searching by country lists both ranges.
			string found = site.Post("admin/ValviNix_IPAddress.aspx", "Submit", "Country", "测试国");
			Assert.Contains("<td>10.14.0.0</td><td>10.14.255.255</td><td>测试国</td><td>甲城</td>", found);
			Assert.Contains("<td>10.15.1.0</td><td>10.15.1.255</td><td>测试国</td><td>乙城</td>", found);
			// An IP row is addressed by its begin and end addresses; only City is posted.
			site.Post("admin/ValviNix_IPAddress.aspx?ActionType=Edit&BeginIP=10.15.1.0&EndIP=10.15.1.255", "Submit", "City", "丙城");
			Assert.Contains("编辑IP成功。", Message(site));
			Assert.Contains("来自：测试国 丙城", site.Text("ValviNixLockIP.aspx?IP=10.15.1.9"));

			// The delete link is found by searching for an address inside the range; its &amp; is
			// decoded before use.
			string delete = HttpUtility.HtmlDecode(Regex.Match(site.Text("admin/ValviNix_IPAddress.aspx?ActionType=Search&SearchIP=10.15.1.9"), "href=\"(ValviNix_IPAddress.aspx\\?ActionType=Del[^\"]*)\"").Groups[1].Value);
			site.Text("admin/" + delete);
			Assert.Contains("删除IP成功。", Message(site));
			// After deletion no range covers 10.15.1.9.
			Assert.Contains("来自：未知", site.Text("ValviNixLockIP.aspx?IP=10.15.1.9"));
		}

		[Theory]
		[InlineData("10.20.0.0", "10.20.0.9", "", "请将信息输入完整。")]
		[InlineData("10.40.5.0", "10.40.5.9", "重叠城", "IP库中已经存在你想要添加的IP范围")]
		public void AnAddressRangeNeedsAllFieldsAndMustNotOverlap(string begin, string end, string city, string message)
		{
			Site.Sql("insert into ValviNixIPAddress values (170393600,170459135,'10.40.0.0','10.40.255.255','旧国','旧城')");
			var site = AdminJobTests.Admin();
			// The first case leaves City blank; the second lies wholly inside the inserted range.
			site.Post("admin/ValviNix_IPAddress.aspx?ActionType=Add", "Submit", "BeginIP", begin, "EndIP", end, "Country", "某国", "City", city);
			Assert.Contains(message, Message(site));
			// Neither case may store a row for the country posted.
			Assert.Equal("0", Site.Sql("select count(*) from ValviNixIPAddress where Country='某国'"));
		}

		[Fact]
		public void FriendLinksAddedInTheAdminShowOnTheFrontHome()
		{
			var site = AdminJobTests.Admin();
			string text = Unique("甲站"), logo = Unique("乙站");
			// IsLogo 0 is a text link; the second link sets IsLogo 1 with a logo address.
			site.Post("admin/ValviNix_Link.aspx?ActionType=Add", "Submit", "LinkName", text, "LinkReadMe", "文字链接", "LinkUrl", "http://a.example/", "IsLogo", "0");
			Assert.Contains("添加友情链接[" + text + "]成功。", Message(site));
			site.Post("admin/ValviNix_Link.aspx?ActionType=Add", "Submit", "LinkName", logo, "LinkReadMe", "图片链接", "LinkUrl", "http://b.example/", "LogoUrl", "http://b.example/logo.gif", "IsLogo", "1");
			string home = new Site().Text("ValviNixBBS.aspx");
			// The home page carries each link's fields joined by "$?&!@": name, description, URL,
			// logo URL (empty for a text link) and IsLogo.
			Assert.Contains(text + "$?&!@文字链接$?&!@http://a.example/$?&!@$?&!@0", home);
			Assert.Contains(logo + "$?&!@图片链接$?&!@http://b.example/$?&!@http://b.example/logo.gif$?&!@1", home);

			string id = Site.Sql("select LinkID from ValviNixLink where LinkName='" + text + "'");
			Assert.Contains("value=\"" + text + "\"", site.Text("admin/ValviNix_Link.aspx?ActionType=Edit&LinkID=" + id));
			// Only LinkUrl is posted; the name stays as it was, as the message shows.
			site.Post("admin/ValviNix_Link.aspx?ActionType=Edit&LinkID=" + id, "Submit", "LinkUrl", "http://c.example/");
			Assert.Contains("编辑友情链接[" + text + "]成功。", Message(site));
			site.Text("admin/ValviNix_Link.aspx?ActionType=Del&LinkID=" + Site.Sql("select LinkID from ValviNixLink where LinkName='" + logo + "'"));
			// A new anonymous Site reads the home page fresh after the edit and the delete.
			home = new Site().Text("ValviNixBBS.aspx");
			Assert.Contains(text + "$?&!@文字链接$?&!@http://c.example/", home);
			Assert.DoesNotContain(logo, home);

			// Blank name and description with IsLogo 1 and no logo address give three messages
			// joined by "$".
			site.Post("admin/ValviNix_Link.aspx?ActionType=Add", "Submit", "LinkName", "", "LinkReadMe", "", "LinkUrl", "http://d.example/", "IsLogo", "1");
			Assert.Contains("请输入链接名称。$请输入链接介绍。$请输入Logo地址。", Message(site));
		}

		[Fact]
		public void AnExtensionMenuShowsInTheFrontMenuWithItsItemsInTheirOrder()
		{
			var site = AdminJobTests.Admin();
			string menu = Unique("插件");
			// ParentID 0 makes a top-level menu; items are then added under it by passing ExtendID
			// in the URL.
			site.Post("admin/ValviNix_Extend.aspx?ActionType=Add", "Submit", "ParentID", "0", "ExtendName", menu, "ExtendUrl", "#");
			Assert.Contains("添加扩展组件成功。", Message(site));
			string id = Site.Sql("select ExtendID from ValviNixExtend where ExtendName='" + menu + "'");
			site.Post("admin/ValviNix_Extend.aspx?ActionType=Add&ExtendID=" + id, "Submit", "ExtendName", "子甲", "ExtendUrl", "http://x.example/1");
			site.Post("admin/ValviNix_Extend.aspx?ActionType=Add&ExtendID=" + id, "Submit", "ExtendName", "子乙", "ExtendUrl", "http://x.example/2");
			// The menu and both items share a single ClassOrders value.
			Assert.Equal("1", Site.Sql("select count(distinct ClassOrders) from ValviNixExtend where ExtendID=" + id + " or ParentID=" + id));

			string orders = site.Text("admin/ValviNix_Extend.aspx?ActionType=ForumOrders&ExtendID=" + id);
			Assert.Contains(menu + " 的子菜单排序", orders);
			// Item IDs in ascending order, so "2,1" gives the first item (added first) order 2 and
			// the second order 1.
			string children = Site.Sql("select group_concat(ExtendID) from (select ExtendID from ValviNixExtend where ParentID=" + id + " order by ExtendID)");
			site.Submit(orders, "Submit", "ExtendID", children, "ExtendOrders", "2,1");
			Assert.Contains("设置论坛功能扩展组件N级分类成功。", Message(site));

			string front = site.Text("ValviNixBBS.aspx");
			// The front menu's popup lists the second item before the first, following the new
			// orders.
			Assert.Matches("showmenu\\(event,'[^']*href=http://x.example/2>子乙</a>[^']*href=http://x.example/1>子甲</a></div>'\\)\">" + menu + "</a>", front);
			// An empty menu name is refused.
			site.Post("admin/ValviNix_Extend.aspx?ActionType=Add", "Submit", "ParentID", "0", "ExtendName", "", "ExtendUrl", "#");
			Assert.Contains("请输入正确的扩展组件菜单名称。", Message(site));
		}

		[Fact]
		public void ACopiedSkinWithChangedCssShowsOnTheFrontOnceItIsTheDefault()
		{
			var site = AdminJobTests.Admin();
			string name = Unique("模板");
			// A new skin is copied from skin 1: the concatenated template columns must match.
			site.Post("admin/ValviNix_Skin.aspx", "Submit_Add", "NewSkinName", name);
			Assert.Contains("添加[" + name + "]模板成功。", Message(site));
			string id = Site.Sql("select SkinID from ValviNixSkin where SkinName='" + name + "'");
			Assert.Equal(Site.Sql("select Template||ChildTemplate||SkinCSS||ValviNixBBS||ValviNixRecycle from ValviNixSkin where SkinID=1"),
				Site.Sql("select Template||ChildTemplate||SkinCSS||ValviNixBBS||ValviNixRecycle from ValviNixSkin where SkinID=" + id));

			string css = site.Text("admin/ValviNix_Skin.aspx?ActionType=EditCss&SkinID=" + id);
			Assert.Contains("模板 " + name + " 的Css风格", css);
			string link = "<link rel=\"stylesheet\" type=\"text/css\" href=\"ValviNixSkin/Default/Style.css\">";
			// Two styles: names and picture folders are comma-separated, while bodies are
			// separated by "|"; the first body carries a marker colour.
			site.Submit(css, "Submit", "StyleName", "默认风格,蓝色风格", "StylePic", "ValviNixSkin/Default/Images/,ValviNixSkin/Default/Images/",
				"StyleBody", link + "<style>body{color:#0a1b2c}</style>|" + link + "<style>body{color:#00f}</style>");
			Assert.Contains("编辑ID号为" + id + "的模板Css成功。", Message(site));
			// The new skin is not yet the default, so the front does not show the marker.
			Assert.DoesNotContain("#0a1b2c", new Site().Text("ValviNixBBS.aspx"));
			try
			{
				site.Post("admin/ValviNix_Skin.aspx", "Submit", "SkinID", id);
				Assert.Contains("成功设置论坛默认模板为" + id + "。", Message(site));
				string home = new Site().Text("ValviNixBBS.aspx");
				Assert.Contains(link + "<style>body{color:#0a1b2c}</style>", home);
				Assert.Contains("<b>ValviNixBBS</b>", site.Text("admin/ValviNix_Index.aspx?Action=ValviNix_Main"));
			}
			finally
			{
				// Skin 1 is made the default again whatever the asserts did, since every later
				// front page depends on it.
				site.Post("admin/ValviNix_Skin.aspx", "Submit", "SkinID", "1");
			}
			// With skin 1 back as the default the marker is gone from the front.
			Assert.DoesNotContain("#0a1b2c", new Site().Text("ValviNixBBS.aspx"));
		}

		[Fact]
		public void ASkinGetsNewBaseFoldersAPageSlotAndANewName()
		{
			var site = AdminJobTests.Admin();
			string name = Unique("模板");
			site.Post("admin/ValviNix_Skin.aspx", "Submit_Add", "NewSkinName", name);
			string id = Site.Sql("select SkinID from ValviNixSkin where SkinName='" + name + "'");
			// The copy starts with skin 1's base folder.
			Assert.Contains("value=\"ValviNixSkin/Default/\"", site.Text("admin/ValviNix_Skin.aspx?ActionType=EditBase&SkinID=" + id));
			site.Post("admin/ValviNix_Skin.aspx?ActionType=EditBase&SkinID=" + id, "Submit", "Template", "ValviNixSkin/Copy", "ValviNixJs", "ValviNixSkin/Copy/Js");
			Assert.Contains("编辑模板[" + name + "]的基本信息成功。", Message(site));
			// Folders posted without a trailing slash are stored with one.
			Assert.Equal("ValviNixSkin/Copy/|ValviNixSkin/Copy/Js/", Site.Sql("select Template||'|'||ValviNixJs from ValviNixSkin where SkinID=" + id));

			string page = Unique("ValviNixPage");
			// Creating a page adds a column of that name to ValviNixSkin, which is why the query
			// below selects the page name as a column.
			site.Post("admin/ValviNix_Skin.aspx?ActionType=Edit&SkinID=" + id, "Submit", "PageName", page, "PageSkinName", page + ".ascx");
			Assert.Contains("创建页面[" + page + "]成功。", Message(site));
			// Both skin 1 and the new skin get the page's control file.
			Assert.Equal(page + ".ascx|" + page + ".ascx", Site.Sql("select group_concat(" + page + ",'|') from ValviNixSkin where SkinID in (1," + id + ")"));
			Assert.Contains("<td>" + id + "</td><td>" + page + "</td></tr>", site.Text("admin/ValviNix_Skin.aspx?ActionType=Edit&SkinID=" + id));

			// Renaming posts the skin's ID as OldSkinID together with the new name.
			site.Post("admin/ValviNix_Skin.aspx", "Submit_Edit", "OldSkinID", id, "EditSkinName", name + "改");
			Assert.Contains("重命名[" + name + "改]成功。", Message(site));
			Assert.Contains("<Option Value=\"" + id + "\">" + name + "改</Option>", site.Text("admin/ValviNix_Skin.aspx"));
		}

		[Fact]
		public void ASkinInUseByABoardIsKeptAndAnUnusedOneDeleted()
		{
			var site = AdminJobTests.Admin();
			string name = Unique("模板");
			site.Post("admin/ValviNix_Skin.aspx", "Submit_Add", "NewSkinName", name);
			string id = Site.Sql("select SkinID from ValviNixSkin where SkinName='" + name + "'");
			// Forum 2 is switched to the new skin so the delete must be refused.
			Site.Sql("update ValviNixForum set SkinID=" + id + " where ForumID=2");
			try
			{
				site.Text("admin/ValviNix_Skin.aspx?ActionType=Del&SkinID=" + id);
				Assert.Contains("其它分版面还在使用此模板，不能执行删除操作。", Message(site));
			}
			finally
			{
				// Forum 2 goes back to skin 1 even if the refusal check fails; only then can the
				// skin be deleted.
				Site.Sql("update ValviNixForum set SkinID=1 where ForumID=2");
			}
			site.Text("admin/ValviNix_Skin.aspx?ActionType=Del&SkinID=" + id);
			Assert.Contains("删除[" + id + "]号论坛模板。", Message(site));
			Assert.Equal("0", Site.Sql("select count(*) from ValviNixSkin where SkinID=" + id));
		}

		[Theory]
		[InlineData("Submit_Add", "NewSkinName", "", "模板名称不能为空，请输入模板名称。")]
		[InlineData("Submit_Edit", "EditSkinName", "", "新模板名称不能为空，请输入需要更改的模板名称。")]
		public void ASkinNeedsAName(string button, string field, string value, string message)
		{
			var site = AdminJobTests.Admin();
			// OldSkinID is posted in both cases; only the named button and its empty field differ.
			site.Post("admin/ValviNix_Skin.aspx", button, field, value, "OldSkinID", "1");
			Assert.Contains(message, Message(site));
		}

		/// <summary>
		/// Each page opened for a missing or malformed ID, or the protected group 3, redirects with
		/// MessageType=0 and its own text.
		/// </summary>
		[Theory]
		[InlineData("ValviNix_UserGroup.aspx?ActionType=Del&UserGroupID=3", "系统默认用户组不能删除。")]
		[InlineData("ValviNix_UserGroup.aspx?ActionType=Edit&UserGroupID=x", "请指定正确的参数。")]
		[InlineData("ValviNix_User.aspx?ActionType=Edit&UserID=99999", "系统中不存在你要查找的用户")]
		[InlineData("ValviNix_UserPermission.aspx?ActionType=Set&UserID=1&ForumID=99999", "系统中暂时不存在你要查找的版面。")]
		[InlineData("ValviNix_IPAddress.aspx?ActionType=Edit&BeginIP=1.1.1.1&EndIP=1.1.1.2", "系统中不存在你要查找的IP")]
		[InlineData("ValviNix_Link.aspx?ActionType=Edit&LinkID=99999", "请指定正确的参数。")]
		[InlineData("ValviNix_Extend.aspx?ActionType=ForumOrders&ExtendID=99999", "请指定正确的参数。")]
		[InlineData("ValviNix_Skin.aspx?ActionType=EditCss&SkinID=99999", "系统中不存在此模板的数据")]
		public void APageOpenedForSomethingMissingSaysSo(string page, string message)
		{
			var site = AdminJobTests.Admin();
			site.Text("admin/" + page);
			Assert.Contains("/admin/ValviNix_Message.aspx?MessageType=0&Messages=", site.LastUrl);
			Assert.Contains(message, Message(site));
		}
	}
}
