/*
 * Handles a password-activation request. It reads UserName, UserPassword, ReUserPassword and
 * UserAnswer from the query string and passes the name, with the hashed ReUserPassword and
 * UserAnswer, to ValviNixActivePass. Each path ends in a Response.Redirect to the message page
 * with a success or failure message.
 */
using System;
using ValviNix.Config;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// ValviNixActivePass 的摘要说明。
	/// </summary>
	public class ValviNixActivePass : System.Web.UI.UserControl
	{
		public ValviNixActivePass()
		{
		}

		protected override void CreateChildControls()
		{
			// Redirect ends the response, so the steps below run only when all four values are
			// present and non-empty.
			if(Request.QueryString["UserName"]==null || Request.QueryString["UserName"]=="" || Request.QueryString["UserPassword"]==null 
				|| Request.QueryString["UserPassword"]=="" || Request.QueryString["ReUserPassword"]==null || Request.QueryString["ReUserPassword"]=="" 
				|| Request.QueryString["UserAnswer"]==null || Request.QueryString["UserAnswer"]=="")
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");

			//用户的参数
			string UserName=ValviNix.Config.Config.CheckStr(Request.QueryString["UserName"]);
			// UserPassword is trimmed and passed through CheckStr only, while ReUserPassword and
			// UserAnswer are also run through MD5 with the arguments 1 and true.
			string UserPassword=ValviNix.Config.Config.CheckStr(Request.QueryString["UserPassword"].Trim());
			string ReUserPassword=ValviNix.Config.Config.MD5(ValviNix.Config.Config.CheckStr(Request.QueryString["ReUserPassword"].Trim()),1,true); 
			string UserAnswer=ValviNix.Config.Config.MD5(ValviNix.Config.Config.CheckStr(Request.QueryString["UserAnswer"].Trim()),1,true); 

			// Continues only when UserPassword equals ReUserPassword as computed above.
			if(UserPassword!=ReUserPassword)
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
			
			// Success and failure each redirect with a different MessageType.
			if(ValviNix.BBS.Globals.Globals.IHDLabBBS.ValviNixActivePass(UserName,ReUserPassword,UserAnswer))
				Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=激活密码成功，请使用新密码登陆论坛");
			else
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请不要非法攻击本论坛，你的操作已经被记录！");

			base.CreateChildControls();
		}
	}
}
