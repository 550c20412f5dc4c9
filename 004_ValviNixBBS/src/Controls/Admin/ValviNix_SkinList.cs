/*
 * Manages forum skins: lists them with a radio button for the default skin and handles setting the
 * default, adding, renaming and deleting. Deletion happens in CreateChildControls for the Del
 * action, using the SkinID query string. InitializeSkin binds the table built by DataSource to the
 * Repeater and wires three buttons. Each handler validates its input, calls the data-layer
 * ValviNixSkin and redirects to the message page on success or on bad input.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Data.Admin;

using ValviNix.Config;


namespace ValviNix.BBS.Controls.Admin
{

	public class ValviNix_SkinList : AdminBase
	{
		private string skinFileName = "ValviNix_SkinList.ascx";
		public string ControlName
		{
			set{controlName = value;}
		}

		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;

		private string controlName = "ValviNix_SkinList";

		/// <summary>
		/// Index 0 is used by add, 1 by rename and 2 by a failed delete.
		/// </summary>
		private string[] ErrorString = "模板名称不能为空，请输入模板名称。|新模板名称不能为空，请输入需要更改的模板名称。|其它分版面还在使用此模板，不能执行删除操作。".Split(new Char[] {'|'});

		//Controls
		private CheckBox AllForums = null;
		private TextBox NewSkinName = null;
		private TextBox EditSkinName = null;
		private Button Submit = null;
		private Button Submit_Add = null;
		private Button Submit_Edit = null;

		public ValviNix_SkinList()
		{
		}



		protected override void CreateChildControls()
		{
			// Unlike the sibling controls, the skin file is set and base.CreateChildControls runs
			// for every action, even when the control is hidden. The Del branch never gets there,
			// because each of its paths redirects.
			if (Globals.Admin.ActionType() == ActionType.All)
				this.Visible = true;
			else if (Globals.Admin.ActionType() == ActionType.Del)
			{
				//检测传递来的参数
				if (Request.QueryString["SkinID"]==null || Request.QueryString["SkinID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["SkinID"]))
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");


				ValviNix.BBS.Data.Admin.ValviNixSkin skin = new ValviNix.BBS.Data.Admin.ValviNixSkin();
				// A false result is reported with ErrorString[2].
				bool IsSucceed = skin.Skin_Del(int.Parse(Request.QueryString["SkinID"]));
				skin = null;

				if (IsSucceed)
					Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=删除["+Request.QueryString["SkinID"]+"]号论坛模板。");
				else
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=" + ErrorString[2]);
			}
			else
				this.Visible = false;

			if (SkinFileName == null) 				
				SkinFileName = skinFileName;

			base.CreateChildControls();
		}


		protected override void InitializeSkin(Control skin) 
		{

			// These must be found before the Click handlers below are attached, because each
			// button reference is used directly.
			AllForums = (CheckBox)skin.FindControl("AllForums");
			NewSkinName = (TextBox)skin.FindControl("NewSkinName");
			EditSkinName = (TextBox)skin.FindControl("EditSkinName");
			Submit_Add = (Button)skin.FindControl("Submit_Add");
			Submit_Edit = (Button)skin.FindControl("Submit_Edit");

			Repeater dls = (Repeater)skin.FindControl(controlName);
			dls.DataSource = DataSource();
			dls.DataBind();
			dls.Dispose();
			dls = null;

			Submit = (Button)skin.FindControl("Submit");

			Submit.Click +=new EventHandler(Submit_Click);
			Submit_Add.Click +=new EventHandler(Submit_Add_Click);
			Submit_Edit.Click +=new EventHandler(Submit_Edit_Click);
		}


		private DataTable DataSource()
		{
			// The Repeater binds to the columns SkinID (Int32), SkinName and IsDefault. IsDefault
			// holds ready-made radio input markup rather than a flag.
			DataTable dtSource = new DataTable();
			DataRow drSource = null;
			DataColumn dc = null;

			dc = new DataColumn();
			dc.DataType = Type.GetType("System.Int32");
			dc.ColumnName = "SkinID";
			dtSource.Columns.Add(dc);

			dc = new DataColumn();
			dc.DataType = Type.GetType("System.String");
			dc.ColumnName = "SkinName";
			dtSource.Columns.Add(dc);


			dc = new DataColumn();
			dc.DataType = Type.GetType("System.String");
			dc.ColumnName = "IsDefault";
			dtSource.Columns.Add(dc);
			dc = null;



			// DropDownSkin entries are cast to string arrays, with index 0 holding the id text and
			// index 1 the name.
			ArrayList array = Globals.Globals.IHDLabBBS.DropDownSkin();


			//填充数据
			foreach(string[] st in array)
			{
				drSource = dtSource.NewRow();
				drSource["SkinID"] = int.Parse(st[0]);
				drSource["SkinName"] = st[1];
				// The radio for the current default skin is checked. All radios share the name
				// SkinID, so the form posts one value. For example, choosing skin 2 posts
				// SkinID=2, which Submit_Click reads.
				if (Globals.Globals.ValviNixBBSInfo.SkinID == int.Parse(st[0]))
					drSource["IsDefault"] = "<input type=\"Radio\" value=\""+st[0]+"\" name=\"SkinID\" Checked>";
				else
					drSource["IsDefault"] = "<input type=\"Radio\" value=\""+st[0]+"\" name=\"SkinID\">";
				dtSource.Rows.Add(drSource);
			}
			drSource = null;

			return dtSource;

		}


		private void Submit_Click(object sender, EventArgs e)
		{
			// SkinID is read from the raw posted radio inputs, not from a server control.
			if (Request.Form["SkinID"]==null || Request.Form["SkinID"] == "" || !Config.Config.ValviNixIsInteger(Request.Form["SkinID"]))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

			ValviNix.BBS.Data.Admin.ValviNixSkin skin = new ValviNix.BBS.Data.Admin.ValviNixSkin();
			// AllForums.Checked is passed along with the chosen id.
			bool IsSucceed = skin.Skin_Default(int.Parse(Request.Form["SkinID"]), AllForums.Checked);
			skin = null;

			// When IsSucceed is false there is no redirect, and the page simply renders again.
			if (IsSucceed)
				Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=成功设置论坛默认模板为"+Request.Form["SkinID"]+"。");
		}


		private void Submit_Add_Click(object sender, EventArgs e)
		{
			if (NewSkinName.Text.Trim() == "")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages="+ErrorString[0]);

			ValviNix.BBS.Data.Admin.ValviNixSkin skin = new ValviNix.BBS.Data.Admin.ValviNixSkin();
			// The name is passed through CheckStr before saving, while the success message echoes
			// the raw trimmed text.
			bool IsSucceed = skin.Skin_Add(Config.Config.CheckStr(NewSkinName.Text.Trim()));
			skin =null;
 
			if (IsSucceed)
				Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=添加["+ NewSkinName.Text.Trim() + "]模板成功。");

		}


		private void Submit_Edit_Click(object sender, EventArgs e)
		{
			// OldSkinID comes from the posted form, so the skin markup must supply a field with
			// that name.
			if (Request.Form["OldSkinID"]==null || Request.Form["OldSkinID"] == "" || !Config.Config.ValviNixIsInteger(Request.Form["OldSkinID"]))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

			if (EditSkinName.Text.Trim() == "")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages="+ErrorString[1]);

			ValviNix.BBS.Data.Admin.ValviNixSkin skin = new ValviNix.BBS.Data.Admin.ValviNixSkin();
			bool IsSucceed = skin.Skin_ReName(int.Parse(Request.Form["OldSkinID"]), Config.Config.CheckStr(EditSkinName.Text.Trim()));
			skin =null;
 
			if (IsSucceed)
				Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=重命名["+ Config.Config.CheckStr(EditSkinName.Text.Trim()) + "]成功。");
		}
	
	}
}
