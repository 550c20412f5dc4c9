/*
 * Lists link records or deletes one, depending on the admin action type. Null binds every record
 * from Link_List to the repeater named by ControlName. Del deletes the record given by LinkID and
 * redirects, and any other action hides the control. While each row is created, a pair of yes/no
 * radio inputs is built into TempString, with the record's current IsLogo choice pre-checked.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.Security.Cryptography;
using ValviNix.Config;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Components;
using ValviNix.BBS.Description;


namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 控件名称：ValviNix_LinkList
	/// 功能说明：友情链接列表
	/// </summary>
	public class ValviNix_LinkList : AdminBase
	{
		#region 定义变量

		private string			skinFileName	= "ValviNix_LinkList.ascx";
		private string			controlName		= "ValviNix_LinkList";
		private HttpRequest		Request			= HttpContext.Current.Request;
		private HttpResponse	Response		= HttpContext.Current.Response;

		#endregion

		#region 属性列表

		[GenericPropertyAttribute(Default="ValviNix_LinkList")]
		public string ControlName
		{
			set { controlName = value; }
		}

		#endregion

		#region 创建控件

		public ValviNix_LinkList() 
		{
		}
		
		/// <summary>
		/// 创建控件
		/// </summary>
		protected override void CreateChildControls()
		{
			// Del does not load the skin, and Delete always ends the request with a redirect.
			if(Globals.Admin.ActionType() == Enum.ActionType.Null) 
			{
				if(SkinFileName==null) SkinFileName=skinFileName;
				base.CreateChildControls();
			}
			else if(Globals.Admin.ActionType() == Enum.ActionType.Del)
			{
				Delete();
			}
			else Visible = false;
		}
		
		/// <summary>
		/// 显示控件
		/// </summary>
		/// <param name="skin">加载后的用户控件</param>
		protected override void InitializeSkin(Control skin)
		{
			ValviNix.BBS.Data.Admin.ValviNixLink	linkData		= new ValviNix.BBS.Data.Admin.ValviNixLink();
			ArrayList				linkList		= linkData.Link_List();
			Repeater linkRepeater	= (Repeater)skin.FindControl(controlName);
			// The handler is attached before DataBind so that rows are processed as binding
			// creates them.
			linkRepeater.ItemCreated+=new RepeaterItemEventHandler(repeater_ItemCreated);
			linkRepeater.DataSource= linkList;
			linkRepeater.DataBind();
			linkRepeater.Dispose();
			linkRepeater	= null;
			linkList		= null;
			linkData		= null;
		}
		
		/// <summary>
		/// 循环处理
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">System.Web.UI.WebControls.RepeaterItemEventArgs</param>
		private void repeater_ItemCreated(object sender, RepeaterItemEventArgs e)
		{
			// DataItem is null for header, footer and separator items, and those are skipped.
			ValviNix.BBS.Components.ValviNixLink linkInfo = (ValviNix.BBS.Components.ValviNixLink)e.Item.DataItem;
			if(linkInfo!=null)
			{
				// The inputs are named IsLogo plus the LinkID, so link 7 gives IsLogo7 and each
				// row posts its own group. Checked goes on the value-1 input when IsLogo is 1, and
				// on the value-0 input otherwise.
				if(linkInfo.IsLogo == 1) linkInfo.TempString = "是<input type=\"radio\" value=\"1\" name=\"IsLogo" + linkInfo.LinkID.ToString() + "\" Checked> 否<input type=\"radio\" value=\"0\" name=\"IsLogo" + linkInfo.LinkID.ToString() + "\">";
				else linkInfo.TempString = "是<input type=\"radio\" value=\"1\" name=\"IsLogo" + linkInfo.LinkID.ToString() + "\"> 否<input type=\"radio\" value=\"0\" name=\"IsLogo" + linkInfo.LinkID.ToString() + "\" Checked>";
			}
			linkInfo					= null;
		}

		/// <summary>
		/// 删除友情链接
		/// </summary>
		private void Delete()
		{
			// The redirect ends the request, so int.Parse below only sees a value that passed
			// ValviNixIsInteger.
			if(Request.QueryString["LinkID"]==null || Request.QueryString["LinkID"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["LinkID"]))	Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			ValviNix.BBS.Data.Admin.ValviNixLink	DeleteLink				= new ValviNix.BBS.Data.Admin.ValviNixLink();
			DeleteLink.Delete(int.Parse(Request.QueryString["LinkID"]));
			DeleteLink						= null;
			// The success text includes the LinkID exactly as it appears in the query string.
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=删除友情链接" + Request.QueryString["LinkID"] + "成功。");
		}
		#endregion
	}
}
