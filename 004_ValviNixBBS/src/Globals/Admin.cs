/*
 * Admin pages use these helpers to pick the requested operation and to decide whether the
 * signed-in administrator may open the current page. ActionType turns the "ActionType" query value
 * into an enum member. CheckAdminFlag reads a comma-delimited list of menu IDs from session, under
 * a key name taken from configuration. It then resolves the current page to a menu ID through
 * ValviNixMenu and looks for that ID in the list.
 */
using System;
using System.Web;

using ValviNix.BBS.Enum;
using ValviNix.BBS.Data.Admin;
using ValviNix.XML;

namespace ValviNix.BBS.Globals
{
	/// <summary>
	/// Admin 的摘要说明。
	/// </summary>
	public class Admin
	{
		public Admin()
		{

		}


		/// <summary>
		/// The query value is lowercased before the switch, so "Edit" and "EDIT" both give Edit. A
		/// missing parameter or an unrecognised value gives List.
		/// </summary>
		public static ActionType ActionType()
		{
            ValviNix.BBS.Enum.ActionType tmpActionType = ValviNix.BBS.Enum.ActionType.List;
            if (HttpContext.Current.Request.QueryString["ActionType"] != null)
            {
                string tmpStringActionType = HttpContext.Current.Request.QueryString["ActionType"].ToLower();
                switch(tmpStringActionType)
                {
                    case "add":tmpActionType = ValviNix.BBS.Enum.ActionType.Add;break;
                    case "edit":tmpActionType = ValviNix.BBS.Enum.ActionType.Edit;break;
                    case "del":tmpActionType = ValviNix.BBS.Enum.ActionType.Del;break;
                    case "delete":tmpActionType = ValviNix.BBS.Enum.ActionType.Delete;break;
                    case "editcss":tmpActionType = ValviNix.BBS.Enum.ActionType.EditCss;break;
                    case "move":tmpActionType = ValviNix.BBS.Enum.ActionType.Move;break;
                    case "set":tmpActionType = ValviNix.BBS.Enum.ActionType.Set;break;
                    case "filesearch":tmpActionType = ValviNix.BBS.Enum.ActionType.FileSearch;break;
                    case "usersearch":tmpActionType = ValviNix.BBS.Enum.ActionType.UserSearch;break;
                    case "userpermission":tmpActionType = ValviNix.BBS.Enum.ActionType.UserPermission;break;
                    case "classorders":tmpActionType = ValviNix.BBS.Enum.ActionType.ClassOrders;break;
                    case "forumorders":tmpActionType = ValviNix.BBS.Enum.ActionType.ForumOrders;break;
                    case "spacesize":tmpActionType = ValviNix.BBS.Enum.ActionType.SpaceSize;break;
                    case "update":tmpActionType = ValviNix.BBS.Enum.ActionType.Update;break;
                    case "search":tmpActionType = ValviNix.BBS.Enum.ActionType.Search;break;
                    // "install" has no enum member of its own and is treated as Add.
                    case "install":tmpActionType = ValviNix.BBS.Enum.ActionType.Add;break;
                    case "editbase":tmpActionType = ValviNix.BBS.Enum.ActionType.EditBase;break;
                    default:tmpActionType = ValviNix.BBS.Enum.ActionType.List;break;
                }
            }
            else
                tmpActionType = ValviNix.BBS.Enum.ActionType.List;

			return tmpActionType;
		}

		/// <summary>
		/// A missing, empty or "0" session value denies access before any menu lookup is made.
		/// </summary>
		public static bool CheckAdminFlag()
		{
			if (HttpContext.Current.Session[ValviNixXML.AppSettings("AdminFlag")] == null || HttpContext.Current.Session[ValviNixXML.AppSettings("AdminFlag")].ToString() == "" || HttpContext.Current.Session[ValviNixXML.AppSettings("AdminFlag")].ToString() == "0")
				return false;
			else
			{
				HttpRequest Request = HttpContext.Current.Request;
				// The page key is the lowercased file name plus the raw Action value, which is not
				// lowercased. For example, "/bbs/Admin/ValviNix_Menu.aspx" with Action=Edit
				// becomes "valvinix_menu.aspx?action=Edit" after the split below.
				string URL = Request.CurrentExecutionFilePath.Replace("'","").Trim().ToLower();
				string Action = Request.QueryString["Action"];
				if (Action != null && Action != "")
					URL += "?action=" + Action;
				string[] Tmp_URL = URL.Split('/');
				URL = Tmp_URL[Tmp_URL.Length-1];

				ValviNixMenu Menu = new ValviNixMenu();
				int MenuID = Menu.CheckMenuUrl(URL); 
				Menu = null;
				
				// -1 from CheckMenuUrl is treated as an unknown page, which is always denied.
				if (MenuID == -1)
					return false;

				string AdminFlag = HttpContext.Current.Session[ValviNixXML.AppSettings("AdminFlag")].ToString();
				// Both sides of the ID are wrapped in commas so that ID 2 does not match inside
				// 12. The session string therefore needs leading and trailing commas: ",3,12,"
				// grants 12 but not 2.
				if(AdminFlag.IndexOf("," + MenuID.ToString() + ",") > -1)
					return true;
				else
					return false;
			}
		}
	}
}
