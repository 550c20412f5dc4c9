namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 管理员登录状态(字符串常量)
	/// </summary>
	public enum AdminLoginStatus
	{
		/// <summary>
		/// 登录成功
		/// </summary>
		Success=1,
		/// <summary>
		/// 密码错误
		/// </summary>
		PasswordError=-1,
		/// <summary>
		/// 管理员重复登录
		/// </summary>
		MultiLogin=-2,
		/// <summary>
		/// 管理员被锁定
		/// </summary>
		AdminIsLocked=-3,
		/// <summary>
		/// 非管理员组成员
		/// </summary>
		NotMaster=-4
	};
}
