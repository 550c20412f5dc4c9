using System;

namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 按标题关键字搜索
	/// </summary>
	public enum pSearch
	{
		/// <summary>
		/// 搜索主题
		/// </summary>
		Topic=1,
		/// <summary>
		/// 搜索全部
		/// </summary>
		Content=2
	}
}
