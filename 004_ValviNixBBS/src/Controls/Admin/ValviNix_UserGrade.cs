/*
 * Form that adds a single user grade. The control builds its skin only when the action is Add and
 * is hidden otherwise. Submit_Click first calls CheckRequest, which ends the request with the
 * collected error messages if a field is missing or invalid. It then builds a ValviNixUserGrade
 * from the text boxes and the posted ParentID, saves it with Grade_Add, and redirects to a success
 * message.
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
	public class ValviNix_UserGrade : AdminBase
	{
		#region 私有变量声明部分
		private string skinFileName = "ValviNix_UserGrade.ascx";
		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		/// <summary>
		/// Four messages, picked by index in CheckRequest: 0 empty name, 1 empty minimum post
		/// count, 2 non-integer minimum post count, 3 empty picture.
		/// </summary>
		private string[] ErrorString = "等级名称不能为空，请返回输入等级名称。|最少发帖不能为空，请返回输入最少发帖数。|最少发帖数必须为整数。|等级图片不能为空，请返回输入等级图片。".Split('|');
		private TextBox UserGradeName = null;
		private TextBox LeastPost = null;
		private TextBox UserGradePic = null;
		private Button Submit = null;
		#endregion

		#region 构造函数
		public ValviNix_UserGrade(){}
		#endregion

		#region 重载函数部分
		protected override void CreateChildControls()
		{
			// Any action other than Add hides the control without building the skin, so the fields
			// and the handler stay unset.
			if (Globals.Admin.ActionType() == ActionType.Add)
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
			UserGradeName = (TextBox)skin.FindControl("UserGradeName");
			LeastPost = (TextBox)skin.FindControl("LeastPost");
			UserGradePic = (TextBox)skin.FindControl("UserGradePic");
			Submit = (Button)skin.FindControl("Submit");
			// The handler is attached each time the skin is built, so a postback click reaches
			// Submit_Click.
			Submit.Click += new EventHandler(Submit_Click);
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
			// Has to come first: on bad input it redirects and ends the request, so the int.Parse
			// of LeastPost below only sees checked text.
			CheckRequest();
			ValviNixUserGrade component = new ValviNixUserGrade();
			// ParentID comes straight from the posted "ParentID" form field, not from a control
			// found in the skin.
			component.ParentID = int.Parse(Request.Form["ParentID"]);
			component.UserGradeName = Config.Config.CheckStr(UserGradeName.Text.Trim());
			component.LeastPost = int.Parse(LeastPost.Text.Trim());
			component.UserGradePic = Config.Config.CheckStr(UserGradePic.Text.Trim());

			ValviNixUserGroup valvinixData = new ValviNixUserGroup();
			// The result of Grade_Add is not checked; the success redirect follows in every case.
			valvinixData.Grade_Add(component);
			valvinixData = null;
			component = null;

			Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=添加用户等级" + UserGradeName.Text.Trim() + "成功。");
		}
		#endregion

		#region 判断当前返回请求是否规范, 避免注入SQL代码
		/// <summary>
		/// 判断当前返回请求是否规范
		/// </summary>
		private void CheckRequest()
		{
			// Every failing check is collected, not only the first. With an empty name and an
			// empty picture, the message is ErrorString[0] + "$" + ErrorString[3].
			bool isError = false;
			string errorString = "";

			if (UserGradeName.Text.Trim() == "")
			{
				isError = true;
				errorString = ErrorString[0];
			}

			// Empty text gives message 1. Otherwise "-1" is accepted explicitly, and any other
			// text must pass the integer check or it gives message 2.
			if (LeastPost.Text.Trim() == "")
			{
				isError = true;
				if (errorString == "") errorString = ErrorString[1];
				else errorString = errorString + "$" + ErrorString[1];
			}
			else if (LeastPost.Text.Trim() != "-1" && !Config.Config.ValviNixIsInteger(LeastPost.Text.Trim()))
			{
				isError = true;
				if (errorString == "") errorString = ErrorString[2];
				else errorString = errorString + "$" + ErrorString[2];
			}

			if (UserGradePic.Text.Trim() == "")
			{
				isError = true;
				if (errorString == "") errorString = ErrorString[3];
				else errorString = errorString + "$" + ErrorString[3];
			}
			
			// A redirect only on error; when every check passes the method returns normally and
			// Submit_Click goes on.
			if (isError)
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=" + errorString);
		}
		#endregion
	}
}
