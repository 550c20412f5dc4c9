/*
 * Works out who the current request belongs to and what they may do. GetUser reads the login
 * cookie, preferring one written earlier in the same request. It loads the member from the shared
 * cache or the data layer, checks ID, password and lock state, and otherwise falls back to a guest
 * kept in the session. SetPermission then attaches group or forum-specific permissions, and the
 * result is stored in HttpContext.Items. Login, logout and profile changes keep these stores in
 * step by rewriting the cookie, dropping or replacing the cache entry, and clearing the
 * per-request item.
 */
using System;
using System.Collections;
using System.Web;
using ValviNix.BBS.Enum;

namespace ValviNix.BBS.Components
{
	/// <summary>
	/// 当前用户：登录 Cookie（名称 Globals.CookiesName，Path 为 BBS_Cookies，值为
	/// "UserID|UrlEncode(UserName)|UserPassword|UserHidden"），会员资料按用户名缓存（20 分钟），游客保存在 Session 中。
	/// </summary>
	public class ValviNixUsers
	{
		/// <summary>
		/// 游客所在的会员组
		/// </summary>
		public const int GuestGroupID = 6;

		/// <summary>
		/// Per-request slot for the resolved user. It is removed whenever the login state changes,
		/// so the next GetUser builds the user again.
		/// </summary>
		private const string ItemKey = "ValviNixUsers.GetUser";
		/// <summary>
		/// Session key under which the guest object is kept.
		/// </summary>
		private const string GuestKey = "ValviNixGuest";

		private static string CacheKey(string userName)
		{
			// Lower-casing makes the key ignore case, so "ABC" and "abc" share one cache entry.
			// The board's CacheName is part of the key.
			return "ValviNixUser_" + Globals.Globals.CacheName + "_" + userName.ToLower();
		}

		private static HttpCookie ReadCookie()
		{
			return HttpContext.Current.Request.Cookies[Globals.Globals.CookiesName];
		}

		// 本次请求中写入（登录或清除）的登录 Cookie；Mono 不把 Response.Cookies 同步到 Request.Cookies，
		// 所以同一请求中先登录、再取当前用户（如发帖时填写用户名和密码）要从这里读
		private static HttpCookie WrittenCookie()
		{
			HttpCookieCollection written = HttpContext.Current.Response.Cookies;
			// Returns only a cookie that was actually written. AllKeys is checked first because
			// reading a missing name through Response.Cookies' indexer creates a new cookie there.
			return Array.IndexOf(written.AllKeys, Globals.Globals.CookiesName) > -1 ? written[Globals.Globals.CookiesName] : null;
		}

		// 登录 Cookie 的各项：0 UserID，1 UserName，2 UserPassword，3 UserHidden；没有 Cookie 时为 null
		private static string[] ReadLogin()
		{
			return ReadLogin(ReadCookie());
		}

		private static string[] ReadLogin(HttpCookie cookie)
		{
			if (cookie == null || cookie.Value == null) return null;
			// A value with fewer than four '|' parts is treated as no login.
			string[] login = cookie.Value.Split('|');
			if (login.Length < 4) return null;
			// Only the name is URL-decoded, which matches WriteUserCookies encoding only the name.
			// A '|' inside a name therefore can't break the split.
			login[1] = HttpUtility.UrlDecode(login[1]);
			return login;
		}

		/// <summary>
		/// 当前用户，从不为 null：Cookie 无效时为游客（UserID 为 0）。权限（UserGroupSetting、Master 等）按当前版面算出。
		/// </summary>
		public ValviNixUser GetUser
		{
			get
			{
				ValviNixUser user = (ValviNixUser)HttpContext.Current.Items[ItemKey];
				if (user == null)
				{
					user = LoadUser();
					// Permissions are worked out again each time the user is built, because they
					// depend on the current forum.
					SetPermission(user);
					// 在 Globals 载入会员组设置之前（应用程序的第一个请求）不保存
					if (Globals.Globals.UserGroupCollection != null) HttpContext.Current.Items[ItemKey] = user;
				}
				return user;
			}
		}

