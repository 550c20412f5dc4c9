/*
 * Lists the direct children of one extension-menu entry so they can be reordered, and saves the
 * posted order. It renders only for the ForumOrders action and needs an ExtendID query value that
 * names an existing entry. CreateChildControls loads that entry into currentExtend before the skin
 * is built, and both the heading and the submit handler read it.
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
	/// 论坛管理系统-扩展功能组件N级栏目排序控制器
	/// </summary>

	public class ValviNix_ExtendOrders:AdminBase
	{
		private string skinFileName="ValviNix_ExtendOrders.ascx";
		private HttpRequest Request=HttpContext.Current.Request;
		private HttpResponse Response=HttpContext.Current.Response;
		private string controlName="ExtendOrders";
		private Components.ValviNixExtend currentExtend=null;
		public string ControlName
		{
			set{controlName=value;}
		}

		public ValviNix_ExtendOrders()
		{
		}

		~ValviNix_ExtendOrders()
		{
			currentExtend=null;
		}

		//------创建子控件树
		protected override void CreateChildControls()
		{
			if(Globals.Admin.ActionType()==ActionType.ForumOrders)
			{
				// Validation happens before base.CreateChildControls, so InitializeSkin,
				// DataSource and Submit_Click can assume that currentExtend is set and that
				// ExtendID parses; Response.Redirect ends the response on failure.
				if(Request.QueryString["ExtendID"]==null || Request.QueryString["ExtendID"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["ExtendID"]))
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

				currentExtend=ValviNixExtends.GetValviNixExtend(int.Parse(Request.QueryString["ExtendID"]));
				if(currentExtend==null) Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

				if(SkinFileName==null) SkinFileName=skinFileName;
				base.CreateChildControls();
			}
			else Visible=false;
		}

		//------将模板实例化为控件
		protected override void InitializeSkin(Control skin)
		{
			Repeater OrderRepeater=(Repeater)skin.FindControl(controlName);
			OrderRepeater.DataSource=DataSource();
			OrderRepeater.DataBind();
			OrderRepeater.Dispose();
			OrderRepeater=null;

			Button Submit=(Button)skin.FindControl("Submit");
			Submit.Click+=new EventHandler(Submit_Click);

			if(!Page.IsPostBack)
			{
				Literal ExtendName=(Literal)skin.FindControl("ExtendName");
                ExtendName.Text=currentExtend.ExtendName;
			}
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
				// Keeps only the direct children of the query-string entry, e.g. ExtendID=3 keeps
				// entries whose ParentID is 3; deeper descendants are left out.
				if(myExtend.ParentID==int.Parse(Request.QueryString["ExtendID"]))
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
            // The posted ExtendID field lists the rows being reordered, not the parent from the
            // query string; like ExtendOrders, it holds comma-joined values that are split below.
            if(Request.Form["ExtendID"]==null || Request.Form["ExtendID"]=="" || Request.Form["ExtendOrders"]==null || Request.Form["ExtendOrders"]=="")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

            string[] ExtendID=Request.Form["ExtendID"].Split(',');
			string[] ExtendOrders=Request.Form["ExtendOrders"].Split(',');
            // currentExtend is set in CreateChildControls before base.CreateChildControls builds
            // the skin that wires this handler.
            ValviNixExtends.Extend_Orders(currentExtend.ClassOrders,ExtendID,ExtendOrders);
			ExtendID=null;
			ExtendOrders=null;
            Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=设置论坛功能扩展组件N级分类成功。");		
		}
		#endregion
	}
}
