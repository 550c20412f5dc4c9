using System;

namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 查看用户资料的mode
	/// </summary>
	public enum ShowUserMode
	{
		/// <summary>
		/// UserID is 0, which is the default value, and UserName is 1.
		/// </summary>
		UserID,
		UserName
	};
}
