namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 帖子屏蔽状态（帖子的 IsLocked）
	/// </summary>
	public enum LockPostSet
	{
		LockPost = 1
	};
}
