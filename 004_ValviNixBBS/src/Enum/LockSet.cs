namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 用户锁定状态（UserIsLocked；0 正常，3 等待审核）
	/// </summary>
	public enum LockSet
	{
		UserLock = 1,
		SingleLock = 2
	};
}
