/*
 * The search modes are numbered 1 to 6, so 0 matches no member.
 */
using System;

namespace ValviNix.BBS.Enum
{
	/// <summary>搜索话题的方式</summary>
	public enum SearchType
	{
		User=1,
		KeyWord=2,
		New=3,
		Hot=4,
		MyPost=5,
		Best=6
	};
}
