using System;

namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 特殊权限种类
	/// </summary>
	public enum SpecilType
	{
		/// <summary>
		/// 用户
		/// </summary>
		User,
		/// <summary>
		/// 用户组
		/// </summary>
		Group														 
	};
}
