/*
 * Manages forum administrator accounts by building SQL text against the admin table named in the
 * XML settings, plus the ValviNixUser and ValviNixUserGroups tables. Login checks the lock state,
 * password and concurrent-session rule, then either counts a failure (locking at three) or marks
 * the session and row as active. Add, edit, delete and permission changes update the admin table,
 * move the linked front user in or out of the admin user group, and refresh the cached user. Every
 * state-changing path also writes a log record through ValviNixLog, with the current front user as
 * author except on login.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Collections;
using ValviNix.XML;
using ValviNix.Config;
using ValviNix.BBS.Controls;
using ValviNix.BBS.Enum;

namespace ValviNix.BBS.Data.Admin
{
	/// <summary>
	/// The query helpers used below (ExecuteReader, ExecuteNonQuery, ExecuteScalar) come from
	/// BaseData. The class keeps no fields, so each method builds and runs its own SQL
	/// independently.
	/// </summary>
	public class ValviNixAdmin:BaseData
	{
		/// <summary>
		/// Doubles every single quote so a value can sit inside a quoted SQL literal, e.g. O'Neil
		/// becomes O''Neil; null becomes an empty string.
		/// </summary>
		private static string SqlEscape(string value)
		{
			return value == null ? "" : value.Replace("'", "''");
		}

		/// <summary>
		/// 管理员登陆
		/// </summary>
		/// <param name="AdminName"></param>
		/// <param name="AdminPassword"></param>
		public AdminLoginStatus ValviNixAdmin_Login(string AdminName,string AdminPassword)
		{
			// Stays NotMaster when no admin row matches the name.
			AdminLoginStatus ls = AdminLoginStatus.NotMaster;
			
			int LoginNum = 0,AdminID = 0;
			byte EnableMulti = 0;
			string AdminFlag = "";
			ValviNixLog log = null;
			ValviNix.BBS.Components.ValviNixLog loginfo = null;

			string SqlText = "Select AdminPassword,AdminFlag,FrontUser,EnableMulti,LastActiveTime,IsLocked,LoginNum,AdminID From " + 
				ValviNixXML.AppSettings("AdminTable") + " Where AdminName='" + SqlEscape(AdminName) + "'";
			OleDbDataReader dr = ExecuteReader(SqlText);
			if(dr.Read())
			{
				AdminID = dr.GetInt32(7);
				AdminFlag = dr.GetString(1);
				EnableMulti = dr.GetByte(3);
				// Order matters: the lock flag is tested before the password, so an account with
				// IsLocked=1 reports AdminIsLocked even when the password is correct.
				if(dr.GetByte(5) == (byte)1)
					ls = AdminLoginStatus.AdminIsLocked;
				else if(dr.GetString(0) != AdminPassword)
				{
					ls = AdminLoginStatus.PasswordError;
					// The stored failure count is read only on a wrong password; it stays 0 on
					// every other path, where it is not used.
					LoginNum = dr.GetInt32(6);
				}
				else if(dr.GetByte(5) == (byte)2 && dr.GetByte(3) == 0)
				{
					TimeSpan span = new TimeSpan();
					span = DateTime.Now.Subtract(dr.GetDateTime(4));
					// Example: last activity 3 minutes ago gives 3 < 5, so MultiLogin; 6 minutes
					// ago gives Success.
					if(span.TotalMinutes >= 5)
						ls = AdminLoginStatus.Success;
					else	
						ls = AdminLoginStatus.MultiLogin;
				}
				else
					ls = AdminLoginStatus.Success;
			}
			else
				ls = AdminLoginStatus.NotMaster;

			// The reader is closed before any update runs, so the follow-up ExecuteNonQuery calls
			// do not overlap an open reader.
			dr.Close();

			if(ls == AdminLoginStatus.PasswordError)  //密码错误，记录日志。
			{
				log = new ValviNixLog();
				loginfo = new ValviNix.BBS.Components.ValviNixLog();
				loginfo.LogType = 1;
				loginfo.PostID = 0;
				loginfo.ForumID = 0;
				loginfo.Oobject = Config.Config.CurrentPageName();
				loginfo.Author = AdminName;
				loginfo.AuthorIP = Config.Config.UserTrueIP();
				LoginNum ++;
				// Example: a stored count of 2 becomes 3 here, so the row is locked with
				// IsLocked=1 instead of saving the count; counts of 0 or 1 are only incremented
				// and saved.
				if(LoginNum >= 3)
				{
					loginfo.Content = "错误次数已经达到3次，锁定账号";
					SqlText = "Update " + ValviNixXML.AppSettings("AdminTable") + " Set IsLocked=1,LastLogin='" + DateTime.Now +
						"',LastActiveTime='" + DateTime.Now + "',AdminLastIP='" + SqlEscape(Config.Config.UserTrueIP()) + "' Where AdminID=" + AdminID;
				}
				else
				{
					loginfo.Content = "用户密码错误";
					SqlText = "Update " + ValviNixXML.AppSettings("AdminTable") + " Set LoginNum=" + LoginNum + ",LastLogin='" + DateTime.Now +
						"',LastActiveTime='" + DateTime.Now + "',AdminLastIP='" + SqlEscape(Config.Config.UserTrueIP()) + "' Where AdminID=" + AdminID;
				}
				ExecuteNonQuery(SqlText);
				log.InsertLog(loginfo);
			}
			else if(ls == AdminLoginStatus.Success)  //更新AdminInfo信息。
			{
				// The permission flag string is stored in the session wrapped in commas, e.g. 1,3
				// becomes ,1,3, so every entry, first and last included, has a comma on both
				// sides.
				HttpContext.Current.Session[ValviNixXML.AppSettings("AdminFlag")] = "," + AdminFlag + ",";
				// Accounts that disallow multiple logins get IsLocked=2 to mark an active session;
				// others get 0. Both reset the failure count to 0.
				if(EnableMulti == (byte)0)
				SqlText = "Update " + ValviNixXML.AppSettings("AdminTable") + " Set IsLocked=2,LoginNum=0,LastLogin='" + DateTime.Now +
					"',LastActiveTime='" + DateTime.Now + "',AdminLastIP='" + SqlEscape(Config.Config.UserTrueIP()) + "' Where AdminID=" + AdminID;
				else
				SqlText = "Update " + ValviNixXML.AppSettings("AdminTable") + " Set IsLocked=0,LoginNum=0,LastLogin='" + DateTime.Now +
					"',LastActiveTime='" + DateTime.Now + "',AdminLastIP='" + SqlEscape(Config.Config.UserTrueIP()) + "' Where AdminID=" + AdminID;
				ExecuteNonQuery(SqlText);

				log = new ValviNixLog();
				loginfo = new ValviNix.BBS.Components.ValviNixLog();
				loginfo.LogType = 1;
				loginfo.PostID = 0;
				loginfo.ForumID = 0;
				loginfo.Oobject = Config.Config.CurrentPageName();
				loginfo.Author = AdminName;
				loginfo.AuthorIP = Config.Config.UserTrueIP();
				loginfo.Content = "管理员" + AdminName + "成功登陆系统后台。";
				log.InsertLog(loginfo);
			}
			loginfo = null;
			log = null;
			return ls;
		}

		/// <summary>
		/// 添加管理员
		/// </summary>
		/// <param name="valvinixAdmin"></param>
		public void Admin_Add(ValviNix.BBS.Components.ValviNixAdmin valvinixAdmin)
		{
			#region 添加管理员

			// New admins start unlocked with a zero failure count; the two dates are inserted
			// through their default string conversion inside quotes.
			string SqlText = "Insert Into " + ValviNixXML.AppSettings("AdminTable") + 
				" (AdminName,AdminPassword,AdminFlag,LastLogin,AdminLastIP,FrontUser,EnableMulti,LastActiveTime,IsLocked,LoginNum) Values ('" +
				SqlEscape(valvinixAdmin.AdminName) + "','" +
				SqlEscape(valvinixAdmin.AdminPassword) + "','" +
				SqlEscape(valvinixAdmin.AdminFlag) + "','" +
				valvinixAdmin.LastLogin + "','" +
				SqlEscape(valvinixAdmin.AdminLastIP) + "','" +
				SqlEscape(valvinixAdmin.FrontUser) + "'," +
				valvinixAdmin.EnableMulti + ",'" +
				valvinixAdmin.LastActiveTime + "',0,0)";
			ExecuteNonQuery(SqlText);

			#endregion

			#region 更新前台用户

			string UserGroup = "";
			string UserGrade = "";
			string UserGradePic = "";
			// The front user is moved into user group 1 using that group's names and picture; if
			// the group row is missing, the three strings stay empty and are written as such.
			SqlText = "Select UserGroupName,UserGradeName,UserGradePic From ValviNixUserGroups Where UserGroupID=1";
			IDataReader dr = ExecuteReader(SqlText,false);
			if(dr.Read())
			{
				UserGroup = dr.GetString(0);
				UserGrade = dr.GetString(1);
				UserGradePic = dr.GetString(2);
			}
			dr.Close();

			SqlText = "Update ValviNixUser Set UserGroup='" + SqlEscape(UserGroup) + "',UserGroupID=1,UserGradePic='" + SqlEscape(UserGradePic) + "',UserGrade='" + SqlEscape(UserGrade) + "' Where UserName='" + SqlEscape(valvinixAdmin.FrontUser) + "'";
			ExecuteNonQuery(SqlText);

			// Refreshes the cached copy of the front user so the group change shows without
			// waiting for the cache to reload.
			ValviNix.BBS.Components.ValviNixUsers.UpdateCacheUser(valvinixAdmin.FrontUser,ValviNix.BBS.Enum.CacheUserMode.Add);

			#endregion
			
			//插入管理员日志
			ValviNix.BBS.Components.ValviNixUsers users = new ValviNix.BBS.Components.ValviNixUsers();
			// The log author is the currently signed-in front user performing the change, not the
			// admin being added.
			ValviNix.BBS.Components.ValviNixUser currentUser = users.GetUser;
			users = null;

			ValviNixLog log = new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog loginfo = new ValviNix.BBS.Components.ValviNixLog();
			loginfo.LogType = 1;
			loginfo.PostID = 0;
			loginfo.ForumID = 0;
			loginfo.Oobject = Config.Config.CurrentPageName();
			loginfo.Author = currentUser.UserName;
			loginfo.AuthorIP = Config.Config.UserTrueIP();
			loginfo.Content = "添加论坛管理员" + valvinixAdmin.AdminName + "成功。";
			log.InsertLog(loginfo);
			loginfo = null;
			log = null;
			currentUser = null;
		}

		/// <summary>
		/// 编辑管理员
		/// </summary>
		/// <param name="valvinixAdmin"></param>
		public void Admin_Edit(ValviNix.BBS.Components.ValviNixAdmin valvinixAdmin)
		{
			//编辑管理员
			string SqlText;
			// An empty password leaves the stored password unchanged; only the name and
			// EnableMulti are rewritten.
			if(valvinixAdmin.AdminPassword != "")
				SqlText = "Update " + ValviNixXML.AppSettings("AdminTable") + " Set AdminName='" + SqlEscape(valvinixAdmin.AdminName) + "',AdminPassword='" + SqlEscape(valvinixAdmin.AdminPassword) + 
					"',EnableMulti=" + valvinixAdmin.EnableMulti + " Where AdminID=" + valvinixAdmin.AdminID;
			else
				SqlText = "Update " + ValviNixXML.AppSettings("AdminTable") + " Set AdminName='" + SqlEscape(valvinixAdmin.AdminName) + 
					"',EnableMulti=" + valvinixAdmin.EnableMulti + " Where AdminID=" + valvinixAdmin.AdminID;
			ExecuteNonQuery(SqlText);

			//插入管理员日志
			ValviNix.BBS.Components.ValviNixUsers users = new ValviNix.BBS.Components.ValviNixUsers();
			ValviNix.BBS.Components.ValviNixUser currentUser = users.GetUser;
			users = null;

			ValviNixLog log = new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog loginfo = new ValviNix.BBS.Components.ValviNixLog();
			loginfo.LogType = 1;
			loginfo.PostID = 0;
			loginfo.ForumID = 0;
			loginfo.Oobject = Config.Config.CurrentPageName();
			loginfo.Author = currentUser.UserName;
			loginfo.AuthorIP = Config.Config.UserTrueIP();
			loginfo.Content = "编辑论坛管理员" + valvinixAdmin.AdminName + "成功。";
			log.InsertLog(loginfo);
			loginfo = null;
			log = null;
			currentUser = null;
		}

		/// <summary>
		/// 删除管理员
		/// </summary>
		/// <param name="adminID"></param>
		public void Admin_Delete(int adminID)
		{
			// The linked front user name is read first because the admin row is deleted later in
			// this method.
			string SqlText = "Select FrontUser From " + ValviNixXML.AppSettings("AdminTable") + " Where AdminID=" + adminID;
			string UserName = (string)ExecuteScalar(SqlText);

			int UserPostNum = 0;

			SqlText = "Select UserPostNum From ValviNixUser Where UserName='" + SqlEscape(UserName) + "'";
			object pn = ExecuteScalar(SqlText);
			// A missing user row or a null post count is treated as zero posts.
			if(pn != null && pn != DBNull.Value)
				UserPostNum = Convert.ToInt32(pn);

			bool ismaster = IsForumMaster(UserName);

			// Forum masters drop to group 3; everyone else gets the highest group under parent 4
			// whose LeastPost does not exceed their posts. Example: LeastPost values 0, 100 and
			// 500 with 250 posts select the 100 row.
			if(ismaster)
				SqlText = "Select UserGroupName,UserGradeName,UserGradePic,UserGroupID From ValviNixUserGroups Where UserGroupID=3";
			else
				SqlText = "Select Top 1 UserGroupName,UserGradeName,UserGradePic,ParentID From ValviNixUserGroups Where ParentID=4 And LeastPost<=" + UserPostNum + " Order By LeastPost Desc";
			
			int NewUserGroupID = 0;
			string NewUserGroup = "";
			string NewUserGrade = "";
			string NewUserGradePic = "";
			IDataReader dr = ExecuteReader(SqlText);
			if(dr.Read())
			{
				NewUserGroup = dr.GetString(0);
				NewUserGrade = dr.GetString(1);
				NewUserGradePic = dr.GetString(2);
				// The fourth column is UserGroupID in the master query but ParentID in the other,
				// so non-masters get UserGroupID 4. If no row matches, the group ID stays 0 and
				// the names stay empty.
				NewUserGroupID = dr.GetInt32(3);
			}
			dr.Close();

			// The front user is demoted before the admin row is removed, so the name read above is
			// still the one updated.
			SqlText = "Update ValviNixUser Set UserGroup='" + SqlEscape(NewUserGroup) + "',UserGroupID=" + NewUserGroupID + ",UserGradePic='" + SqlEscape(NewUserGradePic) + 
				"',UserGrade='" + SqlEscape(NewUserGrade) + "' Where UserName='" + SqlEscape(UserName) + "'";
			ExecuteNonQuery(SqlText);
			
			SqlText = "Delete From " + ValviNixXML.AppSettings("AdminTable") + " Where AdminID=" + adminID;
			ExecuteNonQuery(SqlText);
			// The cache is refreshed with mode Add, the same mode used when an admin is added, so
			// the cached entry picks up the new group.
			ValviNix.BBS.Components.ValviNixUsers.UpdateCacheUser(UserName,ValviNix.BBS.Enum.CacheUserMode.Add);

			//插入管理员日志
			ValviNix.BBS.Components.ValviNixUsers users = new ValviNix.BBS.Components.ValviNixUsers();
			ValviNix.BBS.Components.ValviNixUser currentUser = users.GetUser;
			users = null;

			ValviNixLog log = new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog loginfo = new ValviNix.BBS.Components.ValviNixLog();
			loginfo.LogType = 1;
			loginfo.PostID = 0;
			loginfo.ForumID = 0;
			loginfo.Oobject = Config.Config.CurrentPageName();
			loginfo.Author = currentUser.UserName;
			loginfo.AuthorIP = Config.Config.UserTrueIP();
			// The log text uses the numeric ID rather than a name because the admin row no longer
			// exists at this point.
			loginfo.Content = "删除第" + adminID.ToString() + "号论坛管理员。";
			log.InsertLog(loginfo);
			loginfo = null;
			log = null;

			currentUser = null;
		}

		/// <summary>
		/// 论坛管理员列表
		/// </summary>
		public ArrayList Admin_List()
		{
			// Returns an empty list when the table has no rows; each entry is a
			// ValviNix.BBS.Components.ValviNixAdmin without password, flag or front user filled
			// in.
			ArrayList al = new ArrayList();
			ValviNix.BBS.Components.ValviNixAdmin pd = null;
			string SqlText = "Select AdminID,AdminName,LastLogin,AdminLastIP,EnableMulti,LastActiveTime,IsLocked From " + ValviNixXML.AppSettings("AdminTable");
			IDataReader dr = ExecuteReader(SqlText);
			while(dr.Read())
			{
				pd = new ValviNix.BBS.Components.ValviNixAdmin();
				pd.AdminID = dr.GetInt32(0);
				pd.AdminName = dr.GetString(1);
				pd.LastLogin = dr.GetDateTime(2);
				pd.AdminLastIP = dr.GetString(3);
				pd.EnableMulti = dr.GetByte(4);
				pd.LastActiveTime = dr.GetDateTime(5);
				pd.IsLocked = dr.GetByte(6);
				al.Add(pd);
			}
			dr.Close();
			pd = null;
			return al;
		}

		/// <summary>
		/// 得到指定管理员信息
		/// </summary>
		/// <param name="adminID"></param>
		/// <returns></returns>
		public ValviNix.BBS.Components.ValviNixAdmin Admin(int adminID)
		{
			// Returns null when no admin has the given ID; callers must check before use.
			ValviNix.BBS.Components.ValviNixAdmin pd = null;
			string SqlText = "Select AdminID,AdminName,AdminPassword,AdminFlag,FrontUser,EnableMulti From " + ValviNixXML.AppSettings("AdminTable") + " Where AdminID=" + adminID;
			IDataReader dr = ExecuteReader(SqlText);
			if(dr.Read())
			{
				pd = new ValviNix.BBS.Components.ValviNixAdmin();
				pd.AdminID = dr.GetInt32(0);
				pd.AdminName = dr.GetString(1);
				pd.AdminPassword = dr.GetString(2);
				pd.AdminFlag = dr.GetString(3);
				pd.FrontUser = dr.GetString(4);
				pd.EnableMulti = dr.GetByte(5);
			}
			dr.Close();
			return pd;
		}

		/// <summary>
		/// 编辑权限
		/// </summary>
		/// <param name="adminID"></param>
		/// <param name="adminFlag"></param>
		public void Admin_Perss(int adminID,string adminFlag,string frontUser)
		{
			//编辑管理员
			string SqlText = "Update " + ValviNixXML.AppSettings("AdminTable") + " Set AdminFlag='" + SqlEscape(adminFlag) + "' Where AdminID=" + adminID;
			ExecuteNonQuery(SqlText);

			//插入管理员日志
			ValviNix.BBS.Components.ValviNixUsers users = new ValviNix.BBS.Components.ValviNixUsers();
			ValviNix.BBS.Components.ValviNixUser currentUser = users.GetUser;
			users = null;

			ValviNixLog log = new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog loginfo = new ValviNix.BBS.Components.ValviNixLog();
			loginfo.LogType = 1;
			loginfo.PostID = 0;
			loginfo.ForumID = 0;
			loginfo.Oobject = Config.Config.CurrentPageName();
			loginfo.Author = currentUser.UserName;
			loginfo.AuthorIP = Config.Config.UserTrueIP();
			loginfo.Content = "编辑管理员" + frontUser + "的权限成功。";
			log.InsertLog(loginfo);
			loginfo = null;
			log = null;

			// When the signed-in user edits their own permissions, the session flag is rewritten
			// in the same comma-wrapped form as at login so the change applies at once; the name
			// comparison ignores case.
			if(frontUser.ToLower() == currentUser.UserName.ToLower())
				HttpContext.Current.Session[ValviNixXML.AppSettings("AdminFlag")] = "," + adminFlag + ",";

			currentUser = null;
		}
	}
}
