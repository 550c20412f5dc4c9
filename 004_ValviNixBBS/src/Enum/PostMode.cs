using System;

namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 发贴类型
	/// </summary>
	public enum PostMode
	{
		/// <summary>
		/// 发贴
		/// </summary>
		Post = 1,
		/// <summary>
		/// 投票
		/// </summary>
		Vote = 2,
		/// <summary>
		/// 回复
		/// </summary>
		Reply = 3,
		/// <summary>
		/// 编辑
		/// </summary>
		Edit = 4,
		/// <summary>
		/// 快速回复
		/// </summary>
		Quick =5
	};
}
