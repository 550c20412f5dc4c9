namespace ValviNix.ValviNixCache
{
	/// <summary>
	/// 缓存类型，作为 byte 传给 ValviNixCache：Object 在 AddCache 中按天计时，
	/// 两者在 ReadObject 中都原样取回缓存的对象（不调用构造函数）。
	/// </summary>
	public static class CacheType
	{
		public const byte Object = 0;
		public const byte File = 2;
	}

	/// <summary>
	/// ReadObject 的读取方式（byte）
	/// </summary>
	public static class ReadObjectType
	{
		/// <summary>
		/// 原样取回缓存的对象
		/// </summary>
		public const byte NoReload = 0;
	}
}
