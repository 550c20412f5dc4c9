using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using ValviNix.Config;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Components;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Types;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 控件名称：ValviNix_Login.cs
	/// 功能说明：后台用户登陆控件
	/// </summary>
	public class ValviNix_Login : AdminBase
	{
		#region 定义变量

		private TextBox UserName		= null;
		private TextBox UserPassword	= null;
		private TextBox VerifyCode		= null;
		private Image VerifyCodeShow	= null;
		private Button Submit_Login		= null;
		private Literal Copyright		= null;
		private string skinFileName		= "ValviNix_Login.ascx";
		#endregion

		#region 创建控件

		public ValviNix_Login() 
		{
		}
		
		/// <summary>
		/// 创建控件
		/// </summary>
		protected override void CreateChildControls()
		{
			if(SkinFileName==null) SkinFileName=skinFileName;
			base.CreateChildControls();
		}
		
		/// <summary>
		/// 显示控件
		/// </summary>
		/// <param name="skin">加载后的用户控件</param>
		protected override void InitializeSkin(Control skin)
		{
			Copyright = (Literal)skin.FindControl("Copyright");
			if(Copyright == null) throw new System.Exception("未经作者允许，不能删除本软件的版权信息。");
			Control theParent = Copyright.Parent;
			// Walks up to the root and makes each ancestor visible, so hiding a container in the
			// skin cannot hide the notice.
			while(theParent!=null)
			{
				theParent.Visible = true;
				theParent = theParent.Parent;
			}
			Copyright.Visible = true;
			Copyright.Text	= "ValviNixBBS V4.0 , Copyright (c) 2003-2005 <a href=\"http://www.forum.example\" target=\"_blank\"><font color=\"#708796\"><b>ValviNixBBS<font color=#3A6EA5>.Com</font></b></font></a>. All Rights Reserved .";

			UserName			= (TextBox)skin.FindControl("UserName");
			UserPassword		= (TextBox)skin.FindControl("UserPassword");
			VerifyCode			= (TextBox)skin.FindControl("VerifyCode");
			VerifyCodeShow		= (Image)skin.FindControl("VerifyCodeShow");
			Submit_Login		= (Button)skin.FindControl("Submit_Login");
			string tempurl		= Page.TemplateSourceDirectory;
			// Adds a trailing slash when the first slash is not the last character. For example,
			// "/admin" becomes "/admin/", while "/" stays as it is.
			if(tempurl.IndexOf("/")!=tempurl.Length-1)	tempurl += "/";
			VerifyCodeShow.ImageUrl= tempurl + "ValviNix_ShowCode.aspx";	
			Submit_Login.Click	+= new EventHandler(Submit_Login_Click);
		}
		
		/// <summary>
		/// 提交按钮事件
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">System.EventArgs</param>
		private void Submit_Login_Click(object sender, System.EventArgs e)
		{
			string errmsg  = "";
			bool redirect  = false;
			
			// 身份确认码
			if(VerifyCode.Text.Trim()=="")
			{
				// An empty code sets this message, and the session checks below are skipped.
				errmsg		= "请返回输入确认码。$返回后请刷新登陆页面后重新输入正确的信息。";
				redirect    = true;
			}
			else if(HttpContext.Current.Session["GetCode"]==null || (string)HttpContext.Current.Session["GetCode"]=="")
			{
				// A missing or empty session code means no code was issued for this session or it
				// was already used.
				errmsg		= "请不要重复提交，如需重新登陆请返回登陆页面。$返回后请刷新登陆页面后重新输入正确的信息。";
				redirect    = true;
			}
			else if((string)HttpContext.Current.Session["GetCode"] != VerifyCode.Text.Trim())
			{
				// The comparison is exact and case-sensitive; only the typed input is trimmed.
				errmsg		= "您输入的确认码和系统产生的不一致，请重新输入。$返回后请刷新登陆页面后重新输入正确的信息。";
				redirect    = true;
			}
			
			// 清空验证代码。
			HttpContext.Current.Session["GetCode"]="";

			// The user name and password are checked only after the code passes, so at most one
			// error message is produced.
			if(redirect==false)
			{
				if(UserName.Text.Trim()=="")	// 帐号
				{
					errmsg	= "请输入您的用户名。$返回后请刷新登陆页面后重新输入正确的信息。";
					redirect= true;
				}
				else if(UserPassword.Text.Trim()=="")	// 密码
				{
					errmsg	= "请输入您的密码。$返回后请刷新登陆页面后重新输入正确的信息。";
					redirect= true;
				}
			}

			// 重定向
			if(redirect == true)
			{
				// This message page path goes up one folder, unlike the ValviNix_Message.aspx used
				// by the other admin controls.
				HttpContext.Current.Response.Redirect("../ValviNixMessage.aspx?MessageType=0&Messages="+ errmsg + "");
			}
			else
			{
				Data.Admin.ValviNixAdmin			login			= new Data.Admin.ValviNixAdmin();
				// The user name passes through CheckStr, and the trimmed password is hashed by
				// Config.MD5 with MD5Type.Bit32 before the data layer checks it.
				AdminLoginStatus	adminLoginInfo	= login.ValviNixAdmin_Login(Config.Config.CheckStr(UserName.Text.Trim()),Config.Config.MD5(UserPassword.Text.Trim(),MD5Type.Bit32,true));
				login									= null;
				// A status not listed here causes no redirect, and the form renders again.
				switch(adminLoginInfo)
				{
					case AdminLoginStatus.Success:
						HttpContext.Current.Response.Redirect("ValviNix_Index.aspx");
						break;
					case AdminLoginStatus.AdminIsLocked:
						HttpContext.Current.Response.Redirect("../ValviNixMessage.aspx?MessageType=0&Messages="+ "您的密码错误次数，已经达到最大，系统已经锁定您的账号。" + "");
						break;
					case AdminLoginStatus.MultiLogin:
						HttpContext.Current.Response.Redirect("../ValviNixMessage.aspx?MessageType=0&Messages="+ "此账号不允许多个用户同时使用。" + "");
						break;
					case AdminLoginStatus.NotMaster:
						HttpContext.Current.Response.Redirect("../ValviNixMessage.aspx?MessageType=0&Messages="+ "您不是系统管理员，请不要非法攻击本系统！" + "");
						break;
					case AdminLoginStatus.PasswordError:
						HttpContext.Current.Response.Redirect("../ValviNixMessage.aspx?MessageType=0&Messages="+ "您的密码错误，系统不允许你登陆后台。" + "");
						break;
				}
			}
		}
		#endregion
	}
}
