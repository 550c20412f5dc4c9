/*
 * Shows all user grades and saves changes to all of them in one submit. The skin is built only for
 * the List action. On the first request the Repeater is bound to Grade_List, and
 * repeater_ItemCreated adjusts each row as it is bound. On a postback only the Submit handler is
 * attached. The handler reads each column's posted values as comma-separated lists and passes the
 * split arrays to Grade_Save.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 论坛用户等级管理
	/// </summary>
	public class ValviNix_UserGradeList : AdminBase
	{
		#region 属性设置部分
		/// <summary>
		/// 控件名
		/// </summary>
		public string ControlName
		{
			set{controlName = value;}
		}
		#endregion

		#region 私有变量声明部分
		private string skinFileName = "ValviNix_UserGradeList.ascx";
		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		/// <summary>
		/// ID of the Repeater in the skin; the ControlName property can replace it.
		/// </summary>
		private string controlName = "ValviNix_UserGradeList";
		private Button Submit = null;
		#endregion

		#region 构造函数
		public ValviNix_UserGradeList(){}
		#endregion

		#region 重载函数部分
		protected override void CreateChildControls()
		{
			// Any action other than List hides the control without building the skin.
			if (Globals.Admin.ActionType() == ActionType.List)
			{
				if (SkinFileName == null) SkinFileName = skinFileName;
				base.CreateChildControls ();
			}
			else
			{
				this.Visible = false;
			}
		}
		protected override void InitializeSkin(Control skin)
		{
			Submit = (Button)skin.FindControl("Submit");

			//显示列表
			if(!Page.IsPostBack)
			{
				ValviNixUserGroup valvinixData = new ValviNixUserGroup();
				Repeater rpeData = (Repeater)skin.FindControl(controlName);
				// Attached before DataBind so it runs for each item created during this binding.
				rpeData.ItemCreated += new RepeaterItemEventHandler(repeater_ItemCreated);
				rpeData.DataSource = valvinixData.Grade_List();
				rpeData.DataBind();
				rpeData.Dispose();
				rpeData = null;
			}
			//批量保存
			else
			{
				Submit.Click+=new EventHandler(Submit_Click);
			}
		}
		#endregion

		#region 处理数据绑定方式
		/// <summary>
		/// Rewrites each bound item before it renders. Rows with ParentID 0 are shown as groups,
		/// and the rest as grades under their parent group.
		/// </summary>
		private void repeater_ItemCreated(Object sender, RepeaterItemEventArgs e)
		{
			// DataItem is only set while data is being bound; for header, footer and separator
			// items it is null, and those are left unchanged.
			ValviNixUserGrade drv = (ValviNixUserGrade)e.Item.DataItem; 
			if(drv != null)
			{
				DropDownGroups dropDownGroups = (DropDownGroups)e.Item.FindControl("MyDropDownGroups");
				// ParentID 0 marks a group row: its dropdown is disabled and shows the row's own
				// group, and UserGroupPic is overwritten with an edit link to the group page.
				if (drv.ParentID == 0)
				{
					drv.Enabled = " Disabled";
					dropDownGroups.Enabled = false;
					dropDownGroups.SelectValue = drv.UserGroupID;
					drv.UserGroupPic = "ValviNix_UserGroup.aspx?ActionType=Edit&UserGroupID=" + drv.UserGroupID + "&UserGroupPic=" + drv.UserGroupPic + "&UserGroupName=" + drv.UserGroupName;
				}
				else
				{
					// For a grade row the dropdown shows the parent group, and UserGroupPic is
					// overwritten with an edit link to the grade page carrying the row's values.
					dropDownGroups.SelectValue = drv.ParentID;
					drv.UserGroupPic = "ValviNix_UserGrade.aspx?ActionType=Edit&UserGroupID=" + drv.UserGroupID + "&UserGroupName=" + drv.UserGroupName + "&UserGradeName=" + drv.UserGradeName + "&IsShow=" + drv.IsShow + "&ParentID=" + drv.ParentID;
				}
			}
		}
		#endregion

		#region 批量保存
		/// <summary>
		/// 批量保存
		/// </summary>
		/// <param name="sender">对象</param>
		/// <param name="e">参数</param>
		private void Submit_Click(object sender,EventArgs e)
		{
			// Inputs sharing a name post as one comma-joined value, so each split gives one array
			// per column with one entry per row. For example, "3,4" becomes ["3","4"]. CheckStr is
			// applied to the whole joined string before splitting.
			string[] strUserGroupID    = Config.Config.CheckStr(Request.Form["UserGroupID"]).Split(',');
			string[] strUserGradeName  = Config.Config.CheckStr(Request.Form["UserGradeName"]).Split(',');
			string[] strLeastPost      = Config.Config.CheckStr(Request.Form["LeastPost"]).Split(',');
			string[] strUserGradePic   = Config.Config.CheckStr(Request.Form["UserGradePic"]).Split(',');
			string[] strParentID       = Config.Config.CheckStr(Request.Form["ParentID"]).Split(',');

			ValviNixUserGroup valvinixData   = new ValviNixUserGroup();
			// The five arrays are passed together as parallel columns, so entry n of each array is
			// expected to belong to the same row.
			valvinixData.Grade_Save(strUserGroupID, strUserGradeName, strLeastPost, strUserGradePic, strParentID);
			valvinixData = null;
			strUserGroupID    = null;
			strUserGradeName  = null;
			strLeastPost      = null;
			strUserGradePic   = null;
			strParentID       = null;

			// This success message is sent without any check on what Grade_Save did.
			Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=批量保存用户等级信息成功。");
		}
		#endregion
	}
}
