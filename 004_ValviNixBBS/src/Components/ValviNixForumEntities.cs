/*
 * Data holders for forums, topics, posts, votes, notices and post tables, filled by the data layer
 * and read by pages. The only logic is in ValviNixForumCollection, which keeps the ordered forum
 * list next to a hashtable so ForumContext can fetch a forum by "ValviNixForum"+ForumID. String
 * properties start as "" and DateTime properties as the moment the object is built, so unfilled
 * fields read as empty text and "now" instead of null. Apart from ValviNixPost.UserIM, the
 * string-array properties start as null.
 */
using System;
using System.Collections;

namespace ValviNix.BBS.Components
{
	/// <summary>
	/// 论坛版面（ValviNixForum 表的一行）
	/// </summary>
	public class ValviNixForum
	{
		public int ForumID { get; set; }
		public string ForumName { get; set; } = "";
		public string ForumReadme { get; set; } = "";
		public int ParentID { get; set; }
		public int ClassParentID { get; set; }
		/// <summary>
		/// 上级版面链，'|' 分隔
		/// </summary>
		public string ParentStr { get; set; } = "";
		public int ForumDepth { get; set; }
		public int ForumOrders { get; set; }
		public int ForumChild { get; set; }
		/// <summary>
		/// 版主用户名列表
		/// </summary>
		public string ForumMaster { get; set; } = "";
		/// <summary>
		/// 认证用户名，'|' 分隔
		/// </summary>
		public string ForumUsers { get; set; } = "";
		public string ForumPic { get; set; } = "";
		/// <summary>
		/// 显示用的版主链接（HTML）
		/// </summary>
		public string ShowForumMaster { get; set; } = "";
		/// <summary>
		/// 显示用的版面图片（HTML）
		/// </summary>
		public string ShowForumPic { get; set; } = "";
		/// <summary>
		/// 版面列表中的状态图片（HTML），显示时填写
		/// </summary>
		public string ForumShowPic { get; set; } = "";
		/// <summary>
		/// 区置顶主题 ID，逗号分隔
		/// </summary>
		public string AreaTopList { get; set; } = "";
		public int SkinID { get; set; }
		public int StyleID { get; set; }
		public int TodayPost { get; set; }
		public int TotalPost { get; set; }
		public int TotalTopic { get; set; }
		/// <summary>
		/// Set when the object is built, so a forum whose last date was never filled reports its
		/// construction time.
		/// </summary>
		public DateTime LastDate { get; set; } = DateTime.Now;
		/// <summary>
		/// 版面设置，Forum_Setting 列按逗号拆开
		/// </summary>
		public string[] Forum_Setting { get; set; }
		/// <summary>
		/// 版面积分设置，Forum_UserSetting 列按逗号拆开
		/// </summary>
		public string[] Forum_UserSetting { get; set; }
		/// <summary>
		/// 版面广告，ForumAds 列按 '$' 拆开
		/// </summary>
		public string[] ForumAds { get; set; }
	}

	/// <summary>
	/// 全部版面：按显示顺序枚举 ValviNixForum，并可用 "ValviNixForum"+ForumID 取出
	/// </summary>
	public class ValviNixForumCollection : ArrayList
	{
		/// <summary>
		/// Maps "ValviNixForum"+ForumID to the forum object. Only Add fills it, so a forum has to
		/// go in through Add to be found by key.
		/// </summary>
		private Hashtable keys = new Hashtable();

		/// <summary>
		/// String-key lookup next to ArrayList's int index. It returns null for an unknown key, for
		/// example "ValviNixForum9" when no forum 9 was added.
		/// </summary>
		public object this[string key]
		{
			get { return keys[key]; }
		}

		public override int Add(object value)
		{
			// Values that are not a ValviNixForum are still appended to the list but get no key.
			ValviNixForum forum = value as ValviNixForum;
			// A second forum with the same ForumID replaces the first in the key table, while both
			// stay in the list. The key lookup then returns the later one.
			if(forum != null) keys["ValviNixForum" + forum.ForumID] = forum;
			// Returns the list index, as ArrayList.Add does, so callers relying on that value
			// still get it.
			return base.Add(value);
		}
	}

