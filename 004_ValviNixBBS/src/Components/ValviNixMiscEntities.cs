/*
 * Data holders for online users, logs, friends, favourites, links, skins and search filters, plus
 * ValviNixIPAddress, which also works on the IP lock list. ShowUserFrom asks the admin data
 * layer's IP search for a range matching an address and formats its place. LockIP and UnLockIP
 * read the '|'-separated BBS_LockIP string from the global board info, rebuild it, and pass the
 * new string to the admin data layer.
 */
using System;
using System.Web;

namespace ValviNix.BBS.Components
{
	/// <summary>
	/// 在线用户
	/// </summary>
	public class ValviNixOnline
	{
		public int UserID { get; set; }
		public string UserName { get; set; } = "";
		public string UserGroup { get; set; } = "";
		public string UserGroupPic { get; set; } = "";
		public string UserIP { get; set; } = "";
		/// <summary>
		/// 当前所在页面的说明
		/// </summary>
		public string UserStats { get; set; } = "";
		public string Browser { get; set; } = "";
		public DateTime ComeTime { get; set; } = DateTime.Now;
		public DateTime LastTime { get; set; } = DateTime.Now;
		/// <summary>
		/// 所在版面，0 为不在任何版面
		/// </summary>
		public int ForumID { get; set; }
		public byte UserHidden { get; set; }
	}

	/// <summary>
	/// 在线列表脚本用的数据
	/// </summary>
	public class ValviNixShowOnline
	{
		public string OnlineStr { get; set; } = "";
		public int OnlineCount { get; set; }
	}

	/// <summary>
	/// 日志
	/// </summary>
	public class ValviNixLog
	{
		public int LogID { get; set; }
		/// <summary>
		/// 1 登录/管理,2 积分,3 管理（见 Log_List）
		/// </summary>
		public byte LogType { get; set; }
		public int PostID { get; set; }
		public int ForumID { get; set; }
		public string Oobject { get; set; } = "";
		public string Author { get; set; } = "";
		public string AuthorIP { get; set; } = "";
		public string Content { get; set; } = "";
		public DateTime PublicTime { get; set; } = DateTime.Now;
	}

	/// <summary>
	/// 好友
	/// </summary>
	public class ValviNixFriend
	{
		public int FriendID { get; set; }
		public int UserID { get; set; }
		public string UserName { get; set; } = "";
		public string FriendName { get; set; } = "";
		public byte FGroupID { get; set; }
		/// <summary>
		/// 分组名，显示时填写
		/// </summary>
		public string FriendGroup { get; set; } = "";
		public string QQ { get; set; } = "";
		public string HomePage { get; set; } = "";
		public DateTime PassedTime { get; set; } = DateTime.Now;
	}

	/// <summary>
	/// 收藏
	/// </summary>
	public class ValviNixFav
	{
		public int FavID { get; set; }
		public int UserID { get; set; }
		public string UserName { get; set; } = "";
		public string Topic { get; set; } = "";
		public string PostUrl { get; set; } = "";
	}

	/// <summary>
	/// 友情链接
	/// </summary>
	public class ValviNixLink
	{
		public int LinkID { get; set; }
		public string LinkName { get; set; } = "";
		public string LinkReadme { get; set; } = "";
		public string LinkUrl { get; set; } = "";
		public string LogoUrl { get; set; } = "";
		public byte IsLogo { get; set; }
		/// <summary>
		/// 列表显示时填写的 HTML
		/// </summary>
		public string TempString { get; set; } = "";
	}

	/// <summary>
	/// 皮肤的基本设置（模板目录）
	/// </summary>
	public class ValviNixSkin
	{
		public int SkinID { get; set; }
		public string Template { get; set; } = "";
		public string ChildTemplate { get; set; } = "";
		public string AdminTemplate { get; set; } = "";
		public string AdminChildTemplate { get; set; } = "";
		public string ValviNixJs { get; set; } = "";
	}

