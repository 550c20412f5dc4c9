/*
 * Shows where an IP address from the query comes from, and offers a lock or unlock button for it.
 * CreateChildControls works out from the user's roles and group settings whether the user may view
 * (canLook) and may lock (canLock). InitializeSkin rejects bad input and fills in the location. It
 * then shows only the button that fits the IP's current state. The static IPIsLocked matches an IP
 * against the board's lock list, and the click handlers lock or unlock the IP.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.XML;
using ValviNix.Config;
using ValviNix.BBS.Components;
using ValviNix.BBS.Data;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// 显示IP来源并可锁定或解除锁定IP的控件。
	/// </summary>
	public class ValviNixShowFrom : ChildControls
	{
		private string	skinFileName = "ValviNixShowFrom.ascx";
		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		
		private ValviNixUser						user = null;
		/// <summary>
		/// Both flags are set in CreateChildControls; InitializeSkin and the click handlers read
		/// them.
		/// </summary>
		private bool							canLook = false;
		private bool							canLock = false;
		
	
		#region 皮肤控件声明

		private Literal UserFrom			= null;
		private Button LockIP				= null;
		private Button UnLockIP				= null;
		
		#endregion

		public ValviNixShowFrom()
		{
		}
		
		~ValviNixShowFrom()
		{
			user = null;
		}
		
		/// <summary>
		///	开始创建控件
		/// </summary>
		protected override void CreateChildControls()
		{
			ValviNixUsers users = new ValviNixUsers();
			user = users.GetUser;
			users = null;

			if(user.UserID == 0) Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有权限查看此页，请登陆或者联系管理员。");
			// Master, super forum master and forum master may view if group setting 35 is "1". A
			// group ID above 3 with setting 35 "1" also grants it. If FoundUserPer is set, setting
			// 35 alone decides, granting on "1" and denying on "0".
			if((user.Master || user.SuperForumMaster || user.ForumMaster) && user.UserGroupSetting[35] == "1") canLook = true;
			else canLook = false;
			if(user.UserGroupID > 3 && user.UserGroupSetting[35] == "1") canLook = true;
			if(user.FoundUserPer && user.UserGroupSetting[35] == "1") canLook = true;
			else if(user.FoundUserPer && user.UserGroupSetting[35] == "0") canLook = false;
			
			// Same ladder as viewing, using group setting 36 for locking.
			if((user.Master || user.SuperForumMaster || user.ForumMaster) && user.UserGroupSetting[36] == "1")  canLock = true;
			else canLock = false;
			if(user.UserGroupID > 3 && user.UserGroupSetting[36] == "1") canLock = true;
			if(user.FoundUserPer && user.UserGroupSetting[36] == "1") canLock = true;
			else if(user.FoundUserPer && user.UserGroupSetting[36] == "0") canLock = false;
			
			if(SkinFileName == null) SkinFileName = this.skinFileName;
			base.CreateChildControls();			
		}

		/// <summary>
		/// 初始化皮肤
		/// </summary>
		/// <param name="skin">皮肤控件</param>
		protected override void InitializeSkin(System.Web.UI.Control skin)
		{
			// Redirect ends the request, so later steps run only for viewers with a non-empty IP.
			if(!canLook) Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有权限查看此页，请登陆或者联系管理员。");
			if(Request.QueryString["IP"] == null || Request.QueryString["IP"] =="") Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数，所查看的IP不能为空。");
			bool isIP = false;
			string[] ips = Request.QueryString["IP"].Split('.');
			// isIP is set true when the IP does not have four parts or a part is not an integer;
			// "1.2.3" or "1.2.x.4" redirect.
			if(ips.Length != 4) isIP = true;
			else
			{
				for(int i=0;i<ips.Length;i++)
				{
					if(!Config.Config.ValviNixIsInteger(ips[i]))
					{
						isIP = true;
						break;
					}
				}
			}
			if(isIP) Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数，所指定的IP有误。");
			
			
			UserFrom	= (Literal)skin.FindControl("UserFrom");
			LockIP		= (Button)skin.FindControl("LockIP");
			UnLockIP	= (Button)skin.FindControl("UnLockIP");

			if(!Page.IsPostBack)
			{
				ValviNixIPAddress valvinixIP = new ValviNixIPAddress();
				UserFrom.Text = valvinixIP.ShowUserFrom(Request.QueryString["IP"]);
				valvinixIP = null;
				
				// Only the button that applies is shown. A user without lock rights sees it
				// disabled.
				if(IPIsLocked(Request.QueryString["IP"])) 
				{
					LockIP.Visible = false;
					if(!canLock) UnLockIP.Enabled = false;
				}
				else
				{
					UnLockIP.Visible = false;
					if(!canLock) LockIP.Enabled = false;
				}
			}
			
			// Handlers are wired on every request, including postbacks, so the button clicks reach
			// them.
			LockIP.Click	+=new EventHandler(LockIP_Click);
			UnLockIP.Click	+=new EventHandler(UnLockIP_Click);
		}
		
		public static bool IPIsLocked(string userTrueIP)
		{
			if(Globals.Globals.ValviNixBBSInfo.BBS_LockIP == "") return false;
			if(userTrueIP == "") return false;
			string[] lockedIPs = Globals.Globals.ValviNixBBSInfo.BBS_LockIP.Split('|');
			string[] UserTrueIPs = userTrueIP.Split('.');
			if(UserTrueIPs.Length != 4)
			{
				lockedIPs = null;
				UserTrueIPs = null;
				return false;
			}
			bool isLocked = false;
			string[] ips = null;

			for(int i=0;i<lockedIPs.Length;i++)
			{
				// Blank and whitespace-only entries are skipped.
				if(lockedIPs[i] != "" && lockedIPs[i].Trim() != "")
				{
					ips = lockedIPs[i].Split('.');
					// A non-empty pattern without four parts makes the method return false at
					// once, so patterns after it are not checked.
					if(ips.Length != 4) 
					{
						lockedIPs = null;
						ips = null;
						return false;
					}
					isLocked = true;

					if(UserTrueIPs[0] != ips[0] && ips[0].IndexOf("*") == -1) isLocked = false;
					if(UserTrueIPs[1] != ips[1] && ips[1].IndexOf("*") == -1) isLocked = false;
					if(UserTrueIPs[2] != ips[2] && ips[2].IndexOf("*") == -1) isLocked = false;
					if(UserTrueIPs[3] != ips[3] && ips[3].IndexOf("*") == -1) isLocked = false;
					// The first matching pattern ends the search with true.
					if(isLocked) break;
				}
			}
			return isLocked;
		}
		
		/// <summary>
		///	锁定指定IP
		/// </summary>
		private void LockIP_Click(object sender, System.EventArgs e)
		{
			// Rights are checked again on the click, because a disabled button does not stop a
			// posted event.
			if(!canLock) Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有权限查看此页，请登陆或者联系管理员。");
			ValviNixIPAddress valvinixIP = new ValviNixIPAddress();
			valvinixIP.LockIP(Request.QueryString["IP"]);
			valvinixIP = null;
			Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=锁定IP[" + Request.QueryString["IP"] + "]成功。");
		}
		
		/// <summary>
		///	解除锁定IP
		/// </summary>
		private void UnLockIP_Click(object sender, System.EventArgs e)
		{
			if(!canLock) Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有权限查看此页，请登陆或者联系管理员。");
			ValviNixIPAddress valvinixIP = new ValviNixIPAddress();
			valvinixIP.UnLockIP(Request.QueryString["IP"]);
			valvinixIP = null;
			Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=解除锁定IP[" + Request.QueryString["IP"] + "]成功。");
		}

	}
}
