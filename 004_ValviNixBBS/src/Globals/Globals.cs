/*
 * Each new Globals rebuilds the static state that the forum shares across all requests. That state
 * includes start time, query counter, data provider, language paths, cache and cookie names, site
 * info, forums, skins, user groups and notices. It then enforces the site-wide stop switch, the IP
 * lock check and hour-based closure. Admin pages, login and message pages are exempt from these
 * checks. Every field is static, so each construction overwrites the values that other code reads
 * through Globals. Site info must be loaded before the language paths are built, because the
 * language folder comes from it.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Caching;

using ValviNix.BBS.Data;
using ValviNix.BBS.Components;
using ValviNix.Config;
using ValviNix.XML;

namespace ValviNix.BBS.Globals
{
	/// <summary>
	/// Globals 的摘要说明。
	/// </summary>
	public class Globals
	{
		/// <summary>
		/// These are shared by every request in the application; a later constructor call replaces
		/// them.
		/// </summary>
		public static DateTime StartTime;
		public static int SQLQuery;
		public static IHDLabBBS IHDLabBBS;
		public static string CookiesName;
		public static string CacheName;
		public static ValviNixSkinCollection ValviNixSkinCollection;
		public static ValviNixForumCollection ValviNixForumCollection;
		public static Hashtable UserGroupCollection;
		public static ArrayList ValviNixNoticeCollection;

		public Globals()
		{
			#region 初始化论坛共有属性

			StartTime = System.DateTime.Now;
			// Flag marks admin ("valvinix_") pages and the login and message pages. Redirecting
			// the message page to itself would loop, and the stop and closure checks below are
			// skipped when Flag is set.
			bool Flag = false;
			// The version banner is written to the response before any redirect can happen.
			WriterHtmlCopyright();

			SQLQuery = 0;
			IHDLabBBS = DataProvider.Instance();

			// Request is assigned by its field initializer, which runs before this constructor
			// body.
			string CurrURL = Request.FilePath.ToLower();
			// Pages whose URL contains "valvinix_" sit one folder deeper, so language and cache
			// paths are resolved from "../"; their cookie name also drops "admin/".
			if (CurrURL.IndexOf("valvinix_") > -1)
			{
				Languages.LanguagePath = "../Languages/";
				// CacheName is the physical folder path with colons and backslashes removed, e.g.
				// "C:\site\bbs\" becomes "Csitebbs".
				CacheName = Config.Config.MapPath("../ValviNixBBS.aspx").Replace("ValviNixBBS.aspx","").Replace(":","").Replace("\\","");
				if (ValviNixXML.AppSettings("SetCookies") != "1")
				{
					string[] Tmp_ServerName = Request.ServerVariables["SCRIPT_NAME"].Split('/');
					// The script file name is cut out of SERVER_NAME+URL, e.g. "host" +
					// "/bbs/admin/valvinix_x.aspx" gives "host/bbs/admin/", then "host/bbs/" after
					// "admin/" is dropped.
					CookiesName = (Request.ServerVariables["SERVER_NAME"] + Request.ServerVariables["URL"]).Replace(Tmp_ServerName[Tmp_ServerName.Length-1],"").ToLower().Replace("admin/","");
				}
				Flag = true;
			}
			else if (CurrURL.IndexOf("valvinixlogin.aspx") > -1 || CurrURL.IndexOf("valvinixmessage.aspx") > -1)
			{
				Languages.LanguagePath = "Languages/";
				CacheName = Config.Config.MapPath("ValviNixBBS.aspx").Replace("ValviNixBBS.aspx","").Replace(":","").Replace("\\","");
				if (ValviNixXML.AppSettings("SetCookies") != "1")
				{
					string[] Tmp_ServerName = Request.ServerVariables["SCRIPT_NAME"].Split('/');
					CookiesName = (Request.ServerVariables["SERVER_NAME"] + Request.ServerVariables["URL"]).Replace(Tmp_ServerName[Tmp_ServerName.Length-1],"").ToLower();
				}
				Flag = true;
			}
			else
			{
				Languages.LanguagePath = "Languages/";
				CacheName = Config.Config.MapPath("ValviNixBBS.aspx").Replace("ValviNixBBS.aspx","").Replace(":","").Replace("\\","");
				if (ValviNixXML.AppSettings("SetCookies") != "1")
				{
					string[] Tmp_ServerName = Request.ServerVariables["SCRIPT_NAME"].Split('/');
					CookiesName = (Request.ServerVariables["SERVER_NAME"] + Request.ServerVariables["URL"]).Replace(Tmp_ServerName[Tmp_ServerName.Length-1],"").ToLower();
				}
			}
			// Must run before the language setup below, which reads hdlabbbsinfo[1,1] as a folder
			// segment.
			hdlabbbsinfo = IHDLabBBS.GetDefaultInfo();

			// 加载支持的 控件语言 
			Languages.LanguageCacheName = "ValviNixBBS_Language";
			Languages.GetSupportLanguage();

			XML.Language.Controls.CacheName = "ValviNixBBS_Controls";
			XML.Language.Controls.LanguagePath = Languages.LanguagePath + hdlabbbsinfo[1,1] + "/";
			XML.Language.Controls.Language = "Controls.xml";
		
			Languages.CacheName = "ValviNixBBS_EmailText";
			Languages.LanguagePath = Languages.LanguagePath + hdlabbbsinfo[1,1] + "/";
			Languages.Language = "EmailText.xml";
			LoadForum();
			LoadSkin();
			
			// With SetCookies set to "1", the computed cookie name was skipped above and the
			// configured one is used instead.
			if (ValviNixXML.AppSettings("SetCookies") == "1")
				CookiesName = ValviNixXML.AppSettings("CookiesName");

			UserGroupCollection = IHDLabBBS.UserGroupSetting();
			// 加载当前论坛的公告信息
			ValviNixNoticeCollection = IHDLabBBS.LoadAllNotice();
				
			// A value of "1" in [0,1] stops the forum: non-exempt pages go to the message page
			// with the BBS_ForumStop text.
			if (hdlabbbsinfo[0,1]=="1" && !Flag)
				HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=" + hdlabbbsinfo.BBS_ForumStop);

			
			//论坛时段关闭
			if (!Flag)
				ValviNixUsers.CheckLockIP();//检测是否在黑名单
			
			byte ValviNixStarts = 0;
			string[] Tmp_ValviNixHours = null;
			
			ForumContext forumcontext = new ForumContext();
			ValviNixForum hdlabforum = forumcontext.ValviNixForum;
			forumcontext = null;
			// The current forum's settings take precedence: index 7 is the closure switch and
			// index 8 the hour list. Otherwise the site values [2,1] and [3,1] are used.
			if (hdlabforum != null)
			{
				// Byte.Parse throws if the stored setting is not a number from 0 to 255.
				ValviNixStarts = Byte.Parse(hdlabforum.Forum_Setting[7]);
				Tmp_ValviNixHours = hdlabforum.Forum_Setting[8].Split('|');
			}
			else
			{
				ValviNixStarts = Byte.Parse(hdlabbbsinfo[2,1]);
				Tmp_ValviNixHours = hdlabbbsinfo[3,1].Split('|');
			}
			hdlabforum = null;
			
			//在用户当前用户组下，论坛时段关闭处理
			if (!Flag && ValviNixStarts == 1)
			{	
				// A list shorter than 24 entries is replaced by one that opens every hour.
				if (Tmp_ValviNixHours.Length < 24)
					Tmp_ValviNixHours="1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1".Split('|');
				// The entry for the current hour (0–23) decides closure; "0" sends the visitor to
				// the message page.
				if (Tmp_ValviNixHours[DateTime.Now.Hour] == "0")
					HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=本论坛在本时段内关闭，请在规定时间内访问。");
			}
			#endregion
		}

		private void LoadSkin()
		{
			ValviNixSkinCollection = IHDLabBBS.LoadAllSkin();
		}

		private void LoadForum()
		{
			ValviNixForumCollection = IHDLabBBS.LoadAllForum();
		}

		private HttpRequest Request = HttpContext.Current.Request;  

		#region 版本信息 =================

		private void WriterHtmlCopyright()
		{
			string _Version = typeof(Globals).Assembly.FullName;
			_Version = _Version.Substring(_Version.IndexOf("=")+1);
			_Version = _Version.Substring(0,_Version.IndexOf(","));
			string _Copyright = "\r\n<!-- ****************************************************************** -->" +
				"\r\n<!-- * ValviNixBBS V4 (" + _Version + ")                                      * -->" +
				"\r\n<!-- * ASP.NET BBS System                                             * -->" +
				"\r\n<!-- * http://www.forum-home.example/                                 * -->" +
				"\r\n<!-- * http://www.forum-project.example/                              * -->" +
				"\r\n<!-- * Vendor A http://www.vendor-a.example/                          * -->" +
				"\r\n<!-- * Vendor B http://www.vendor-b.example                           * -->" +
				"\r\n<!-- ****************************************************************** -->\r\n";
			
			HttpContext.Current.Response.Write(_Copyright);
		}

		#endregion


		#region 缓存数据

		/// <summary>
		/// This stays null until a Globals has been constructed, so ValviNixBBSInfo and
		/// ValviNixChkBadWords need that to happen first.
		/// </summary>
		private static ValviNixBBSInfo hdlabbbsinfo;

		public static ValviNixBBSInfo ValviNixBBSInfo
		{
			get{return hdlabbbsinfo;}
		}

		/// <summary>
		/// Only the cache entry "GetDefaultInfo" is written; hdlabbbsinfo keeps the old object
		/// until a constructor assigns it again.
		/// </summary>
		public static void UpdateValviNixBBSInfo(ValviNixBBSInfo bbsInfo)
		{
			ValviNixCache.ValviNixCache.AddCache(bbsInfo, 1, 7, "GetDefaultInfo");
			bbsInfo = null;
		}
		#endregion

		#region 脏字屏蔽

		/// <summary>
		/// [0,3] holds pipe-separated words and [1,3] the replacements, paired by index; a word
		/// with no replacement becomes "*". With words "foo|bar" and replacement "x", "foo bar"
		/// becomes "x *". Blank entries, such as one after a trailing pipe, are skipped.
		/// </summary>
		public static string ValviNixChkBadWords(string Str)
		{
			string[] bbsbadswords = hdlabbbsinfo[0,3].Split('|');
			string[] bbswordsreplace = hdlabbbsinfo[1,3].Split('|');

			for (int i = 0; i < bbsbadswords.Length; i++)
			{
				// Empty input, or text that replacements have emptied, returns at once.
				if (Str == "")
					return string.Empty;
				if (bbsbadswords[i].Trim() == "")
					continue;
				if (i < bbswordsreplace.Length)
					Str = Str.Replace(bbsbadswords[i].Trim(), bbswordsreplace[i]);
				else
					Str = Str.Replace(bbsbadswords[i], "*");
			}
			return Str;
		}

		#endregion 
		
		public static Hashtable ConnCollection = new System.Collections.Hashtable();
		//管理过的库名称

		public static bool CheckValviNixList(string tableName)
		{
			// The list is fetched on every call and scanned for an exact, case-sensitive name
			// match.
			System.Collections.ArrayList alist=Globals.IHDLabBBS.ValviNixList();

			ValviNixList HDLablist=null;

			foreach(object o in alist)
			{
				HDLablist=(ValviNixList)o;
				if(HDLablist.ValviNixName==tableName)
				{
					HDLablist=null;alist=null;
					return true;
				}

			}

			return false;
		}

	}
}
