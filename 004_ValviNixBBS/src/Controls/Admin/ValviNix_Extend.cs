/*
 * Shows a form for adding or editing one extension-menu entry (name, URL and parent) and saves it.
 * The control renders only for the Add or Edit action. On first load, Edit fills the form from the
 * record named by the ExtendID query value, while Add may use that value to preselect the parent.
 * On submit, the same action type decides between Extend_Edit and Extend_Add, and only Edit
 * requires ExtendID.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.Config;
using ValviNix.BBS.Data;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 论坛管理系统-功能扩展组件一级菜单控制器
	/// </summary>

	public class ValviNix_Extend: AdminBase
	{
		private string skinFileName="ValviNix_Extend.ascx";
		private HttpRequest Request=HttpContext.Current.Request;
		private HttpResponse Response=HttpContext.Current.Response;
		private Literal ShowAction=null;
		private TextBox ExtendName=null;
		private TextBox ExtendUrl=null;
		private DropDownExtend ParentID=null;
		private Button Submit=null;

		public ValviNix_Extend()
		{
		}

		//------创建子控件树
		protected override void CreateChildControls()
		{
			if(Globals.Admin.ActionType()==ActionType.Add || Globals.Admin.ActionType()==ActionType.Edit)
			{
				if(SkinFileName==null) SkinFileName=skinFileName;
				base.CreateChildControls();
			}
			else Visible=false;
		}

		//------将模板实例化为控件
		protected override void InitializeSkin(Control skin)
		{
			ShowAction=(Literal)skin.FindControl("ShowAction");
			ExtendName=(TextBox)skin.FindControl("ExtendName");
			ExtendUrl=(TextBox)skin.FindControl("ExtendUrl");
			ParentID=(DropDownExtend)skin.FindControl("ParentID");
			Submit=(Button)skin.FindControl("Submit");

			Submit.Click+=new EventHandler(Submit_Click);

			if(!Page.IsPostBack)
			{
				if(Globals.Admin.ActionType()==ActionType.Edit)
				{
					ShowValue();
					ShowAction.Text="编辑扩展组件菜单";
				}
				else
				{
					ShowAction.Text="添加扩展组件菜单";
					// In Add mode ExtendID is optional and names the parent to preselect, e.g. an
					// ExtendID of 4 selects entry 4; a missing or non-integer value leaves the
					// dropdown at its default.
					if(Request.QueryString["ExtendID"]!=null && Request.QueryString["ExtendID"]!="" && Config.Config.ValviNixIsInteger(Request.QueryString["ExtendID"]))
						ParentID.SelectValue=int.Parse(Request.QueryString["ExtendID"]);
				}
			}
		}

		#region 显示信息
		private void ShowValue()
		{
			// CheckRequest redirects away on a missing or non-integer ExtendID, which makes the
			// int.Parse below safe; a valid number with no matching record is caught by the null
			// test.
			CheckRequest();
			ValviNixExtend myExtend=ValviNixExtends.GetValviNixExtend(int.Parse(Request.QueryString["ExtendID"]));
			if(myExtend==null) Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数，系统中不存在你要查找的扩展组件信息。");

			ExtendName.Text=myExtend.ExtendName;
			ExtendUrl.Text=myExtend.ExtendUrl;
			ParentID.SelectValue=myExtend.ParentID;
			myExtend=null;
		}
		#endregion

		#region 提交信息
		private void Submit_Click(object sender,EventArgs e)
		{
		    if(Globals.Admin.ActionType()==ActionType.Edit) CheckRequest();
			if(ExtendName.Text.Trim()=="") Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请输入正确的扩展组件菜单名称。");
			if(ExtendUrl.Text.Trim()=="") Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请输入正确的扩展组件菜单地址。");
			
			ValviNixExtend myExtend=new ValviNixExtend();
			myExtend.ExtendName=Config.Config.CheckStr(ExtendName.Text.Trim());
			myExtend.ExtendUrl=Config.Config.CheckStr(ExtendUrl.Text.Trim());
			// The parent is read from the raw posted ParentID field rather than from the dropdown
			// control, and int.Parse requires that field to hold an integer.
			myExtend.ParentID=int.Parse(Request.Form["ParentID"]);

			if(Globals.Admin.ActionType()==ActionType.Edit)
			{
				// This parse cannot fail, because CheckRequest already validated ExtendID at the
				// start of this handler for Edit.
				myExtend.ExtendID=int.Parse(Request.QueryString["ExtendID"]);

				//更新扩展组件信息
				ValviNixExtends.Extend_Edit(myExtend);
				Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=更新扩展组件信息成功。");
			}
			else
			{
				//添加扩展组件信息
				ValviNixExtends.Extend_Add(myExtend);
				Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=添加扩展组件成功。");
			}
		}
		#endregion

		#region 检查URL
		private void CheckRequest()
		{
			if(Request.QueryString["ExtendID"]==null || Request.QueryString["ExtendID"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["ExtendID"]))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
		}
		#endregion
	}
}
