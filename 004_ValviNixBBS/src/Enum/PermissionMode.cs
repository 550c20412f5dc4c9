using System;

namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 权限mode
	/// </summary>
	public enum PermissionMode
	{
		/// <summary>
		/// 会员组
		/// </summary>
		Group,
		/// <summary>
		/// 会员等级
		/// </summary>
		Grade,
		/// <summary>
		/// 论坛版面
		/// </summary>
		Forum,
		/// <summary>
		/// User is 3, coming after Group 0, Grade 1 and Forum 2.
		/// </summary>
		User
	};
}
