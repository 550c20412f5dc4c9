namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 检查用户存在mode
	/// </summary>
	public enum CheckUserMode
	{
		/// <summary>
		/// UserName is 0, which is the default value, and Both is 1.
		/// </summary>
		UserName,
		Both
	};
}
