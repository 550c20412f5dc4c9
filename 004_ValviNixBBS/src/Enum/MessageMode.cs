namespace ValviNix.BBS.Enum
{
	/// <summary>消息类型</summary>
	public enum MessageMode
	{
		/// <summary>错误</summary>
		Error = 0,
		/// <summary>成功</summary>
		Success = 1
	}
}
