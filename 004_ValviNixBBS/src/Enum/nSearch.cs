using System;

namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 按用户名搜索的mode
	/// </summary>
	public enum nSearch
	{
		/// <summary>
		/// 根据主题作者来搜索
		/// </summary>
		TopicAuthor=1,
		/// <summary>
		/// 根据回复作者来搜索
		/// </summary>
		PostAuthor=2,
		/// <summary>
		/// 两者
		/// </summary>
		Both=3
	};}
