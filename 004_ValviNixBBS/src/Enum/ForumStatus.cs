using System;

namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 论坛版块的返回状态标志（修改 删除）(字符串常量)
	/// </summary>
	public enum ForumStatus
	{
		/// <summary>
		/// 成功
		/// </summary>
		Success = 1,
		/// <summary>
		/// 超过最大深度
		/// </summary>
		MaxDepth = 2,
		/// <summary>
		/// 已经存在
		/// </summary>
		Exists = 3,
		/// <summary>
		/// 是子类
		/// </summary>
		ChildForum = 4,
		/// <summary>
		/// 有子类
		/// </summary>
		HaveChildForum = 5
	};
}
