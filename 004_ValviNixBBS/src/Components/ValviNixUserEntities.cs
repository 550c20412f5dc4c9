/*
 * Data holders for users, user groups, grades, user classes, admin accounts and user search
 * filters. ValviNixUser extends BaseUser with the profile columns and exposes the seven contact
 * slots of UserIM through read-only properties. It also carries permission fields that
 * ValviNixUsers fills in for each request. ValviNixUserGrade extends BaseUserGroup with grade data
 * in the same way.
 */
using System;
using ValviNix.BBS.Enum;

namespace ValviNix.BBS.Components
{
	/// <summary>
	/// 用户基本资料（ValviNixUser 表中各类用户行共有的列）
	/// </summary>
	public class BaseUser
	{
		public int UserID { get; set; }
		public string UserName { get; set; } = "";
		public string UserEmail { get; set; } = "";
		public byte UserSex { get; set; }
		public string UserGroup { get; set; } = "";
		public int UserGroupID { get; set; }
		public string UserGrade { get; set; } = "";
		public string UserGradePic { get; set; } = "";
	}

	/// <summary>
	/// 论坛用户：ValviNixUser 表的一行，加上当前用户服务算出的权限
	/// </summary>
	public class ValviNixUser : BaseUser
	{
		/// <summary>
		/// ValviNixUsers compares this as plain text with the third field of the login cookie, and
		/// writes it into that cookie at login.
		/// </summary>
		public string UserPassword { get; set; } = "";
		public string UserQuestion { get; set; } = "";
		public string UserAnswer { get; set; } = "";
		public DateTime UserRegTime { get; set; } = DateTime.Now;
		public DateTime UserLastLogin { get; set; } = DateTime.Now;
		public int UserLoginNum { get; set; }
		public string UserLastIP { get; set; } = "";
		/// <summary>
		/// Any non-zero value makes ValviNixUsers reject the login cookie and treat the request as
		/// a guest.
		/// </summary>
		public byte UserIsLocked { get; set; }
		public string UserFace { get; set; } = "";
		public byte FaceWidth { get; set; }
		public byte FaceHeight { get; set; }
		public string UserBirthday { get; set; } = "";
		/// <summary>
		/// 七个联系方式，顺序固定：0 主页,1 QQ,2 ICQ,3 MSN,4 Yahoo,5 AIM,6 UC（修改资料按此顺序写入）；下面的只读属性取自这里。
		/// </summary>
		public string[] UserIM { get; set; } = new string[] { "", "", "", "", "", "", "" };
		/// <summary>
		/// Each contact property reads one fixed slot through IM. A shorter or null UserIM array
		/// gives "" for the missing slots instead of throwing.
		/// </summary>
		public string HomePage { get { return IM(0); } }
		public string QQ { get { return IM(1); } }
		public string ICQ { get { return IM(2); } }
		public string MSN { get { return IM(3); } }
		public string Yahoo { get { return IM(4); } }
		public string UserAIM { get { return IM(5); } }
		public string UC { get { return IM(6); } }
		public string UserSign { get; set; } = "";
		public string UserTitle { get; set; } = "";
		public string UserClassName { get; set; } = "";
		public int UserTopicNum { get; set; }
		public int UserPostNum { get; set; }
		public int UserBestTopic { get; set; }
		public int UserDelTopic { get; set; }
		public int UserMoney { get; set; }
		public int UserExperience { get; set; }
		public int UserPower { get; set; }
		public int UserCP { get; set; }
		public string UserPhoto { get; set; } = "";
		public string UserFriendGroup { get; set; } = "";
		/// <summary>
		/// These arrays are null until loaded. The guest that ValviNixUsers builds gets UserInfo
		/// with 15 entries and three entries in each of UserSetting, UserSmsList and UserToday.
		/// </summary>
		public string[] UserInfo { get; set; }
		public string[] UserSetting { get; set; }
		/// <summary>
		/// Written as the fourth field of the login cookie.
		/// </summary>
		public byte UserHidden { get; set; }
		public string[] UserSmsList { get; set; }
		public string[] UserToday { get; set; }
		public byte UserIsVIP { get; set; }
		public DateTime UserVIPOver { get; set; } = DateTime.Now;
		public string UserViews { get; set; } = "";
		/// <summary>
		/// Starts at MinValue, unlike the other dates, so a user with no recorded post reads as
		/// earlier than any real time.
		/// </summary>
		public DateTime LastPostTime { get; set; } = DateTime.MinValue;
		/// <summary>
		/// 登录时选择的 Cookie 保存期限
		/// </summary>
		public UserCookies UserCookies { get; set; }

