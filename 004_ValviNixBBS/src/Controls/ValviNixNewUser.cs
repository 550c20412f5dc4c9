/*
 * Handles new-user registration. CreateChildControls sends the visitor away when registration is
 * closed, then loads the skin. On first load, InitializeSkin finds the form controls and prepares
 * the verification-code image and mail-password mode; on postback it wires Submit_Click.
 * Submit_Click validates in two rounds, joining messages with '$' for ValviNixMessage.aspx. It
 * then stores the user, optionally mails the details and sends a welcome message, records the
 * registration time, logs in unlocked users and redirects. Response.Redirect ends the request, so
 * nothing after a failed check runs.
 */
using System;
using System.Web;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using ValviNix.BBS.Components;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// ValviNix     1.0
	/// 
	/// Name:ValviNixNewUser
	/// 
	/// Description: 新用户注册控件
	/// </summary>
	public class ValviNixNewUser : ChildControls
	{
		#region 声明变量
		/// <summary>
		/// Used only when no SkinFileName was assigned from outside.
		/// </summary>
		private string skinFileName = "ValviNixNewUser.ascx";
		private string redirectUrl = "";
		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		private System.Web.UI.WebControls.Literal RegText = null;
		private System.Web.UI.WebControls.TextBox UserName = null;
		private System.Web.UI.WebControls.TextBox UserPassword = null;
		private System.Web.UI.WebControls.TextBox UserChkPassword = null;
		private System.Web.UI.WebControls.RadioButtonList UserSex = null;
		private System.Web.UI.WebControls.TextBox UserQuestion = null;
		private System.Web.UI.WebControls.TextBox UserAnswer = null;
		private System.Web.UI.WebControls.TextBox UserEmail = null;
		private System.Web.UI.WebControls.CheckBox IsGoToAdv = null;
		private System.Web.UI.WebControls.Label ShowCode = null;
		private System.Web.UI.WebControls.TextBox InputCode = null;
		private System.Web.UI.WebControls.Image ShowCodeImg = null;
		private System.Web.UI.WebControls.Button Submit = null;
		#endregion

		#region 公用属性
		public string RedirectUrl
		{
			set
			{
				// Slashes are stored as '|' so the URL can travel inside the RedirectUrl query
				// value; ValviNixMessage turns them back into '/'.
				redirectUrl = Convert.ToString(value).Replace("/","|");
			}
		}
		#endregion

		#region 重载

		protected override void CreateChildControls()
		{
			// When this setting is "0", the visitor gets the message page saying registration is
			// closed, with the configured contact address. The skin is never loaded.
			if(Globals.Globals.ValviNixBBSInfo[5,1] == "0")
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=本论坛不允许新用户注册，请<a href=\"mailto:" + Globals.Globals.ValviNixBBSInfo[10,0] + "\">联系管理员</a>。");
			if(this.SkinFileName == null) 
				this.SkinFileName = this.skinFileName;

			base.CreateChildControls();
		}

		protected override void InitializeSkin(Control skin)
		{
			RegText = (System.Web.UI.WebControls.Literal)skin.FindControl("RegText");
			UserName = (System.Web.UI.WebControls.TextBox)skin.FindControl("UserName");
			UserPassword = (System.Web.UI.WebControls.TextBox)skin.FindControl("UserPassword");
			UserChkPassword = (System.Web.UI.WebControls.TextBox)skin.FindControl("UserChkPassword");
			UserSex = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("UserSex");
			UserQuestion = (System.Web.UI.WebControls.TextBox)skin.FindControl("UserQuestion");
			UserAnswer = (System.Web.UI.WebControls.TextBox)skin.FindControl("UserAnswer");
			UserEmail = (System.Web.UI.WebControls.TextBox)skin.FindControl("UserEmail");
			IsGoToAdv = (System.Web.UI.WebControls.CheckBox)skin.FindControl("IsGoToAdv");
			ShowCode = (System.Web.UI.WebControls.Label)skin.FindControl("ShowCode");
			InputCode = (System.Web.UI.WebControls.TextBox)skin.FindControl("InputCode");
			ShowCodeImg = (System.Web.UI.WebControls.Image)skin.FindControl("ShowCodeImg");
			Submit = (System.Web.UI.WebControls.Button)skin.FindControl("Submit");

			// Fresh-form setup happens only on the first request. On postback only the click
			// handler is attached, and the controls keep their posted values.
			if(!this.Page.IsPostBack)
			{
				// When verification codes are on, the image points at ValviNixGetCode.aspx in the
				// page's template directory. Submit_Click compares the typed code with
				// Session["GetCode"].
				if(Globals.Globals.ValviNixBBSInfo[55,1] == "1")
				{
					string TemplateDir = this.Page.TemplateSourceDirectory;
					// IndexOf finds the first '/', so "/bbs" becomes "/bbs/" while "/" is left as
					// is.
					if(TemplateDir.IndexOf("/") != TemplateDir.Length-1) 
						TemplateDir = TemplateDir + "/";
					this.ShowCodeImg.ImageUrl = TemplateDir + "ValviNixGetCode.aspx";
				}
				else
				{
					ShowCode.Visible = false;
					InputCode.Visible = false;
					ShowCodeImg.Visible = false;
				}

				// In mail-password mode, the password boxes show fixed text, in plain single-line
				// mode and disabled. Submit_Click then generates a random password instead of
				// reading them.
				if(Globals.Globals.ValviNixBBSInfo[10,1] == "1")
				{
					UserPassword.Text = "Email发送密码";
					UserChkPassword.Text = "Email发送密码";
					UserPassword.TextMode = TextBoxMode.SingleLine;
					UserChkPassword.TextMode = TextBoxMode.SingleLine;
					UserPassword.Enabled = false;
					UserChkPassword.Enabled = false;
				}
				ShowText();
			}
			else
				Submit.Click += new System.EventHandler(Submit_Click);
		}
		#endregion

		#region 私有方法
		private void ShowText()
		{
			// The agreement text comes from the language file, with the forum name substituted for
			// {$ForumName$}.
			RegText.Text = XML.Languages.GetString("ValviNixBBS","NewUser","AgreeMent").Replace("{$ForumName$}",Globals.Globals.ValviNixBBSInfo[0,0]);
		}

		/// <summary>
		/// The code check and interval check redirect first. The field checks then all run, and
		/// their messages are joined with '$' so each appears as its own line.
		/// </summary>
		private void Submit_Click(object sender, System.EventArgs e)
		{
			bool isVoid = false;
			string messageBody = "";
			if(Globals.Globals.ValviNixBBSInfo[55,1] == "1")
			{
				// An empty input always fails. A matching code is cleared from session, so the
				// same code cannot serve a second registration.
				if(InputCode.Text.Trim() == "" || InputCode.Text.Trim() != (string)HttpContext.Current.Session["GetCode"])
				{
					isVoid = true;
					messageBody = "请输入正确的验证码。";
				}
				else
					HttpContext.Current.Session["GetCode"] = null;
			}

			// A delay setting of 0 or less disables the limit. Example: with 60 seconds and a
			// previous registration 20 seconds ago, TotalSeconds 20 < 60 blocks this one.
			if(HttpContext.Current.Session["RegTime"] != null && Int32.Parse(Globals.Globals.ValviNixBBSInfo[8,1]) > 0)
			{
				TimeSpan ts;
				ts = System.DateTime.Now - Convert.ToDateTime(HttpContext.Current.Session["RegTime"]);
				if(ts.TotalSeconds < Int32.Parse(Globals.Globals.ValviNixBBSInfo[8,1]))
				{
					isVoid = true;
					if(messageBody == "")
						messageBody = "本论坛限制每次注册距离时间为" + Globals.Globals.ValviNixBBSInfo[8,1] + "秒，请稍后注册。";
					else
						messageBody = messageBody + "$本论坛限制每次注册距离时间为" + Globals.Globals.ValviNixBBSInfo[8,1] + "秒，请稍后注册。";
				}
			}
			if(isVoid)
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=" + messageBody);
			
			// The trimmed name, measured with Config.StrLength, must lie between the minimum and
			// maximum settings inclusive.
			if(UserName.Text.Trim() == "" || Config.Config.StrLength(UserName.Text.Trim()) > Int32.Parse(Globals.Globals.ValviNixBBSInfo[7,1]) || Config.Config.StrLength(UserName.Text.Trim()) < Int32.Parse(Globals.Globals.ValviNixBBSInfo[6,1]))
			{
				isVoid = true;
				if(messageBody == "")
					messageBody = "请输入您的用户名(长度不能大于" + Globals.Globals.ValviNixBBSInfo[7,1] + "小于" + Globals.Globals.ValviNixBBSInfo[6,1] + ")。";
				else
					messageBody = messageBody + "$请输入您的用户名(长度不能大于" + Globals.Globals.ValviNixBBSInfo[7,1] + "小于" + Globals.Globals.ValviNixBBSInfo[6,1] + ")。";
			}
			// Banned words are checked only when the name passes CheckUserName. The first match
			// adds one message and stops the loop, and matching here is case-sensitive.
			if(!Config.Config.CheckUserName(UserName.Text.Trim()))
			{
				isVoid = true;
				if(messageBody == "")
					messageBody = "您输入的用户名中含有非法字符。";
				else
					messageBody = messageBody + "$您输入的用户名中含有非法字符。";
			}
			else if(Globals.Globals.ValviNixBBSInfo.BBS_Regwords != "")
			{
				string[] NoRegWord = Globals.Globals.ValviNixBBSInfo.BBS_Regwords.Split('|');
				for(int i=0;i<NoRegWord.Length;i++)
				{
					if(NoRegWord[i] != "" && UserName.Text.Trim().IndexOf(NoRegWord[i]) > -1)
					{
						isVoid = true;
						if(messageBody == "")
							messageBody = "您输入的用户名包含系统禁止注册字符。";
						else
							messageBody = messageBody + "$您输入的用户名包含系统禁止注册字符。";
						break;
					}
				}
			}
			
			// NewPassword holds the hash stored for the user. MailPassword holds the plain text
			// placed in the welcome mail: the typed password, or an 8-character random one in
			// mail-password mode.
			string NewPassword = "";
			string MailPassword = UserPassword.Text;
			if(Globals.Globals.ValviNixBBSInfo[10,1] == "1")
			{
				MailPassword = Config.Config.Random(8);
				NewPassword = Config.Config.MD5(MailPassword, 1, true );
			}
			else
			{
				// The trimmed password must be 6 to 14 long. The hash is taken from the trimmed
				// confirmation only when both entries match.
				if(UserPassword.Text.Trim() == "" || Config.Config.StrLength(UserPassword.Text.Trim()) > 14 || Config.Config.StrLength(UserPassword.Text.Trim()) < 6)
				{
					isVoid = true;
					if(messageBody == "")
						messageBody = "请输入您的密码(长度不能大于14小于6)。";
					else
						messageBody = messageBody + "$请输入您的密码(长度不能大于14小于6)。";
				}
				if(UserPassword.Text.Trim() != UserChkPassword.Text.Trim() ) 
				{
					isVoid = true;
					if(messageBody == "")
						messageBody = "您输入的密码和确认密码不相同。";
					else
						messageBody = messageBody + "$您输入的密码和确认密码不相同。";
				}
				else
					NewPassword = Config.Config.MD5(UserChkPassword.Text.Trim(), 1, true );
			}

			if(UserQuestion.Text.Trim() == "" || Config.Config.StrLength(UserQuestion.Text.Trim()) > 14 || Config.Config.StrLength(UserQuestion.Text.Trim()) < 3)
			{
				isVoid = true;
				if(messageBody == "")
					messageBody = "请输入密码提示问题(长度不能大于14小于3)。";
				else
					messageBody = messageBody + "$请输入密码提示问题(长度不能大于14小于3)。";
			}
			if(UserAnswer.Text.Trim() == "" || Config.Config.StrLength(UserAnswer.Text.Trim()) > 14 || Config.Config.StrLength(UserAnswer.Text.Trim()) < 3)
			{
				isVoid = true;
				if(messageBody == "")
					messageBody = "请输入密码提示问题答案(长度不能大于14小于3)。";
				else
					messageBody = messageBody + "$请输入密码提示问题答案(长度不能大于14小于3)。";
			}
			// Banned email fragments are matched case-insensitively against the lowercased
			// address.
			if(UserEmail.Text.Trim() == "" || !Config.Config.ChkEmail(UserEmail.Text.Trim()))
			{
				isVoid = true;
				if(messageBody == "")
					messageBody = "您的Email有误，请输入有效的Email地址。";
				else
					messageBody = messageBody + "$您的Email有误，请输入有效的Email地址。";
			}
			else if(Globals.Globals.ValviNixBBSInfo[17,1] != "")
			{
				string[] NoRegWord = Globals.Globals.ValviNixBBSInfo[17,1].Split('|');
				for(int i=0;i<NoRegWord.Length;i++)
				{
					if(NoRegWord[i] != "" && UserEmail.Text.Trim().ToLower().IndexOf(NoRegWord[i].ToLower()) > -1)
					{
						isVoid = true;
						if(messageBody == "")
							messageBody = "您填写的Email地址含有系统禁止字符。";
						else
							messageBody = messageBody + "$您填写的Email地址含有系统禁止字符。";
						break;
					}
				}
			}

			if(isVoid)
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=" + messageBody);

			// Setting "0" checks only the user name for duplicates; otherwise both name and email
			// are checked.
			CheckUserMode checkUserMode = CheckUserMode.Both;
			if(Globals.Globals.ValviNixBBSInfo[9,1] == "0")
				checkUserMode = CheckUserMode.UserName;
			if(Globals.Globals.IHDLabBBS.CheckUserVoid(Config.Config.CheckStr(UserName.Text.Trim()), Config.Config.CheckStr(UserEmail.Text.Trim()), checkUserMode))
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您填写的用户名或者Email地址已经被注册。");

			ValviNixUser MyUser = new ValviNixUser();
			MyUser.UserName = Config.Config.CheckStr(UserName.Text.Trim());
			MyUser.UserPassword = NewPassword;
			MyUser.UserSex = Byte.Parse(UserSex.SelectedValue);
			MyUser.UserQuestion = Config.Config.CheckStr(UserQuestion.Text.Trim());
			// The answer is stored hashed, the same way as the password.
			MyUser.UserAnswer = Config.Config.MD5(Config.Config.CheckStr(UserAnswer.Text.Trim()), 1, true );
			MyUser.UserEmail = Config.Config.CheckStr(UserEmail.Text.Trim());

			// When administrator approval is required, the user is created with UserIsLocked 3 in
			// group 5; otherwise the user goes in group 4. Only a user whose UserIsLocked is 0 is
			// logged in below.
			if(Globals.Globals.ValviNixBBSInfo[11,1] == "1")
			{
				// 需要管理员验证
				MyUser.UserIsLocked = 3;
				MyUser.UserGroupID = 5;
			}
			else
				MyUser.UserGroupID = 4;

			// The group list is indexed by UserGroupID-1, so group 1 must be first. The new user
			// copies that group's name and grade picture.
			BaseUserGroup MyUserGroup = (BaseUserGroup)Globals.Globals.IHDLabBBS.ValviNixUserGroups()[MyUser.UserGroupID-1];
			MyUser.UserGroup = MyUserGroup.UserGroupName;
			MyUser.UserGrade = "未知用户等级";
			MyUser.UserGradePic = MyUserGroup.UserGradePic;
			MyUserGroup = null;
			MyUser.UserClassName = "无门无派";
			MyUser.UserLastIP = Config.Config.UserTrueIP();
			MyUser.UserFriendGroup = "我的好友,陌生人,黑名单";
			MyUser.UserFace = Config.Config.CheckStr(Request.Form["UserFace"]);
			MyUser.FaceWidth = Byte.Parse(Globals.Globals.ValviNixBBSInfo[23,1]);
			MyUser.FaceHeight = Byte.Parse(Globals.Globals.ValviNixBBSInfo[24,1]);

			// Starting money, experience and CP come from fixed slots of the user setting array.
			MyUser.UserMoney = Int32.Parse(Globals.Globals.ValviNixBBSInfo.BBS_UserSetting[0]);
			MyUser.UserExperience = Int32.Parse(Globals.Globals.ValviNixBBSInfo.BBS_UserSetting[6]);
			MyUser.UserCP = Int32.Parse(Globals.Globals.ValviNixBBSInfo.BBS_UserSetting[12]);
			// The ID returned by NewUser is kept on MyUser before the mail and login steps.
			MyUser.UserID = Globals.Globals.IHDLabBBS.NewUser(MyUser);

			// These texts replace any earlier messageBody and become the success message. When
			// this setting is off, messageBody stays empty.
			if(Globals.Globals.ValviNixBBSInfo[13,1] == "1")
			{
				if(Globals.Globals.ValviNixBBSInfo[18,1] == "1")
				{
					string MailBody = XML.Languages.GetString("ValviNixBBS","NewUser","MailBody");
					MailBody = MailBody.Replace("{$UserName$}",MyUser.UserName);
					MailBody = MailBody.Replace("{$UserPassword$}",MailPassword);
					MailBody = MailBody.Replace("{$Copyright$}",Globals.Globals.ValviNixBBSInfo.Copyright);
					MailBody = MailBody.Replace("{$Version$}","Power By：<a href=\"http://www.forumsoft.example/NewVer.aspx\">ValviNixBBS Version 4.0</a>");
					if(SendMail(MyUser.UserName,MyUser.UserEmail,MailBody))
					{
						// The wording differs for users created locked.
						if(MyUser.UserIsLocked == 3)
							messageBody = "您的注册信息和密码已经发往您的邮箱，请使用系统给您的密码登陆。";
						else
							messageBody = "您的注册信息已经发往您的邮箱，请注意查收。";
					}
					else
						messageBody = "由于系统错误，给您发送的注册资料未成功。";
				}
				else
					messageBody = "系统未开启邮件功能，请记住您的注册信息。";
			}

			// The welcome short message is sent in the forum's name to the new user.
			if(Globals.Globals.ValviNixBBSInfo[12,1] == "1")
			{
				ValviNixSms MySms = new ValviNixSms();
				MySms.Author = Globals.Globals.ValviNixBBSInfo[0,0];
				MySms.Incept = MyUser.UserName;
				MySms.SmsTitle = Globals.Globals.ValviNixBBSInfo[0,0] + "欢迎您的到来！";
				MySms.SmsContent = XML.Languages.GetString("ValviNixBBS","NewUser","SmsBody").Replace("{$Sender$}",Globals.Globals.ValviNixBBSInfo[0,0]);
				MySms.IsRead = 0;
				MySms.IsSend = 1;
				MySms.IsDel = 0;
				Globals.Globals.IHDLabBBS.SendSms(MySms, SmsMode.Update);
				MySms = null;
			}

			// This timestamp feeds the interval check at the start of the next registration in the
			// same session.
			HttpContext.Current.Session["RegTime"] = System.DateTime.Now;
			
			if(MyUser.UserIsLocked == 0)
			{
				MyUser.UserCookies = UserCookies.NotSet;
				MyUser.UserHidden = 0;
				Globals.Globals.IHDLabBBS.ValviNixLogin(MyUser, 1 );
			}

			// A RedirectUrl set on the control takes precedence. Otherwise the checkbox chooses
			// the profile page, and the default is the home page through Redirect=1.
			if(redirectUrl != "")
				Response.Redirect("ValviNixMessage.aspx?Redirect=0&RedirectUrl=" + redirectUrl + "&MessageType=1&Messages=" + messageBody);
			else if(IsGoToAdv.Checked)
				Response.Redirect("ValviNixMessage.aspx?Redirect=0&RedirectUrl=ValviNixUserModify.aspx&MessageType=1&Messages=" + messageBody + "");
			else
				Response.Redirect("ValviNixMessage.aspx?Redirect=1&MessageType=1&Messages=" + messageBody);
		}

		private bool SendMail(string RecipientName,string Email,string MailBody)
		{
			// Sets the request's script timeout to 30 seconds while the mail is sent.
			HttpContext.Current.Server.ScriptTimeout = 30;
			// Server, credentials, sender address and sender name come from site settings. The
			// mail is sent as HTML, and Send's result is returned unchanged.
			ValviNix.Mail.ValviNixMail MyMail = new ValviNix.Mail.ValviNixMail();
			MyMail.MailDomain = Globals.Globals.ValviNixBBSInfo[11,0];
			MyMail.MailServerUserName = Globals.Globals.ValviNixBBSInfo[12,0];
			MyMail.MailServerPassWord = Globals.Globals.ValviNixBBSInfo[13,0];
			MyMail.From = Globals.Globals.ValviNixBBSInfo[10,0];
			MyMail.FromName = Globals.Globals.ValviNixBBSInfo[0,0];
			MyMail.RecipientName = RecipientName;
			MyMail.AddRecipient(Email);
			MyMail.Html = true;
			MyMail.Subject = "您在" + Globals.Globals.ValviNixBBSInfo[0,0] + "的注册资料" ;
			MyMail.Body = MailBody;
			bool Flag = MyMail.Send() ;
			MyMail = null;
			return Flag;
		}
		#endregion
	}
}
