namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 用户在线隐身状态（UserHidden）
	/// </summary>
	public enum HiddenAction
	{
		Hidden = 1
	};
}
