/*
 * Writes forum-wide settings (BBS_Setting, BBS_Ads, BBS_UserSetting, BBS_BadWords, BBS_LockIP)
 * into the ValviNixBBSInfo table, and for ads and user settings optionally into chosen
 * ValviNixForum rows. Each public method builds its SQL by string concatenation, passing text
 * through SqlEscape and forum ID lists through SqlIDList, then runs it with the inherited
 * ExecuteNonQuery. After writing, it refreshes the matching cache: it removes and reloads the
 * "GetDefaultInfo" entry for the info table, and calls ForumContext.UpdateCache and LoadAllForum
 * for forum rows. Each method then inserts an admin log entry with the current user, page and
 * client IP, and returns true.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using ValviNix.XML;
using ValviNix.Config;
using ValviNix.BBS.Controls;
using ValviNix.BBS.Globals;
using ValviNix.ValviNixCache;

namespace ValviNix.BBS.Data.Admin
{
	/// <summary>
	/// 此数据处理类用来处理主要类别参数表(ValviNixBBSInfo)中的数据。
	/// </summary>
	public class ValviNixBBSInfo:BaseData
	{
		/// <summary>
		/// Doubles every single quote so the value stays inside a quoted SQL literal, e.g. O'Neil
		/// becomes O''Neil; a null value becomes an empty string.
		/// </summary>
		private static string SqlEscape(string value)
		{
			return value == null ? "" : value.Replace("'", "''");
		}

		/// <summary>
		/// Keeps only digits and commas, so the result can go straight into an IN (...) list. For
		/// example "3, 5;7" traces to "3,57", and input with no digits or commas gives "".
		/// </summary>
		private static string SqlIDList(string value)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach(char c in value)
			{
				if((c >= '0' && c <= '9') || c == ',')
					sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// 系统参数设置
		/// </summary>
		/// <param name="bbs_Setting"></param>
		/// <returns></returns>
		public bool BBS_Setting(string bbs_Setting)
		{
			//当前操作人，记录日志用
			ValviNix.BBS.Components.ValviNixUsers users = new ValviNix.BBS.Components.ValviNixUsers();
			// The user is read before the update so the log entry can name the operator; this
			// needs a current user, because UserName is read from it below.
			ValviNix.BBS.Components.ValviNixUser currentUser = users.GetUser;
			users = null;

			// There is no WHERE clause, so every row of ValviNixBBSInfo gets the new value.
			string SqlText = "Update ValviNixBBSInfo Set BBS_Setting='" + SqlEscape(bbs_Setting) + "'";
			ExecuteNonQuery(SqlText);
			// The cached entry is removed before GetDefaultInfo is called, so that call runs with
			// the old value already gone from the cache.
			ValviNixCache.ValviNixCache.RemoveObject("GetDefaultInfo");
			Globals.Globals.IHDLabBBS.GetDefaultInfo();


			//成功则记录管理日志
			ValviNixLog log = new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog loginfo = new ValviNix.BBS.Components.ValviNixLog();
			// Type 1 with PostID and ForumID set to 0 marks an admin action that is not tied to
			// any post or forum.
			loginfo.LogType = 1;
			loginfo.PostID = 0;
			loginfo.ForumID = 0;
			loginfo.Oobject = Config.Config.CurrentPageName();
			loginfo.Author = currentUser.UserName;
			loginfo.AuthorIP = Config.Config.UserTrueIP();
			loginfo.Content = "更新论坛基本信息成功！";
			log.InsertLog(loginfo);
			loginfo = null;
			log = null;

			currentUser = null;
			// Returns true on every path that completes; a failing query or log insert throws
			// instead of returning false.
			return true;
		}

		/// <summary>
		/// 论坛广告设置
		/// </summary>
		/// <param name="bbs_Ads"></param>
		/// <returns></returns>
		public bool BBS_Ads(bool isDefault,string saveForums,string bbs_Ads)
		{
			//当前操作人，记录日志用
			ValviNix.BBS.Components.ValviNixUsers users = new ValviNix.BBS.Components.ValviNixUsers();
			ValviNix.BBS.Components.ValviNixUser currentUser = users.GetUser;
			users = null;

			string SqlText = "";

			//设置默认的广告字符串
			if(isDefault)
			{
				// The default ad text applies to the single settings row, which is used for forums
				// without their own ads.
				SqlText = "Update ValviNixBBSInfo Set BBS_Ads='" + SqlEscape(bbs_Ads) + "'";
				ExecuteNonQuery(SqlText);
				ValviNixCache.ValviNixCache.RemoveObject("GetDefaultInfo");
				Globals.Globals.IHDLabBBS.GetDefaultInfo();
			}

			//更新各个栏目的广告字符串。
			if(saveForums != null && saveForums != "")
			{
				// This runs independently of isDefault, so a call can update the default, the
				// listed forums, both, or neither; with neither, only the log entry is written.
				SqlText = "Update ValviNixForum Set ForumAds='" + SqlEscape(bbs_Ads) + "' Where ForumID In (" + SqlIDList(saveForums) + ")";
				ExecuteNonQuery(SqlText);
				// Forum rows changed, so the forum cache is rebuilt rather than the
				// "GetDefaultInfo" entry.
				ValviNix.BBS.Components.ForumContext.UpdateCache();
				Globals.Globals.IHDLabBBS.LoadAllForum();
			}

			//成功则记录管理日志
			ValviNixLog log = new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog loginfo = new ValviNix.BBS.Components.ValviNixLog();
			loginfo.LogType = 1;
			loginfo.PostID = 0;
			loginfo.ForumID = 0;
			loginfo.Oobject = Config.Config.CurrentPageName();
			loginfo.Author = currentUser.UserName;
			loginfo.AuthorIP = Config.Config.UserTrueIP();
			loginfo.Content = "设置论坛广告成功";
			log.InsertLog(loginfo);

			loginfo = null;
			log = null;
			currentUser = null;

			return true;
		}

		/// <summary>
		/// 用户积分设置
		/// </summary>
		/// <param name="bbs_UserSetting"></param>
		/// <returns></returns>
		public bool BBS_UserSetting(bool isDefault,string saveForums,string bbs_UserSetting)
		{
			//当前操作人，记录日志用
			ValviNix.BBS.Components.ValviNixUsers users = new ValviNix.BBS.Components.ValviNixUsers();
			ValviNix.BBS.Components.ValviNixUser currentUser = users.GetUser;
			users = null;

			string SqlText = "";

			//设置默认值
			if(isDefault)
			{
				// Same two-part pattern as BBS_Ads: isDefault writes the value to the global row,
				// and saveForums copies the same value to each listed forum.
				SqlText = "Update ValviNixBBSInfo Set BBS_UserSetting='" + SqlEscape(bbs_UserSetting) + "'";
				ExecuteNonQuery(SqlText);
				ValviNixCache.ValviNixCache.RemoveObject("GetDefaultInfo");
				Globals.Globals.IHDLabBBS.GetDefaultInfo();
			}

			if(saveForums != null && saveForums != "")
			{
				// The forum column name differs from the info-table column, Forum_UserSetting
				// versus BBS_UserSetting.
				SqlText = "Update ValviNixForum Set Forum_UserSetting='" + SqlEscape(bbs_UserSetting) + "' Where ForumID In (" + SqlIDList(saveForums) + ")";
				ExecuteNonQuery(SqlText);
				ValviNix.BBS.Components.ForumContext.UpdateCache();
				Globals.Globals.IHDLabBBS.LoadAllForum();
			}

			//成功则记录管理日志
			ValviNixLog log = new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog loginfo = new ValviNix.BBS.Components.ValviNixLog();
			loginfo.LogType = 1;
			loginfo.PostID = 0;
			loginfo.ForumID = 0;
			loginfo.Oobject = Config.Config.CurrentPageName();
			loginfo.Author = currentUser.UserName;
			loginfo.AuthorIP = Config.Config.UserTrueIP();
			loginfo.Content = "设置论坛用户积分成功。";
			log.InsertLog(loginfo);
			loginfo = null;
			log = null;

			currentUser = null;

			return true;
		}

		/// <summary>
		/// 论坛单词过滤设定
		/// </summary>
		/// <param name="badWords"></param>
		/// <returns></returns>
		public bool BBS_BadWords(string badWords,string RegSplitWords)
		{
			//当前操作人，记录日志用
			ValviNix.BBS.Components.ValviNixUsers users = new ValviNix.BBS.Components.ValviNixUsers();
			ValviNix.BBS.Components.ValviNixUser currentUser = users.GetUser;
			users = null;

			string[] sections = null;

			string SqlText = "Select BBS_Setting From ValviNixBBSInfo";
			Object o = ExecuteScalar(SqlText);
			// An empty table or a null column converts to "", which splits into a single section.
			string bbs_setting = Convert.ToString(o);
			sections = bbs_setting.Split('#');
			// Only the fourth '#'-separated section is replaced, and the others are kept. For
			// example "a#b#c#d#e" becomes "a#b#c#NEW#e". With fewer than four sections this index
			// throws before anything is written.
			sections[3] = RegSplitWords;
			string newSetting = String.Join("#",sections);
			sections = null;

			// The rebuilt BBS_Setting and the word list are saved in one statement, so both change
			// together.
			SqlText = "Update ValviNixBBSInfo Set BBS_Setting='" + SqlEscape(newSetting) + "',BBS_BadWords='" + SqlEscape(badWords) + "'";
			ExecuteNonQuery(SqlText);
			ValviNixCache.ValviNixCache.RemoveObject("GetDefaultInfo");
			Globals.Globals.IHDLabBBS.GetDefaultInfo();

			//成功则记录管理日志
			ValviNixLog log = new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog loginfo = new ValviNix.BBS.Components.ValviNixLog();
			loginfo.LogType = 1;
			loginfo.PostID = 0;
			loginfo.ForumID = 0;
			loginfo.Oobject = Config.Config.CurrentPageName();
			loginfo.Author = currentUser.UserName;
			loginfo.AuthorIP = Config.Config.UserTrueIP();
			loginfo.Content = "设置论坛过滤字符成功。";
			log.InsertLog(loginfo);
			loginfo = null;
			log = null;


			currentUser = null;

			return true;
		}

		/// <summary>
		/// 设置限制IP
		/// </summary>
		/// <param name="lockIPString"></param>
		public bool BBS_LockIP(string lockIPString)
		{
			// Replaces the whole lock list with the given string, with no merging with the stored
			// value.
			string SqlText = "Update ValviNixBBSInfo Set BBS_LockIP='" + SqlEscape(lockIPString) + "'";
			ExecuteNonQuery(SqlText);
			ValviNixCache.ValviNixCache.RemoveObject("GetDefaultInfo");
			Globals.Globals.IHDLabBBS.GetDefaultInfo();

			//成功则记录管理日志
			ValviNix.BBS.Components.ValviNixUsers users = new ValviNix.BBS.Components.ValviNixUsers();
			// Unlike the other methods, the user is looked up after the update, so the setting is
			// already saved if this lookup fails.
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
			loginfo.Content = "添加限制IP论坛成功。";
			log.InsertLog(loginfo);
			loginfo = null;
			log = null;
			currentUser = null;

			return true;
		}
	}
}