		// 以下由当前用户服务（ValviNixUsers）填写
		/// <summary>
		/// 当前会员组的权限设置，按逗号拆开
		/// </summary>
		public string[] UserGroupSetting { get; set; }
		/// <summary>
		/// 是否使用了针对用户或版面的特殊权限
		/// </summary>
		public bool FoundUserPer { get; set; }
		/// <summary>
		/// ValviNixUsers sets this to true only for a logged-in member of group 1.
		/// </summary>
		public bool Master { get; set; }
		/// <summary>
		/// ValviNixUsers sets this to true only for a logged-in member of group 2.
		/// </summary>
		public bool SuperForumMaster { get; set; }
		/// <summary>
		/// 是否为当前版面的版主
		/// </summary>
		public bool ForumMaster { get; set; }
		public string ForumMasterList { get; set; } = "";
		/// <summary>
		/// 在线跟踪：用户当前所在版面和最后刷新时间
		/// </summary>
		public int ForumID { get; set; }
		/// <summary>
		/// Has no initializer, so it stays DateTime.MinValue until set. ValviNixUsers copies it
		/// into the online record as LastTime.
		/// </summary>
		public DateTime LastTime { get; set; }

		/// <summary>
		/// Null-safe read: a null array, an index past its end, or a null slot all give "".
		/// </summary>
		private string IM(int i)
		{
			return (UserIM != null && i < UserIM.Length && UserIM[i] != null) ? UserIM[i] : "";
		}
	}

	/// <summary>
	/// 会员组（ValviNixUserGroups 表的一行）
	/// </summary>
	public class BaseUserGroup
	{
		public int UserGroupID { get; set; }
		public string UserGroupName { get; set; } = "";
		public string UserGroupPic { get; set; } = "";
		public string UserGradePic { get; set; } = "";
		public int UserCount { get; set; }
	}

	/// <summary>
	/// 会员组及积分等级
	/// </summary>
	public class ValviNixUserGrade : BaseUserGroup
	{
		public string UserGradeName { get; set; } = "";
		public int ParentID { get; set; }
		public int LeastPost { get; set; }
		public byte IsShow { get; set; }
		/// <summary>
		/// Starts as "" like the other text fields.
		/// </summary>
		public string Enabled { get; set; } = "";
	}

	/// <summary>
	/// 用户门派
	/// </summary>
	public class ValviNixUserClass
	{
		public int UserClassID { get; set; }
		public string UserClassName { get; set; } = "";
	}

	/// <summary>
	/// 后台管理员帐号
	/// </summary>
	public class ValviNixAdmin
	{
		public int AdminID { get; set; }
		public string AdminName { get; set; } = "";
		public string AdminPassword { get; set; } = "";
		public string FrontUser { get; set; } = "";
		public string AdminFlag { get; set; } = "";
		public DateTime LastLogin { get; set; } = DateTime.Now;
		public string AdminLastIP { get; set; } = "";
		public DateTime LastActiveTime { get; set; } = DateTime.Now;
		public int LoginNum { get; set; }
		public byte IsLocked { get; set; }
		public byte EnableMulti { get; set; }
	}

	/// <summary>
	/// 用户搜索条件
	/// </summary>
	public class UserSearch
	{
		public int SearchType { get; set; }
		/// <summary>
		/// Paging starts at page 1. PageSize and MaxList start at 0.
		/// </summary>
		public int CurrentPage { get; set; } = 1;
		public int PageSize { get; set; }
		public int MaxList { get; set; }
		public int UserGroupID { get; set; }
		public string UserName { get; set; } = "";
		public byte ChkUserName { get; set; }
		public string UserGradeName { get; set; } = "";
		public string UserEmail { get; set; } = "";
		public string UserIM { get; set; } = "";
		public string UserLastIP { get; set; } = "";
		public string UserTitle { get; set; } = "";
		public string UserSign { get; set; } = "";
		public string UserReal { get; set; } = "";
		public byte LoginNum { get; set; }
		public int LoginSearch { get; set; }
		public byte NotLoginNum { get; set; }
		public int NotLoginSearch { get; set; }
		public byte RegNum { get; set; }
		public int RegSearch { get; set; }
		public byte PostNum { get; set; }
		public int PostSearch { get; set; }
	}
}
