/*
 * Edits the base paths of one skin. For the EditBase action only, CreateChildControls validates
 * SkinID, looks up that skin's Hashtable in the global ValviNixSkinCollection and keeps it in
 * valvinixSkin. ShowValue and Submit_Click later read that field in the same request. The first
 * display fills the text boxes from the Hashtable. A submit copies the trimmed box values into a
 * ValviNixSkin component, adds a trailing slash to each path, saves it with EditBaseInfo and
 * redirects to the message page.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Components;

using ValviNix.Config;

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_SkinBaseInfo : AdminBase
	{
		private string skinFileName = "ValviNix_SkinBaseInfo.ascx";

		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;

		/// <summary>
		/// This field is assigned before base.CreateChildControls, so it is ready when
		/// InitializeSkin calls ShowValue. It is looked up again on every request, including
		/// postbacks.
		/// </summary>
		Hashtable valvinixSkin = null;


		//Controls
		private System.Web.UI.WebControls.Literal SkinName = null;
		private TextBox Template = null;
		private TextBox ChildTemplate = null;
		private TextBox AdminTemplate = null;
		private TextBox AdminChildTemplate = null;
		private TextBox ValviNixJs = null;
		private System.Web.UI.WebControls.Button Submit = null;


		public ValviNix_SkinBaseInfo()
		{
		}


		/// <summary>
		/// The finalizer only drops the Hashtable reference.
		/// </summary>
		~ValviNix_SkinBaseInfo()
		{
			valvinixSkin = null;
		}


		protected override void CreateChildControls()
		{
			if (Globals.Admin.ActionType() == ActionType.EditBase)
			{
				this.Visible = true;

				//检测传递来的参数
				if (Request.QueryString["SkinID"]==null || Request.QueryString["SkinID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["SkinID"]))
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

				// The collection is indexed by the integer SkinID, and a missing skin yields null,
				// which the next check redirects on.
				valvinixSkin = (Hashtable) Globals.Globals.ValviNixSkinCollection[int.Parse(Request.QueryString["SkinID"])];

				if (valvinixSkin == null)
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请输入正确的模板参数，系统中不存在此模板的数据！");

				if (SkinFileName == null) 				
					SkinFileName = skinFileName;

				base.CreateChildControls();
			}
			else
				this.Visible = false;	
		}


		protected override void InitializeSkin(Control skin) 
		{
			SkinName = (System.Web.UI.WebControls.Literal)skin.FindControl("SkinName");
			Template = (TextBox)skin.FindControl("Template");
			ChildTemplate = (TextBox)skin.FindControl("ChildTemplate");
			AdminTemplate = (TextBox)skin.FindControl("AdminTemplate");
			AdminChildTemplate = (TextBox)skin.FindControl("AdminChildTemplate");
			ValviNixJs = (TextBox)skin.FindControl("ValviNixJs");
			Submit = (System.Web.UI.WebControls.Button)skin.FindControl("Submit");

			//Show
			if (!Page.IsPostBack)
				ShowValue();

			// Attached on every request so that the postback Click is raised.
			Submit.Click +=new EventHandler(Submit_Click);
		}


		private void ShowValue()
		{
			// The Hashtable uses lowercase keys, and each of these keys must be present. The
			// "hdlabjs" entry fills the ValviNixJs box.
			SkinName.Text = valvinixSkin["skinname"].ToString();
			Template.Text = valvinixSkin["template"].ToString();
			ChildTemplate.Text = valvinixSkin["childtemplate"].ToString();
			AdminTemplate.Text = valvinixSkin["admintemplate"].ToString();
			AdminChildTemplate.Text = valvinixSkin["adminchildtemplate"].ToString();
			ValviNixJs.Text = valvinixSkin["hdlabjs"].ToString();

		}



		//Event
		private void Submit_Click(object sender, EventArgs e)
		{
			ValviNix.BBS.Components.ValviNixSkin skinBase = new ValviNix.BBS.Components.ValviNixSkin();
			// Unboxing with (int) requires the stored "skinid" value to be an Int32.
			skinBase.SkinID = (int)valvinixSkin["skinid"];
			skinBase.Template = Template.Text.Trim();
			skinBase.ChildTemplate = ChildTemplate.Text.Trim();
			skinBase.AdminTemplate = AdminTemplate.Text.Trim();
			skinBase.AdminChildTemplate = AdminChildTemplate.Text.Trim();
			skinBase.ValviNixJs = ValviNixJs.Text.Trim();


			// A slash is appended only when missing. For example, "skins/blue" becomes
			// "skins/blue/" while "skins/blue/" is left as is, and an empty box becomes "/".
			if (!skinBase.Template.EndsWith("/"))
				skinBase.Template += "/";
			
			if (!skinBase.ChildTemplate.EndsWith("/"))
				skinBase.ChildTemplate += "/";
			
			if (!skinBase.AdminTemplate.EndsWith("/"))
				skinBase.AdminTemplate += "/";
			
			if (!skinBase.AdminChildTemplate.EndsWith("/"))
				skinBase.AdminChildTemplate += "/";

			if (!skinBase.ValviNixJs.EndsWith("/"))
				skinBase.ValviNixJs += "/";


			ValviNix.BBS.Data.Admin.ValviNixSkin skin = new ValviNix.BBS.Data.Admin.ValviNixSkin();
			skin.EditBaseInfo(skinBase);
			skinBase = null;

			// The skin name in the message comes from the looked-up Hashtable, because this form
			// does not edit the name.
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=编辑模板["+valvinixSkin["skinname"].ToString()+"]的基本信息成功。");
		}

	}
}
