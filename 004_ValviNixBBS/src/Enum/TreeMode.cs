namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 查看主题方式
	/// </summary>
	public enum TreeMode
	{
		/// <summary>
		/// Topic is 0, which is the default value, and Nomal is 1.
		/// </summary>
		Topic,
		Nomal
	};
}
