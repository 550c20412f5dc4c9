namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 缓存在线用户数Mode
	/// </summary>
	public enum CacheUserMode
	{
		/// <summary>
		/// Add is 0, which is the default value, and Clear is 1.
		/// </summary>
		Add,
		Clear
	};
}
