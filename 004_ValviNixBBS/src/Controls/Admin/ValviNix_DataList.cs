/*
 * Admin control for the set of post data tables. It lists them with one radio button per table and
 * lets the administrator pick the default table, add a table with a name and description, or
 * delete one through a query-string request. It runs only for the Set action, and when ReAction is
 * delhdlab the delete path runs instead of loading the skin. The repeater is bound only on the
 * first request, and the button handlers are attached only on postbacks. Each handler checks its
 * input, calls the admin data class and redirects to the message page with the outcome.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Components;
using ValviNix.Config;
using ValviNix.BBS.Data;

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_DataList : AdminBase
	{
		string skinFileName = "ValviNix_DataList.ascx";
		System.Web.HttpRequest Request = System.Web.HttpContext.Current.Request;
		System.Web.HttpResponse Response = System.Web.HttpContext.Current.Response;
		string controlName = "ValviNix_DataList";
		/// <summary>
		/// Messages by index: 0 unknown table, 1 missing name, 2 missing description, 3 the table
		/// in use cannot be deleted.
		/// </summary>
		string[] ErrorString = "你指定的数据表不存在。|请输入正确的数据表名。|请输入正确的数据表介绍。|当前正在使用的数据表不能删除。".Split('|');

		Button Submit_Default = null;

		TextBox ValviNixName = null;
		TextBox ValviNixReadme = null;
		Button Submit_Add = null;

		/// <summary>
		/// Write-only property that lets markup name the repeater inside the skin; the default is
		/// ValviNix_DataList.
		/// </summary>
		public string ControlName
		{
			set
			{
				controlName = value;
			}
		}

		public ValviNix_DataList()
		{
		}
		 
		protected override void CreateChildControls()
		{
			if(Globals.Action.ActionType() == ActionType.Set)
			{
				string ReAction = Request.QueryString["ReAction"];
				// The comparison lowercases ReAction, so "DelHDLab" also triggers a delete; no
				// skin is loaded on that path.
				if(ReAction != null && ReAction != "" && ReAction.ToLower() == "delhdlab")
                    Delete();
				else
				{
					if(this.SkinFileName == null)
						this.SkinFileName = skinFileName;
					base.CreateChildControls();
				}
			}
			else
				this.Visible = false;
		}

		protected override void InitializeSkin(Control skin)
		{
			Submit_Default = (Button)skin.FindControl("Submit_Default");

			ValviNixName = (TextBox)skin.FindControl("ValviNixName");
			ValviNixReadme = (TextBox)skin.FindControl("ValviNixReadme");
			Submit_Add = (Button)skin.FindControl("Submit_Add");

			if(!Page.IsPostBack)
			{
				// ItemCreated is hooked before DataBind so that each item's radio markup is set
				// while the item is created from its data row.
				Repeater repeater = (Repeater)skin.FindControl(controlName);
				repeater.ItemCreated +=new RepeaterItemEventHandler(repeater_ItemCreated);
				repeater.DataSource = Globals.Globals.IHDLabBBS.ValviNixList();
				repeater.DataBind();
				repeater.Dispose();
				repeater = null;
			}
			else
			{
				// Click handlers are attached only on postback, the only kind of request on which
				// a button can have been clicked.
				Submit_Default.Click +=new EventHandler(Submit_Default_Click);
				Submit_Add.Click +=new EventHandler(Submit_Add_Click);
			}
		}

		private void Submit_Default_Click(object sender, EventArgs e)
		{
			// The chosen default comes from the raw form field DefaultTable written by the radio
			// inputs, not from a server control, and it must pass CheckValviNixList.
			if(Request.Form["DefaultTable"] == "" || !Globals.Globals.CheckValviNixList(Request.Form["DefaultTable"]))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=" + this.ErrorString[0]);
			ValviNix.BBS.Data.Admin.ValviNixList CE_ValviNixList = new ValviNix.BBS.Data.Admin.ValviNixList();	
			// The name is passed through CheckStr before it reaches the data layer and the success
			// message.
			CE_ValviNixList.ValviNixList_Default(Config.Config.CheckStr(Request.Form["DefaultTable"]));			
			CE_ValviNixList = null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=设置默认数据表为" + Config.Config.CheckStr(Request.Form["DefaultTable"]) + "成功。");
		}

		private void Submit_Add_Click(object sender, EventArgs e)
		{
			// Both fields are required, and each is trimmed and passed through CheckStr before
			// being stored.
			if(this.ValviNixName.Text.Trim() == "")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=" + this.ErrorString[1]);
			if(this.ValviNixReadme.Text.Trim() == "")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=" + this.ErrorString[2]);			
            ValviNix.BBS.Components.ValviNixList ValviNixList = new ValviNix.BBS.Components.ValviNixList();
            ValviNixList.ValviNixName = Config.Config.CheckStr(this.ValviNixName.Text.Trim());
            ValviNixList.ValviNixReadme = Config.Config.CheckStr(this.ValviNixReadme.Text.Trim());
			ValviNix.BBS.Data.Admin.ValviNixList CE_ValviNixList = new ValviNix.BBS.Data.Admin.ValviNixList();
			CE_ValviNixList.ValviNixList_Add(ValviNixList);
			CE_ValviNixList = null;
			ValviNixList = null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=添加数据表" + this.ValviNixName.Text.Trim() + "成功。");
		}

		private void Delete()
		{
			if(Request.QueryString["ValviNixName"] == null || Request.QueryString["ValviNixName"] == "" || !Globals.Globals.CheckValviNixList(Request.QueryString["ValviNixName"]))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=" + this.ErrorString[0]);
			// The requested name is trimmed, lowercased and passed through CheckStr, then compared
			// with the lowercased default table. For example, deleting "Post" while the default is
			// "post" is refused.
			if(Config.Config.CheckStr(Request.QueryString["ValviNixName"].Trim().ToLower()) == Globals.Globals.ValviNixBBSInfo.DefaultTable.ToLower())
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=" + this.ErrorString[3]);
		
			ValviNix.BBS.Data.Admin.ValviNixList ValviNixList = new ValviNix.BBS.Data.Admin.ValviNixList();	
			ValviNixList.ValviNixList_Delete(Config.Config.CheckStr(Request.QueryString["ValviNixName"]));			
			ValviNixList = null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=删除数据表" + Request.QueryString["ValviNixName"] + "成功。");
		}

		/// <summary>
		/// Builds each row's radio input, checked when IsDefault is 1, so the form posts the chosen
		/// table name under DefaultTable. Header and footer items have no data item, hence the null
		/// check.
		/// </summary>
		private void repeater_ItemCreated(object sender, RepeaterItemEventArgs e)
		{
			ValviNix.BBS.Components.ValviNixList ValviNixList = (ValviNix.BBS.Components.ValviNixList)e.Item.DataItem;

			if(ValviNixList!=null)
			{
				if(ValviNixList.IsDefault == 1)
					ValviNixList.DefaultTable = "<input type=\"Radio\" name=\"DefaultTable\" value=\"" + ValviNixList.ValviNixName + "\" Checked>";
				else
					ValviNixList.DefaultTable = "<input type=\"Radio\" name=\"DefaultTable\" value=\"" + ValviNixList.ValviNixName + "\">";
			}
		}
	}
}
