namespace ValviNix.BBS.Enum
{
	/// <summary>短消息</summary>
	public enum ReadSmsMode
	{
		/// <summary>收件箱</summary>
		InBox=0,
		/// <summary>发件箱</summary>
		OutBox=1,
		/// <summary>已发送</summary>
		IsSend=2,
		/// <summary>回收站</summary>
		Recycle=3
	};
}
