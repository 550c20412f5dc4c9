/*
 * Lists IP range records that match search filters, one page at a time, and deletes a range on
 * request. CreateChildControls chooses by action type: Search loads the skin, Del deletes and
 * redirects, and anything else hides the control. In Search mode InitializeSkin first calls
 * CheckRequest to set the page and filters. It then binds the result collection to a repeater and
 * sets up the pager with the collection's total count.
 */
namespace ValviNix.BBS.Controls.Admin
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	/// <summary>
	/// IP搜索结果控件。
	/// </summary>
	public class ValviNix_IPResult : AdminBase
	{
		private string skinFileName="ValviNix_IPResult.ascx";
		private HttpRequest Request=HttpContext.Current.Request;
		private HttpResponse Response=HttpContext.Current.Response;
		/// <summary>
		/// ID of the repeater looked up in the skin; the write-only ControlName property lets a
		/// page point it at another repeater.
		/// </summary>
		private string controlName="ValviNix_IPResult";
		private string searchIP="";
		private string country="";
		private string city="";
		private int currentPage=1;
		private int pageSize=20;
		private ValviNixSplitPages MyValviNixSplitPage=null;

		public string ControlName
		{
			set
			{
				this.controlName=value;
			}
		}



		public ValviNix_IPResult()
		{
		}



		protected override void CreateChildControls()
		{
			if(BBS.Globals.Admin.ActionType()==BBS.Enum.ActionType.Search)
			{
				if(SkinFileName==null)
					SkinFileName=skinFileName;
				base.CreateChildControls();
			}
			else if(BBS.Globals.Admin.ActionType()==BBS.Enum.ActionType.Del)
				this.Delete();
			else
				this.Visible=false;
		}



		protected override void InitializeSkin(Control skin)
		{
			this.CheckRequest();

			BBS.Data.Admin.ValviNixIPAddress CollectionIP=new BBS.Data.Admin.ValviNixIPAddress();
			BBS.Components.ValviNixCollection objValviNixCollection=CollectionIP.ValviNixSearchIP(searchIP,country,city,currentPage,pageSize);
			CollectionIP=null;

			Repeater MyRepeater=(Repeater) skin.FindControl(this.controlName);
			MyRepeater.DataSource=objValviNixCollection;
			MyRepeater.DataBind();
			MyRepeater.Dispose();
			MyRepeater=null;

			this.MyValviNixSplitPage=(ValviNixSplitPages) skin.FindControl("MyValviNixSplitPage");
			this.MyValviNixSplitPage.CurrentPage=this.currentPage;
			this.MyValviNixSplitPage.PageSize=this.pageSize;
			this.MyValviNixSplitPage.TotalRec=objValviNixCollection.Counts;
			// The pager's base URL repeats the URL-encoded filters, so every page link keeps the
			// same search.
			this.MyValviNixSplitPage.FileUrl="ValviNix_IPAddress.aspx?ActionType=Search&SearchIP="+HttpUtility.UrlEncode(searchIP,Request.ContentEncoding)+"&Country="+HttpUtility.UrlEncode(country,Request.ContentEncoding)+"&City="+HttpUtility.UrlEncode(city,Request.ContentEncoding);

			objValviNixCollection=null;
		}



		private void CheckRequest()
		{
			// A missing or non-integer Page means page 1, and values below 1 are raised to 1.
			if(Request.QueryString["Page"]==null || Request.QueryString["Page"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["Page"]))
				this.currentPage=1;
			else
				this.currentPage=int.Parse(Request.QueryString["Page"]);
			if(this.currentPage<1)
				this.currentPage=1;
			// The configured page size replaces the field's default of 20 before the search uses
			// it.
			this.pageSize=int.Parse(BBS.Globals.Globals.ValviNixBBSInfo[32,1]);

			if(Request.QueryString["SearchIP"]!=null)
				searchIP=Config.Config.CheckStr(Request.QueryString["SearchIP"]);
			if(Request.QueryString["Country"]!=null)
				country=Config.Config.CheckStr(Request.QueryString["Country"]);
			if(Request.QueryString["City"]!=null)
				city=Config.Config.CheckStr(Request.QueryString["City"]);
		}



		private void Delete()
		{
			BBS.Data.Admin.ValviNixIPAddress deleteip=new BBS.Data.Admin.ValviNixIPAddress();
			deleteip.ValviNixDelIP(Convert.ToDouble(Request.QueryString["BeginIPNum"]),Convert.ToDouble(Request.QueryString["EndIPNum"]));
			deleteip=null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=删除IP成功。");
		}
	}
}
