/*
 * Lists the forum's user classes and adds, edits or deletes them. The Del action runs Delete and
 * hides the control. Otherwise the skin is built: the Repeater is bound to the class list on every
 * request. On the first request the form shows a title and, when a valid UserClassID is in the
 * query, that class's name. On a postback Submit_Click adds or edits, chosen by the same
 * UserClassID test, and redirects to the message page when the data layer reports success.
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
	/// 论坛身份管理
	/// </summary>
	public class ValviNix_UserClass : AdminBase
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
		private string skinFileName = "ValviNix_UserClass.ascx";
		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		/// <summary>
		/// ID of the Repeater in the skin; the ControlName property can replace it.
		/// </summary>
		private string controlName = "ValviNixUserClassList";
		private Literal ActionName = null;
		private TextBox UserClassName = null;
		private Button Submit = null;
		#endregion

		#region 构造函数
		public ValviNix_UserClass(){}
		#endregion

		#region 重载函数部分
		protected override void CreateChildControls()
		{
			// Delete redirects only when the data layer reports success. On failure the request
			// continues, and the control is still hidden.
			if (Globals.Admin.ActionType() == ActionType.Del)
			{
				Delete();
				this.Visible = false;
			}
			else
			{
				if (SkinFileName == null) SkinFileName = skinFileName;
				base.CreateChildControls ();
			}
		}
		protected override void InitializeSkin(Control skin)
		{
			ActionName = (Literal)skin.FindControl("ActionName");
			UserClassName = (TextBox)skin.FindControl("UserClassName");
			Submit = (Button)skin.FindControl("Submit");

			//列表
			Repeater rpeData = (Repeater)skin.FindControl(controlName);
			// The list is bound on postbacks as well, so it is rebuilt after each submit that does
			// not redirect.
			rpeData.DataSource = Globals.Globals.IHDLabBBS.DropDownUserClass();
			rpeData.DataBind();
			rpeData.Dispose();
			rpeData = null;

			// On the first request only the form is filled. The click handler is attached only on
			// postback, when the button press is being handled.
			if(!Page.IsPostBack)
			{
				ShowText();
				// ShowValue parses UserClassID without checking it again, so it is only called
				// after this null, empty and integer test.
				if (Request.QueryString["UserClassID"] != null && !(Request.QueryString["UserClassID"] == "") && Config.Config.ValviNixIsInteger(Request.QueryString["UserClassID"]))
				{
					ShowValue();
				}
			}
			else
			{
				Submit.Click+=new EventHandler(Submit_Click);
			}
		}
		#endregion

		#region 提交操作
		/// <summary>
		/// 提交操作
		/// </summary>
		/// <param name="sender">对象</param>
		/// <param name="e">参数</param>
		private void Submit_Click(object sender,EventArgs e)
		{
			// An empty or all-space name ends the request here, before anything is saved.
			if (UserClassName.Text.Trim() == "")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请输入论坛门派名称。");

			ValviNix.BBS.Components.ValviNixUserClass component = new ValviNix.BBS.Components.ValviNixUserClass();

			//门派名称
			component.UserClassName = Config.Config.CheckStr(UserClassName.Text.Trim());

			// actionState stays false unless the data layer reports success. Without success there
			// is no redirect, and the page renders again with the list.
			bool actionState = false;
			string actionString = "";

			ValviNix.BBS.Data.Admin.ValviNixUserClass valvinixData = new ValviNix.BBS.Data.Admin.ValviNixUserClass();
			//添加论坛门派
			if (Request.QueryString["UserClassID"] == null || Request.QueryString["UserClassID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["UserClassID"]))
			{
				// A missing, empty or non-integer UserClassID means a new class is added.
				actionState = valvinixData.UserClass_Add(component);
				actionString = "添加论坛门派" + component.UserClassName + "成功。";
			}
			else
			{
				//编辑论坛门派
				component.UserClassID = int.Parse(Request.QueryString["UserClassID"]);
				// A valid integer UserClassID updates that class's name.
				actionState = valvinixData.UserClass_Edit(component);
				actionString = "编辑论坛门派" + component.UserClassName + "成功。";
			}
			valvinixData = null;
			component = null;

			if (actionState)
				Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=" + actionString);
		}
		#endregion

		#region 删除论坛身份
		/// <summary>
		/// 删除论坛身份
		/// </summary>
		private void Delete()
		{
			// Without a valid integer ID the request ends here, so int.Parse below does not run on
			// bad input.
			if (Request.QueryString["UserClassID"] == null || Request.QueryString["UserClassID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["UserClassID"]))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

			ValviNix.BBS.Data.Admin.ValviNixUserClass valvinixData = new ValviNix.BBS.Data.Admin.ValviNixUserClass();
			bool actionState = valvinixData.UserClass_Del(int.Parse(Request.QueryString["UserClassID"]));
			valvinixData = null;
			// The message repeats the raw query value, which passed the integer check above.
			if (actionState)
				Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=删除ID为" + Request.QueryString["UserClassID"] + "的论坛门派成功。");
		}
		#endregion

		#region 显示提示文字
		/// <summary>
		/// 显示提示文字
		/// </summary>
		private void ShowText()
		{
			// This is the same test Submit_Click uses, so the title matches the action that a
			// submit will perform.
			if (Request.QueryString["UserClassID"] == null || Request.QueryString["UserClassID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["UserClassID"]))
				ActionName.Text = "添加论坛门派";
			else
				ActionName.Text = "修改论坛门派";
		}
		#endregion

		#region 显示论坛门派信息
		/// <summary>
		/// 显示论坛门派信息
		/// </summary>
		private void ShowValue()
		{
			ValviNix.BBS.Data.Admin.ValviNixUserClass valvinixData = new ValviNix.BBS.Data.Admin.ValviNixUserClass();
			// A null result means no class has that ID; the redirect below ends the request before
			// the null is dereferenced.
			ValviNix.BBS.Components.ValviNixUserClass dataController = valvinixData.GetUserClass(int.Parse(Request.QueryString["UserClassID"]));
			valvinixData = null;
			if (dataController == null)
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=你所查找的论坛门派在系统中不存在。");

			// The stored name is loaded into the text box for editing.
			UserClassName.Text = dataController.UserClassName;
			dataController = null;
		}
		#endregion
	}
}
