namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 登录方式
	/// </summary>
	public enum LoginType
	{
		/// <summary>普通登录</summary>
		Nomal=0,
		/// <summary>快速登录</summary>
		Quick=1,
		/// <summary>错误</summary>
		Error=2,
	};
}
