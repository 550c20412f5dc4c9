namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 帖子操作链接，值为 ValviNixShowPost 中操作说明的下标
	/// </summary>
	public enum ValviNixAction
	{
		EditPost,
		DeletePost,
		CopyPost,
		Unbest,
		Isbest,
		Nolock,
		Lock
	};
}
