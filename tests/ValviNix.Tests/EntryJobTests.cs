/*
 * Checks the public entry pages through Site: the home page under its three addresses, the front
 * login with and without the login code, hiding, showing and logging out, message and error pages,
 * and how the visitor's browser agent is named and recorded. The login-code test switches a forum
 * setting through the admin area and turns it back off in finally.
 */
using Xunit;

namespace ValviNix.Tests
{
	public class EntryJobTests
	{
		[Theory]
		[InlineData("ValviNixBBS.aspx")]
		[InlineData("Index.aspx")]
		[InlineData("Default.aspx")]
		public void HomeShowsTheSeededBoardsTheFiguresAndTheQuickLogin(string page)
		{
			// All three addresses serve the same home page, showing the seeded category, board 2,
			// the online record and the quick login form.
			string html = new Site().Text(page);
			Assert.Contains("默认分类", html);
			Assert.Contains("ValviNixTopicList.aspx?ForumID=2\">默认版面", html);
			Assert.Contains("最高在线纪录", html);
			Assert.Contains("Submit_Login", html);
		}

		[Fact]
		public void LoggingInWithTheRightPasswordShowsTheMemberAtHome()
		{
			var site = new Site();
			Assert.Contains("登陆成功", site.LogIn());
			string home = site.Text("ValviNixBBS.aspx");
			Assert.Contains("欢迎回来", home);
			Assert.DoesNotContain("Submit_Login", home);
		}

		[Theory]
		[InlineData("admin", "wrong", "密码错误")]
		[InlineData("nobody", "x", "不存在此用户名")]
		[InlineData("", "", "请输入您的用户名！")]
		public void AFailedLoginComesBackAsAnErrorMessage(string name, string password, string message)
		{
			var site = new Site();
			// A failed login lands on an error message page, and the home page afterwards shows no
			// member.
			string html = site.LogIn(name, password);
			Assert.Contains(message, html);
			Assert.Contains("MessageType=0", site.LastUrl);
			Assert.DoesNotContain("欢迎回来", site.Text("ValviNixBBS.aspx"));
		}

		[Fact]
		public void WithTheLoginCodeOnOnlyTheCodeShownLogsIn()
		{
			var admin = AdminJobTests.Admin();
			// BBS_Setting56 set to 1 turns the login code on. It is set back to 0 in finally, so
			// later logins need no code.
			admin.Post("admin/ValviNix_Setting.aspx", "Submit", "BBS_Setting56", "1");
			try
			{
				var site = new Site();
				Assert.Contains("请输入正确的验证码！", site.Post("ValviNixLogin.aspx", "Submit_Login", "UserName", "admin", "UserPassword", "admin", "InputCode", "zzzz"));
				// The code image is fetched by the same visitor that then posts, so the code
				// matches the one the server expects for it.
				string code = Site.ReadCode(Site.Body(site.Get("ValviNixGetCode.aspx")));
				Assert.Contains("登陆成功", site.Post("ValviNixLogin.aspx", "Submit_Login", "UserName", "admin", "UserPassword", "admin", "InputCode", code));
			}
			finally
			{
				admin.Post("admin/ValviNix_Setting.aspx", "Submit", "BBS_Setting56", "0");
			}
		}

		[Fact]
		public void HidingShowingAndLoggingOut()
		{
			var site = new Site();
			site.LogIn();
			// sType=1 hides the member, and the page then offers to come back online; sType=0
			// shows him again. Without sType the action logs out and redirects home.
			Assert.Contains("sType=0\">上线", site.Text("ValviNixBBS.aspx?Action=Logout&sType=1"));
			Assert.Equal("1", Site.Sql("select UserHidden from ValviNixUser where UserName='admin'"));
			Assert.Contains("sType=1\">隐身", site.Text("ValviNixBBS.aspx?Action=Logout&sType=0"));
			string home = site.Text("ValviNixBBS.aspx?Action=Logout");
			Assert.EndsWith("/ValviNixBBS.aspx", site.LastUrl);
			Assert.Contains("Submit_Login", home);
		}

		[Fact]
		public void MessagesShowEachLineInTheSuccessOrErrorSkin()
		{
			var site = new Site();
			string ok = site.Text("ValviNixMessage.aspx?MessageType=1&Title=Done&Messages=first$second");
			Assert.Contains("<b>Done</b>", ok);
			Assert.Contains("<li>first</li>", ok);
			Assert.Contains("<li>second</li>", ok);
			Assert.Contains("论坛错误信息", site.Text("ValviNixMessage.aspx?MessageType=0&Messages=oops"));
		}

		[Fact]
		public void AnErrorLandsOnTheErrorPageWithItsMessage()
		{
			// The error page names the address that failed.
			string html = new Site().Text("NoSuchPage.aspx");
			Assert.Contains("论坛错误", html);
			Assert.Contains("NoSuchPage.aspx", html);
		}

		[Theory]
		[InlineData("Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)", "Microsoft Internet Explorer 6.0")]
		[InlineData("Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Safari/537.36", "unknown")]
		public void TheBrowserPanelNamesTheVisitorsBrowser(string agent, string browser)
		{
			// A Chrome agent is not recognized and shows as unknown.
			Assert.Contains(browser, new Site { UserAgent = agent }.Text("ValviNixBBS.aspx"));
		}

		[Fact]
		public void AnUnknownAgentIsRecordedOnceInTheAgentDatabase()
		{
			var site = new Site { UserAgent = "TestCrawler/1.0" };
			// Two separate visitors with the same agent still leave a single row in the agent
			// database file.
			site.Text("ValviNixBBS.aspx");
			new Site { UserAgent = "TestCrawler/1.0" }.Text("ValviNixBBS.aspx");
			Assert.Equal("1", Site.Sql("select count(*) from ValviNixAgent where ValviNixAgent='TestCrawler/1.0'", "ValviNixAgent.db"));
		}
	}
}
