namespace ValviNix.BBS.Enum
{
	/// <summary>保存投票类型</summary>
	public enum SaveVote
	{
		/// <summary>投票被锁定</summary>
		IsLocked=1,
		/// <summary>禁止投票</summary>
		Forbid=2,
		/// <summary>已投票</summary>
		IsVote=3,
		/// <summary>成功</summary>
		Success=4,
		/// <summary>错误</summary>
		Error=5
	};
}
