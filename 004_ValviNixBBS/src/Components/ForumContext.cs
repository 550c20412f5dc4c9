/*
 * Reads the forum and topic IDs from the current request's query string and turns them into
 * objects. ForumContext looks the forum up in the global forum collection under the key
 * "ValviNixForum"+ID. TopicContext loads the topic from the data layer and keeps it in
 * HttpContext.Items for the rest of the request. Both classes use QueryID, which turns a missing,
 * non-numeric, zero or negative value into 0; every lookup here reads 0 as "none".
 */
using System;
using System.Web;

namespace ValviNix.BBS.Components
{
	/// <summary>
	/// 当前请求的版面（?ForumID=）
	/// </summary>
	public class ForumContext
	{
		/// <summary>
		/// ?ForumID= 的值，没有或不是正整数时为 0
		/// </summary>
		public int ForumID
		{
			get { return QueryID("ForumID"); }
		}

		/// <summary>
		/// 当前版面，不存在时为 null
		/// </summary>
		public ValviNixForum ValviNixForum
		{
			get
			{
				int forumID = ForumID;
				// ID 0 returns before any lookup, and a collection that has not been loaded also
				// gives null instead of throwing.
				if (forumID == 0 || Globals.Globals.ValviNixForumCollection == null) return null;
				return Globals.Globals.ValviNixForumCollection["ValviNixForum" + forumID] as ValviNixForum;
			}
		}

		/// <summary>
		/// 版面不存在时为 true
		/// </summary>
		public static bool ForumIsNull(int forumID)
		{
			// This reads through the data layer's LoadAllForum, not the global collection. The
			// indexer returns null for an unknown key, so forumID 7 with no "ValviNixForum7" entry
			// gives true.
			return Globals.Globals.IHDLabBBS.LoadAllForum()["ValviNixForum" + forumID] == null;
		}

		/// <summary>
		/// 清除版面缓存（键 "LoadAllForum"），下次 LoadAllForum 时重新读取
		/// </summary>
		public static void UpdateCache()
		{
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("LoadAllForum");
		}

		internal static int QueryID(string name)
		{
			int id;
			// Example: "12" gives 12. "-3", "abc" or a missing parameter (null fails TryParse)
			// give 0.
			if (int.TryParse(HttpContext.Current.Request.QueryString[name], out id) && id > 0) return id;
			return 0;
		}
	}

	/// <summary>
	/// 当前请求的主题（?TopicID=）
	/// </summary>
	public class TopicContext
	{
		/// <summary>
		/// ?TopicID= 的值，没有或不是正整数时为 0
		/// </summary>
		public int TopicID
		{
			get { return ForumContext.QueryID("TopicID"); }
		}

		/// <summary>
		/// 当前主题，不存在时为 null；同一请求内只读取一次
		/// </summary>
		public ValviNixTopicList ValviNixTopic
		{
			get
			{
				int topicID = TopicID;
				if (topicID == 0) return null;
				string key = "TopicContext.ValviNixTopic" + topicID;
				HttpContext context = HttpContext.Current;
				// Contains is tested instead of a null check, so a topic that loaded as null is
				// also remembered and not queried again in the same request.
				if (!context.Items.Contains(key))
					context.Items[key] = Globals.Globals.IHDLabBBS.ValviNixTopic(topicID);
				return (ValviNixTopicList)context.Items[key];
			}
		}
	}
}
