/*
 * Renders an IP search form, but only when the admin request has the Null action type; for any
 * other action type the control hides itself. After the base class loads the skin, InitializeSkin
 * finds three text boxes and the submit button by ID and attaches the click handler. The click
 * hands the request, on the server, to the IP address page with ActionType=Search and the trimmed
 * IP, country and city values appended as query parameters.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Components;
using ValviNix.BBS.Data.Admin;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 控件名称：ValviNix_IPSearch
	/// 功能说明：搜索IP
	/// </summary>
	public class ValviNix_IPSearch : AdminBase
	{
		private string			skinFileName	= "ValviNix_IPSearch.ascx";
		private HttpRequest		Request			= HttpContext.Current.Request;
		private HttpResponse	Response		= HttpContext.Current.Response;
		private TextBox			SearchIP		= null;
		private TextBox			Country			= null;
		private TextBox			City			= null;
		private Button			Submit			= null;
		public ValviNix_IPSearch() 
		{
		}
		protected override void CreateChildControls()
		{
			if(Globals.Admin.ActionType() == Enum.ActionType.Null) 
			{
				// A skin file name set by the page wins; the default file name is used only when
				// none was given.
				if(SkinFileName==null) SkinFileName=skinFileName;
				base.CreateChildControls();
			}
			else Visible = false;
		}
		protected override void InitializeSkin(Control skin)
		{
			// The skin must contain controls with these IDs. If Submit is missing, the cast yields
			// null and attaching the click handler throws NullReferenceException.
			SearchIP	= (TextBox)skin.FindControl("SearchIP");
			Country		= (TextBox)skin.FindControl("Country");
			City		= (TextBox)skin.FindControl("City");
			Submit		= (Button)skin.FindControl("Submit");
			Submit.Click+=new EventHandler(Submit_Click);
		}
		private void Submit_Click(object sender, System.EventArgs e)
		{
			HttpServerUtility Server;
			Server = HttpContext.Current.Server;
			Server.Transfer("ValviNix_IPAddress.aspx?ActionType=Search&SearchIP="+SearchIP.Text.Trim()+"&Country="+Country.Text.Trim()+"&City="+City.Text.Trim()+"");
		}
	}
}
