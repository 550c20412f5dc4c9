/*
 * Drives the forum's admin area over HTTP through Site. Each admin test first logs in at the
 * front, then signs in through SignIn, which reads the verification code from the code image
 * before posting the sign-in form. Tests then either post forms and read the decoded message from
 * the address they land on, through Message, or read rows straight from the database with
 * Site.Sql. Tests that change shared forum settings (name, ads, login points, bad words, locked
 * addresses) restore them in a finally block, so other tests still see the seeded values. Admin
 * and Member are also called from the other test classes to get an administrator session and extra
 * members.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace ValviNix.Tests
{
	/// <summary>The admin area: sign in, frames and menu, messages, menus, administrators, site settings, log.</summary>
	public class AdminJobTests
	{
		/// <summary>Opens the code image, then posts the admin sign-in form with the code read from it (or the code given).</summary>
		static string SignIn(Site site, string name = "admin", string password = "admin", string code = null)
		{
			// The code image is fetched by the same Site that posts the form, so the code read
			// from it is the one checked on sign-in.
			string shown = Site.ReadCode(Site.Body(site.Get("admin/ValviNix_ShowCode.aspx")));
			// Only a null code falls back to the code shown. An empty string is still posted as
			// empty, which is how the missing-code case is tested.
			return site.Post("admin/ValviNix_Login.aspx", "Submit_Login", "UserName", name, "UserPassword", password, "VerifyCode", code ?? shown);
		}

		/// <summary>A visitor logged in at the front as admin and signed in to the admin area.</summary>
		internal static Site Admin()
		{
			var site = new Site();
			// Without a front login the admin pages answer with the front's no-administrator
			// message, so LogIn has to come before SignIn.
			site.LogIn();
			SignIn(site);
			return site;
		}

		/// <summary>A front member made from the admin's row (password admin), last seen long ago.</summary>
		internal static void Member(string name, int group = 4)
		{
			// Copies UserID 1's row, so every other column, including the stored password that
			// makes 'admin' work, stays valid. A null UserID leaves the new id to the database.
			// The name is joined into the SQL text as it stands, so it must hold no quote. Money 0
			// and a long-past last login give later tests a known starting point.
			Site.Sql("create temp table t as select * from ValviNixUser where UserID=1; update t set UserID=null, UserName='" + name + "', UserGroupID=" + group
				+ ", UserEmail='" + name + "@example.com', UserGroup='注册用户', UserMoney=0, UserSmsList='0|0|" + name + "', UserLastLogin='2024-01-01 00:00:00'; insert into ValviNixUser select * from t;");
		}

		/// <summary>The full name of a form field the page writes, e.g. an unchecked check box Post cannot see.</summary>
		static string Field(string html, string id)
		{
			// Finds the full name whose last '$'-separated part is id, e.g. a name ending in
			// $IsDefault for the id IsDefault. Returns an empty string when the page writes no
			// such field.
			return Regex.Match(html, "name=\"([^\"]*\\$" + id + ")\"").Groups[1].Value;
		}

		static string Message(Site site)
		{
			// Message pages carry their text in the query string of the address the request ended
			// on, so decoding LastUrl gives the message, with its lines joined by '$'.
			return HttpUtility.UrlDecode(site.LastUrl);
		}

		[Fact]
		public void TheAdministratorSignsInToTheFramesAndTheSignInIsLogged()
		{
			var site = new Site();
			site.LogIn();
			// SignIn returns the page reached after the redirect, which is the frameset, so the
			// main and left frames are checked by their src.
			string frames = SignIn(site);
			Assert.EndsWith("/admin/ValviNix_Index.aspx", site.LastUrl);
			Assert.Contains("<frame name=\"main\" src=\"ValviNix_Index.aspx?Action=ValviNix_Main\"", frames);
			Assert.Contains("ValviNix_Index.aspx?Action=ValviNix_Left", frames);
			// The event log must already hold the entry written by the successful sign-in above.
			Assert.Contains("管理员admin成功登陆系统后台。", site.Text("admin/ValviNix_Event.aspx"));
		}

		/// <summary>
		/// Each case fails for a different reason: a wrong code, an empty code (posted as empty
		/// because it is not null), an empty name, an empty password, and a name that is no
		/// administrator. A null code lets SignIn send the real code, so only the other field can
		/// fail.
		/// </summary>
		[Theory]
		[InlineData("admin", "admin", "zzzz", "您输入的确认码和系统产生的不一致")]
		[InlineData("admin", "admin", "", "请返回输入确认码。")]
		[InlineData("", "admin", null, "请输入您的用户名。")]
		[InlineData("admin", "", null, "请输入您的密码。")]
		[InlineData("nobody", "x", null, "您不是系统管理员，请不要非法攻击本系统！")]
		public void AFailedSignInAnswersWithItsMessage(string name, string password, string code, string message)
		{
			var site = new Site();
			site.LogIn();
			SignIn(site, name, password, code);
			Assert.Contains("/ValviNixMessage.aspx?MessageType=0", site.LastUrl);
			Assert.Contains(message, Message(site));
			// After a failed sign-in the admin pages still refuse this visitor, even though the
			// front login succeeded.
			site.Text("admin/ValviNix_Index.aspx");
			Assert.Contains("您没有查看本页的权限", Message(site));
		}

		[Fact]
		public void ThreeWrongPasswordsLockTheAdministrator()
		{
			// Lowercase hex MD5 of 'pw' in UTF-8, stored as the new row's password.
			string md5 = string.Concat(System.Security.Cryptography.MD5.Create().ComputeHash(Encoding.UTF8.GetBytes("pw")).Select(b => b.ToString("x2")));
			// A separate unlocked administrator with zero failed logins, tied to the front user
			// admin, so the failure count starts at zero and the seeded admin is never locked.
			Site.Sql("insert into ValviNixAdmin (AdminName,AdminPassword,AdminFlag,FrontUser,EnableMulti,LastActiveTime,IsLocked,LoginNum,LastLogin,AdminLastIP)"
				+ " values ('locktest','" + md5 + "','1','admin',1,'2024-01-01 00:00:00',0,0,'2024-01-01 00:00:00','127.0.0.1')");
			var site = new Site();
			site.LogIn();
			// The lock takes three failures. After the third, IsLocked is 1, and then even the
			// right password is refused with the locked message.
			for (int i = 0; i < 3; i++)
			{
				SignIn(site, "locktest", "wrong");
				Assert.Contains("您的密码错误，系统不允许你登陆后台。", Message(site));
			}
			Assert.Equal("1", Site.Sql("select IsLocked from ValviNixAdmin where AdminName='locktest'"));
			SignIn(site, "locktest", "pw");
			Assert.Contains("系统已经锁定您的账号", Message(site));
		}

		/// <summary>
		/// With no front login the front message page answers. With only the front login, the
		/// admin's own message page refuses the settings page.
		/// </summary>
		[Theory]
		[InlineData(false, "/ValviNixMessage.aspx?MessageType=0&Messages=您不是系统管理员！")]
		[InlineData(true, "/admin/ValviNix_Message.aspx?MessageType=0&Messages=您没有查看本页的权限")]
		public void TheAdminPagesNeedAFrontLoginAndTheAdminSignIn(bool frontLogin, string answer)
		{
			var site = new Site();
			if (frontLogin) site.LogIn();
			site.Text("admin/ValviNix_Setting.aspx");
			Assert.Contains(answer, Message(site));
		}

		[Fact]
		public void TheFramesShowTheMenuTreeTheServerAndTheForum()
		{
			var site = Admin();
			Assert.Contains("../ValviNixBBS.aspx?Action=Logout", site.Text("admin/ValviNix_Index.aspx?Action=ValviNix_Top"));
			string left = site.Text("admin/ValviNix_Index.aspx?Action=ValviNix_Left");
			Assert.Contains("function openScript", left);
			Assert.Contains("<b>系统管理</b>", left);
			// Counts second-level menu rows whose parent is a shown top-level row, and compares
			// that count to the links the left frame targets at main. A hidden parent therefore
			// hides its children from the frame.
			Assert.Equal(Site.Sql("select count(*) from ValviNixMenu m where IsShow=1 and ParentID in (select MenuID from ValviNixMenu where ParentID=0 and IsShow=1)"),
				Regex.Matches(left, "<a href=\"ValviNix_[^\"]*\" target=\"main\">").Count.ToString());
			Assert.Contains("<a href=\"ValviNix_Setting.aspx\" target=\"main\">基本设置</a>", left);
			string main = site.Text("admin/ValviNix_Index.aspx?Action=ValviNix_Main");
			// Only checks that the server software cell holds some text, since its value depends
			// on the host.
			Assert.Matches("<td>服务器软件</td><td>[^<]+</td>", main);
			Assert.Contains("授权给<b>ValviNixBBS</b>", main);
			Assert.Contains("热点论坛开发组", main);
			Assert.Contains("class=\"foot\"", main);
		}

		[Fact]
		public void EachShownMenuEntryOpensItsPage()
		{
			var site = Admin();
			// Every shown entry must answer 200 and must not land on an error message. The failure
			// text carries the entry's name and the message, so a failure shows which entry broke.
			foreach (Match entry in Regex.Matches(site.Text("admin/ValviNix_Index.aspx?Action=ValviNix_Left"), "<a href=\"(ValviNix_[^\"]*)\" target=\"main\">([^<]*)</a>"))
			{
				// Link targets are HTML-encoded in the page, e.g. &amp; between query parameters,
				// so they are decoded before being requested.
				using (var response = site.Get("admin/" + HttpUtility.HtmlDecode(entry.Groups[1].Value)))
					Assert.True(response.StatusCode == HttpStatusCode.OK && !site.LastUrl.Contains("MessageType=0"), entry.Groups[2].Value + ": " + Message(site));
			}
		}

		[Fact]
		public void AdminMessagesShowEachLineInTheSuccessOrErrorSkin()
		{
			var site = new Site();
			site.LogIn();
			// The message is split on '$' into list items, and each item is HTML-encoded, so the
			// bold tag shows as text.
			string ok = site.Text("admin/ValviNix_Message.aspx?MessageType=1&Messages=first$<b>second</b>");
			Assert.Contains("成功信息", ok);
			Assert.Contains("<li>first</li>", ok);
			Assert.Contains("<li>&lt;b&gt;second&lt;/b&gt;</li>", ok);
			Assert.Contains("错误信息", site.Text("admin/ValviNix_Message.aspx?MessageType=0&Messages=oops"));
		}

		[Fact]
		public void AMenuIsAddedShownEditedToAPopUpAndDeleted()
		{
			var site = Admin();
			// The new entry goes under parent 34; the edit form must show 34 as selected, and the
			// list for ParentID=34 must include it.
			site.Post("admin/ValviNix_Menu.aspx?ActionType=Add", "Submit", "ParentID", "34", "MenuName", "测试菜单", "MenuUrl", "ValviNix_Event.aspx?LogType=1", "MenuKey", "34");
			Assert.Contains("添加论坛菜单测试菜单成功", Message(site));
			string id = Site.Sql("select MenuID from ValviNixMenu where MenuName='测试菜单'");
			Assert.Contains("<a href=\"ValviNix_Event.aspx?LogType=1\" target=\"main\">测试菜单</a>", site.Text("admin/ValviNix_Index.aspx?Action=ValviNix_Left"));
			Assert.Contains("<Option Value=\"34\" Selected>", site.Text("admin/ValviNix_Menu.aspx?ActionType=Edit&MenuID=" + id));
			// ShowMode 2 with a width and height turns the frame link into an openScript call with
			// those sizes and a _blank target, as the next assertion shows.
			site.Post("admin/ValviNix_Menu.aspx?ActionType=Edit&MenuID=" + id, "Submit", "MenuName", "弹出菜单", "ShowMode", "2", "WindowsWidth", "400", "WindowsHeight", "300");
			Assert.Contains("编辑菜单弹出菜单成功", Message(site));
			Assert.Contains("<a href=\"JavaScript:openScript('ValviNix_Event.aspx?LogType=1',400,300)\" target=\"_blank\">弹出菜单</a>",
				site.Text("admin/ValviNix_Index.aspx?Action=ValviNix_Left"));
			Assert.Contains("<td>" + id + "</td><td>弹出菜单</td>", site.Text("admin/ValviNix_Menu.aspx?ParentID=34"));
			// Deleting is a plain GET with ActionType=Del. The log entry uses the menu's latest
			// name, not the name it was added with.
			site.Text("admin/ValviNix_Menu.aspx?ActionType=Del&MenuID=" + id);
			Assert.Contains("删除论坛菜单成功", Message(site));
			Assert.DoesNotContain("弹出菜单", site.Text("admin/ValviNix_Index.aspx?Action=ValviNix_Left"));
			Assert.Contains("删除论坛菜单弹出菜单成功", site.Text("admin/ValviNix_Event.aspx"));
		}

		[Fact]
		public void AMenuWithoutNameAddressOrKeyIsRefused()
		{
			var site = Admin();
			site.Post("admin/ValviNix_Menu.aspx?ActionType=Add", "Submit", "ParentID", "34", "MenuName", "", "MenuUrl", "", "MenuKey", "x");
			// All three problems come back in one message joined by '$'; the key 'x' is refused as
			// badly formed.
			Assert.Contains("菜单名称不能为空，请输入菜单名称！$菜单地址不能为空，请输入菜单链接地址！$菜单关键码为空或者格式不正确！", Message(site));
		}

		[Fact]
		public void ASecondAdministratorGetsOnlyTheRightsGiven()
		{
			Member("helper12");
			var site = Admin();
			// Adding an administrator starts him with AdminFlag 0 and moves the front user into
			// group 1, which the next query reads together as "0|1".
			site.Post("admin/ValviNix_Admin.aspx?ActionType=Add", "Submit", "AdminName", "second", "AdminPassword", "pw2", "FrontUser", "helper12");
			Assert.Contains("添加论坛管理员second成功", Message(site));
			Assert.Equal("0|1", Site.Sql("select AdminFlag||'|'||(select UserGroupID from ValviNixUser where UserName='helper12') from ValviNixAdmin where AdminName='second'"));
			string id = Site.Sql("select AdminID from ValviNixAdmin where AdminName='second'");
			Assert.Contains("ActionType=Set&amp;AdminID=" + id, site.Text("admin/ValviNix_Admin.aspx"));
			// The rights are posted as a comma list; 34 then comes back checked on the set page.
			site.Post("admin/ValviNix_Admin.aspx?ActionType=Set&AdminID=" + id, "Submit", "AdminFlag", "1,34");
			Assert.Contains("value=\"34\" Checked", site.Text("admin/ValviNix_Admin.aspx?ActionType=Set&AdminID=" + id));

			var second = new Site();
			second.LogIn();
			SignIn(second, "second", "pw2");
			// With rights 1 and 34, the log page opens for him and shows the rights edit, but the
			// settings page refuses him.
			Assert.Contains("编辑管理员helper12的权限成功。", second.Text("admin/ValviNix_Event.aspx"));
			second.Text("admin/ValviNix_Setting.aspx");
			Assert.Contains("您没有查看本页的权限", Message(second));

			// A longer name holding his moderates a board: he is no moderator and goes back to the members.
			Site.Sql("update ValviNixForum set ForumMaster='helper123' where ForumID=2");
			// The administrator is deleted while board 2 names helper123 as its moderator.
			site.Text("admin/ValviNix_Admin.aspx?ActionType=Del&AdminID=" + id);
			// The moderator name is cleared right away, so board 2 is left as other tests expect.
			Site.Sql("update ValviNixForum set ForumMaster='' where ForumID=2");
			// The administrator row is gone and helper12 is back in group 4, not held as a
			// moderator by the longer name.
			Assert.Equal("0|4", Site.Sql("select count(*) from ValviNixAdmin where AdminName='second'") + "|" + Site.Sql("select UserGroupID from ValviNixUser where UserName='helper12'"));
		}

		[Fact]
		public void AnAdministratorEditingHisOwnRightsKeepsThemAtOnce()
		{
			var site = Admin();
			// Posts his current flags back unchanged. The next request must stay on the main frame
			// rather than be bounced, so the saved rights apply at once to his running session.
			site.Post("admin/ValviNix_Admin.aspx?ActionType=Set&AdminID=1", "Submit", "AdminFlag", Site.Sql("select AdminFlag from ValviNixAdmin where AdminID=1"));
			Assert.Contains("编辑管理员admin的权限成功。", Message(site));
			site.Text("admin/ValviNix_Index.aspx?Action=ValviNix_Main");
			Assert.EndsWith("/admin/ValviNix_Index.aspx?Action=ValviNix_Main", site.LastUrl);
		}

		/// <summary>
		/// An empty name also makes the final count look for an empty AdminName, which must find no
		/// row.
		/// </summary>
		[Theory]
		[InlineData("", "", "", "管理员名称不能为空，请返回输入管理员名称。$管理员密码不能为空，请返回输入管理员密码。$前台用户不能为空，请输入前台用户名。")]
		[InlineData("third", "pw", "nosuchuser", "系统中不存在此用户，请返回重新输入。")]
		public void AnAdministratorNeedsANamePasswordAndExistingFrontUser(string name, string password, string frontUser, string message)
		{
			var site = Admin();
			site.Post("admin/ValviNix_Admin.aspx?ActionType=Add", "Submit", "AdminName", name, "AdminPassword", password, "FrontUser", frontUser);
			Assert.Contains(message, Message(site));
			Assert.Equal("0", Site.Sql("select count(*) from ValviNixAdmin where AdminName='" + name + "'"));
		}

		[Fact]
		public void TheForumNameSavedInTheSettingsShowsOnTheFront()
		{
			var site = Admin();
			try
			{
				// Only BBS_Info0, the forum name, is given here.
				site.Post("admin/ValviNix_Setting.aspx", "Submit", "BBS_Info0", "新名论坛");
				Assert.Contains("更新论坛基本信息成功！", Message(site));
				Assert.Contains("<h2>新名论坛 - 论坛首页</h2>", new Site().Text("ValviNixBBS.aspx"));
				Assert.Contains("value=\"新名论坛\"", site.Text("admin/ValviNix_Setting.aspx"));
				Assert.Contains("<Option Value=\"zh-cn\" Selected>", site.Text("admin/ValviNix_Setting.aspx"));
				// A comma in the name is dropped when saved, so the front still shows the name
				// without it.
				site.Post("admin/ValviNix_Setting.aspx", "Submit", "BBS_Info0", "新名,论坛");
				Assert.Contains("<h2>新名论坛 - 论坛首页</h2>", new Site().Text("ValviNixBBS.aspx"));
			}
			finally
			{
				// The seeded name is restored even when an assertion fails, because other tests
				// look for the forum's name on the front.
				site.Post("admin/ValviNix_Setting.aspx", "Submit", "BBS_Info0", "ValviNixBBS");
			}
			// After the round trip the settings string must still hold its defaults, among them
			// zh-cn and the run of ones.
			Assert.Contains("#0,zh-cn,0,1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1,", Site.Sql("select BBS_Setting from ValviNixBBSInfo"));
		}

		[Fact]
		public void AFloatingAdSavedInTheAdminShowsOnTheFront()
		{
			var site = Admin();
			try
			{
				// BBS_Ads2 set to 1 turns the floating ad on. Fields 3 to 6 appear in the front's
				// move_ad call in that order: text, link, width, height.
				site.Post("admin/ValviNix_Ads.aspx", "Submit", "BBS_Ads2", "1", "BBS_Ads3", "浮动广告", "BBS_Ads4", "http://ad.example/", "BBS_Ads5", "120", "BBS_Ads6", "60");
				Assert.Contains("设置论坛广告成功", Message(site));
				Assert.Contains("move_ad('浮动广告','http://ad.example/','120','60');", new Site().Text("ValviNixBBS.aspx"));
			}
			finally
			{
				// Turns the ad off and empties each field; afterwards the front writes no move_ad
				// call at all.
				site.Post("admin/ValviNix_Ads.aspx", "Submit", "BBS_Ads2", "0", "BBS_Ads3", "", "BBS_Ads4", "", "BBS_Ads5", "", "BBS_Ads6", "");
			}
			Assert.DoesNotContain("move_ad(", new Site().Text("ValviNixBBS.aspx"));
		}

		[Fact]
		public void PointsForALoginAreSavedAndGivenAtTheFront()
		{
			Member("saver12");
			var site = Admin();
			// The form is read first, so Submit can post back its fields and Field can find the
			// check box's full name.
			string html = site.Text("admin/ValviNix_Wealth.aspx");
			try
			{
				// BBS_UserSetting1 is the points given for a login, 7 here. The IsDefault box is
				// not sent when unchecked, so its full name is looked up and posted as "on".
				site.Submit(html, "Submit", "BBS_UserSetting1", "7", Field(html, "IsDefault"), "on");
				Assert.Contains("设置论坛用户积分成功。", Message(site));
				// saver12 starts with 0 money and a long-past last login, so this first login
				// earns exactly the 7 points.
				new Site().LogIn("saver12", "admin");
				Assert.Equal("7", Site.Sql("select UserMoney from ValviNixUser where UserName='saver12'"));
			}
			finally
			{
				// Puts the login points back to 5.
				site.Submit(site.Text("admin/ValviNix_Wealth.aspx"), "Submit", "BBS_UserSetting1", "5", Field(html, "IsDefault"), "on");
			}
		}

		[Fact]
		public void BadWordsAreFilteredFromPostsAndForbiddenNamesRefusedAtTheFront()
		{
			var site = Admin();
			try
			{
				// Each bad-word line is word=replacement, with lines split by a carriage return;
				// forbidden name parts form a '|' list.
				site.Post("admin/ValviNix_BadWords.aspx", "Submit", "TxtBadWords", "darn=d**n\rheck=h**k", "TxtRegSplit", "管理员|版主|系统|坏人");
				Assert.Contains("设置论坛过滤字符成功。", Message(site));
				// Stored as the words joined by '|', a comma, then the replacements in the same
				// order.
				Assert.Equal("darn|heck,d**n|h**k", Site.Sql("select BBS_BadWords from ValviNixBBSInfo"));
				Assert.Contains("darn=d**n\rheck=h**k</textarea>", site.Text("admin/ValviNix_BadWords.aspx"));
				string title = BoardJobTests.Unique("darn ");
				// A member posts to board 2; both the title and the body have their words
				// replaced.
				BoardJobTests.Write(BoardJobTests.Member(), "ValviNixPost.aspx?ForumID=2", title, "darn, the heck book is late");
				Assert.Equal("d**n, the h**k book is late", Site.Sql("select Content from ValviNixBBS1 where Topic='" + title.Replace("darn", "d**n") + "'"));
				var visitor = new Site();
				// A name that contains a forbidden part is refused by the registration check.
				visitor.Text("ValviNixCheckUser.aspx?UserName=" + HttpUtility.UrlEncode("大坏人") + "&UserEmail=good%40example.com");
				Assert.Contains("您输入的用户名包含系统禁止注册字符。", Message(visitor));
				// The blank line is skipped and a word with no '=' gets '*' as its replacement.
				// The trailing '|' must not forbid every name, so goodman can still register.
				site.Post("admin/ValviNix_BadWords.aspx", "Submit", "TxtBadWords", "darn=d**n\r\n\r\nheck", "TxtRegSplit", "管理员|版主|系统|坏人|");
				Assert.Equal("darn|heck,d**n|*", Site.Sql("select BBS_BadWords from ValviNixBBSInfo"));
				Assert.Contains("可以正常注册", new Site().Text("ValviNixCheckUser.aspx?UserName=goodman&UserEmail=goodman%40example.com"));
				MemberJobTests.Register(new Site(), "goodman");
				Assert.Equal("1", Site.Sql("select count(*) from ValviNixUser where UserName='goodman'"));
			}
			finally
			{
				// Clears the bad words and puts back the three default forbidden parts.
				site.Post("admin/ValviNix_BadWords.aspx", "Submit", "TxtBadWords", "", "TxtRegSplit", "管理员|版主|系统");
			}
		}

		/// <summary>Where the front sends a visitor coming from the given address (the forum reads X-Forwarded-For).</summary>
		static string FrontFrom(string ip)
		{
			// Redirects are not followed, so the Location header of the first answer is read. An
			// empty string means the front did not redirect.
			var request = (HttpWebRequest)WebRequest.Create(Site.Url + "ValviNixBBS.aspx");
			request.AllowAutoRedirect = false;
			request.Headers["X-Forwarded-For"] = ip;
			using (var response = (HttpWebResponse)request.GetResponse())
				return Encoding.UTF8.GetString(Encoding.GetEncoding("ISO-8859-1").GetBytes(response.Headers["Location"] ?? ""));
		}

		[Fact]
		public void ALockedAddressIsTurnedAwayAtTheFront()
		{
			var site = Admin();
			try
			{
				// One address per line; a '*' matches a whole part, so the first test address
				// falls under the wildcard entry.
				site.Post("admin/ValviNix_LockIP.aspx", "Submit", "LockIP", "10.9.*.*\r\n192.168.1.5");
				Assert.Contains("添加限制IP论坛成功。", Message(site));
				Assert.Equal("10.9.*.*|192.168.1.5", Site.Sql("select BBS_LockIP from ValviNixBBSInfo"));
				Assert.Contains("您的IP已经被限制访问本论坛。", FrontFrom("10.9.8.7"));
				Assert.Contains("您的IP已经被限制访问本论坛。", FrontFrom("192.168.1.5"));
				// An address one off from a locked one is let in.
				Assert.Equal("", FrontFrom("192.168.1.6"));
			}
			finally
			{
				site.Post("admin/ValviNix_LockIP.aspx", "Submit", "LockIP", "");
			}
			// With the list emptied, the address that was locked before is let in again.
			Assert.Equal("", FrontFrom("10.9.8.7"));
		}

		[Fact]
		public void TheRegistrationAndMailTextsAreShown()
		{
			string html = Admin().Text("admin/ValviNix_BeginInfo.aspx");
			// Four text areas, and the welcome text still holds its placeholders unfilled.
			Assert.Equal(4, Regex.Matches(html, "<textarea").Count);
			Assert.Contains("欢迎您加入{$ForumName$}", html);
			Assert.Contains("{$ActivePassUrl$}", html);
		}

		[Fact]
		public void AMessageToAGroupReachesItsMembersAndIsDeletedByKeyword()
		{
			Member("vip12a", 7);
			Member("vip12b", 7);
			var site = Admin();
			// Incept 2 sends to a group; the members created in group 7 each get a copy.
			site.Post("admin/ValviNix_Sms.aspx", "Submit_Send", "Title", "群发标题", "Incept", "2", "Content", "群发内容");
			Assert.Contains("给VIP用户发送短消息成功。", Message(site));
			// Sql returns one row per line; sorting by Incept fixes the order.
			Assert.Equal("vip12a|vip12b", string.Join("|", Site.Sql("select Incept from ValviNixSms where SmsTitle='群发标题' order by Incept").Split('\n')));
			var member = new Site();
			member.LogIn("vip12a", "admin");
			// The front home page links the received message for the member it was sent to.
			Assert.Contains("ValviNixSms.aspx?Action=Read&SmsID=" + Site.Sql("select SmsID from ValviNixSms where Incept='vip12a'"), member.Text("ValviNixBBS.aspx"));
			// KeyType 0 deletes the messages matching the keyword, which here is in the content.
			site.Post("admin/ValviNix_Sms.aspx", "Submit_Keyword", "KeyWord", "群发内容", "KeyType", "0");
			Assert.Contains("删除论坛短消息成功。", Message(site));
			Assert.Equal("0", Site.Sql("select count(*) from ValviNixSms where SmsTitle='群发标题'"));
		}

		[Theory]
		[InlineData("Submit_Send", "Title", "请输入短信标题。")]
		[InlineData("Submit_UserName", "UserName", "请输入所要删除的用户名。")]
		[InlineData("Submit_Keyword", "KeyWord", "请输入正确的关键字。")]
		public void AMessageActionWithAnEmptyFieldIsRefused(string button, string field, string message)
		{
			var site = Admin();
			// The tested field is sent empty along with a filler Content; each button refuses its
			// own empty field.
			site.Post("admin/ValviNix_Sms.aspx", button, field, "", "Content", "x");
			Assert.Contains(message, Message(site));
		}

		[Fact]
		public void TheLogListsTheActionsByTypeAndDeletesOnlyOldEntries()
		{
			// A type-5 entry dated well before the test, so it counts as old.
			Site.Sql("insert into ValviNixLog (PostID,ForumID,Oobject,Author,Content,PublicTime,AuthorIP,LogType) values (0,0,'/x','old','旧的用户日志','2020-01-01 00:00:00','127.0.0.1',5)");
			string oldID = Site.Sql("select LogID from ValviNixLog where Content='旧的用户日志'");
			var site = Admin();
			string users = site.Text("admin/ValviNix_Event.aspx?LogType=5");
			Assert.Contains("<h3>用户处理</h3>", users);
			Assert.Contains("旧的用户日志", users);
			Assert.DoesNotContain("成功登陆系统后台", users);
			// The newest row is the sign-in just logged by Admin.
			string newID = Site.Sql("select max(LogID) from ValviNixLog");
			site.Post("admin/ValviNix_Event.aspx", "Submit_Del", "LogID", oldID + "," + newID);
			Assert.Contains("删除日志成功。", Message(site));
			// The old entry is gone while the new one is kept, although both ids were posted.
			Assert.Equal("0|1", Site.Sql("select count(*) from ValviNixLog where LogID=" + oldID) + "|" + Site.Sql("select count(*) from ValviNixLog where LogID=" + newID));
			// Posting with no LogID at all is refused.
			site.Post("admin/ValviNix_Event.aspx", "Submit_Del");
			Assert.Contains("请指定正确的参数。", Message(site));
		}
	}
}