	/// <summary>
	/// 主题（ValviNixTopic 表的一行）
	/// </summary>
	public class ValviNixTopicList
	{
		public int TopicID { get; set; }
		public string Title { get; set; } = "";
		public int ForumID { get; set; }
		public int ReplyCount { get; set; }
		public string UserName { get; set; } = "";
		public int UserID { get; set; }
		/// <summary>
		/// Defaults to construction time, like LastPostTime below, until the data layer sets it.
		/// </summary>
		public DateTime PublicTime { get; set; } = DateTime.Now;
		public int ReadCount { get; set; }
		public string Expression { get; set; } = "";
		public int VoteCount { get; set; }
		public int VoteID { get; set; }
		/// <summary>
		/// 最后回复信息，'$' 拆开的 8 段
		/// </summary>
		public string[] LastPostInfo { get; set; }
		/// <summary>
		/// Set at construction, so a topic with no recorded reply time sorts and displays as "now".
		/// </summary>
		public DateTime LastPostTime { get; set; } = DateTime.Now;
		public byte TopicType { get; set; }
		public byte TopicScore { get; set; }
		public int MarkUser { get; set; }
		public byte IsTop { get; set; }
		public int IsLocked { get; set; }
		public byte IsBest { get; set; }
		public byte IsVote { get; set; }
		public byte IsReading { get; set; }
		public string ReadUser { get; set; } = "";
		/// <summary>
		/// Stored as text, so it comes back as "" and not null when the row has no value.
		/// </summary>
		public string PostTable { get; set; } = "";
		// 以下在列表显示时填写
		public string TopicNewIco { get; set; } = "";
		public string StatePic { get; set; } = "";
		public string TreeNode { get; set; } = "";
		public string PageList { get; set; } = "";
		public string LastUpdateUrl { get; set; } = "";
	}

	/// <summary>
	/// 帖子及其作者资料，用于显示帖子
	/// </summary>
	public class ValviNixPost : BaseUser
	{
		/// <summary>
		/// The author's identity fields (UserID, UserName, email, sex, group and grade) come from
		/// BaseUser. One object therefore carries both the post and its author for display.
		/// </summary>
		public int PostID { get; set; }
		public int RootID { get; set; }
		public int ParentID { get; set; }
		public int ForumID { get; set; }
		public string Topic { get; set; } = "";
		public string Content { get; set; } = "";
		public DateTime PublicTime { get; set; } = DateTime.Now;
		public int Length { get; set; }
		public int Orders { get; set; }
		public int Layer { get; set; }
		public string AuthorIP { get; set; } = "";
		public string Expression { get; set; } = "";
		public byte IsSign { get; set; }
		public string PostBuyUser { get; set; } = "";
		public byte IsBest { get; set; }
		public int IsLocked { get; set; }
		public string UBBCodes { get; set; } = "";
		public DateTime UserRegTime { get; set; } = DateTime.Now;
		public DateTime UserLastLogin { get; set; } = DateTime.Now;
		public int UserLoginNum { get; set; }
		public string UserLastIP { get; set; } = "";
		public byte UserIsLocked { get; set; }
		public string UserFace { get; set; } = "";
		public byte FaceWidth { get; set; }
		public byte FaceHeight { get; set; }
		public string UserBirthday { get; set; } = "";
		/// <summary>
		/// Seven empty slots by default, the same length as ValviNixUser.UserIM, so display code
		/// indexing slots 0 to 6 works on an unfilled post.
		/// </summary>
		public string[] UserIM { get; set; } = new string[] { "", "", "", "", "", "", "" };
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
		public byte UserHidden { get; set; }
		// 以下在显示时填写
		public string UserOnlinePic { get; set; } = "";
		public string Floor { get; set; } = "";
		public string Action { get; set; } = "";
	}

