using System;
using System.Collections;

namespace ValviNix.BBS.Components
{
	// 列表：一页数据（ArrayList）加上全部记录的数目，用作 Repeater 的数据源。

	/// <summary>
	/// 主题或帖子列表
	/// </summary>
	public class ValviNixTopicCollection : ArrayList
	{
		public int TopicCount { get; set; }
	}

	/// <summary>
	/// 投票人或用户排行列表
	/// </summary>
	public class ValviNixVoters : ArrayList
	{
		public int VoterCount { get; set; }
	}

	/// <summary>
	/// 在线用户列表及在线统计
	/// </summary>
	public class ValviNixOnlineCollection : ArrayList
	{
		public int AllOnline { get; set; }
		public int UserOnline { get; set; }
		public int GuestOnline { get; set; }
		public int ForumUserOnline { get; set; }
		public int ForumGuestOnline { get; set; }
	}

	/// <summary>
	/// 事件日志列表
	/// </summary>
	public class ValviNixLogs : ArrayList
	{
		public int LogCount { get; set; }
	}

	/// <summary>
	/// 收藏列表
	/// </summary>
	public class ValviNixFavList : ArrayList
	{
		public int FavCount { get; set; }
	}

	/// <summary>
	/// 短消息列表
	/// </summary>
	public class ValviNixSmsList : ArrayList
	{
		public int SmsCount { get; set; }
	}

	/// <summary>
	/// 通用列表
	/// </summary>
	public class ValviNixCollection : ArrayList
	{
		public int Counts { get; set; }
	}

	/// <summary>
	/// 带总记录数的数据集
	/// </summary>
	public class ValviNixDataSet : System.Data.DataSet
	{
		public int Counts { get; set; }
	}

	/// <summary>
	/// 全部皮肤：SkinID（int）对应该皮肤的一行（Hashtable），不存在时为 null
	/// </summary>
	public class ValviNixSkinCollection : Hashtable
	{
	}
}
