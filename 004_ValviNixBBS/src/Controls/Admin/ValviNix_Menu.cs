/*
 * Adds or edits a forum menu entry for the Add and Edit admin actions, and hides itself for other
 * actions. InitializeSkin looks up the skin's child controls. On first load it either shows the
 * next menu key (Add) or fills the form from the stored entry named by the MenuID query value
 * (Edit). Submit_Click validates the form, collecting messages joined by '$', then builds a
 * ValviNixMenu component and saves it through Menu_Add or Menu_Edit before redirecting to the
 * message page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.Config;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;

namespace ValviNix.BBS.Controls.Admin 
{
	/// <summary>
	/// 本Web自定义控件对编辑菜单进行处理
	/// </summary>
	public class ValviNix_Menu : AdminBase
	{
        /// <summary>
        /// 声明皮肤文件
        /// </summary>
		private string skinFileName="ValviNix_Menu.ascx";

        /// <summary>
        /// 声明请求集合对象
        /// </summary>
		private HttpRequest Request=HttpContext.Current.Request;
        /// <summary>
        /// 声明响应集合对象
        /// </summary>
		private HttpResponse Response=HttpContext.Current.Response;

        /// <summary>
        /// 声明控件
        /// </summary>
		private Literal ShowAction=null;
		/// <summary>
		/// Custom DropDownMenu control whose SelectValue preselects the current parent on edit. Its
		/// posted value is read from Request.Form["ParentID"], which matches the control's default
		/// name.
		/// </summary>
		private DropDownMenu ParentID=null;
		private TextBox MenuName=null;
		private TextBox MenuUrl=null;
		private TextBox MenuKey=null;
		private RadioButtonList IsShow=null;
		private DropDownList ShowMode=null;
		private TextBox WindowsWidth=null;
		private TextBox WindowsHeight=null;
		private Button Submit=null;

        /// <summary>
        /// 动态生成子控件方法
        /// </summary>
		protected override void CreateChildControls()
		{
			if(Globals.Admin.ActionType()==ActionType.Add 
				|| Globals.Admin.ActionType()==ActionType.Edit)
			{
				if(SkinFileName==null)
					SkinFileName=skinFileName;
				base.CreateChildControls();
			}
            else
            {
                Visible = false;
            }
		}

		protected override void InitializeSkin(System.Web.UI.Control skin)
		{
			ShowAction=(Literal)skin.FindControl("ShowAction");
			ParentID=(DropDownMenu)skin.FindControl("ParentID");
			MenuName=(TextBox)skin.FindControl("MenuName");
			MenuUrl=(TextBox)skin.FindControl("MenuUrl");
			MenuKey=(TextBox)skin.FindControl("MenuKey");
			IsShow=(RadioButtonList)skin.FindControl("IsShow");
			ShowMode=(DropDownList)skin.FindControl("ShowMode");
			WindowsWidth=(TextBox)skin.FindControl("WindowsWidth");
			WindowsHeight=(TextBox)skin.FindControl("WindowsHeight");
			Submit=(Button)skin.FindControl("Submit");

			if(!Page.IsPostBack)
			{
				switch(Globals.Admin.ActionType())
				{
					case ActionType.Add:
						ShowAction.Text="添加论坛菜单";
						Data.Admin.ValviNixMenu ValviNixMenu_add=new Data.Admin.ValviNixMenu();
						Literal MaxMenuKey=(Literal)skin.FindControl("MaxMenuKey");
						MaxMenuKey.Text=ValviNixMenu_add.MaxMenuKey().ToString();
						ValviNixMenu_add=null;
						break;
					case ActionType.Edit:
						ShowAction.Text="编辑论坛菜单";
						ShowValue();
						break;
				}
			}
			
			// The handler is wired outside the IsPostBack check because without it a click on
			// postback would never raise Submit_Click.
			Submit.Click+=new EventHandler(Submit_Click);
		}
				
		/// <summary>
		/// Redirects to the message page when MenuID is invalid or no entry exists. Redirect ends
		/// the request, so the assignments below run only with a loaded entry.
		/// </summary>
		private void ShowValue()
		{
			if(!CheckMenuID()) 
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。"); 
			Data.Admin.ValviNixMenu ValviNixMenu_show=new Data.Admin.ValviNixMenu();
			ValviNix.BBS.Components.ValviNixMenu ValviNixMenu_showinfo=ValviNixMenu_show.GetValviNixMenu(int.Parse(Request.QueryString["MenuID"]));
			ValviNixMenu_show=null;
			if(ValviNixMenu_showinfo==null) 
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。"); 
			MenuName.Text=ValviNixMenu_showinfo.MenuName;
			ParentID.SelectValue=ValviNixMenu_showinfo.ParentID;
			MenuUrl.Text=ValviNixMenu_showinfo.MenuUrl;
			MenuKey.Text=ValviNixMenu_showinfo.MenuKey.ToString();
			// An IsShow value of 1 selects the first radio item, and any other value selects the
			// second.
			if(ValviNixMenu_showinfo.IsShow==1)
				IsShow.Items[0].Selected=true;
			else
				IsShow.Items[1].Selected=true;
			// ShowMode values outside 0 to 2 leave the list's default selection in place.
			switch(ValviNixMenu_showinfo.ShowMode)
			{
				case 0:
					ShowMode.Items[0].Selected=true;
					break;
				case 1:
					ShowMode.Items[1].Selected=true;
					break;
				case 2:
					ShowMode.Items[2].Selected=true;
					break;
			}
			// MenuSetting stores the size as 'width|height', e.g. '600|400'; a value without '|'
			// makes setting[1] throw.
			string[] setting=ValviNixMenu_showinfo.MenuSetting.Split('|');
			WindowsWidth.Text=setting[0];
			WindowsHeight.Text=setting[1];
			setting=null;
			ValviNixMenu_showinfo=null;
		}

		private void Submit_Click(object sender, EventArgs e)
		{
			string Messages="";
			bool Err=false;
			int WindowsWidthInfo=0;
			int WindowsHeightInfo=0;
			if(Globals.Admin.ActionType()==ActionType.Edit)
			{
				if(!CheckMenuID())
				{
					Err=true;
					Messages="请指定正确的参数。"; 
				}
			}
			// Checks do not stop at the first failure, so every problem is reported in one
			// redirect.
			if(MenuName.Text.Trim()=="")
			{
				Err=true;
				Messages=AddErrMsg(Messages,"菜单名称不能为空，请输入菜单名称！");
			}
			
			// Only child menus, whose posted ParentID is not "0", require a URL; top-level entries
			// may leave it blank.
			if(HttpContext.Current.Request.Form["ParentID"]!="0")
			{
				if(MenuUrl.Text.Trim()=="")
				{
					Err=true;
					Messages=AddErrMsg(Messages,"菜单地址不能为空，请输入菜单链接地址！");
				}
			}

			if(MenuKey.Text.Trim()=="" || !Config.Config.ValviNixIsInteger(MenuKey.Text.Trim()))
			{
				Err=true;
				Messages=AddErrMsg(Messages,"菜单关键码为空或者格式不正确！");
			}

			// Window size is validated and parsed only for show mode 2; other modes store '0|0'.
			if(ShowMode.SelectedValue=="2")
			{
				if(WindowsWidth.Text.Trim()==""||!Config.Config.ValviNixIsInteger(WindowsWidth.Text.Trim()))
				{
					Err=true;
					Messages=AddErrMsg(Messages,"请输入正确的窗口宽度！");
				}
				else
				{
					WindowsWidthInfo=int.Parse(WindowsWidth.Text.Trim());
				}
                if (WindowsHeight.Text.Trim() == "" || !Config.Config.ValviNixIsInteger(WindowsHeight.Text.Trim()))
				{
					Err=true;
					Messages=AddErrMsg(Messages,"请输入正确的窗口高度！");
				}
				else
				{
					WindowsHeightInfo=int.Parse(WindowsHeight.Text.Trim());
				}
			}
			if(Err)
			{
				// Messages holds the '$'-joined error texts, e.g. 'A$B' for two failures.
				HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages="+Messages);
			}
			else
			{
				Data.Admin.ValviNixMenu SubmitValviNixMenu=new Data.Admin.ValviNixMenu();
				ValviNix.BBS.Components.ValviNixMenu SubmitValviNixMenuInfo=new ValviNix.BBS.Components.ValviNixMenu();
				SubmitValviNixMenuInfo.ParentID=int.Parse(HttpContext.Current.Request.Form["ParentID"]);
				SubmitValviNixMenuInfo.MenuName=MenuName.Text.Trim();
				SubmitValviNixMenuInfo.MenuUrl=MenuUrl.Text.Trim();
				SubmitValviNixMenuInfo.MenuKey=int.Parse(MenuKey.Text.Trim());
				SubmitValviNixMenuInfo.IsShow=byte.Parse(IsShow.SelectedValue);
				SubmitValviNixMenuInfo.ShowMode=byte.Parse(ShowMode.SelectedValue);
				SubmitValviNixMenuInfo.MenuSetting=WindowsWidthInfo.ToString()+"|"+WindowsHeightInfo.ToString();
				// On Add, a false result from Menu_Add falls through without a redirect, so the
				// page simply renders again.
				if(Globals.Admin.ActionType()==ActionType.Add)
				{
					if(SubmitValviNixMenu.Menu_Add(SubmitValviNixMenuInfo))
					{
						string msg="添加论坛菜单"+SubmitValviNixMenuInfo.MenuName+"成功。";
						SubmitValviNixMenuInfo=null;
						SubmitValviNixMenu=null;
						HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages="+msg);
					}
				}
				else if(Globals.Admin.ActionType()==ActionType.Edit)
				{
					// MenuID was checked by CheckMenuID at the top of this method, and a failure
					// there set Err and redirected before this point.
					SubmitValviNixMenuInfo.MenuID=int.Parse(Request.QueryString["MenuID"]);
					SubmitValviNixMenu.Menu_Edit(SubmitValviNixMenuInfo);
					string msg="编辑菜单"+SubmitValviNixMenuInfo.MenuName+"成功。";
					SubmitValviNixMenuInfo=null;
					SubmitValviNixMenu=null;
					HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages="+msg);
				}
			}
		}

		/// <summary>
		/// Returns true only when the MenuID query value is present, non-empty and accepted by
		/// ValviNixIsInteger.
		/// </summary>
		private bool CheckMenuID()
		{
			if(HttpContext.Current.Request.QueryString["MenuID"]==null || HttpContext.Current.Request.QueryString["MenuID"]=="" 
				|| !Config.Config.ValviNixIsInteger(HttpContext.Current.Request.QueryString["MenuID"])) 
				return false;
			else 
				return true;	

		}

		/// <summary>
		/// Joins messages with '$', or returns the new one alone when nothing has been collected
		/// yet. For example, ('', 'X') gives 'X' and ('X', 'Y') gives 'X$Y'.
		/// </summary>
		private string AddErrMsg(string ErrMsg,string ReturnValue)
		{
			if(ErrMsg=="")
				return ReturnValue;
			else
				return ErrMsg+"$"+ReturnValue;
		}
	}
}
