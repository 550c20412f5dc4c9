/*
 * Lists the top-level extension-menu entries, those with ParentID 0, so they can be reordered, and
 * saves the posted order. It renders only for the ClassOrders action. The list is rebuilt from
 * LoadExtendMenu on every request, and the submit handler passes the posted ClassOrders and
 * ParentID values to Class_Orders.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.Config;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Data;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 论坛管理系统-功能扩展一级栏目排序控制器
	/// </summary>

	public class ValviNix_ExtendClassOrders:AdminBase
	{
		private string skinFileName="ValviNix_ExtendClassOrders.ascx";
		private HttpRequest Request=HttpContext.Current.Request;
		private HttpResponse Response=HttpContext.Current.Response;
		private string controlName="ExtendClassOrders";
		public string ControlName
		{
			set{controlName=value;}
		}

		public ValviNix_ExtendClassOrders()
		{
		}

		//------创建子控件树
		protected override void CreateChildControls()
		{
			if(Globals.Admin.ActionType()==ActionType.ClassOrders)
			{
				if(SkinFileName==null) SkinFileName=skinFileName;
				base.CreateChildControls();
			}
			else Visible=false;
		}
		
		//------将模板实例化为控件
		protected override void InitializeSkin(Control skin)
		{
			// The Repeater's ID comes from ControlName, which defaults to ExtendClassOrders, so
			// the skin must use the same ID.
			Repeater OrderRepeater=(Repeater)skin.FindControl(controlName);
			OrderRepeater.DataSource=DataSource();
			OrderRepeater.DataBind();
			OrderRepeater.Dispose();
			OrderRepeater=null;

			Button Submit=(Button)skin.FindControl("Submit");
			Submit.Click+=new EventHandler(Submit_Click);
		}

		#region 邦定数据
		private ArrayList DataSource()
		{
			ArrayList temp=Globals.Globals.IHDLabBBS.LoadExtendMenu();
			ArrayList myArrayList=new ArrayList();
			Components.ValviNixExtend myExtend=null;
			foreach(object o in temp)
			{
				myExtend=(Components.ValviNixExtend)o;
				if(myExtend.ParentID==0)
				{
					myArrayList.Add(myExtend);
				}
			}
			temp=null;
			myExtend=null;
			return myArrayList;
		}
		#endregion

		#region 提交信息
		private void Submit_Click(object sender,EventArgs e)
		{
            // Request.Form joins the values of same-named inputs with commas, so each field can
            // carry one value per row; Split(',') turns e.g. "3,1,2" into three entries. Both
            // fields must be present and non-empty.
            if(Request.Form["ClassOrders"]==null || Request.Form["ClassOrders"]=="" || Request.Form["ParentID"]==null || Request.Form["ParentID"]=="")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			else
			{
                string[] ClassOrders=Request.Form["ClassOrders"].Split(',');	
				string[] ParentID=Request.Form["ParentID"].Split(',');
				ValviNixExtends.Class_Orders(ClassOrders,ParentID);
				ClassOrders=null;
				ParentID=null;
				Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=设置功能扩展组件一级分类成功。");
			}
		}
		#endregion
	}
}
