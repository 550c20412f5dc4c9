/*
 * Loads the page-top skin and, when ads are switched on, registers a client script that loads
 * ValviNixAds.js and calls move_ad with four settings. Inside a forum, the forum's ad settings are
 * used; otherwise the site-wide settings are used, so only one source applies per request.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// ValviNixTop自定义用户控件
	/// 详细功能描述请参看“自定义用户控件”的说明部分。
	/// </summary>
	public class ValviNixTop : ChildControls
	{
		private string skinFileName = "ValviNixTop.ascx";

		#region InitializeSkin() 和 CreateChildControls()
		/// <summary>
		/// 初始化基本操作 //装载皮肤以及给控件赋值之类的。所以子类一定要继承至本类。
		/// 该基本方法调用在Render之前。
		/// </summary>
		protected override void CreateChildControls() 
		{
			if(SkinFileName == null) SkinFileName = skinFileName;

			//加载自身皮肤对象
			base.CreateChildControls();
		}
		///<summary>
		/// 初始化皮肤操作，主要用于给皮肤里的操作控件赋值。控件名称在自定义用户控件里有描述。
		/// </summary>
		protected override void InitializeSkin(Control skin)
		{	
			//加载广告
			ValviNixForum hForum = new ForumContext().ValviNixForum;
			// When there is a current forum, only its settings count, even if its ads are off; the
			// site-wide settings are read only when there is no current forum.
			if(hForum != null)
			{
				// Entry 2 equal to "1" switches ads on, and entries 3 to 6 are passed in that
				// order as move_ad's arguments. The same layout applies to the site-wide BBS_Ads
				// below.
				if(hForum.ForumAds[2] == "1" && !Page.IsClientScriptBlockRegistered(ID + "_Ads"))
				{
					string strAds = "<script language=\"javascript\" src=\"" + ValviNixSkins.GetSkin_Item("ValviNixJs") + "ValviNixAds.js\"></script>\r\n";
					strAds += "<script language=\"javascript\">";
					strAds += "move_ad('" + hForum.ForumAds[3] + "','" + hForum.ForumAds[4] + "','" + hForum.ForumAds[5] + "','" + hForum.ForumAds[6] + "');\r\n";
					strAds += "</script>";
					// The key includes the control ID, so each ValviNixTop instance registers its
					// ad script at most once per page.
					Page.RegisterClientScriptBlock(ID + "_Ads",strAds);
				}
			}
			else if(Globals.Globals.ValviNixBBSInfo.BBS_Ads[2] == "1"  && !Page.IsClientScriptBlockRegistered(ID + "_Ads"))
			{
				string strAds = "<script language=\"javascript\" src=\"" + ValviNixSkins.GetSkin_Item("ValviNixJs") + "ValviNixAds.js\"></script>\r\n";
				strAds += "<script language=\"javascript\">";
				strAds += "move_ad('" + Globals.Globals.ValviNixBBSInfo.BBS_Ads[3] + "','" + Globals.Globals.ValviNixBBSInfo.BBS_Ads[4] + "','" + Globals.Globals.ValviNixBBSInfo.BBS_Ads[5] + "','" + Globals.Globals.ValviNixBBSInfo.BBS_Ads[6] + "');\r\n";
				strAds += "</script>";
				Page.RegisterClientScriptBlock(ID + "_Ads",strAds);
			}
			hForum = null;
		}
		#endregion
	}
}
