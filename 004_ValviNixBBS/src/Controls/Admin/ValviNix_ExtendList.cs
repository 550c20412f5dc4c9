/*
 * Displays the whole extension menu as one list and marks top-level entries and children
 * differently. It renders only for the All action. ItemCreated rewrites each bound item's picture
 * and action HTML before the row is drawn, and top-level rows link to the ForumOrders action,
 * which ValviNix_ExtendOrders handles.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.Config;
using ValviNix.BBS.Components;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 论坛管理系统-功能扩展组件列表控制器
	/// </summary>

	public class ValviNix_ExtendList:AdminBase
	{
		private string skinFileName="ValviNix_ExtendList.ascx";
		private HttpRequest Request=HttpContext.Current.Request;
		private HttpResponse Response=HttpContext.Current.Response;
		private string classPic="Images/plus.gif";
		private string childPic="Images/nofollow.gif";
		private string controlName="ValviNixExtendList";
		public string ControlName
		{
			set{controlName=value;}
		}
		public string ClassPic
		{
			set{classPic=value;}
		}
		public string ChildPic
		{
			set{childPic=value;}
		}

		public ValviNix_ExtendList()
		{
		}

		//------创建子控件树
		protected override void CreateChildControls()
		{
			if(Globals.Admin.ActionType()==ActionType.All)
			{
				if(SkinFileName==null) SkinFileName=skinFileName;
				base.CreateChildControls();
			}
			else Visible=false;
		}

		//------将模板实例化为控件
		protected override void InitializeSkin(Control skin)
		{
			ArrayList myData=Globals.Globals.IHDLabBBS.LoadExtendMenu();

			Repeater ValviNixExtendList=(Repeater)skin.FindControl(controlName);
			// The handler is attached before DataBind so that it runs for every bound row.
			ValviNixExtendList.ItemCreated+=new RepeaterItemEventHandler(repeater_ItemCreated);
			ValviNixExtendList.DataSource=myData;
			ValviNixExtendList.DataBind();
			ValviNixExtendList.Dispose();
			ValviNixExtendList=null;
			myData=null;
		}

		private void repeater_ItemCreated(object sender, RepeaterItemEventArgs e)
		{   
			ValviNixExtend myExtend=(ValviNixExtend)e.Item.DataItem;
			// DataItem is null for header, footer and separator items, and for items rebuilt from
			// view state.
			if (myExtend != null)
			{
				if(myExtend.ParentID==0)
				{
					myExtend.ExtendPic="<img border=\"0\" src=\""+ classPic +"\">";
					myExtend.Action="<a href=\"ValviNix_Extend.aspx?ActionType=ForumOrders&ExtendID="+ myExtend.ExtendID +"\">组件排序</a> | ";
				}
				else
				{
					// Children are indented with four non-breaking spaces and get no action link;
					// rows appear in the order LoadExtendMenu returns, so the indentation only
					// marks level and does not group them.
					myExtend.ExtendPic="&nbsp;&nbsp;&nbsp;&nbsp;<img border=\"0\" src=\""+ childPic +"\">";
					myExtend.Action="";
				}
			}
		}
	}
}
