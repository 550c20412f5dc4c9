namespace ValviNix.BBS.Types
{
	/// <summary>
	/// Config.MD5 的加密类型（byte）
	/// </summary>
	public static class MD5Type
	{
		/// <summary>
		/// 32 位
		/// </summary>
		public const byte Bit32 = 0;
	}
}
