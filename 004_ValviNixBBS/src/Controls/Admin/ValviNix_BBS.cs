/*
 * Acts as the outer admin page control. The constructor sets the script timeout to 100 seconds and
 * opens the database, and OnUnload closes it. OnLoad sends a user with UserID 0 to the message
 * page one folder up. Unless Message is set, it then checks the admin flag and redirects to the
 * login message when that check fails.
 */
using System;
using System.Web;
using System.Web.UI;
using ValviNix.BBS.Data;
using ValviNix.BBS.Components;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;


namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_BBS : AdminParentControls
	{
		private Globals.Globals globals;		
		
		private string skinFileName        = "";
		private bool message               = false;
		/// <summary>
		/// 是否显示URL重定向页面
		/// </summary>
		public bool Message
		{
			set{message = value;}
		}
		public ValviNix_BBS()
		{
			HttpContext.Current.Server.ScriptTimeout = 100;
			BaseData.OpenDataBase();
		}
		~ValviNix_BBS()
		{
			this.globals = null;
		}

		/// <summary>
		/// 装载时操作
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			globals     = new Globals.Globals();
			//判断用户是否是管理员
			ValviNixUsers users  = new ValviNixUsers();
			Components.ValviNixUser user    = users.GetUser;            
			users             = null;
			// A UserID of 0 is rejected before the admin flag is checked, whatever Message is set
			// to.
			if(user.UserID == 0){
				user          = null;  
				Response.Redirect("../ValviNixMessage.aspx?MessageType=0&Messages=您不是系统管理员！");
			}
			user              = null;
					
			//验证管理员
			if(!message)
			{
				CheckAdminLogin();
			}
			base.OnLoad(e);
		}

		/// <summary>
		/// 卸载时操作
		/// </summary>
		protected override void OnUnload(EventArgs e)
		{					
			// This closes the connection opened in the constructor, so the two calls pair up for
			// each request.
			BaseData.CloseDataBase();
			base.OnUnload(e);
		}	

		/// <summary>
		/// 创建子控件
		/// </summary>
		protected override void CreateChildControls()
		{			
			//取得皮肤设置
			if(SkinFileName == null)
			{
				SkinFileName = skinFileName;
			}			
			base.CreateChildControls();
		}

		/// <summary>
		/// 得到主控件
		/// </summary>
		protected override void InitializeSkin(Control skin)
		{
		}
		
		
		/// <summary>
		/// 检测管理员是否登陆 
		/// </summary>
		private void CheckAdminLogin()
		{
			if(!ValviNix.BBS.Globals.Admin.CheckAdminFlag())
			{				
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=您没有查看本页的权限，您还没有<a href=\"ValviNix_Login.aspx\">登陆</a>或者您的权限不够。");
			}
		}
	}
}
