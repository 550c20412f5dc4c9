/*
 * Chooses the operation passed to IHDLabBBS.Online, with values 0 to 5 in order.
 */
using System;

namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 在线用户Action
	/// </summary>
	public enum OnlineAction
	{
		Count,
		AddUser,
		AddGuest,
		SubUser,
		SubGuest,
		ReLoad
	};
}
