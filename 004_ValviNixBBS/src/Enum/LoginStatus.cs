using System;

namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 论坛用户登录状态
	/// </summary>
	public enum LoginStatus
	{
		/// <summary>成功</summary>
		Success=1,
		/// <summary>密码错误</summary>
		PasswordError=-1,
		/// <summary>用户被锁定</summary>
		UserIsLocked=-2,
		/// <summary>用户不存在</summary>
		UserIsNotFound=-3
	};
}
