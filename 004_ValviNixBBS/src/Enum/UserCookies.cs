using System;

namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// Cookis存活时间
	/// </summary>
	public enum UserCookies
	{
		/// <summary>
		/// 不保存
		/// </summary>
		NotSet,
		/// <summary>
		/// 保存一天
		/// </summary>
		Day,
		/// <summary>
		/// 保存一月
		/// </summary>
		Month,
		/// <summary>
		/// 保存一年
		/// </summary>
		Year
	};
}
