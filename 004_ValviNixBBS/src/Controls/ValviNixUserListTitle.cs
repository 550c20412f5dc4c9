/*
 * Renders the row of preset user-list links shown above the search results, for both the FindUser
 * and UserSearch actions. CreateChildControls loads the skin only for those actions.
 * InitializeSkin then finds the eleven hyperlinks and, on first load, points each at
 * ValviNixManager.aspx with its SearchType, colouring red the link whose type matches the current
 * query string. The SearchType numbers are the same ones CheckRequest in ValviNixUserList accepts
 * as presets.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.Config;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;

namespace ValviNix.BBS.Controls 
{
	/// <summary>
	/// HDLab用户列表标题控件
	/// </summary>
	public class ValviNixUserListTitle : ChildControls
	{
		/// <summary>
		/// Default skin, used only when none was set before CreateChildControls runs.
		/// </summary>
		private string skinFileName = "ValviNix_UserListTitle.ascx";
		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;

		/// <summary>
		/// Each link is filled from the skin by ID in InitializeSkin; the skin must contain all
		/// eleven IDs, or setting NavigateUrl on a null link below throws.
		/// </summary>
		private HyperLink HYAll = null;
		private HyperLink HYTop100 = null;
		private HyperLink HYEnd100 = null;
		private HyperLink HY24HLogin = null;
		private HyperLink HY24HReg = null;
		private HyperLink HYWaitFor = null;
		private HyperLink HYMaster = null;
		private HyperLink HYLock3 = null;
		private HyperLink HYLock = null;
		private HyperLink HYUnitUser = null;
		private HyperLink HYSpecilUser = null;

		public ValviNixUserListTitle()
		{
		}

		protected override void CreateChildControls()
		{
			// Shown for the search-form action as well as the results action; any other action
			// hides it.
			if (Globals.Action.ActionType() == ActionType.FindUser || Globals.Action.ActionType() == ActionType.UserSearch)
			{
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
			HYAll = (HyperLink)skin.FindControl("HYAll");
			HYTop100 = (HyperLink)skin.FindControl("HYTop100");
			HYEnd100 = (HyperLink)skin.FindControl("HYEnd100");
			HY24HLogin = (HyperLink)skin.FindControl("HY24HLogin");
			HY24HReg = (HyperLink)skin.FindControl("HY24HReg");
			HYWaitFor = (HyperLink)skin.FindControl("HYWaitFor");
			HYMaster = (HyperLink)skin.FindControl("HYMaster");
			HYLock3 = (HyperLink)skin.FindControl("HYLock3");
			HYLock = (HyperLink)skin.FindControl("HYLock");
			HYUnitUser = (HyperLink)skin.FindControl("HYUnitUser");
			HYSpecilUser = (HyperLink)skin.FindControl("HYSpecilUser");

			if (!Page.IsPostBack)
			{
				// Links are built against the page's template directory rather than left relative.
				string _FilePath=Page.TemplateSourceDirectory;
				// Adds a trailing slash when the first slash is not the last character, e.g. /bbs
				// becomes /bbs/ while / stays as it is.
				if (_FilePath.IndexOf("/") != _FilePath.Length - 1) {_FilePath += "/";}


				HYAll.NavigateUrl = _FilePath + "ValviNixManager.aspx?Action=UserSearch&SearchType=1";
				HYTop100.NavigateUrl = _FilePath + "ValviNixManager.aspx?Action=UserSearch&SearchType=2";
				HYEnd100.NavigateUrl = _FilePath + "ValviNixManager.aspx?Action=UserSearch&SearchType=3";
				HY24HLogin.NavigateUrl = _FilePath + "ValviNixManager.aspx?Action=UserSearch&SearchType=4";
				HY24HReg.NavigateUrl = _FilePath + "ValviNixManager.aspx?Action=UserSearch&SearchType=5";
				HYWaitFor.NavigateUrl = _FilePath + "ValviNixManager.aspx?Action=UserSearch&SearchType=6";
				HYMaster.NavigateUrl = _FilePath + "ValviNixManager.aspx?Action=UserSearch&SearchType=7";
				HYLock3.NavigateUrl = _FilePath + "ValviNixManager.aspx?Action=UserSearch&SearchType=8";
				HYLock.NavigateUrl = _FilePath + "ValviNixManager.aspx?Action=UserSearch&SearchType=9";
				// The UnitUser link uses 11 and the SpecilUser link uses 10, the reverse of their
				// declaration order.
				HYUnitUser.NavigateUrl = _FilePath + "ValviNixManager.aspx?Action=UserSearch&SearchType=11";
				HYSpecilUser.NavigateUrl = _FilePath + "ValviNixManager.aspx?Action=UserSearch&SearchType=10";

				string _SearchType = Request.QueryString["SearchType"];
				// Only an exact match on 1 to 11 highlights a link; a missing or other value
				// leaves every link in its skin colour.
				switch (_SearchType)
				{
					case "1":
						HYAll.ForeColor = System.Drawing.Color.Red;
						break;
					case "2":
						HYTop100.ForeColor = System.Drawing.Color.Red;
						break;
					case "3":
						HYEnd100.ForeColor = System.Drawing.Color.Red;
						break;
					case "4":
						HY24HLogin.ForeColor = System.Drawing.Color.Red;
						break;
					case "5":
						HY24HReg.ForeColor = System.Drawing.Color.Red;
						break;
					case "6":
						HYWaitFor.ForeColor = System.Drawing.Color.Red;
						break;
					case "7":
						HYMaster.ForeColor = System.Drawing.Color.Red;
						break;
					case "8":
						HYLock3.ForeColor = System.Drawing.Color.Red;
						break;
					case "9":
						HYLock.ForeColor = System.Drawing.Color.Red;
						break;
					case "11":
						HYUnitUser.ForeColor = System.Drawing.Color.Red;
						break;
					case "10":
						HYSpecilUser.ForeColor = System.Drawing.Color.Red;
						break;
					default:  
						break;
				}


			}
		}
	}


}
