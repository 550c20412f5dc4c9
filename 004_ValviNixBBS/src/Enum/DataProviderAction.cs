using System;

namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 行为类型
	/// </summary>
	public enum DataProviderAction
	{
		/// <summary>
		/// 创建
		/// </summary>
		Create,
		/// <summary>
		/// 修改
		/// </summary>
		Update,
		/// <summary>
		/// 删除
		/// </summary>
		Delete
	}
}
