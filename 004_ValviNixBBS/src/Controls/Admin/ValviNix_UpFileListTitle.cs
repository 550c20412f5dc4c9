/*
 * Renders the six filter links of the uploaded-file list, each pointing to
 * ValviNix_UpLoadFile.aspx with a SearchType from 1 to 6. The link that matches the current
 * SearchType in the query string is coloured red. URLs and colour are set only on the first
 * request, not on postbacks.
 */
namespace ValviNix.BBS.Controls.Admin
{	
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Drawing;

	public class ValviNix_UpFileListTitle : AdminBase
	{
		private string skinFileName = "ValviNix_UpFileListTitle.ascx";
		HttpRequest Request = HttpContext.Current.Request;
		HttpResponse Response = HttpContext.Current.Response;

		HyperLink HYAll = null;
		HyperLink HY24H = null;
		HyperLink HY1Month = null;
		HyperLink HY3Month = null;
		HyperLink HYDown100 = null;
		HyperLink HYView100 = null;

		protected override void CreateChildControls() 
		{
			if (SkinFileName == null)
				SkinFileName = skinFileName;
			
			base.CreateChildControls();
		}

		protected override void InitializeSkin(Control skin)
		{
			HYAll = (HyperLink)skin.FindControl("HYAll");
			HY24H = (HyperLink)skin.FindControl("HY24H");
			HY1Month = (HyperLink)skin.FindControl("HY1Month");
			HY3Month = (HyperLink)skin.FindControl("HY3Month");
			HYDown100 = (HyperLink)skin.FindControl("HYDown100");
			HYView100 = (HyperLink)skin.FindControl("HYView100");

			if (!Page.IsPostBack)
			{
				// The page's folder gets a trailing slash unless its first slash is its last
				// character: "/admin" becomes "/admin/", while "/" stays as it is.
				string tempPath = Page.TemplateSourceDirectory;
				if (tempPath.IndexOf("/") != tempPath.Length - 1)
					tempPath = tempPath + "/";

				// The links differ only in the SearchType number, which the switch below matches
				// against the same values.
				HYAll.NavigateUrl = tempPath + "ValviNix_UpLoadFile.aspx?ActionType=FileSearch&SearchType=1";
				HY24H.NavigateUrl = tempPath + "ValviNix_UpLoadFile.aspx?ActionType=FileSearch&SearchType=2";
				HY1Month.NavigateUrl = tempPath + "ValviNix_UpLoadFile.aspx?ActionType=FileSearch&SearchType=3";
				HY3Month.NavigateUrl = tempPath + "ValviNix_UpLoadFile.aspx?ActionType=FileSearch&SearchType=4";
				HYDown100.NavigateUrl = tempPath + "ValviNix_UpLoadFile.aspx?ActionType=FileSearch&SearchType=5";
				HYView100.NavigateUrl = tempPath + "ValviNix_UpLoadFile.aspx?ActionType=FileSearch&SearchType=6";

				if (Request.QueryString["SearchType"] != null)
				{
					// A missing or unknown SearchType leaves every link in its skin colour.
					switch (Request.QueryString["SearchType"])
					{
						case "1":
							HYAll.ForeColor = Color.Red;
							break;
						case "2":
							HY24H.ForeColor = Color.Red;
							break;
						case "3":
							HY1Month.ForeColor = Color.Red;
							break;
						case "4":
							HY3Month.ForeColor = Color.Red;
							break;
						case "5":
							HYDown100.ForeColor = Color.Red;
							break;
						case "6":
							HYView100.ForeColor = Color.Red;
							break;
					}
				}
			}
		}
	}
}
