using System;

namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 论坛分隔符显示方式
	/// </summary>
	public enum SeparatorMode
	{
		/// <summary>
		/// 图片
		/// </summary>
		Image,
		/// <summary>
		/// 文字
		/// </summary>
		Text,
		/// <summary>
		/// 图片（同 Image）
		/// </summary>
		Picture = Image
	};
}
