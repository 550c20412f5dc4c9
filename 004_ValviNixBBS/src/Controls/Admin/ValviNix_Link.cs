/*
 * Add and edit form for a link record. CreateChildControls hides the control for any action other
 * than Add or Edit, but it still loads the skin. On first load, Add only sets the heading, while
 * Edit checks LinkID in the query, fetches that record and fills the fields. Submit_Click
 * validates the inputs and gathers every failure into one '$'-separated message for the message
 * page. If all inputs pass, it builds a link object, saves it through Link_Add or Link_Edit, and
 * redirects to a success message only when the save reports success.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using ValviNix.Config;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Data;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 控件名：ValviNix_Link
	/// 功能说明：友情链接操作组件
	/// </summary>
	public class ValviNix_Link : AdminBase
	{
		#region 定义变量

		private string			skinFileName	= "ValviNix_Link.ascx";
		private HttpRequest		Request			= HttpContext.Current.Request;
		private HttpResponse	Response		= HttpContext.Current.Response;
		private Literal			ActionName		= null;
		private TextBox			LinkName		= null;
		private TextBox			LinkReadMe		= null;
		private TextBox			LinkUrl			= null;
		private TextBox			LogoUrl			= null;
		private RadioButtonList	IsLogo			= null;
		private Button			Submit			= null;

		#endregion

		#region 创建控件

		public ValviNix_Link() 
		{
		}

		/// <summary>
		/// 创建控件
		/// </summary>
		protected override void CreateChildControls()
		{
			// Hiding does not stop the skin from loading below, so InitializeSkin and the click
			// hookup still run for other action types.
			if(Globals.Admin.ActionType() != Enum.ActionType.Add && Globals.Admin.ActionType() != Enum.ActionType.Edit) Visible = false;
			if(SkinFileName==null) SkinFileName=skinFileName;
			base.CreateChildControls();
		}
		
		/// <summary>
		/// 显示控件
		/// </summary>
		/// <param name="skin">加载后的用户控件</param>
		protected override void InitializeSkin(Control skin)
		{
			ActionName		= (Literal)skin.FindControl("ActionName");
			LinkName		= (TextBox)skin.FindControl("LinkName");
			LinkReadMe		= (TextBox)skin.FindControl("LinkReadMe");
			LinkUrl			= (TextBox)skin.FindControl("LinkUrl");
			LogoUrl			= (TextBox)skin.FindControl("LogoUrl");
			IsLogo			= (RadioButtonList)skin.FindControl("IsLogo");
			Submit			= (Button)skin.FindControl("Submit");
			// The fill-in runs only on first load. On postback the text boxes keep the posted
			// values, which Submit_Click then reads.
			if(!Page.IsPostBack)
				if(Globals.Admin.ActionType() == Enum.ActionType.Add)
				{
					ActionName.Text	= "添加友情链接";
				}
				else if(Globals.Admin.ActionType() == Enum.ActionType.Edit)
				{
					// Response.Redirect(string) ends the request, so a missing or non-integer
					// LinkID never reaches int.Parse below.
					if(Request.QueryString["LinkID"]==null || Request.QueryString["LinkID"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["LinkID"]))	Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
					ActionName.Text	= "编辑友情链接";
					ValviNix.BBS.Data.Admin.ValviNixLink		linkData	= new ValviNix.BBS.Data.Admin.ValviNixLink();
					ValviNix.BBS.Components.ValviNixLink		linkInfo	= linkData.GetValviNixLink(int.Parse(Request.QueryString["LinkID"]));
					linkData						= null;
					// A null result means no record has that ID. The redirect ends the request
					// before any field is read.
					if(linkInfo==null)		Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
					LinkName.Text					= linkInfo.LinkName;
					LinkReadMe.Text					= linkInfo.LinkReadme;
					LinkUrl.Text					= linkInfo.LinkUrl;
					LogoUrl.Text					= linkInfo.LogoUrl;
					// IsLogo equal to 1 selects the first radio item, and any other value selects
					// the second, so the skin's list needs at least two items.
					if(linkInfo.IsLogo == 1)		IsLogo.Items[0].Selected		= true;
					else							IsLogo.Items[1].Selected		= true;
					linkInfo						= null;
				}
			// The handler is attached on every request, including the postback on which the click
			// is raised.
			Submit.Click+=new EventHandler(Submit_Click);
		}
		
		/// <summary>
		/// 提交按钮事件
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">System.EventArgs</param>
		private void Submit_Click(object sender, System.EventArgs e)
		{
			string						strMessage					= "";
			bool						isRedirect					= false;
			if(Globals.Admin.ActionType()==ValviNix.BBS.Enum.ActionType.Edit)
			{
				// The ID is checked again on postback because it still comes from the query
				// string, not from the form.
				if(Request.QueryString["LinkID"]==null || Request.QueryString["LinkID"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["LinkID"]))	Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			}
			// Each empty field adds its own text. For example, an empty name and an empty URL give
			// "请输入链接名称。$输入链接地址。", which the message page splits on '$' into two lines.
			if(LinkName.Text.Trim()=="")
			{
				isRedirect				= true;
				strMessage				= "请输入链接名称。";
			}
			if(LinkReadMe.Text.Trim()=="")
			{
				isRedirect				= true;
				if(strMessage == "") strMessage	= "请输入链接介绍。";
				else strMessage			= strMessage + "$" + "请输入链接介绍。";
			}
			if(LinkUrl.Text.Trim()=="")
			{
				isRedirect				= true;
				if(strMessage == "") strMessage	= "输入链接地址。";
				else strMessage			= strMessage + "$" + "输入链接地址。";
			}
			// The logo URL is required only when the IsLogo selection is "1".
			if(IsLogo.SelectedValue=="1" && LogoUrl.Text.Trim()=="")
			{
				isRedirect				= true;
				if(strMessage == "") strMessage	= "请输入Logo地址。";
				else strMessage			= strMessage + "$" + "请输入Logo地址。";
			}
			if(isRedirect)	Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=" + strMessage + "");
			else
			{
				ValviNix.BBS.Components.ValviNixLink	SaveData	= new ValviNix.BBS.Components.ValviNixLink();
				// LinkID is set only for Edit; for Add it keeps the component's default value.
				if(Globals.Admin.ActionType() == Enum.ActionType.Edit)	SaveData.LinkID	= int.Parse(Request.QueryString["LinkID"]);
				SaveData.LinkName				= Config.Config.CheckStr(LinkName.Text.Trim());
				SaveData.LinkReadme				= Config.Config.CheckStr(LinkReadMe.Text.Trim());
				SaveData.LinkUrl				= Config.Config.CheckStr(LinkUrl.Text.Trim());
				// An empty logo URL leaves LogoUrl at its default rather than storing an empty
				// string.
				if(LogoUrl.Text.Trim()!="")		SaveData.LogoUrl				= Config.Config.CheckStr(LogoUrl.Text.Trim());
				// If no radio item is selected, SelectedValue is empty and byte.Parse throws.
				SaveData.IsLogo					= byte.Parse(IsLogo.SelectedValue);
				ValviNix.BBS.Data.Admin.ValviNixLink	AddLink	= new ValviNix.BBS.Data.Admin.ValviNixLink();
				bool							success	= false;
				if(Globals.Admin.ActionType() == Enum.ActionType.Add)	success	= AddLink.Link_Add(SaveData);
				else if(Globals.Admin.ActionType() == Enum.ActionType.Edit) success	= AddLink.Link_Edit(SaveData);
				if(Globals.Admin.ActionType() == Enum.ActionType.Add)		strMessage	= "添加友情链接["+SaveData.LinkName+"]成功。";
				else if(Globals.Admin.ActionType() == Enum.ActionType.Edit) strMessage	= "编辑友情链接["+SaveData.LinkName+"]成功。";
				AddLink							= null;
				SaveData						= null;
				// When the save returns false, no redirect happens and the form renders again with
				// the posted values.
				if(success)						Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages="+ strMessage + "");
			}
		}
		#endregion
	}
}
