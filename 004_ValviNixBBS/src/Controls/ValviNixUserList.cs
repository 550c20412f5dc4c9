/*
 * Shows a paged list of users for the manager page's user-search action. CreateChildControls loads
 * the skin only when the current action is UserSearch. InitializeSkin then finds the pager and
 * calls CheckRequest to turn the query string into a UserSearch. On first load it fetches the
 * matching users, binds them to the repeater, and passes the total, page and page size to the
 * pager. CheckRequest also writes the pager's FileUrl so that page links repeat the same search,
 * and the userSearch field carries the criteria from CheckRequest to the fetch, so CheckRequest
 * must run first.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.Config;
using ValviNix.BBS;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Data;
using ValviNix.BBS.Data.Admin;

namespace ValviNix.BBS.Controls 
{
	/// <summary>
	/// HDLab用户列表控件
	/// </summary>
	public class ValviNixUserList : ChildControls
	{
		/// <summary>
		/// Write-only; the value is the ID looked up in the skin to find the repeater that shows
		/// the rows, and it defaults to the value set in the field below.
		/// </summary>
		public string ControlName
		{
			set{controlName = value;}
		}
		/// <summary>
		/// Default skin, used only when no SkinFileName was set before CreateChildControls runs.
		/// </summary>
		private string skinFileName = "ValviNixUserList.ascx";
		/// <summary>
		/// Captured from the current HTTP context when the control is constructed, so the control
		/// must be created during a request.
		/// </summary>
		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		private string controlName = "ValviNixUserList";

		/// <summary>
		/// Built fresh by CheckRequest on every load and read by InitializeSkin for the query and
		/// the pager settings.
		/// </summary>
		private UserSearch userSearch = null;

		/// <summary>
		/// Pager taken from the skin; it must be found before CheckRequest runs, because
		/// CheckRequest sets its FileUrl.
		/// </summary>
		private ValviNixSplitPages MyValviNixSplitPage = null;

		/// <summary>
		/// HDLab会员列表控件，默认构造器
		/// </summary>
		public ValviNixUserList()
		{

		}

		~ValviNixUserList()
		{
			userSearch = null;
		}

		protected override void CreateChildControls()
		{
			// Any other action hides the control and skips loading the skin, so InitializeSkin
			// never runs for it.
			if (Globals.Action.ActionType() == ActionType.UserSearch)
			{
				// A skin file set in markup takes precedence over the default.
				if (SkinFileName == null) {SkinFileName = skinFileName;}
				base.CreateChildControls();
			}
			else
			{
				Visible = false;
			}
		}

		protected override void InitializeSkin(Control skin) 
		{
			// Looked up first because CheckRequest writes FileUrl on it.
			MyValviNixSplitPage = (ValviNixSplitPages)skin.FindControl("MyValviNixSplitPage");

			// Runs on postbacks too, so the criteria and the pager's FileUrl are rebuilt on every
			// request, while the fetch below runs only on first load.
			CheckRequest();

			if (!Page.IsPostBack)
			{

				Data.Admin.ValviNixUser myData = new Data.Admin.ValviNixUser();
				// User_List takes the whole criteria object; the Counts of its result is used
				// below as the total row count for the pager.
				ValviNixCollection myValviNixCollection = myData.User_List(userSearch);
				myData = null;
				
				// The repeater is found by controlName, so a skin that gives it another ID needs
				// ControlName set to match.
				Repeater MyRepeater = (Repeater)skin.FindControl(controlName);
				MyRepeater.DataSource = myValviNixCollection;
				MyRepeater.DataBind();
				MyRepeater.Dispose();
				MyRepeater = null;

				// The pager gets the total from the fetched collection, and the page and size
				// exactly as CheckRequest resolved them.
				MyValviNixSplitPage.TotalRec = myValviNixCollection.Counts;
				MyValviNixSplitPage.CurrentPage = userSearch.CurrentPage;
				MyValviNixSplitPage.PageSize = userSearch.PageSize;

				myValviNixCollection = null;
			}
		}

		/// <summary>
		/// 接收HDLab的参数
		/// </summary>
		private void CheckRequest()
		{
			// Every criterion is rebuilt from the query string; nothing is kept from an earlier
			// request.
			userSearch = new UserSearch();

			// A missing, empty or non-integer Page falls back to page 1, e.g. Page=abc gives 1.
			if (Request.QueryString ["Page"] == null || Request.QueryString ["Page"] == "" || !ValviNix.Config.Config.ValviNixIsInteger (Request.QueryString ["Page"]))
			{
				userSearch.CurrentPage = 1;
			}
			else
			{
				userSearch.CurrentPage = int.Parse (Request.QueryString ["Page"]);
			}  
			// An integer below 1, e.g. Page=0, is also forced to 1, so the page number is at least
			// 1 from here on.
			if (userSearch.CurrentPage<1)
			{
				userSearch.CurrentPage=1;
			}

			// Page size comes from the global settings table rather than the query string, so a
			// request cannot change it.
			userSearch.PageSize = int.Parse(ValviNix.BBS.Globals.Globals.ValviNixBBSInfo[32,1]);

			string tempOp = Request.QueryString["SearchType"];
			// Only the exact strings 1 to 11 select a preset list; anything else, including a
			// missing SearchType, maps to 0 and takes the detailed-search branch below.
			switch (tempOp)
			{
				case "1":
					userSearch.SearchType = 1;
					break;
				case "2":
					userSearch.SearchType = 2;
					break;
				case "3":
					userSearch.SearchType = 3;
					break;
				case "4":
					userSearch.SearchType = 4;
					break;
				case "5":
					userSearch.SearchType = 5;
					break;
				case "6":
					userSearch.SearchType = 6;
					break;
				case "7":
					userSearch.SearchType = 7;
					break;
				case "8":
					userSearch.SearchType = 8;
					break;
				case "9":
					userSearch.SearchType = 9;
					break;
				case "10":
					userSearch.SearchType = 10;
					break;
				case "11":
					userSearch.SearchType = 11;
					break;
				default:
					userSearch.SearchType = 0;
					break;
			}
			
			if (userSearch.SearchType > 0)
			{
				// Type 11 is the only preset that also reads UserGroupID, and it carries that ID
				// into the pager URL.
				if (userSearch.SearchType == 11)
				{
					// Missing, empty or non-integer IDs default to 4, and so does any integer
					// below 1, e.g. UserGroupID=0 gives 4.
					if (Request.QueryString ["UserGroupID"] == null || Request.QueryString ["UserGroupID"] == "" || !ValviNix.Config.Config.ValviNixIsInteger (Request.QueryString ["UserGroupID"]))
					{
						userSearch.UserGroupID = 4;
					}
					else
					{
						userSearch.UserGroupID = int.Parse (Request.QueryString ["UserGroupID"]);
					}  
					if (userSearch.UserGroupID<1)
					{
						userSearch.UserGroupID=4;
					}

					MyValviNixSplitPage.FileUrl = "ValviNixManager.aspx?Action=UserSearch&SearchType=" + userSearch.SearchType + "&UserGroupID=" + userSearch.UserGroupID;
				}
				else
				{
					// The other presets need only the type in the pager URL, e.g. SearchType=7
					// yields ValviNixManager.aspx?Action=UserSearch&SearchType=7.
					MyValviNixSplitPage.FileUrl = "ValviNixManager.aspx?Action=UserSearch&SearchType=" + userSearch.SearchType;
				}
			}
			else
			{
				// Detailed search: each filter falls back to a default when it is missing or
				// malformed, and MaxList defaults to 100.
				if (Request.QueryString ["MaxList"] == null || Request.QueryString ["MaxList"] == "" || !ValviNix.Config.Config.ValviNixIsInteger (Request.QueryString ["MaxList"]))
				{
					userSearch.MaxList = 100;
				}
				else
				{
					userSearch.MaxList = int.Parse (Request.QueryString ["MaxList"]);
				}

				// Text filters become empty strings when absent and otherwise pass through
				// CheckStr before use.
				if (Request.QueryString ["UserName"] == null || Request.QueryString ["UserName"] == "")
				{
					userSearch.UserName = "";
				}
				else
				{
					userSearch.UserName = ValviNix.Config.Config.CheckStr (Request.QueryString ["UserName"]);
				}

				// ChkUserName defaults to 1, unlike the other numeric filters here, which default
				// to 0.
				if (Request.QueryString ["ChkUserName"] == null || Request.QueryString ["ChkUserName"] == "" || !ValviNix.Config.Config.ValviNixIsInteger (Request.QueryString ["ChkUserName"]))
				{
					userSearch.ChkUserName = 1;
				}
				else
				{
					userSearch.ChkUserName = byte.Parse(Request.QueryString ["ChkUserName"]);
				}  

				// Here a missing or invalid group ID gives 0, not the 4 used for type 11.
				if (Request.QueryString ["UserGroupID"] == null || Request.QueryString ["UserGroupID"] == "" || !ValviNix.Config.Config.ValviNixIsInteger (Request.QueryString ["UserGroupID"]))
				{
					userSearch.UserGroupID = 0;
				}
				else
				{
					userSearch.UserGroupID = int.Parse (Request.QueryString ["UserGroupID"]);
				}  

				if (Request.QueryString ["UserGradeName"] == null || Request.QueryString ["UserGradeName"] == "")
				{
					userSearch.UserGradeName = "";
				}
				else
				{
					userSearch.UserGradeName = ValviNix.Config.Config.CheckStr (Request.QueryString ["UserGradeName"]);
				}

				if (Request.QueryString ["UserEmail"] == null || Request.QueryString ["UserEmail"] == "")
				{
					userSearch.UserEmail = "";
				}
				else
				{
					userSearch.UserEmail = ValviNix.Config.Config.CheckStr (Request.QueryString ["UserEmail"]);
				}

				if (Request.QueryString ["UserIM"] == null || Request.QueryString ["UserIM"] == "")
				{
					userSearch.UserIM = "";
				}
				else
				{
					userSearch.UserIM = ValviNix.Config.Config.CheckStr (Request.QueryString ["UserIM"]);
				}

				if (Request.QueryString ["UserLastIP"] == null || Request.QueryString ["UserLastIP"] == "")
				{
					userSearch.UserLastIP = "";
				}
				else
				{
					userSearch.UserLastIP = ValviNix.Config.Config.CheckStr (Request.QueryString ["UserLastIP"]);
				}

				if (Request.QueryString ["UserTitle"] == null || Request.QueryString ["UserTitle"] == "")
				{
					userSearch.UserTitle = "";
				}
				else
				{
					userSearch.UserTitle = ValviNix.Config.Config.CheckStr (Request.QueryString ["UserTitle"]);
				}

				if (Request.QueryString ["UserSign"] == null || Request.QueryString ["UserSign"] == "")
				{
					userSearch.UserSign = "";
				}
				else
				{
					userSearch.UserSign = ValviNix.Config.Config.CheckStr (Request.QueryString ["UserSign"]);
				}

				if (Request.QueryString ["UserReal"] == null || Request.QueryString ["UserReal"] == "")
				{
					userSearch.UserReal = "";
				}
				else
				{
					userSearch.UserReal = ValviNix.Config.Config.CheckStr (Request.QueryString ["UserReal"]);
				}

				// Each count filter comes as a Num and Search pair, both defaulting to 0 when
				// missing or non-integer; the same pattern repeats for NotLogin, Reg and Post.
				if (Request.QueryString ["LoginNum"] == null || Request.QueryString ["LoginNum"] == "" || !ValviNix.Config.Config.ValviNixIsInteger (Request.QueryString ["LoginNum"]))
				{
					userSearch.LoginNum = 0;
				}
				else
				{
					userSearch.LoginNum = byte.Parse(Request.QueryString ["LoginNum"]);
				}  
				if (Request.QueryString ["LoginSearch"] == null || Request.QueryString ["LoginSearch"] == "" || !ValviNix.Config.Config.ValviNixIsInteger (Request.QueryString ["LoginSearch"]))
				{
					userSearch.LoginSearch = 0;
				}
				else
				{
					userSearch.LoginSearch = int.Parse (Request.QueryString ["LoginSearch"]);
				}  

				if (Request.QueryString ["NotLoginNum"] == null || Request.QueryString ["NotLoginNum"] == "" || !ValviNix.Config.Config.ValviNixIsInteger (Request.QueryString ["NotLoginNum"]))
				{
					userSearch.NotLoginNum = 0;
				}
				else
				{
					userSearch.NotLoginNum = byte.Parse(Request.QueryString ["NotLoginNum"]);
				}  
				if (Request.QueryString ["NotLoginSearch"] == null || Request.QueryString ["NotLoginSearch"] == "" || !ValviNix.Config.Config.ValviNixIsInteger (Request.QueryString ["NotLoginSearch"]))
				{
					userSearch.NotLoginSearch = 0;
				}
				else
				{
					userSearch.NotLoginSearch = int.Parse (Request.QueryString ["NotLoginSearch"]);
				}  

				if (Request.QueryString ["RegNum"] == null || Request.QueryString ["RegNum"] == "" || !ValviNix.Config.Config.ValviNixIsInteger (Request.QueryString ["RegNum"]))
				{
					userSearch.RegNum = 0;
				}
				else
				{
					userSearch.RegNum = byte.Parse(Request.QueryString ["RegNum"]);
				}  
				if (Request.QueryString ["RegSearch"] == null || Request.QueryString ["RegSearch"] == "" || !ValviNix.Config.Config.ValviNixIsInteger (Request.QueryString ["RegSearch"]))
				{
					userSearch.RegSearch = 0;
				}
				else
				{
					userSearch.RegSearch = int.Parse (Request.QueryString ["RegSearch"]);
				}  

				if (Request.QueryString ["PostNum"] == null || Request.QueryString ["PostNum"] == "" || !ValviNix.Config.Config.ValviNixIsInteger (Request.QueryString ["PostNum"]))
				{
					userSearch.PostNum = 0;
				}
				else
				{
					userSearch.PostNum = byte.Parse(Request.QueryString ["PostNum"]);
				}  
				if (Request.QueryString ["PostSearch"] == null || Request.QueryString ["PostSearch"] == "" || !ValviNix.Config.Config.ValviNixIsInteger (Request.QueryString ["PostSearch"]))
				{
					userSearch.PostSearch = 0;
				}
				else
				{
					userSearch.PostSearch = int.Parse (Request.QueryString ["PostSearch"]);
				}  

				// Every resolved criterion is written back into the pager URL so that a page link
				// repeats the same detailed search. Text values are URL-encoded with the request's
				// content encoding so spaces and non-ASCII names survive the round trip; numbers
				// are appended as they are.
				MyValviNixSplitPage.FileUrl="ValviNixManager.aspx?Action=UserSearch&SearchType=0"+
					"&MaxList=" + userSearch.MaxList +
					"&UserName=" + HttpUtility.UrlEncode(userSearch.UserName, Request.ContentEncoding) +
					"&ChkUserName=" + userSearch.ChkUserName +
					"&UserGroupID=" + userSearch.UserGroupID +
					"&UserGradeName=" + HttpUtility.UrlEncode(userSearch.UserGradeName, Request.ContentEncoding) +
					"&UserEmail=" + HttpUtility.UrlEncode(userSearch.UserEmail, Request.ContentEncoding) +
					"&UserIM=" + HttpUtility.UrlEncode(userSearch.UserIM, Request.ContentEncoding) +
					"&UserLastIP=" + HttpUtility.UrlEncode(userSearch.UserLastIP, Request.ContentEncoding) +
					"&UserTitle=" + HttpUtility.UrlEncode(userSearch.UserTitle, Request.ContentEncoding) +
					"&UserSign=" + HttpUtility.UrlEncode(userSearch.UserSign, Request.ContentEncoding) +
					"&UserReal=" + HttpUtility.UrlEncode(userSearch.UserReal, Request.ContentEncoding) +
					"&LoginNum=" + userSearch.LoginNum +
					"&LoginSearch=" + userSearch.LoginSearch +
					"&NotLoginNum=" + userSearch.NotLoginNum +
					"&NotLoginSearch=" + userSearch.NotLoginSearch +
					"&RegNum=" + userSearch.RegNum +
					"&RegSearch=" + userSearch.RegSearch +
					"&PostNum=" + userSearch.PostNum +
					"&PostSearch=" + userSearch.PostSearch;

			}
		}
	}
}
