/*
 * Edits one administrator's permission list, and only for the Set action; for any other action the
 * control hides itself. CreateChildControls reads AdminID from the query string and loads that
 * admin record before loading the skin, so every handler can use valvinixAdmin. On first load a
 * two-level menu is bound: the outer repeater lists menus, and each outer item binds an inner
 * repeater of submenus. A submenu row is marked checked when its MenuKey is in the admin's
 * comma-separated AdminFlag. Submit saves the posted AdminFlag list and redirects to the message
 * page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Data;
using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Data.Admin;
using ValviNix.Config;

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_AdminPerss : AdminBase
	{	
		private string skinFileName		 = "ValviNix_AdminPerss.ascx";
		private HttpRequest Request      = HttpContext.Current.Request;
		private HttpResponse Response    = HttpContext.Current.Response;
		private string _ClassControl     = "ValviNixMenuClass";
		private string _ChildControl     = "ValviNixMenuChild";
		private Components.ValviNixAdmin valvinixAdmin     = null;
		private Button Submit             = null;
		
		/// <summary>
		/// 一级控件的repeater
		/// </summary>
		public string ClassControl
		{
			set {_ClassControl = value;}
		}
		
		/// <summary>
		/// 二级控件的Repeater
		/// </summary>
		public string ChildControl
		{
			set {_ChildControl = value;}
		}
		public ValviNix_AdminPerss()
		{

		}
		~ValviNix_AdminPerss()
		{
			this.valvinixAdmin = null;
		}
		protected override void CreateChildControls()
		{
			if(ValviNix.BBS.Globals.Admin.ActionType() == ActionType.Set)
			{
				// Response.Redirect ends the request, so the int.Parse below runs only on text
				// that passed the integer check.
				if(Request.QueryString["AdminID"] == null || Request.QueryString["AdminID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["AdminID"]))
				{
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
				}
							
				Data.Admin.ValviNixAdmin admin = new Data.Admin.ValviNixAdmin();
				this.valvinixAdmin = admin.Admin(int.Parse(Request.QueryString["AdminID"]));
				admin = null;
				// A missing admin record redirects here, so later handlers can read valvinixAdmin
				// without a null check.
				if(this.valvinixAdmin == null)
				{
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=系统中暂时不存在你要查找的管理员数据。");
				}
				
				if(SkinFileName == null)
				{
					SkinFileName = skinFileName;
				}		
				base.CreateChildControls();
			}
			else
			{
				this.Visible = false;
			}
		}

		protected override void InitializeSkin(Control skin)
		{
			//首先取得与该Skin中的各控件的应用
			this.Submit			= (Button)skin.FindControl("Submit");
			
			//-------------------页面启动-----------
			if(!Page.IsPostBack)
			{
				//载入菜单
				Data.Admin.ValviNixMenu menu = new Data.Admin.ValviNixMenu();
				ArrayList menuList = menu.DropDownMenu();
				menu = null;
				Repeater rep = (Repeater)skin.FindControl(_ClassControl);
				// ItemCreated is attached before DataBind because e.Item.DataItem is only
				// populated while binding; each outer item builds its child repeater from it.
				rep.ItemCreated += new RepeaterItemEventHandler(repeater_ItemCreated); 
				rep.DataSource = menuList;
				rep.DataBind();
				rep.Dispose();
				rep = null;
				menuList = null;
			}
			// The Click handler is attached on every request, including postbacks, where the
			// button's event is actually raised.
			this.Submit.Click += new EventHandler(Submit_Click);
		}

		private void repeater_ItemCreated(object sender, RepeaterItemEventArgs e)
		{
			Repeater _childrepeater = null;
			
			_childrepeater = (Repeater)e.Item.FindControl(_ChildControl);
			if (_childrepeater != null)
			{
				_childrepeater.ItemCreated += new RepeaterItemEventHandler(Childrepeater_ItemCreated);
				// Each outer data item must be a BaseMenu; its MenuID selects the submenu rows.
				_childrepeater.DataSource = LoadChildMenu((BaseMenu)e.Item.DataItem);
				_childrepeater.DataBind();
				_childrepeater.Dispose();
			}
			_childrepeater = null;
		}

		private void Childrepeater_ItemCreated(object sender, RepeaterItemEventArgs e)
		{
			DataRowView _drv = (DataRowView)e.Item.DataItem;
			
			if(_drv != null)
			{
				// Wrapping both sides in commas stops partial matches: AdminFlag "1,12" becomes
				// ",1,12,", so key 2 searches for ",2," and is not found, while key 12 finds
				// ",12,".
				if(("," + this.valvinixAdmin.AdminFlag + ",").IndexOf("," + Convert.ToInt32(_drv["MenuKey"]).ToString() + ",") > -1) 
				{
					// The MenuSetting column of the bound row is overwritten before the item's own
					// bindings run, so the template sees either " Checked" or an empty string.
					_drv["MenuSetting"]	= " Checked";
				}
				else
				{
					_drv["MenuSetting"] = "";
				}
			}
			_drv = null;
		}

		//载入子菜单
		private ValviNixDataSet LoadChildMenu(BaseMenu baseMenu)
		{
			Data.Admin.ValviNixMenu menu = new Data.Admin.ValviNixMenu();
			ValviNixDataSet ds = menu.MenuList(baseMenu.MenuID);
			menu = null;
			return ds;
		}

		/// <summary>
		/// 提交操作
		/// </summary>
		private void Submit_Click(object sender, System.EventArgs e)
		{
			string adminflag = Request.Form["AdminFlag"] ?? "";
			if(adminflag != "")
			{
				// Quotes are stripped and one pass of ",,"-to-"," runs: "1,,3" becomes "1,3", but
				// "1,,,3" only becomes "1,,3".
				adminflag = adminflag.Replace("'","").Replace(",,",",");
			}
			Data.Admin.ValviNixAdmin admin = new Data.Admin.ValviNixAdmin();
			// valvinixAdmin was loaded in CreateChildControls, which runs before postback events,
			// so it is set here.
			admin.Admin_Perss(this.valvinixAdmin.AdminID,adminflag,this.valvinixAdmin.FrontUser);
			admin = null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=编辑管理员" + this.valvinixAdmin.AdminName + "的权限成功。");
		}
	}
}
