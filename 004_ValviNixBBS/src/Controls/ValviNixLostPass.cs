/*
 * Runs a three-step lost-password wizard inside a skinned control. Step 1 looks up the user's
 * password question, step 2 checks the answer and counts attempts, and step 3 either mails an
 * activation link or sets the new password directly. Between postbacks the user name travels in
 * the hidden TempTextBox, and after step 2 a copy also sits in Session["LostPassUser"]; step 3
 * goes on only if the two match. Each error path ends in a one-argument Response.Redirect to the
 * message page, which ends the response, so nothing after it in the handler runs.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text;
using ValviNix.BBS.Components;
using ValviNix.BBS.Enum;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// 数据验证
	/// </summary>
	public class ValviNixLostPass :ChildControls
	{
		/// <summary>
		/// Request and Response are taken from the current context when the control is constructed,
		/// so the control relies on being created during a request.
		/// </summary>
		private HttpRequest Request	 = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		/// <summary>
		/// Default skin, used only when the page has not set SkinFileName itself.
		/// </summary>
		private string skinFileName = "ValviNixLostPass.ascx";

		private Literal ActionText = null;
		private Literal UserQuestion = null;
		private Button Submit_Step1 = null;
		private Button Submit_Step2 = null;
		private Button Submit_Step3 = null;
		private HtmlInputHidden TempTextBox = null;
		private Label ShowCode = null;
		private TextBox InputCode = null;
		private Image ShowCodeImg = null;

		/// <summary>
		/// 构造函数
		/// </summary>
		public ValviNixLostPass()
		{
		}
		/// <summary>
		/// 创建子控件列表
		/// </summary>
		protected override void CreateChildControls()
		{
			// The skin name is settled before the base call, so the base always sees either the
			// page's choice or this default.
			if(SkinFileName == null)
				SkinFileName = this.skinFileName;
			base.CreateChildControls ();
		}
		/// <summary>
		/// 把皮肤文件中的子控件初始化
		/// </summary>
		protected override void InitializeSkin(Control skin)
		{
			UserQuestion = (Literal)skin.FindControl("UserQuestion");
			Submit_Step1 = (Button)skin.FindControl("Submit_Step1");
			Submit_Step2 = (Button)skin.FindControl("Submit_Step2");
			Submit_Step3 = (Button)skin.FindControl("Submit_Step3");

			
			ActionText = (Literal)skin.FindControl("ActionText");
			TempTextBox = (HtmlInputHidden)skin.FindControl("TempTextBox");
			ShowCode = (Label)skin.FindControl("ShowCode");
			InputCode = (TextBox)skin.FindControl("InputCode");
			ShowCodeImg = (Image)skin.FindControl("ShowCodeImg");	
		
			// On first load only: the carried user name is cleared, the first prompt is shown, the
			// verification-code controls follow setting [57,1], and the step 2 and 3 buttons are
			// hidden so only step 1 is offered.
			if(!this.Page.IsPostBack)
			{
				TempTextBox.Value = "";
				ActionText.Text = "请输入您的用户名";
				if(Globals.Globals.ValviNixBBSInfo[57,1]=="1")
				{
					ShowCode.Visible = true;
					InputCode.Visible = true;
					ShowCodeImg.Visible = true;
					string ImageUrl = this.Page.TemplateSourceDirectory;
					// IndexOf finds the first slash, and a slash is appended unless that first
					// slash is the last character; for example "/" stays "/" and "/bbs" becomes
					// "/bbs/".
					if(ImageUrl.IndexOf("/")!=ImageUrl.Length-1)
						ImageUrl = ImageUrl + "/";
					ShowCodeImg.ImageUrl = ImageUrl + "ValviNixGetCode.aspx";
				}
				else
				{
					ShowCode.Visible = false;
					InputCode.Visible = false;
					ShowCodeImg.Visible = false;
				}

				Submit_Step2.Visible = false;
				Submit_Step3.Visible = false;
			}
			
			// Click handlers are attached on every request, postbacks included, because event
			// subscriptions are not kept between requests; without this a button click would reach
			// no handler.
			Submit_Step1.Click+=new System.EventHandler(Submit_Step1_Click);
			Submit_Step2.Click+=new System.EventHandler(Submit_Step2_Click);
			Submit_Step3.Click+=new System.EventHandler(Submit_Step3_Click);
		}

		/// <summary>
		/// Step 1 collects the error messages for the code and the user name, redirects if there
		/// are any, then asks the data layer in Step1 mode for "question|level".
		/// </summary>
		private void Submit_Step1_Click(object sender, EventArgs e)
		{
			string strErr="";
			bool ErrorCheck=false;
			if(!ValviNix.Config.Config.CheckPost())	
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请不要从外部非法提交数据！");
			

			if(Globals.Globals.ValviNixBBSInfo[57,1]=="1")
			{
				// The typed code must equal Session["GetCode"]. On success that session value is
				// cleared so the same code cannot pass again, and the image URL is set again so a
				// fresh code is drawn.
				if(InputCode.Text.Trim()=="" || InputCode.Text.Trim()!=(string)System.Web.HttpContext.Current.Session["GetCode"])
				{
					ErrorCheck=true;
					strErr="请您输入正确的验证码。";
				}
				else
				{
					System.Web.HttpContext.Current.Session["GetCode"] =null;
					ShowCode.Visible = true;
					InputCode.Visible = true;
					ShowCodeImg.Visible = true;
					InputCode.Text = "";
					string ImageUrl = this.Page.TemplateSourceDirectory;
					if(ImageUrl.IndexOf("/")!=ImageUrl.Length-1)
						ImageUrl = ImageUrl + "/";
					ShowCodeImg.ImageUrl = ImageUrl + "ValviNixGetCode.aspx";
				}
			}
			else
			{
				ShowCode.Visible = false;
				InputCode.Visible = false;
				ShowCodeImg.Visible = false;
			}
			if(Request.Form["ActionInput"] == "")
			{
				ErrorCheck=true;
				// Messages are joined with '$'; if both checks fail, the result is "code
				// message$name message".
				if(strErr=="")
					strErr="请输入用户名！";
				else
					strErr+="$请输入用户名！";
			}
			//检测输入用户名是否存在
			if(ErrorCheck)
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=" + strErr);


			// An empty result means no such user; otherwise the result must split into exactly two
			// parts.
			string r = Globals.Globals.IHDLabBBS.ValviNixGetLostQuestion(ValviNix.Config.Config.CheckStr(Request.Form["ActionInput"]),GetPassMode.Step1);
			if(r=="")
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=系统中不存在此用户名，请不要非法攻击本系统！");			

			string[] tmp = r.Split('|');
			if(tmp.Length!=2)
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
			// tmp[1] must parse as an integer, or int.Parse throws; levels below 4 are refused and
			// sent to the administrator.
			if(int.Parse(tmp[1])<4)
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=你的等级为管理团队，请联系管理员获取密码！");
			// The cleaned user name is kept in the hidden field, so step 2 knows whose answer it
			// checks.
			TempTextBox.Value = ValviNix.Config.Config.CheckStr(Request.Form["ActionInput"]);
			ActionText.Text = "请输入密码问题答案，";
			UserQuestion.Text = "你的密码问题是："+tmp[0];

			Submit_Step1.Visible = false;
			Submit_Step2.Visible = true;
			Submit_Step3.Visible = false;
		}

		/// <summary>
		/// Step 2 checks the code and the carried user name, enforces the 24-hour and attempt
		/// limits, verifies the answer hash, and then unlocks step 3.
		/// </summary>
		private void Submit_Step2_Click(object sender, EventArgs e)
		{
			string strErr="";
			bool ErrorCheck=false;
			if(!ValviNix.Config.Config.CheckPost())	
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请不要从外部非法提交数据！");
			
			if(Globals.Globals.ValviNixBBSInfo[57,1]=="1")
			{
				if(InputCode.Text.Trim()=="" || InputCode.Text.Trim()!=(string)System.Web.HttpContext.Current.Session["GetCode"])
				{
					ErrorCheck=true;
					strErr="请您输入正确的验证码。";
				}
				else
				{
					System.Web.HttpContext.Current.Session["GetCode"] =null;
					ShowCode.Visible = true;
					InputCode.Visible = true;
					ShowCodeImg.Visible = true;
					InputCode.Text = "";
					string ImageUrl = this.Page.TemplateSourceDirectory;
					if(ImageUrl.IndexOf("/")!=ImageUrl.Length-1)
						ImageUrl = ImageUrl + "/";
					ShowCodeImg.ImageUrl = ImageUrl + "ValviNixGetCode.aspx";
				}
			}
			else
			{
				ShowCode.Visible = false;
				InputCode.Visible = false;
				ShowCodeImg.Visible = false;
			}
			if(TempTextBox.Value.Trim()=="")
			{
				ErrorCheck=true;
				if(strErr=="")
					strErr="请输入用户名！";
				else
					strErr+="$请输入用户名！";
			}
			if(Request.Form["ActionInput"] == "")
			{
				ErrorCheck=true;
				if(strErr=="")
					strErr="请输入密码提示答案！";
				else
					strErr+="$请输入密码提示答案！";
			}
			//检测输入用户名是否存在
			if(ErrorCheck)
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=" + strErr);
			
			// Step2 mode returns three '$'-separated parts: the stored answer hash, a date, and a
			// '|' list whose first element is an attempt counter.
			string r = Globals.Globals.IHDLabBBS.ValviNixGetLostQuestion(ValviNix.Config.Config.CheckStr(TempTextBox.Value.Trim()),GetPassMode.Step2);
			if(r=="")
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=系统中不存在此用户名，请不要非法攻击本系统！");			

			string[] tmp = r.Split('$');
			if(tmp.Length!=3)
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
			
			TimeSpan ts = new System.TimeSpan();
			// This is the time elapsed since the stored date. For example, a date 10 hours ago
			// gives TotalHours 10, which is under 24, so the request is refused.
			ts = System.DateTime.Now - System.Convert.ToDateTime(tmp[1]);
			if(ts.TotalHours<24)
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您取回密码次数已超出系统限制，请24小时后再使用取回密码功能！");
			
			string[] tmp2 = tmp[2].Split('|');
			// The counter is incremented and written back through UpdateUser before the answer is
			// checked, so wrong answers count as well; for example "2|x" becomes "3|x" and is sent
			// as "name$3|x".
			tmp2[0] = System.Convert.ToString(int.Parse(tmp2[0]) +1);
			Globals.Globals.IHDLabBBS.ValviNixGetLostQuestion(TempTextBox.Value.Trim()+"$" +string.Join("|",tmp2),GetPassMode.UpdateUser);
			
			// Once the counter exceeds the limit in setting [58,1], the same payload also goes
			// through UpdateUserLastLogin before the redirect.
			if(int.Parse(tmp2[0])>int.Parse(Globals.Globals.ValviNixBBSInfo[58,1]))
			{
				Globals.Globals.IHDLabBBS.ValviNixGetLostQuestion(TempTextBox.Value.Trim()+"$" +string.Join("|",tmp2),GetPassMode.UpdateUserLastLogin);
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您取回密码次数已超出系统限制，请24小时后再使用取回密码功能！");
			}

			// The posted answer is hashed with Config.MD5(...,1,true) and compared with the stored
			// hash in tmp[0].
			if(ValviNix.Config.Config.MD5(ValviNix.Config.Config.CheckStr(Request.Form["ActionInput"]),1,true) != tmp[0])
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=你的等级密码答案错误，请不要非法攻击本系统！");
			// The hidden field becomes "name|answer", and the same value goes into the session, so
			// step 3 can detect a changed hidden field.
			TempTextBox.Value = TempTextBox.Value.Trim() + "|" + ValviNix.Config.Config.CheckStr(Request.Form["ActionInput"]);
			System.Web.HttpContext.Current.Session["LostPassUser"] = TempTextBox.Value.Trim();
			ActionText.Text = "请输入你的新密码：";
			UserQuestion.Visible = false;
			Submit_Step1.Visible = false;
			Submit_Step2.Visible = false;
			Submit_Step3.Visible = true;
		}

		/// <summary>
		/// Step 3 rechecks the code and inputs, confirms the carried value against the session, and
		/// then applies the new password by mail link or directly.
		/// </summary>
		private void Submit_Step3_Click(object sender, EventArgs e)
		{
			string strErr="";
			bool		 ErrorCheck = false;
			
			if(!ValviNix.Config.Config.CheckPost())	
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请不要从外部非法提交数据！");

			if(Globals.Globals.ValviNixBBSInfo[57,1]=="1")
			{
				// On success the code is only cleared; the image is not refreshed because every
				// path below ends in a redirect.
				if(InputCode.Text.Trim()=="" || InputCode.Text.Trim()!=(string)System.Web.HttpContext.Current.Session["GetCode"])
				{
					ErrorCheck=true;
					strErr="请您输入正确的验证码。";
				}
				else
					System.Web.HttpContext.Current.Session["GetCode"] =null;
			}
			else
			{
				ShowCode.Visible = false;
				InputCode.Visible = false;
				ShowCodeImg.Visible = false;
			}
			if(TempTextBox.Value.Trim()=="")
			{
				ErrorCheck=true;
				if(strErr=="")
					strErr="请输入用户名！";
				else
					strErr+="$请输入用户名！";
			}
			if(Request.Form["ActionInput"] == "")
			{
				ErrorCheck=true;
				if(strErr=="")
					strErr="请输入您的新密码！";
				else
					strErr+="$请输入您的新密码！";
			}
			//检测输入用户名是否存在
			if(ErrorCheck)
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=" + strErr);

			string theTemp = TempTextBox.Value.Trim();
			// The posted "name|answer" must equal the copy stored in step 2; the session copy is
			// then cleared, so it can be used only once.
			if(theTemp != (string)System.Web.HttpContext.Current.Session["LostPassUser"])
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
			System.Web.HttpContext.Current.Session["LostPassUser"] = null;
			// UserUnit[0] is the user name and UserUnit[1] is the answer.
			string[] UserUnit = theTemp.Split('|');
			string UrlHttp;
			string mailBody;
			string AdminName;
			// When setting [18,1] is "1", a link is mailed that carries the name, the hashed and
			// the plain new password, and the answer to the activation page.
			if(Globals.Globals.ValviNixBBSInfo[18,1]=="1")
			{
				UrlHttp = ValviNix.Config.Config.Get_ScriptNameUrl();
				UrlHttp = UrlHttp + "ValviNixActivePass.aspx?UserName=" + UserUnit[0] + "&UserPassword=" + ValviNix.Config.Config.MD5(ValviNix.Config.Config.CheckStr(Request.Form["ActionInput"]),1,true) +  "&ReUserPassword=" + ValviNix.Config.Config.CheckStr(Request.Form["ActionInput"]) + "&UserAnswer=" + UserUnit[1] ;
				UrlHttp =  "<a href=\"" + UrlHttp + "\">" + UrlHttp + "</a>";

				mailBody = ValviNix.XML.Languages.GetString("ValviNixBBS","LostPass","MailBody");
				mailBody = mailBody.Replace("{$UserName$}",UserUnit[0]);
				mailBody = mailBody.Replace("{$ActivePassUrl$}",UrlHttp);		
				mailBody = mailBody.Replace("{$Copyright$}",Globals.Globals.ValviNixBBSInfo.Copyright);
				mailBody = mailBody.Replace("{$Version$}", "Power By：<a href=\"http://www.forum-updates.example/NewVer.aspx\">ValviNixBBS Version 4.0.0</a>");

				// Step3 mode returns the address the mail is sent to; it is passed as the Email
				// argument.
				AdminName = Globals.Globals.IHDLabBBS.ValviNixGetLostQuestion(UserUnit[0],GetPassMode.Step3);
				if(SendMail(UserUnit[0],AdminName,mailBody))
					Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=发送邮件成功，请查收邮件激活密码！");
				else
				{
					// If sending fails, the password is changed at once through ModifyPass with
					// "name$hash".
					Globals.Globals.IHDLabBBS.ValviNixGetLostQuestion(UserUnit[0]+"$" +ValviNix.Config.Config.MD5(ValviNix.Config.Config.CheckStr(Request.Form["ActionInput"]),1,true),GetPassMode.ModifyPass);
					Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=由于系统错误，给您发送的激活密码资料未成功，请记住你刚才修改的密码信息。");					
				}
			}
			else
			{
				// Without mail support, the new password is stored straight away.
				Globals.Globals.IHDLabBBS.ValviNixGetLostQuestion(UserUnit[0]+"$" +ValviNix.Config.Config.MD5(ValviNix.Config.Config.CheckStr(Request.Form["ActionInput"]),1,true),GetPassMode.ModifyPass);
				Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=系统不支持发邮件组件，请记住你刚才修改的密码信息！");
			}
		
		}


		/// <summary>
		/// Builds one HTML message from settings rows 0 and 10 to 13 (sender, server and login),
		/// addresses it to one recipient, and returns the result of Send; the script timeout is
		/// raised to 30 seconds for the send.
		/// </summary>
		private bool SendMail(string RecipientName,string Email,string MailBody)
		{
			HttpContext.Current.Server.ScriptTimeout = 30;
			ValviNix.Mail.ValviNixMail valviNixMail = new ValviNix.Mail.ValviNixMail();
			valviNixMail.MailDomain = ValviNix.BBS.Globals.Globals.ValviNixBBSInfo[11,0];  //真实smtp邮件服务器地址
			valviNixMail.MailServerUserName = ValviNix.BBS.Globals.Globals.ValviNixBBSInfo[12,0];  //邮箱名称
			valviNixMail.MailServerPassWord = ValviNix.BBS.Globals.Globals.ValviNixBBSInfo[13,0];  //密码
			valviNixMail.From = ValviNix.BBS.Globals.Globals.ValviNixBBSInfo[10,0];
			valviNixMail.FromName = ValviNix.BBS.Globals.Globals.ValviNixBBSInfo[0,0];
			valviNixMail.RecipientName = RecipientName;
			valviNixMail.AddRecipient(Email);
			valviNixMail.Html = true;
			valviNixMail.Subject = "你在" + ValviNix.BBS.Globals.Globals.ValviNixBBSInfo[0,0] + "的密码修改链接";
			valviNixMail.Body = MailBody;	
			bool r = valviNixMail.Send();
			valviNixMail = null;
			return r;
		}
	}
}
