/*
 * Shows the page templates of one skin and creates a new page from a submitted page name and
 * template file name. CreateChildControls resolves the skin from the SkinID query value, falling
 * back to the forum's current skin when that value is absent or not numeric. It stores both skinID
 * and the skin hashtable for InitializeSkin to use. InitializeSkin wires the Submit button on
 * every request and binds the template list only on first load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Collections;
using ValviNix.Config;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Enum;

namespace ValviNix.BBS.Controls.Admin 
{
	/// <summary>
	/// 本Web自定义控件对模板页面列表及创建新页面进行处理
	/// </summary>
	public class ValviNix_PageSkinList : AdminBase
	{
        /// <summary>
        /// 声明皮肤文件
        /// </summary>
		private string skinFileName="ValviNix_PageSkinList.ascx";
        /// <summary>
        /// 声明CONTROL列表
        /// </summary>
		private string controlName="ValviNix_PageSkinList";

        /// <summary>
        /// 声明请求集合对象
        /// </summary>
		private HttpRequest Request=HttpContext.Current.Request;
        /// <summary>
        /// 声明响应集合对象
        /// </summary>
		private HttpResponse Response=HttpContext.Current.Response;
		private int skinID=0;
		private System.Collections.Hashtable valvinixSkin=null;
		private TextBox PageName=null;
		private TextBox PageSkinName=null;
		private Button Submit =null;

		/// <summary>
/// 实现析构方法
/// </summary>
		~ValviNix_PageSkinList()
		{
			valvinixSkin=null;
		}
		/// <summary>
        /// 设置控件列表
        /// </summary>
		public string ControlName
		{
			set{controlName=value;}
		}

		/// <summary>
        /// 动态生成子控件方法
        /// </summary>
		protected override void CreateChildControls()
		{
			// Visibility follows the Edit action, but the skin is still resolved and the skin file
			// loaded for every action.
			if(Globals.Admin.ActionType()==ActionType.Edit)
				Visible=true;
			else Visible=false;

			if(Request.QueryString["SkinID"]==null || Request.QueryString["SkinID"]=="" 
				|| !Config.Config.ValviNixIsInteger(Request.QueryString["SkinID"]))
			{
				skinID=Globals.Globals.ValviNixBBSInfo.SkinID;
				valvinixSkin=(System.Collections.Hashtable)Globals.Globals.ValviNixSkinCollection[skinID];
			}
			else
			{
				skinID=int.Parse(Request.QueryString["SkinID"]);	
				valvinixSkin=(System.Collections.Hashtable)Globals.Globals.ValviNixSkinCollection[skinID];
				if(valvinixSkin==null)
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数，系统中暂时不存在你要查找的模板。");
			}
			if(SkinFileName==null)
				SkinFileName=skinFileName;
			base.CreateChildControls();
		}

		protected override void InitializeSkin(System.Web.UI.Control skin)
		{
			PageName=(TextBox)skin.FindControl("PageName");
			PageSkinName=(TextBox)skin.FindControl("PageSkinName");
			Submit=(Button)skin.FindControl("Submit");
			
			// The handler is wired before the IsPostBack check so that the click event is raised
			// on postback.
			Submit.Click+=new EventHandler(Submit_Click);

			if(!Page.IsPostBack)
			{
				Literal SkinName=(Literal)skin.FindControl("SkinName");
				SkinName.Text=(string)valvinixSkin["SkinName"];

				Data.Admin.ValviNixSkin MyRepeaterDate=new Data.Admin.ValviNixSkin();
				// Rows for the chosen skin's pages come from ValviNixSkinMode and feed the
				// repeater named by controlName.
				DataTable MyPageSkinList=MyRepeaterDate.ValviNixSkinMode(skinID);
				Repeater MyRepeater=(Repeater)skin.FindControl(controlName);
				MyRepeater.DataSource=MyPageSkinList;
				MyRepeater.DataBind();
				MyRepeater.Dispose();
				MyRepeater=null;
			}
		}
		private void Submit_Click(object sender, EventArgs e)
		{
			// Each empty field ends the request through Redirect, so CreateNewPage runs only when
			// both names are filled.
			if(PageName.Text.Trim()=="")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请输入正确的页面名称。");

			if(PageSkinName.Text.Trim()=="")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请输入正确的页面模板文件名称。");
			
			Data.Admin.ValviNixSkin CreateNewPage=new Data.Admin.ValviNixSkin();
			// Both names pass through CheckStr before storage, while the redirect messages use the
			// raw trimmed page name.
			bool IsTrue=CreateNewPage.CreateNewPage(Config.Config.CheckStr(PageName.Text.Trim()),
				Config.Config.CheckStr(PageSkinName.Text.Trim()));
			CreateNewPage=null;
			// A false result is reported as the page name already existing.
			if(IsTrue)
				Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=创建页面["+PageName.Text.Trim()+"]成功。");
			else
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=字段["+PageName.Text.Trim()+"]已经存在，创建页面失败。");
		}
	}
}
