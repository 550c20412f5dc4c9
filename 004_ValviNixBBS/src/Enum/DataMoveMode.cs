using System;

namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// SortDataRow的Mode
	/// </summary>
	public enum DataMoveMode
	{
		/// <summary>
		/// 往上移动一行
		/// </summary>
		Top,
		/// <summary>
		/// 往下移动一行
		/// </summary>
		End,
		/// <summary>
		/// 同 Top
		/// </summary>
		topperent = Top
	}
}
