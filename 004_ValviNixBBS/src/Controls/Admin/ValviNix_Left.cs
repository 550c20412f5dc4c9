/*
 * Builds the admin left-hand menu as a two-level repeater, only when the action type is
 * ValviNix_Left. InitializeSkin binds the outer repeater to the menu classes returned by
 * DropDownMenu. As each class item is created, its nested repeater, found by the childControl ID,
 * gets the MenuList dataset for that class's MenuID. Each child row is then rewritten before it
 * renders, so that ShowMode sets the link target: a new window, a sized pop-up built from the
 * WindowsTarget template, or the main frame. The four properties only set the repeater IDs and the
 * target strings used in this flow.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Security.Cryptography;
using System.Data;
using ValviNix.Config;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Components;
using ValviNix.BBS.Description;
using ValviNix.BBS.Data.Admin;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 控件名称：ValviNix_Left
	/// 功能说明：后台左边菜单
	/// </summary>
	public class ValviNix_Left : AdminBase
	{
		#region 定义变量

		private string	skinFileName	= "ValviNix_Left.ascx";

		#endregion

		#region 属性列表

		/// <summary>
		/// The properties are write-only, and each attribute Default equals the initializer of its
		/// backing field below.
		/// </summary>
		[GenericPropertyAttribute(Default="ValviNixMenuClass")]
		public string ClassControl
		{
			set { classControl = value; }
		}

		[GenericPropertyAttribute(Default="ValviNixMenuChild")]
		public string ChildControl
		{
			set { childControl = value; }
		}

		[GenericPropertyAttribute(Default="main")]
		public string MainTarget
		{
			set { mainTarget = value; }
		}

		/// <summary>
		/// Pop-up link template. The tokens {$MenuUrl$}, {$Width$} and {$Height$} are replaced for
		/// each row in Childrepeater_ItemCreated.
		/// </summary>
		[GenericPropertyAttribute(Default="JavaScript:openScript('{$MenuUrl$}',{$Width$},{$Height$})")]
		public string WindowsTarget
		{
			set { windowsTarget = value; }
		}

		#endregion

		#region 构造函数

		public ValviNix_Left() 
		{
		}

		/// <summary>
		/// 构造函数默认值定义
		/// </summary>
		private string	classControl	= "ValviNixMenuClass";
		private string	childControl	= "ValviNixMenuChild";
		private string	mainTarget		= "main";
		private string	windowsTarget	= "JavaScript:openScript('{$MenuUrl$}',{$Width$},{$Height$})";

		#endregion

		#region 创建控件

		protected override void CreateChildControls()
		{
			if(Globals.Action.ActionType() == Enum.ActionType.ValviNix_Left) 
			{
				if(SkinFileName==null) SkinFileName=skinFileName;
				base.CreateChildControls();
			}
			else Visible = false;
		}

		protected override void InitializeSkin(Control skin)
		{
			Data.Admin.ValviNixMenu				MenuData		= new Data.Admin.ValviNixMenu();
			// Each list element reaches repeater_ItemCreated as DataItem and is cast to BaseMenu
			// there, so every element must be a BaseMenu.
			ArrayList				classList		= MenuData.DropDownMenu();
			MenuData								= null;

			Repeater classRepeater	= (Repeater)skin.FindControl(classControl);
			// The handler must be attached before DataBind, because the items are created during
			// binding.
			classRepeater.ItemCreated+=new RepeaterItemEventHandler(repeater_ItemCreated);
			classRepeater.DataSource= classList;
			classRepeater.DataBind();
			classRepeater.Dispose();
			classRepeater			= null;
			classList				= null;
		}

		private void repeater_ItemCreated(object sender, RepeaterItemEventArgs e)
		{
			Repeater childRepeater	= null;
			// Items whose template has no child repeater with this ID, such as a header or
			// separator, return null and are skipped.
			childRepeater			= (Repeater)e.Item.FindControl(childControl);
			if(childRepeater!=null)
			{
				childRepeater.ItemCreated+=new RepeaterItemEventHandler(Childrepeater_ItemCreated);
				// Bound by the item's own DataBind; binding here too rewrote a pop-up row twice.
				childRepeater.DataSource= LoadChildMenu((BaseMenu)e.Item.DataItem);
				childRepeater.Dispose();
			}
			childRepeater			= null;
		}

		private void Childrepeater_ItemCreated(object sender, RepeaterItemEventArgs e)
		{
			// DataItem is a DataRowView from the child dataset. It is null for items that carry no
			// data row, and those items are left alone.
			DataRowView ChildRow = (DataRowView)e.Item.DataItem;
			if(ChildRow!=null)
			{
				// The unboxing cast needs ShowMode stored as a byte; any other stored type throws
				// InvalidCastException.
				switch((byte)ChildRow["ShowMode"])
				{
					case (byte)Enum.MenuMode.New:
						// New mode keeps the URL and only sends the link to a new browser window.
						ChildRow["MenuSetting"]	= "_blank";
						break;
					case (byte)Enum.MenuMode.Window:
						// For Window mode, MenuSetting holds "width|height". For example,
						// "600|400" with MenuUrl "a.aspx" gives
						// JavaScript:openScript('a.aspx',600,400) with target _blank. A setting
						// without '|' makes GetSetting[1] throw IndexOutOfRangeException.
						string Setting			= Convert.ToString(ChildRow["MenuSetting"]);
						string[] GetSetting		= Setting.Split('|');
						ChildRow["MenuUrl"]		= windowsTarget
							.Replace("{$MenuUrl$}",	(string)ChildRow["MenuUrl"])
							.Replace("{$Width$}",	GetSetting[0])
							.Replace("{$Height$}",	GetSetting[1]);
						ChildRow["MenuSetting"]	= "_blank";
						break;
					default:
						// Every other mode opens in the frame named by mainTarget, which is "main"
						// unless the property was set.
						ChildRow["MenuSetting"]	= mainTarget;
						break;
				}
			}
			ChildRow					= null;
		}

		private ValviNixDataSet LoadChildMenu(BaseMenu baseMenu)
		{
			Data.Admin.ValviNixMenu				MenuData		= new Data.Admin.ValviNixMenu();
			// One MenuList query runs per class item, so the number of data calls equals the
			// number of menu classes.
			ValviNixDataSet			childList		= MenuData.MenuList(baseMenu.MenuID);
			MenuData								= null;
			return childList;
		}
		#endregion
	}
}
