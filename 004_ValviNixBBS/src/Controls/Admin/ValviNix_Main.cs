/*
 * Admin home panel, shown only for the ValviNix_Main action. It fills four skin literals from a
 * Server object: the operating system and IP, the runtime version, the physical application path
 * and the server software. Each literal must exist in the skin, or setting its Text throws
 * NullReferenceException.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.Browser;
using ValviNix.Config;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 控件名称：ValviNix_Main.cs
	/// 功能说明：后台主页
	/// </summary>
	public class ValviNix_Main : AdminBase
	{
		#region 定义变量

		private string skinFileName = "ValviNix_Main.ascx";

		#endregion

		#region 创建控件

		public ValviNix_Main() 
		{
		}
		
		protected override void CreateChildControls()
		{
			if(Globals.Action.ActionType() == Enum.ActionType.ValviNix_Main) 
			{
				if(SkinFileName==null) SkinFileName=skinFileName;
				base.CreateChildControls();
			}
			else Visible = false;
		}
		
		protected override void InitializeSkin(Control skin)
		{
			Server		server		= new Server();
			Literal		litOS		= (Literal)skin.FindControl("LitOS");
			litOS.Text				= server.OS + "  (IP:" + server.IP + ")";
			// The same variable is reused for each of the four literal lookups.
			litOS					= (Literal)skin.FindControl("LitNetVer");
			litOS.Text				= server.CLR;
			litOS					= (Literal)skin.FindControl("LitPhysicalPath");
			litOS.Text				= server.PhysicalApplicationPath;
			litOS					= (Literal)skin.FindControl("LitSoft");
			litOS.Text				= server.ServerSoft;
			server					= null;	

		}
		#endregion
	}
}
