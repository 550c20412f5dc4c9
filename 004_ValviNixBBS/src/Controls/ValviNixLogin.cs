/*
 * Login control that loads a skin template, binds its child controls by ID and handles the submit
 * button. ControlType decides which controls are bound: Nomal and the remaining non-Quick types
 * bind radio lists, Quick binds drop-downs, and outside Nomal the control hides itself when the
 * current user already has a positive UserID. The verification-code controls are shown only when
 * setting [56,1] is "1". On submit, input errors are collected and sent to ValviNixMessage.aspx.
 * Otherwise a user object is built, passed to the login call, and the outcome is redirected to the
 * same page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.Config;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// Summary description for ValviNixLogin.
	/// </summary>
	public class ValviNixLogin : ChildControls
	{
		#region 控件属性

		/// <summary>
		/// 登陆控件的类型
		/// </summary>
		public LoginType ControlType
		{
			// Write-only; it must be set before InitializeSkin runs, because that method uses it
			// to decide which list controls to look up.
			set{loginType=value;}
		}

		#endregion

		#region GlobalsControl

		#region Controls
		private TextBox UserName=null;
		private TextBox UserPassword=null;
		private RadioButtonList CookieDate=null;
		private DropDownList QCookieDate=null;
		private RadioButtonList UserHidden=null;
		private DropDownList QUserHidden=null;
		private Button Submit_Login=null;
		private Label ShowCode=null;
		private TextBox InputCode=null;
		private Image ShowCodeImg=null;
		#endregion

		#region GlobalsParamters

		/// <summary>
		/// Filled by the constructor and used in InitializeSkin, where a UserID above zero hides
		/// the control.
		/// </summary>
		private ValviNixUser ValviNixUser=null;
		#endregion

		#endregion

		#region Globals Params

		/// <summary>
		/// Used only when SkinFileName has not already been assigned, as checked in
		/// CreateChildControls.
		/// </summary>
		private string skinFileName="ValviNixNomalLogin.ascx";				//当前控制器的模板名称
		private LoginType loginType=LoginType.Nomal;

		#endregion

		public ValviNixLogin()
		{
			ValviNixUsers hdu=new ValviNixUsers();
			ValviNixUser=hdu.GetUser;
			hdu=null;
		}

		~ValviNixLogin()
		{
			ValviNixUser=null;
		}

		#region CreateChildControls
		protected override void CreateChildControls()
		{
			if(SkinFileName==null)
				SkinFileName=skinFileName;
			base.CreateChildControls();
		}
		#endregion

		#region InitializeSkin
		protected override void InitializeSkin(Control skin)
		{
			UserName=(TextBox)skin.FindControl("UserName");
			UserPassword=(TextBox)skin.FindControl("UserPassword");
			
			// Quick looks up drop-downs under the same IDs "CookieDate" and "UserHidden" that the
			// other types use for radio lists.
			if(loginType==LoginType.Nomal)
			{
				CookieDate=(RadioButtonList)skin.FindControl("CookieDate");
				UserHidden=(RadioButtonList)skin.FindControl("UserHidden");
			}
			else if(loginType==LoginType.Quick)
			{
				// When the control is hidden here, the list fields stay null.
				if(ValviNixUser.UserID>0)
					this.Visible=false;
				else
				{
					QCookieDate=(DropDownList)skin.FindControl("CookieDate");
					QUserHidden=(DropDownList)skin.FindControl("UserHidden");
				}				
			}
			else
			{
				if(ValviNixUser.UserID>0)
					this.Visible=false;
				else
				{
					CookieDate=(RadioButtonList)skin.FindControl("CookieDate");
					UserHidden=(RadioButtonList)skin.FindControl("UserHidden");
				}				
			}

			ShowCode=(Label)skin.FindControl("ShowCode");
			InputCode=(TextBox)skin.FindControl("InputCode");
			ShowCodeImg=(Image)skin.FindControl("ShowCodeImg");
			// These three controls and the text boxes are used without null checks, so the skin
			// must contain them.
			if(Globals.Globals.ValviNixBBSInfo[56,1]!="1")
			{
				ShowCode.Visible=false;
				InputCode.Visible=false;
				ShowCodeImg.Visible=false;
			}
			else if(!Page.IsPostBack)
			{
				ShowCode.Visible=true;
				InputCode.Visible=true;
				ShowCodeImg.Visible=true;
				string postUrl=Page.TemplateSourceDirectory;
				// Compares the first slash's position with the last index, so "/" stays unchanged
				// and "/bbs" becomes "/bbs/".
				if(postUrl.IndexOf("/")!=(postUrl.Length-1))
					postUrl=postUrl+"/";
				ShowCodeImg.ImageUrl=postUrl+"ValviNixGetCode.aspx";
			}

			Submit_Login=(Button)skin.FindControl("Submit_Login");
			if(Submit_Login!=null)Submit_Login.Click+=new EventHandler(Submit_Login_Click);	//登陆
		}
		#endregion

		#region Submit_Login_Click
		private void Submit_Login_Click(object sender,EventArgs e)
		{
			string messages="";
			bool errorMessage=false;
			// Each message after the first is prefixed with "$", so an empty name and an empty
			// password give "name message$password message".
			if(UserName.Text.Trim()=="")
			{
				errorMessage=true;
				messages="请输入您的用户名！";
			}
			if(UserPassword.Text.Trim()=="")
			{
				errorMessage=true;
				if(messages=="")
					messages="请输入您的密码！";
				else
					messages+="$请输入您的密码！";
			}
			if(Globals.Globals.ValviNixBBSInfo[56,1]=="1")
			{
				// The code must match Session["GetCode"]; on a match the session value is cleared,
				// so one code passes only once.
				if(InputCode.Text.Trim()=="" || InputCode.Text.Trim()!=(string)HttpContext.Current.Session["GetCode"])
				{
					errorMessage=true;
					if(messages=="")
						messages="请输入正确的验证码！";
					else
						messages+="$请输入正确的验证码！";
				}
				else
					HttpContext.Current.Session["GetCode"]=null;
			}
			

			if(errorMessage)
				HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages="+messages);
			else
			{
				string Messages="";
				int messtype=0;
				ValviNixUser hdu=new ValviNixUser();
				hdu.UserName=Config.Config.CheckStr(UserName.Text.Trim());
				hdu.UserPassword=Config.Config.MD5(UserPassword.Text.Trim(),1,true);
				// Error shares the radio lists with Nomal, and every other type reads the Q
				// drop-downs bound in the Quick branch.
				if(loginType==LoginType.Nomal || loginType==LoginType.Error)
				{
					hdu.UserHidden=byte.Parse(UserHidden.SelectedValue);
					// Values 0–3 map to NotSet, Day, Month and Year; any other integer falls back
					// to NotSet.
					switch(System.Convert.ToInt32(CookieDate.SelectedValue))
					{
						case 0:
							hdu.UserCookies=UserCookies.NotSet;
							break;
						case 1:
							hdu.UserCookies=UserCookies.Day;
							break;
						case 2:
							hdu.UserCookies=UserCookies.Month;
							break;
						case 3:
							hdu.UserCookies=UserCookies.Year;
							break;
						default:
							hdu.UserCookies=UserCookies.NotSet;
							break;
					}

				}
				else
				{
					hdu.UserHidden=byte.Parse(QUserHidden.SelectedValue);
					switch(System.Convert.ToInt32(QCookieDate.SelectedValue))
					{
						case 0:
							hdu.UserCookies=UserCookies.NotSet;
							break;
						case 1:
							hdu.UserCookies=UserCookies.Day;
							break;
						case 2:
							hdu.UserCookies=UserCookies.Month;
							break;
						case 3:
							hdu.UserCookies=UserCookies.Year;
							break;
						default:
							hdu.UserCookies=UserCookies.NotSet;
							break;
					}
				}

				// A status not listed here leaves messtype at 0 and Messages empty.
				switch(Globals.Globals.IHDLabBBS.ValviNixLogin(hdu,1))
				{
					case BBS.Enum.LoginStatus.Success:
						messtype=1;
						Messages="登陆成功，"+Globals.Globals.ValviNixBBSInfo[0,0]+"欢迎你的到来。";
						break;
					case BBS.Enum.LoginStatus.PasswordError:
						messtype=0;
						Messages="密码错误，请输入正确的密码登陆论坛。";
						break;
					case BBS.Enum.LoginStatus.UserIsLocked:
						messtype=0;
						Messages="您的用户名已经被锁定，请联系管理员解除锁定。";
						break;
					case BBS.Enum.LoginStatus.UserIsNotFound:
						messtype=0;
						Messages="系统中不存在此用户名，请到注册页面注册此ID。";
						break;
				}
				
				hdu=null;
				// Unlike the validation-error redirect, this one adds Redirect=1.
				HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?Redirect=1&MessageType="+messtype.ToString()+"&Messages="+Messages);
			}
		}
		#endregion
	}
}