	/// <summary>
	/// 要保存或编辑的帖子
	/// </summary>
	public class ValviNixSavePost
	{
		public int PostID { get; set; }
		public int TopicID { get; set; }
		public int ParentID { get; set; }
		public int ForumID { get; set; }
		public string PostTable { get; set; } = "";
		public string UserName { get; set; } = "";
		public int UserID { get; set; }
		public string Title { get; set; } = "";
		public string Topic { get; set; } = "";
		public string Content { get; set; } = "";
		public string Expression { get; set; } = "";
		public DateTime PublicTime { get; set; } = DateTime.Now;
		public int Length { get; set; }
		public int Layer { get; set; }
		public string AuthorIP { get; set; } = "";
		/// <summary>
		/// IsSign and IsTop are int here, while ValviNixPost.IsSign and ValviNixTopicList.IsTop are
		/// byte, so copying between them needs a cast.
		/// </summary>
		public int IsSign { get; set; }
		public byte IsEmail { get; set; }
		public int IsLocked { get; set; }
		public int IsTop { get; set; }
		public byte IsBest { get; set; }
		public byte TopicMode { get; set; }
		public byte TopicType { get; set; }
		public string UBBCodes { get; set; } = "";
		/// <summary>
		/// Null unless the caller sets it; no empty array is supplied.
		/// </summary>
		public string[] UpFiles { get; set; }
	}

	/// <summary>
	/// 保存帖子的结果
	/// </summary>
	public class PostStatus
	{
		/// <summary>
		/// Defaults to false, so a status returned without being set reads as failure. The IDs and
		/// ReplyCount stay 0 in that case.
		/// </summary>
		public bool Success { get; set; }
		public int TopicID { get; set; }
		public int PostID { get; set; }
		public int ReplyCount { get; set; }
	}

	/// <summary>
	/// 投票
	/// </summary>
	public class ValviNixVote
	{
		public int VoteID { get; set; }
		/// <summary>
		/// 选项，'|' 分隔
		/// </summary>
		public string VoteContent { get; set; } = "";
		/// <summary>
		/// 各选项票数，'|' 分隔
		/// </summary>
		public string VoteCount { get; set; } = "";
		/// <summary>
		/// 1 为多选
		/// </summary>
		public byte VoteType { get; set; }
		/// <summary>
		/// Defaults to construction time like the other dates, until the data layer sets it.
		/// </summary>
		public DateTime TimeOut { get; set; } = DateTime.Now;
		public int VoterCount { get; set; }
		// 参与投票的最低要求
		public int PostCount { get; set; }
		public int UserMoney { get; set; }
		public int UserExperience { get; set; }
		public int UserPower { get; set; }
		public int UserCP { get; set; }
	}

	/// <summary>
	/// 一次投票提交
	/// </summary>
	public class ValviNixSaveVote
	{
		/// <summary>
		/// Carries the voter's current counts next to the chosen option. They mirror ValviNixVote's
		/// minimum fields (PostCount, UserMoney, UserExperience, UserPower, UserCP) one for one.
		/// </summary>
		public int TopicID { get; set; }
		public int VoteID { get; set; }
		public int UserID { get; set; }
		/// <summary>
		/// Starts as "" so a submission with no option is an empty string, not null.
		/// </summary>
		public string VoteOption { get; set; } = "";
		public int PostCount { get; set; }
		public int UserMoney { get; set; }
		public int UserExperience { get; set; }
		public int UserPower { get; set; }
		public int UserCP { get; set; }
	}

	/// <summary>
	/// 投票人
	/// </summary>
	public class ValviNixVoter
	{
		public int UserID { get; set; }
		public string UserName { get; set; } = "";
		public DateTime VoteDate { get; set; } = DateTime.Now;
		public string VoteOption { get; set; } = "";
	}

	/// <summary>
	/// 公告
	/// </summary>
	public class ValviNixNotice
	{
		public int NoticeID { get; set; }
		public int ForumID { get; set; }
		public int UserID { get; set; }
		public string UserName { get; set; } = "";
		public string NTitle { get; set; } = "";
		public string NContent { get; set; } = "";
		public DateTime PublicTime { get; set; } = DateTime.Now;
	}

	/// <summary>
	/// 帖子数据表（ValviNixList 表的一行）
	/// </summary>
	public class ValviNixList
	{
		/// <summary>
		/// Each post-table row keeps its own PostCount. DefaultTable is a string here, as in
		/// ValviNixBBSInfo.
		/// </summary>
		public int ListID { get; set; }
		public string ValviNixName { get; set; } = "";
		public string ValviNixReadme { get; set; } = "";
		public int PostCount { get; set; }
		public byte IsDefault { get; set; }
		public string DefaultTable { get; set; } = "";
	}

	/// <summary>
	/// 高级搜索条件
	/// </summary>
	public class ValviNixSearch
	{
	}
}
