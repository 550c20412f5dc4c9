/*
 * Renders the navigation menu as one HTML string assigned to Literal.Text. Templates come from the
 * language file, and their placeholders ({$Separator$}, {$MasterMenu$}, {$UserString$},
 * {$CustomMenu$}, {$ForumFunction$}, {$CustomSkin$}, {$ForumID$}, {$UserHidden$}) are filled in
 * turn. Item lists are '|'-separated "label@url" pairs, each rendered through menuItem. Guests get
 * the plain menu; logged-in users get the login menu, with manager items for groups 1 to 3.
 * Extension entries form a one-level tree keyed by ParentID.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;
using ValviNix.BBS.Components;
using ValviNix.BBS.Enum;
using ValviNix.Config;
using ValviNix.XML;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// 论坛导航菜单
	/// </summary>
	public class ValviNixMenu :  System.Web.UI.WebControls.Literal
	{		
		/// <summary>
		/// This is the template for one item; {$ItemUrl$} and {$ItemString$} are filled per entry,
		/// and the MenuItem setter lets the skin replace it.
		/// </summary>
		private string menuItem = "<div class=menuitems><a style=font-size:9pt;line-height:14pt; href={$ItemUrl$}>{$ItemString$}</a></div>";
		private string separator	= " | ";
		private SeparatorMode mode = SeparatorMode.Text;
		private HttpRequest Request	 = HttpContext.Current.Request;

		/// <summary>
		/// 构造函数
		/// </summary>
		public ValviNixMenu()
		{

		}
		public string MenuItem
		{
			set
			{
				menuItem = value;
			}
		}
		public string Separator
		{
			set
			{
				separator = value;
			}
		}				
		public SeparatorMode SeparatorMode
		{
			set
			{
				mode = value;
			}
		}
		/// <summary>
		/// 创建子控件列表
		/// </summary>
		protected override void CreateChildControls()
		{
			// In image mode the separator value is treated as an image path and wrapped in an img
			// tag before any template uses it.
			if(mode==SeparatorMode.Image)
				separator ="<img border=\"0\" src=\"" + separator + "\" align=\"absmiddle\">";
			string menuString = XML.Language.Controls.GetString("Controls","ValviNixMenu","MenuString").Replace("{$Separator$}",separator);
			string loginMenuString = XML.Language.Controls.GetString("Controls","ValviNixMenu","LoginMenuString").Replace("{$Separator$}",separator);
			//论坛基本菜单
			string[] tmp = null;
			//用户验证
			ValviNixUsers valviNixUsers = new ValviNixUsers();
			ValviNixUser valviNixUser = valviNixUsers.GetUser;
			valviNixUsers = null;
			
			//论坛验证
			Components.ForumContext ctx = new Components.ForumContext();
			ValviNixForum sForum = ctx.ValviNixForum;
			ctx = null;
			
			// A UserID of 0 is treated as a guest and gets the plain menu; any other id gets the
			// login menu with the user name inserted.
			string showMenuString = "";
			//取得基本权限管理情况


			if(valviNixUser.UserID==0)
				showMenuString = menuString;
			else
			{
				//设置默认用户菜单
				showMenuString = loginMenuString.Replace("{$UserName$}",valviNixUser.UserName);
				
				//设置管理团队可能拥有的菜单
				if(valviNixUser.UserGroupID==1)
				{
					string[] tmp2 = XML.Language.Controls.GetString("Controls","ValviNixMenu", "MasterMenuItem").Split('|');
					string tmpMaster = "";
					for(int i=0;i<tmp2.Length;i++)
					{
							string[] tmp3 = tmp2[i].Split('@');
							tmpMaster = tmpMaster + menuItem.Replace("{$ItemUrl$}",tmp3[1]).Replace("{$ItemString$}",tmp3[0]);
					}
					tmpMaster = XML.Language.Controls.GetString("Controls","ValviNixMenu", "MasterMenu").Replace("{$MasterMenuItem$}",tmpMaster);
					tmpMaster = tmpMaster + separator;
					tmp = null;
					tmp2 = null;
					showMenuString = showMenuString.Replace("{$MasterMenu$}",tmpMaster);
				}
				else if(valviNixUser.UserGroupID==2 || valviNixUser.UserGroupID==3)			
				{
					// Groups 2 and 3 use the ForumMasterMenuItem list in the same MasterMenu
					// wrapper; every other group has the placeholder removed.
					string[] tmp2 = XML.Language.Controls.GetString("Controls","ValviNixMenu", "ForumMasterMenuItem").Split('|');
					string tmpMaster = "";
					for(int i=0;i<tmp2.Length;i++)
					{
						string[] tmp3 = tmp2[i].Split('@');
						tmpMaster = tmpMaster + menuItem.Replace("{$ItemUrl$}",tmp3[1]).Replace("{$ItemString$}",tmp3[0]);
					}
					tmpMaster = XML.Language.Controls.GetString("Controls","ValviNixMenu", "MasterMenu").Replace("{$MasterMenuItem$}",tmpMaster);
					tmp = null;
					tmp2 = null;
					tmpMaster = tmpMaster + separator;

					showMenuString = showMenuString.Replace("{$MasterMenu$}",tmpMaster);
				}				
				else
					showMenuString = showMenuString.Replace("{$MasterMenu$}","");

				//设置默认用户菜单
				string[] tmpUserItems = XML.Language.Controls.GetString("Controls","ValviNixMenu", "UserString").Split('|');				
				// The user's own items are built the same way and fill {$UserString$}.
				string tmpUser = "";
				for(int i=0;i<tmpUserItems.Length;i++)
				{
					string[] tmp3 = tmpUserItems[i].Split('@');
					tmpUser = tmpUser + menuItem.Replace("{$ItemUrl$}",tmp3[1]).Replace("{$ItemString$}",tmp3[0]);
				}

				tmp = null;
				tmpUserItems = null;
				showMenuString = showMenuString.Replace("{$UserString$}",tmpUser);
			}
			//设置扩展菜单
			showMenuString = showMenuString.Replace("{$CustomMenu$}",this.LoadClassExtend());
			
			//设置论坛常用功能项
			
			
			string tmpForumFunString = XML.Language.Controls.GetString("Controls","ValviNixMenu", "ForumFunction");
			// A missing or empty ForumFunction entry just removes its placeholder.
			if(tmpForumFunString==null || tmpForumFunString=="")
				showMenuString = showMenuString.Replace("{$ForumFunction$}","");
			else
			{
				string[] tmpForumFun = tmpForumFunString.Split('|');
				tmpForumFunString = "";
				for(int i=0;i<tmpForumFun.Length;i++)
				{
					string[] tmp2 = tmpForumFun[i].Split('@');
					tmpForumFunString = tmpForumFunString + menuItem.Replace("{$ItemUrl$}",tmp2[1]).Replace("{$ItemString$}",tmp2[0]);
				}
				tmp = null;
				tmpForumFun = null;
				showMenuString = showMenuString.Replace("{$ForumFunction$}",tmpForumFunString);
			}


			//设置当前选择论坛皮肤选项
			string skinMenuString = "";
			// Skin links point back to the current page; inside a forum the forum id is kept, for
			// example "page.aspx?SkinID=3&ForumID=7".
			string skinUrl = Config.Config.CurrentPageName() + "?SkinID={$SkinID$}";
			if(sForum!=null)
				skinUrl += "&ForumID="+sForum.ForumID.ToString();
			
			// Each skin entry is a string array with the id at [0] and the display name at [1].
			System.Collections.ArrayList arrayList = Globals.Globals.IHDLabBBS.DropDownSkin();
			foreach(string[] dr in arrayList)
				skinMenuString += menuItem.Replace("{$ItemUrl$}",skinUrl.Replace("{$SkinID$}",dr[0])).Replace("{$ItemString$}",dr[1]);
			arrayList = null;
			showMenuString = showMenuString.Replace("{$CustomSkin$}",skinMenuString);
		
			//设置论坛ID
			if(sForum!=null)
				showMenuString = showMenuString.Replace("{$ForumID$}",sForum.ForumID.ToString());
			else
				showMenuString = showMenuString.Replace("{$ForumID$}","0");

			// A UserHidden of 0 offers the link that turns hidden mode on (sType=1); any other
			// value offers the link back online (sType=0).
			if(valviNixUser.UserHidden==0)
				showMenuString = showMenuString.Replace("{$UserHidden$}","<a href=\"ValviNixBBS.aspx?Action=Logout&sType=1\">隐身</a>");
			else
				showMenuString = showMenuString.Replace("{$UserHidden$}","<a href=\"ValviNixBBS.aspx?Action=Logout&sType=0\">上线</a>");

			valviNixUser = null;
			sForum = null;

			this.Text = showMenuString;
			base.CreateChildControls ();
		}
		/// <summary>
		/// 动态加载扩展菜单项
		/// </summary>
		/// <returns>扩展菜单集合</returns>
		public string LoadClassExtend()
		{
			// Only top-level entries (ParentID 0) become anchors, each with a mouseover that
			// passes its child HTML to showmenu. They are joined by the separator and get one
			// trailing separator; an empty list returns an empty string with no separator.
			System.Collections.ArrayList arrayList = Globals.Globals.IHDLabBBS.LoadExtendMenu();
			if(arrayList.Count==0)
				return string.Empty;
			string tmpMenu = "";
			ValviNixExtend valvinixExtend = null;
			foreach(object o in arrayList)
			{
				valvinixExtend = (ValviNixExtend)o;
				if(valvinixExtend.ParentID==0)
					if(tmpMenu=="")
						tmpMenu = "<a href=\"#\" onmouseover=\"showmenu(event,'" + this.LoadChildExtendMenu(valvinixExtend) + "')\">" + valvinixExtend.ExtendName + "</a>";
					else
						tmpMenu = tmpMenu + separator + "<a href=\"#\" onmouseover=\"showmenu(event,'" + this.LoadChildExtendMenu(valvinixExtend) + "')\">" + valvinixExtend.ExtendName + "</a>";					
			}
			valvinixExtend = null;
			arrayList = null;
			tmpMenu = tmpMenu + separator;
			return tmpMenu;
		}
		/// <summary>
		/// 根据父菜单加载子菜单
		/// </summary>
		/// <param name="classExtend">菜单父节点</param>
		/// <returns>子菜单</returns>
		public string LoadChildExtendMenu(ValviNixExtend classExtend)
		{
			string tmpString = "";
			// The full extension list is loaded again for each parent, and every entry whose
			// ParentID equals the parent's ExtendID is rendered through menuItem.
			System.Collections.ArrayList arrayList = Globals.Globals.IHDLabBBS.LoadExtendMenu();
			ValviNixExtend valvinixExtend = null;
			foreach(object o in arrayList)
			{
				valvinixExtend = (ValviNixExtend)o;
				if(valvinixExtend.ParentID==classExtend.ExtendID)
					if(tmpString=="")
						tmpString = menuItem.Replace("{$ItemString$}",valvinixExtend.ExtendName).Replace("{$ItemUrl$}",valvinixExtend.ExtendUrl);
					else
						tmpString = tmpString + menuItem.Replace("{$ItemString$}",valvinixExtend.ExtendName).Replace("{$ItemUrl$}",valvinixExtend.ExtendUrl);
			}
			valvinixExtend = null;
			arrayList = null;
			return tmpString;
		}
	}
}
