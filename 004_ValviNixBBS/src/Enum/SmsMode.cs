using System;

namespace ValviNix.BBS.Enum
{
	/// <summary>短消息可能的类型</summary>
	public enum SmsMode
	{
		/// <summary>编辑</summary>
		Update=0,
		/// <summary>一般</summary>
		Nomal=1
	}
}