		private static ValviNixUser LoadUser()
		{
			// A cookie written earlier in this request, by login or by EmptyCookies, takes
			// precedence over the incoming one. The cookie EmptyCookies writes has no four-part
			// value, so that request is treated as a guest.
			string[] login = ReadLogin(WrittenCookie() ?? ReadCookie());
			int userID;
			// The ID must parse and be positive. "0" or non-numeric text falls through to the
			// guest.
			if (login != null && int.TryParse(login[0], out userID) && userID > 0)
			{
				string userName = login[1];
				if (userName != "")
				{
					string key = CacheKey(userName);
					// The shared cache is tried first. On a miss, the data layer is asked and the
					// result is cached under the same key.
					ValviNixUser user = (ValviNixUser)ValviNix.ValviNixCache.ValviNixCache.ReadObject(key);
					if (user == null)
					{
						user = new ValviNixUser();
						user.UserID = userID;
						user.UserName = userName;
						// The data layer receives an object with only ID and name set. A null
						// result is not cached and leads to the guest path.
						user = Globals.Globals.IHDLabBBS.ValviNixGetUser(user);
						if (user != null) ValviNix.ValviNixCache.ValviNixCache.AddCache(user, 20, 3, key);
					}
					// The loaded row must agree with the cookie on ID and stored password and must
					// be unlocked. Any mismatch, such as a password changed since login, yields
					// the guest instead of the member.
					if (user != null && user.UserID == userID && user.UserPassword == login[2] && user.UserIsLocked == 0)
						return user;
				}
			}

			// Without a session, a new guest is built each time the user is loaded.
			ValviNixUser guest = HttpContext.Current.Session == null ? null : (ValviNixUser)HttpContext.Current.Session[GuestKey];
			if (guest == null)
			{
				guest = new ValviNixUser();
				guest.UserName = "游客";
				guest.UserGroupID = GuestGroupID;
				guest.UserGroup = "游客";
				// Guests get fixed-size arrays filled with "" or "0", so code that indexes
				// UserInfo, UserSetting, UserSmsList or UserToday doesn't meet null.
				guest.UserInfo = new string[15] { "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
				guest.UserSetting = new string[] { "0", "0", "0" };
				guest.UserSmsList = new string[] { "0", "0", "" };
				guest.UserToday = new string[] { "0", "0", "0" };
				if (HttpContext.Current.Session != null) HttpContext.Current.Session[GuestKey] = guest;
			}
			return guest;
		}

		// 权限：会员组设置，在版面中时用户或会员组的特殊权限优先（FoundUserPer）
		private static void SetPermission(ValviNixUser user)
		{
			string setting = null;
			Hashtable groups = Globals.Globals.UserGroupCollection;
			// Group settings are looked up by UserGroupID in the global table. A missing group
			// leaves setting null.
			if (groups != null && groups[user.UserGroupID] != null) setting = groups[user.UserGroupID].ToString();

			user.FoundUserPer = false;
			user.ForumMaster = false;
			ValviNixForum forum = new ForumContext().ValviNixForum;
			if (forum != null)
			{
				// Inside a forum, the member's own special setting is tried first (never for
				// guests), then the group's. The first non-empty one replaces the group setting
				// and sets FoundUserPer.
				string specialSetting = user.UserID > 0 ? Globals.Globals.IHDLabBBS.GetUserSpecil(user.UserID, forum.ForumID, SpecilType.User) : "";
				if (specialSetting == null || specialSetting == "") specialSetting = Globals.Globals.IHDLabBBS.GetUserSpecil(user.UserGroupID, forum.ForumID, SpecilType.Group);
				if (specialSetting != null && specialSetting != "")
				{
					setting = specialSetting;
					user.FoundUserPer = true;
				}
				// The moderator list is split on '|' and ',', trimmed and compared ignoring case.
				// "abc, Def" makes user "def" a moderator of this forum.
				if (user.UserID > 0)
					foreach (string name in forum.ForumMaster.Split('|', ','))
						if (String.Compare(name.Trim(), user.UserName, true) == 0) user.ForumMaster = true;
			}
			// With no setting at all, 64 "0" entries are built: "0" followed by 63 commas, each
			// turned into ",0".
			user.UserGroupSetting = setting == null ? ("0" + new string(',', 63).Replace(",", ",0")).Split(',') : setting.Split(',');
			// Groups 1 and 2 give Master and SuperForumMaster, and neither ever applies to a
			// guest.
			user.Master = user.UserID > 0 && user.UserGroupID == 1;
			user.SuperForumMaster = user.UserID > 0 && user.UserGroupID == 2;
		}

		/// <summary>
		/// 有登录 Cookie 但对应的用户不存在、密码不符或已锁定时，清除 Cookie
		/// </summary>
		public void CheckUserTure()
		{
			// Checks the incoming cookie. If GetUser still yields a guest while that cookie
			// exists, the cookie failed the checks in LoadUser.
			if (ReadCookie() != null && GetUser.UserID == 0) EmptyCookies();
		}

		/// <summary>
		/// 登录成功后写入登录 Cookie，保存期限取自 user.UserCookies
		/// </summary>
		public static void WriteUserCookies(ValviNixUser user)
		{
			// The field order must match ReadLogin: ID, URL-encoded name, password, UserHidden.
			HttpCookie cookie = new HttpCookie(Globals.Globals.CookiesName, user.UserID + "|" + HttpUtility.UrlEncode(user.UserName) + "|" + user.UserPassword + "|" + user.UserHidden);
			cookie.Path = Globals.Globals.ValviNixBBSInfo.BBS_Cookies;
			cookie.HttpOnly = true;
			// Any other UserCookies value leaves Expires unset, which makes it a session cookie.
			switch (user.UserCookies)
			{
				case UserCookies.Day: cookie.Expires = DateTime.Now.AddDays(1); break;
				case UserCookies.Month: cookie.Expires = DateTime.Now.AddMonths(1); break;
				case UserCookies.Year: cookie.Expires = DateTime.Now.AddYears(1); break;
			}
			HttpContext.Current.Response.Cookies.Set(cookie);
			// The user object is cached and the per-request item is dropped. A later GetUser in
			// this same request then rebuilds the user from this cookie and cache.
			ValviNix.ValviNixCache.ValviNixCache.AddCache(user, 20, 3, CacheKey(user.UserName));
			HttpContext.Current.Items.Remove(ItemKey);
		}

		/// <summary>
		/// 删除登录 Cookie
		/// </summary>
		public static void EmptyCookies()
		{
			HttpCookie cookie = new HttpCookie(Globals.Globals.CookiesName);
			cookie.Path = Globals.Globals.ValviNixBBSInfo.BBS_Cookies;
			// A past expiry tells the browser to delete the cookie. The Path has to equal the one
			// used when writing, or the browser keeps the original.
			cookie.Expires = DateTime.Now.AddYears(-1);
			HttpContext.Current.Response.Cookies.Set(cookie);
		}

		/// <summary>
		/// 退出：清除当前用户的缓存和 Session
		/// </summary>
		public static void UserLogout()
		{
			string[] login = ReadLogin();
			// Uses the incoming cookie to find which member's cache entry to drop. The cookie
			// itself is not cleared here.
			if (login != null && login[1] != "") ValviNix.ValviNixCache.ValviNixCache.RemoveObject(CacheKey(login[1]));
			if (HttpContext.Current.Session != null) HttpContext.Current.Session.Remove(GuestKey);
			HttpContext.Current.Items.Remove(ItemKey);
		}

		/// <summary>
		/// 用户资料已改变：清除该用户的缓存，下次使用时重新读取（Add 与 Clear 相同）
		/// </summary>
		public static void UpdateCacheUser(string userName, CacheUserMode mode)
		{
			// A null or empty name is ignored. Otherwise the entry is removed, so the next
			// LoadUser for that name queries the data layer again.
			if (userName != null && userName != "") ValviNix.ValviNixCache.ValviNixCache.RemoveObject(CacheKey(userName));
		}

		/// <summary>
		/// 数据库中的用户资料已改变，下次使用时重新读取
		/// </summary>
		public void NeedUpdate(string userName)
		{
			UpdateCacheUser(userName, CacheUserMode.Clear);
		}

		/// <summary>
		/// 保存改动过的当前用户（在线跟踪用的 ForumID、LastTime 等）
		/// </summary>
		public void UpdateUserData(ValviNixUser user)
		{
			// Members go back to the shared cache under their name key. Guests (UserID 0) go back
			// to the session when one exists.
			if (user.UserID > 0)
				ValviNix.ValviNixCache.ValviNixCache.AddCache(user, 20, 3, CacheKey(user.UserName));
			else if (HttpContext.Current.Session != null)
				HttpContext.Current.Session[GuestKey] = user;
		}

		/// <summary>
		/// 当前用户的在线记录，sInfo 为所在页面的说明
		/// </summary>
		public ValviNixOnline ValviNixOnline(string sInfo, ValviNixUser user)
		{
			ValviNixOnline online = new ValviNixOnline();
			online.UserID = user.UserID;
			online.UserName = user.UserName;
			online.UserGroup = user.UserGroup;
			// Scans every group. If several share the ID, the last one's picture wins, and no
			// match leaves the field "".
			foreach (object item in Globals.Globals.IHDLabBBS.ValviNixUserGroups())
			{
				BaseUserGroup group = (BaseUserGroup)item;
				if (group.UserGroupID == user.UserGroupID) online.UserGroupPic = group.UserGroupPic;
			}
			online.UserIP = ValviNix.Config.Config.UserTrueIP();
			ValviNix.Browser.ValviNixBrowser browser = new ValviNix.Browser.ValviNixBrowser();
			online.Browser = browser.Browser + browser.Version + "|" + browser.PlatForm;
			// The page description is cut to its first 255 characters.
			online.UserStats = sInfo.Length > 255 ? sInfo.Substring(0, 255) : sInfo;
			online.ForumID = user.ForumID;
			online.ComeTime = DateTime.Now;
			// ComeTime is the current time, while LastTime comes from the user object.
			online.LastTime = user.LastTime;
			online.UserHidden = user.UserHidden;
			return online;
		}

		/// <summary>
		/// 访问者 IP 在限制 IP 列表中时转到提示页面
		/// </summary>
		public static void CheckLockIP()
		{
			// When the visitor's IP is on the lock list, the visitor is sent to the message page;
			// Response.Redirect also ends the current response.
			if (Controls.ValviNixShowFrom.IPIsLocked(ValviNix.Config.Config.UserTrueIP()))
				HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您的IP已经被限制访问本论坛。");
		}
	}
}
