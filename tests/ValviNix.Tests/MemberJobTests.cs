/*
 * Exercises member flows on the running site: registering, the name-check popup, lost password
 * with and without mail, profile edits, private details and avatars. Register fills
 * ValviNixNewUser with defaults. Unless a code is given, it first reads a verification image
 * through the same Site, because the server compares the typed code with that visitor's session.
 * MailTo reads what the mail sink wrote. Site.Sql ages UserLastLogin before lost-password steps.
 * Theory cases build distinct member names from their data so their rows stay apart.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace ValviNix.Tests
{
	/// <summary>Members: register, check a name, lost password, profiles, avatars. test.sh points the test site's
	/// mail at a sink that writes each mail to $VALVINIX_MAIL and turns on the welcome message and mail.</summary>
	public class MemberJobTests
	{
		/// <summary>
		/// When VALVINIX_MAIL is unset, mail is looked for in a folder beside the site root.
		/// </summary>
		static readonly string MailDir = Environment.GetEnvironmentVariable("VALVINIX_MAIL") ?? Path.Combine(Site.Root, "..", "mail");

		/// <summary>Fills the register form as a visitor would, reading the verification code image.</summary>
		internal static string Register(Site site, string name, string password = "secret123", string email = null, string answer = "kitty",
			string checkPassword = null, string code = null)
		{
			// The code must be read through the same Site that posts, since it lives in that
			// session.
			code = code ?? Code(site);
			// The confirmation defaults to the password, and the email defaults to the name at the
			// example domain.
			return site.Post("ValviNixNewUser.aspx", "Submit", "UserName", name, "UserPassword", password, "UserChkPassword", checkPassword ?? password,
				"UserQuestion", "mypet", "UserAnswer", answer, "UserEmail", email ?? name + "@example.com", "InputCode", code);
		}

		/// <summary>Reads the verification code image; the code stays in this visitor's session.</summary>
		static string Code(Site site)
		{
			return Site.ReadCode(Site.Body(site.Get("ValviNixGetCode.aspx")));
		}

		/// <summary>The last mail the sink got for the address.</summary>
		static string MailTo(string email)
		{
			// Files sorted by name are taken as arrival order. A mail counts only if its first
			// line is a To: header naming the address in angle brackets. Returns null when none
			// matches.
			return Directory.GetFiles(MailDir).OrderBy(f => f).Select(File.ReadAllText).LastOrDefault(m => m.StartsWith("To:") && m.Split('\n')[0].Contains("<" + email + ">"));
		}

		static byte[] Png()
		{
			using (var bitmap = new System.Drawing.Bitmap(40, 40))
			using (var stream = new MemoryStream())
			{
				bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
				return stream.ToArray();
			}
		}

		[Fact]
		public void AVisitorRegistersIsSignedInAndGetsTheWelcomeMailAndMessage()
		{
			var site = new Site();
			Assert.Contains("欢迎您加入ValviNixBBS", site.Text("ValviNixNewUser.aspx"));
			string html = Register(site, "newbie1", email: "newbie1@example.com");
			Assert.Contains("您的注册信息已经发往您的邮箱，请注意查收。", html);
			// Registration signs the visitor in, so the front page shows the new name.
			Assert.Contains("newbie1", site.Text("ValviNixBBS.aspx"));
			string mail = MailTo("newbie1@example.com");
			Assert.Contains("用户名：newbie1<br>密码：secret123", mail);
			Assert.Equal("ValviNixBBS欢迎您的到来！", Site.Sql("select SmsTitle from ValviNixSms where Incept='newbie1'"));
			// New members land in group 4.
			Assert.Equal("4|注册用户", Site.Sql("select UserGroupID||'|'||UserGroup from ValviNixUser where UserName='newbie1'"));
			// The password works from a fresh session.
			Assert.Contains("登陆成功", new Site().LogIn("newbie1", "secret123"));
		}

		[Theory]
		[InlineData("admin", "secret123", null, "admin2@example.com", "您填写的用户名或者Email地址已经被注册。")]
		[InlineData("dupe2", "secret123", null, "admin@example.com", "您填写的用户名或者Email地址已经被注册。")]
		[InlineData("bad1", "secret123", "secret999", "bad1@example.com", "您输入的密码和确认密码不相同。")]
		[InlineData("bad 2", "abc", null, "bad2@spam.invalid", "您输入的用户名中含有非法字符。$请输入您的密码(长度不能大于14小于6)。$您填写的Email地址含有系统禁止字符。")]
		[InlineData("", "secret123", null, "", "请输入您的用户名(长度不能大于14小于2)。$您的Email有误")]
		public void RegisteringBreakingARuleIsRefusedWithItsReasons(string name, string password, string check, string email, string message)
		{
			var site = new Site();
			// A null checkPassword means the confirmation repeats the password.
			string html = Register(site, name, password, email, checkPassword: check);
			Assert.Contains("MessageType=0", site.LastUrl);
			// A message may list several reasons separated by $. Each one must appear in the page.
			foreach (string line in message.Split('$'))
				Assert.Contains(line, html);
			// Only the seeded admin row matches the name, admin or the email, so nothing was
			// inserted.
			Assert.Equal("1", Site.Sql("select count(*) from ValviNixUser where UserName='admin' or UserName='" + name + "' or UserEmail='" + email + "'"));
		}

		[Fact]
		public void AWrongVerificationCodeIsRefused()
		{
			var site = new Site();
			// Fetching an image first puts a real code in the session, which "----" then fails to
			// match.
			Code(site);
			Assert.Contains("请输入正确的验证码。", Register(site, "wrongcode", code: "----"));
			Assert.Equal("0", Site.Sql("select count(*) from ValviNixUser where UserName='wrongcode'"));
		}

		[Theory]
		[InlineData("freename", "freename@example.com", "MessageType=1", "可以正常注册")]
		[InlineData("admin", "someone@example.com", "MessageType=0", "已经被注册")]
		[InlineData("a'b", "", "MessageType=0", "您输入的用户名中含有非法字符。$您的Email有误")]
		public void TheCheckPopupTellsWhetherANameAndEmailAreFree(string name, string email, string type, string message)
		{
			var site = new Site();
			// Names are URL-escaped so a quote or an empty email reaches the server as given.
			// MessageType=1 marks a success page.
			string html = site.Text("ValviNixCheckUser.aspx?UserName=" + Uri.EscapeDataString(name) + "&UserEmail=" + Uri.EscapeDataString(email));
			Assert.Contains(type, site.LastUrl);
			foreach (string line in message.Split('$'))
				Assert.Contains(line, html);
		}

		[Fact]
		public void AForgottenPasswordIsRecoveredThroughTheMailLink()
		{
			Register(new Site(), "forgetful", email: "forgetful@example.com");
			// A member who has not been in for a day (the control refuses within 24 hours of the last login).
			Site.Sql("update ValviNixUser set UserLastLogin=datetime('now','localtime','-2 days') where UserName='forgetful'");
			var site = new Site();
			// Each step posts back the page the previous step returned, with a code read just
			// before it.
			string step = site.Submit(site.Text("ValviNixLostPass.aspx"), "Submit_Step1", "ActionInput", "forgetful", "InputCode", Code(site));
			Assert.Contains("你的密码问题是：mypet", step);
			step = site.Submit(step, "Submit_Step2", "ActionInput", "kitty", "InputCode", Code(site));
			Assert.Contains("请输入你的新密码", step);
			Assert.Contains("发送邮件成功", site.Submit(step, "Submit_Step3", "ActionInput", "recovered1", "InputCode", Code(site)));
			// The link is HTML-decoded because the href carries encoded ampersands.
			string link = System.Web.HttpUtility.HtmlDecode(Regex.Match(MailTo("forgetful@example.com"), "href=\"([^\"]*ValviNixActivePass.aspx[^\"]*)\"").Groups[1].Value);
			Assert.StartsWith(Site.Url + "ValviNixActivePass.aspx?UserName=forgetful&", link);
			// The link is opened from a new session, with no login.
			Assert.Contains("激活密码成功", new Site().Text(link));
			// Once the password is activated, the old one is refused.
			Assert.Contains("密码错误", new Site().LogIn("forgetful", "secret123"));
			Assert.Contains("登陆成功", new Site().LogIn("forgetful", "recovered1"));
		}

		[Fact]
		public void WithoutMailAForgottenPasswordIsChangedAtOnce()
		{
			Register(new Site(), "mailless", email: "mailless@example.com");
			Site.Sql("update ValviNixUser set UserLastLogin=datetime('now','localtime','-2 days') where UserName='mailless'");
			var admin = AdminJobTests.Admin();
			// Turns off setting 18 on the admin settings page, which this test relies on as the
			// mail switch. The finally block turns it back on so later tests get mail again.
			admin.Post("admin/ValviNix_Setting.aspx", "Submit", "BBS_Setting18", "0");
			try
			{
				var site = new Site();
				string step = site.Submit(site.Text("ValviNixLostPass.aspx"), "Submit_Step1", "ActionInput", "mailless", "InputCode", Code(site));
				step = site.Submit(step, "Submit_Step2", "ActionInput", "kitty", "InputCode", Code(site));
				Assert.Contains("请记住你刚才修改的密码信息", site.Submit(step, "Submit_Step3", "ActionInput", "recovered2", "InputCode", Code(site)));
				Assert.Contains("登陆成功", new Site().LogIn("mailless", "recovered2"));
			}
			finally
			{
				admin.Post("admin/ValviNix_Setting.aspx", "Submit", "BBS_Setting18", "1");
			}
		}

		[Theory]
		[InlineData("nobody", true, null, "系统中不存在此用户名")]
		[InlineData("admin", true, null, "你的等级为管理团队，请联系管理员获取密码！")]
		[InlineData("lostrule1", false, null, "请您输入正确的验证码。")]
		[InlineData("lostrule2", true, "doggy", "你的等级密码答案错误")]
		public void LostPasswordStepsRefuseWrongInput(string name, bool rightCode, string answer, string message)
		{
			// Only lostrule names are registered here. "nobody" stays absent and admin is already
			// seeded.
			if (name.StartsWith("lostrule"))
				Register(new Site(), name);
			// For "nobody" the update matches no row and changes nothing.
			Site.Sql("update ValviNixUser set UserLastLogin=datetime('now','localtime','-2 days') where UserName='" + name + "'");
			var site = new Site();
			// When rightCode is false, no image is read and "----" is sent as the code.
			string html = site.Submit(site.Text("ValviNixLostPass.aspx"), "Submit_Step1", "ActionInput", name, "InputCode", rightCode ? Code(site) : "----");
			if (answer != null)
				html = site.Submit(html, "Submit_Step2", "ActionInput", answer, "InputCode", Code(site));
			Assert.Contains("MessageType=0", site.LastUrl);
			Assert.Contains(message, html);
		}

		[Theory]
		[InlineData("linkrule1", "otherpass1", "kitty", "请指定正确的参数！")]
		[InlineData("linkrule2", "activate1", "doggy", "请不要非法攻击本论坛")]
		public void AnActivationLinkThatWasNotMailedChangesNothing(string name, string rePassword, string answer, string message)
		{
			Register(new Site(), name);
			// A mailed link carries the 16-character MD5 of the new password (here activate1) and the password itself.
			string html = new Site().Text("ValviNixActivePass.aspx?UserName=" + name + "&UserPassword=9140520a999deaf3&ReUserPassword=" + rePassword + "&UserAnswer=" + answer);
			Assert.Contains(message, html);
			// The old password still works, so the link changed nothing.
			Assert.Contains("登陆成功", new Site().LogIn(name, "secret123"));
		}

		[Fact]
		public void AMemberEditsTheProfileAndPasswordAndOthersSeeIt()
		{
			var site = new Site();
			Register(site, "profiled");
			// Site.Post matches a field by the end of its name, so "Yahoo" fills a control whose
			// name ends in "$Yahoo".
			string html = site.Post("ValviNixUserModify.aspx", "Submit", "UserOldPassword", "secret123", "UserPassword", "changed22",
				"UserBirthday", "1990-05-01", "HomePage", "http://profiled.example.com", "UserOICQ", "12345", "Yahoo", "pyahoo", "UserAim", "paim",
				"UserInfo0", "韩梅梅", "UserInfo7", "AB", "UserSign", "每天进步一点");
			Assert.Contains("更新用户资料成功。", html);
			Assert.Contains("登陆成功", site.LogIn("profiled", "changed22"));
			string form = site.Text("ValviNixUserModify.aspx");
			// The form shows the saved value on the control whose name ends in $Yahoo.
			Assert.Matches("value=\"pyahoo\"[^>]*\\$Yahoo\"", form);
			Assert.Matches("value=\"paim\"[^>]*\\$UserAim\"", form);
			Assert.Contains("每天进步一点", form);
			string id = Site.Sql("select UserID from ValviNixUser where UserName='profiled'");
			string shown = new Site().Text("ValviNixShowUser.aspx?UserID=" + id);
			Assert.Contains("1990-05-01", shown);
			Assert.Contains("<a href=\"http://profiled.example.com\" target=\"_blank\">", shown);
			Assert.Contains("韩梅梅", shown);
			Assert.Contains("profiled@example.com", new Site().Text("ValviNixShowUser.aspx?UserName=profiled"));
		}

		[Fact]
		public void PrivateDetailsShowOnlyToTheMemberThemselves()
		{
			var site = new Site();
			Register(site, "secretive");
			// UserSetting1=0 hides the personal details from everyone but the member.
			site.Post("ValviNixUserModify.aspx", "Submit", "UserOldPassword", "secret123", "UserInfo0", "李雷", "UserSetting1", "0");
			Assert.Contains("李雷", site.Text("ValviNixShowUser.aspx?UserName=secretive"));
			string other = new Site().Text("ValviNixShowUser.aspx?UserName=secretive");
			Assert.DoesNotContain("李雷", other);
			// Other visitors see the word for "private" where the detail would be.
			Assert.Contains("保密", other);
		}

		[Theory]
		[InlineData("", "你必须提供旧密码才可以进行资料修改。")]
		[InlineData("wrong999", "你提供的旧密码和现在的密码不相符")]
		public void AProfileChangeWithoutTheRightOldPasswordIsRefused(string oldPassword, string message)
		{
			var site = new Site();
			// The name ends with the old password's length, so each case registers its own member:
			// careful0 and careful8.
			Register(site, "careful" + oldPassword.Length);
			Assert.Contains(message, site.Post("ValviNixUserModify.aspx", "Submit", "UserOldPassword", oldPassword, "UserPassword", "hijacked1"));
			// The password stays unchanged after the refusal.
			Assert.Contains("登陆成功", new Site().LogIn("careful" + oldPassword.Length, "secret123"));
		}

		[Theory]
		[InlineData("ValviNixUserModify.aspx", "此页面要求登陆后操作")]
		[InlineData("ValviNixShowUser.aspx?UserID=abc", "请指定正确的参数！")]
		[InlineData("ValviNixShowUser.aspx?UserID=99999", "系统中暂时不存在你要查找的用户。")]
		public void ProfilePagesRefuseGuestsAndUnknownMembers(string page, string message)
		{
			var site = new Site();
			Assert.Contains(message, site.Text(page));
			Assert.Contains("MessageType=0", site.LastUrl);
		}

		[Fact]
		public void AMemberUploadsAnAvatarAndItShowsOnTheProfile()
		{
			var site = new Site();
			Register(site, "faceful");
			string id = Site.Sql("select UserID from ValviNixUser where UserName='faceful'");
			string html = site.Upload("ValviNixUpFace.aspx", "me.png", Png());
			Assert.Contains("上传头像成功", html);
			// The frame calls parent.AddFace with the path UpLoadFace/, the UserID, an underscore,
			// digits and .png.
			string face = Regex.Match(html, "parent.AddFace\\('(UpLoadFace/" + id + "_[0-9]+\\.png)'\\)").Groups[1].Value;
			Assert.True(File.Exists(Path.Combine(Site.Root, face)), face);
			// The profile stores the uploaded path with a 60×60 display size.
			site.Post("ValviNixUserModify.aspx", "Submit", "UserOldPassword", "secret123", "UserFace", face, "FaceWidth", "60", "FaceHeight", "60");
			Assert.Contains("<img border=\"0\" src=\"" + face + "\" width=\"60\" height=\"60\">", new Site().Text("ValviNixShowUser.aspx?UserID=" + id));
			// The file served at that path has the uploaded bytes.
			Assert.Equal(Png(), Site.Body(site.Get(face)));
		}

		[Theory]
		[InlineData("tool.exe")]
		[InlineData("empty.png")]
		public void AnAvatarThatIsNoPictureIsRefused(string fileName)
		{
			var site = new Site();
			// The name ends with the file name's length (8 or 9), so each case gets its own
			// member.
			Register(site, "noface" + fileName.Length);
			// Sends zero bytes for the .png case and short non-image text for the .exe case.
			string html = site.Upload("ValviNixUpFace.aspx", fileName, fileName == "empty.png" ? new byte[0] : Encoding.ASCII.GetBytes("MZ not a picture"));
			Assert.Contains("上传的文件格式不正确", html);
			Assert.DoesNotContain("AddFace", html);
		}

		[Fact]
		public void GuestsGetNoAvatarForm()
		{
			// Guests get the page without a file input.
			Assert.DoesNotContain("type=\"file\"", new Site().Text("ValviNixUpFace.aspx"));
		}
	}
}