	/// <summary>
	/// 附件搜索条件
	/// </summary>
	public class ValviNixFileSearch
	{
		public int SearchType { get; set; }
		/// <summary>
		/// Paging starts at page 1, while PageSize starts at 0 until the caller sets it.
		/// </summary>
		public int CurrentPage { get; set; } = 1;
		public int PageSize { get; set; }
		public int ForumID { get; set; }
		public int DownCount { get; set; }
		public byte DownCheck { get; set; }
		public int ViewCount { get; set; }
		public byte ViewCheck { get; set; }
		public int UpLoadTime { get; set; }
		public byte UpLoadTimeCheck { get; set; }
		public string UserName { get; set; } = "";
		public byte UserNameCheck { get; set; }
		public string FileReadme { get; set; } = "";
		public byte ReadmeCheck { get; set; }
		public int FileSize { get; set; }
		public byte SizeType { get; set; }
		public byte FileType { get; set; }
		public string FileExt { get; set; } = "";
	}

	/// <summary>
	/// IP 地址段及其所在地；也用于查看 IP 来源和锁定、解锁 IP
	/// </summary>
	public class ValviNixIPAddress
	{
		public string BeginIP { get; set; } = "";
		public string EndIP { get; set; } = "";
		public string Country { get; set; } = "";
		public string City { get; set; } = "";
		/// <summary>
		/// 编辑时原来的起止 IP
		/// </summary>
		public string OldBeginIP { get; set; } = "";
		public string OldEndIP { get; set; } = "";
		/// <summary>
		/// 起止 IP 的数值（IP 库删除一段时按它找）
		/// </summary>
		public double BeginIPNum { get; set; }
		public double EndIPNum { get; set; }

		/// <summary>
		/// IP 所在地（已 HTML 编码），在 IP 库中找不到时为“未知”
		/// </summary>
		public string ShowUserFrom(string ip)
		{
			// Only the first returned entry is used. A null or empty result gives “未知”.
			ValviNixCollection found = new Data.Admin.ValviNixIPAddress().ValviNixSearchIP(ip, "", "", 1, 1);
			if(found == null || found.Count == 0) return "未知";
			ValviNixIPAddress address = (ValviNixIPAddress)found[0];
			// Trim removes the joining space when Country or City is empty, so Country "X" with
			// City "" gives "X". The text is HTML-encoded for direct output.
			return HttpUtility.HtmlEncode((address.Country + " " + address.City).Trim());
		}

		/// <summary>
		/// 把 IP 加入限制 IP 列表（BBS_LockIP，'|' 分隔）
		/// </summary>
		public void LockIP(string ip)
		{
			// A null list is treated as empty.
			string list = Globals.Globals.ValviNixBBSInfo.BBS_LockIP ?? "";
			if(("|" + list + "|").IndexOf("|" + ip + "|") > -1) return;
			new Data.Admin.ValviNixBBSInfo().BBS_LockIP(list.Trim('|') == "" ? ip : list + "|" + ip);
		}

		/// <summary>
		/// 从限制 IP 列表中去掉锁定该 IP 的各项（含匹配它的 * 通配项）
		/// </summary>
		public void UnLockIP(string ip)
		{
			string[] items = (Globals.Globals.ValviNixBBSInfo.BBS_LockIP ?? "").Split('|');
			string[] parts = (ip ?? "").Split('.');
			string list = "";
			foreach(string item in items)
			{
				if(item.Trim() == "" || Matches(item.Trim().Split('.'), parts)) continue;
				// Kept entries are joined again with '|' in their original order and untrimmed.
				list += (list == "" ? "" : "|") + item;
			}
			// The list is always written back, even when nothing was removed.
			new Data.Admin.ValviNixBBSInfo().BBS_LockIP(list);
		}

		// 与 ValviNixShowFrom.IPIsLocked 相同的规则：四段逐段相等，或该段含 *
		private static bool Matches(string[] pattern, string[] ip)
		{
			// Both the pattern and the ip must have exactly four dot-separated parts, so a
			// malformed entry or address never matches.
			if(pattern.Length != 4 || ip.Length != 4) return false;
			for(int i = 0; i < 4; i++)
				if(pattern[i] != ip[i] && pattern[i].IndexOf("*") == -1) return false;
			return true;
		}
	}
}
