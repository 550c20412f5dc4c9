/*
 * An enum with one member, Online, whose value is 0.
 */
using System;

namespace ValviNix.BBS.Enum
{
	public enum ForumStatusMode
	{
		Online
	};
}
