namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 论坛管理模式
	/// </summary>
	public enum ManageMode
	{
		/// <summary>
		/// 未设置
		/// </summary>
		NoSet,
		/// <summary>
		/// 主题管理
		/// </summary>
		TopicMode,
		/// <summary>
		/// 修复主题
		/// </summary>
		Repair,
		/// <summary>
		/// 锁定主题
		/// </summary>
		LockTopic,
		/// <summary>
		/// 解除锁定
		/// </summary>
		UnLockTopic,
		/// <summary>
		/// 提升主题
		/// </summary>
		UpGrade,
		/// <summary>
		/// 删除主题
		/// </summary>
		DelTopic,
		/// <summary>
		/// 移动主题
		/// </summary>
		MoveTopic,
		/// <summary>
		/// 固顶主题
		/// </summary>
		TopTopic,
		/// <summary>
		/// 奖惩主题
		/// </summary>
		AwardTopic,
		/// <summary>
		/// 处罚
		/// </summary>
		Punish,
		/// <summary>
		/// 复制回复
		/// </summary>
		CopyPost,
		/// <summary>
		/// 首列精华
		/// </summary>
		IsBest,
		/// <summary>
		/// 解除精华
		/// </summary>
		UnBest,
		/// <summary>
		/// 单篇锁定
		/// </summary>
		SingerLock,
		/// <summary>
		/// 解除单篇锁定
		/// </summary>
		NoSingerLock,
		/// <summary>
		/// 删除回复
		/// </summary>
		DelPost
	}
}
