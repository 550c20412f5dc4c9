/*
 * Lists menu entries page by page for the None admin action, deletes one entry for the Del action,
 * and hides itself otherwise. InitializeSkin reads the page number and page size. It then fetches
 * either all entries or the children of a positive ParentID query value, binds them to the
 * repeater, and configures the pager so its links keep the same parent filter.
 */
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
	/// 本Web自定义控件对显示菜单列表进行处理
	/// </summary>
	public class ValviNix_MenuList : AdminBase
	{
        /// <summary>
        /// 声明皮肤文件
        /// </summary>
		private string skinFileName="ValviNix_MenuList.ascx";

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
		private string controlName="ValviNix_MenuList";

        /// <summary>
        /// 声明当前页数
        /// </summary>
		private int currentPage=1;

        /// <summary>
        /// 声明页大小
        /// </summary>
		private int pageSize=20;

        /// <summary>
        /// 设置CONTROL列表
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
			// Del runs Delete without loading the skin, because Delete ends the request with a
			// redirect in every case.
			if(Globals.Admin.ActionType()==ActionType.None)
			{
				if(SkinFileName==null)
					SkinFileName=skinFileName;
				base.CreateChildControls();
			}
			else if(Globals.Admin.ActionType()==ActionType.Del)
			{
				Delete();
			}
			else Visible=false;
		}

		protected override void InitializeSkin(System.Web.UI.Control skin)
		{
			CheckRequest();
			int parentID=0;

			Data.Admin.ValviNixMenu MenuList=new Data.Admin.ValviNixMenu();
			ValviNix.BBS.Components.ValviNixDataSet myPage=null;
			Repeater MyRepeater=(Repeater)skin.FindControl(controlName);
			// A missing, non-numeric or below-1 ParentID falls back to the unfiltered list with
			// parentID 0, so pager links carry ParentID=0.
			if(Request.QueryString["ParentID"]==null || Request.QueryString["ParentID"]=="" 
				|| !Config.Config.ValviNixIsInteger(Request.QueryString["ParentID"]))
			{
				myPage=MenuList.MenuList(currentPage,pageSize);
				parentID=0;
			}
			else
			{
				parentID=int.Parse(Request.QueryString["ParentID"]);
				if(parentID<1)
				{
					myPage=MenuList.MenuList(currentPage,pageSize);
					parentID=0;
				}
				else
				{
					myPage=MenuList.MenuList(currentPage,pageSize,int.Parse(Request.QueryString["ParentID"]));
				}
			}
			MyRepeater.DataSource=myPage;
			MyRepeater.DataBind();
			MyRepeater.Dispose();
			MyRepeater=null;
			
			ValviNixSplitPages ctl=(ValviNixSplitPages)skin.FindControl("MyValviNixSplitPage");
			// TotalRec receives the data set's overall count rather than the number of rows bound
			// on this page.
			ctl.TotalRec=myPage.Counts;
			ctl.CurrentPage=currentPage;
			ctl.PageSize=pageSize;
			ctl.FileUrl="ValviNix_Menu.aspx?ParentID="+parentID;
		}

		private void CheckRequest()
		{
			// Page defaults to 1 when missing or non-numeric, and values below 1 are raised to 1.
			// Values past the last page are passed through unchanged.
			if(Request.QueryString["Page"]==null || Request.QueryString["Page"]=="" 
				|| !Config.Config.ValviNixIsInteger(Request.QueryString["Page"])) 
				currentPage=1;
			else 
				currentPage=int.Parse(Request.QueryString["Page"]);
			if(currentPage<1)
				currentPage=1;

			// The page size from the global settings table replaces the default of 20; int.Parse
			// throws if that entry is not numeric.
			pageSize=int.Parse(Globals.Globals.ValviNixBBSInfo[32,1]);
		}

		private void Delete()
		{
			if(Request.QueryString["MenuID"]==null || Request.QueryString["MenuID"]=="" 
				|| !Config.Config.ValviNixIsInteger(Request.QueryString["MenuID"])) 
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			Data.Admin.ValviNixMenu ValviNixMenu_delete=new Data.Admin.ValviNixMenu();
			// The redirect above ends the request on a bad MenuID, so Menu_Delete only receives a
			// parsed ID.
			ValviNixMenu_delete.Menu_Delete(int.Parse(Request.QueryString["MenuID"]));
			ValviNixMenu_delete=null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=删除论坛菜单成功");
		}
	}
}
