/*
 * Edits the list of blocked IPs, which the board settings store as one '|'-separated string. On
 * first load the string is shown one entry per line in a text box. On submit, the lines are joined
 * back with '|', single quotes are removed, and the result is saved through BBS_LockIP. A success
 * message follows only when the save reports success.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using ValviNix.Config;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Components;
using ValviNix.BBS.Data.Admin;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 控件名称：ValviNix_LockIP
	/// 功能说明：IP锁定管理
	/// </summary>
	public class ValviNix_LockIP : AdminBase
	{
		#region 定义变量

		private string			skinFileName	= "ValviNix_LockIP.ascx";
		private HttpRequest		Request			= HttpContext.Current.Request;
		private HttpResponse	Response		= HttpContext.Current.Response;
		private TextBox			LockIP			= null;
		private Button			Submit			= null;

		#endregion

		#region 创建控件

		public ValviNix_LockIP() 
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
			LockIP			= (TextBox)skin.FindControl("LockIP");
			Submit			= (Button)skin.FindControl("Submit");
			if(!Page.IsPostBack && Globals.Globals.ValviNixBBSInfo.BBS_LockIP!="")	LockIP.Text	= Globals.Globals.ValviNixBBSInfo.BBS_LockIP.Replace("|","\r\n");
			Submit.Click	+= new EventHandler(Submit_Click);
		}
		
		/// <summary>
		/// 提交按钮事件
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">System.EventArgs</param>
		private void Submit_Click(object sender, System.EventArgs e)
		{
			string strLockIP			= "";
			// The CheckStr result is used only for the emptiness test; the text saved is the
			// trimmed input itself. A blank box saves an empty string, which the load path above
			// treats as no entries.
			if(Config.Config.CheckStr(LockIP.Text.Trim())!="")	strLockIP	= LockIP.Text.Trim().Replace("'","").Replace("\r\n","|");
			ValviNix.BBS.Data.Admin.ValviNixBBSInfo	bbsInfo	= new ValviNix.BBS.Data.Admin.ValviNixBBSInfo();
			bool								success	= bbsInfo.BBS_LockIP(strLockIP);
			bbsInfo								= null;
			// If saving fails, no redirect happens and the form is shown again.
			if(success)	Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=添加限制IP论坛成功。");
		}
		#endregion
	}
}
