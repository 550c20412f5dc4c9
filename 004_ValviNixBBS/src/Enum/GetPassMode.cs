using System;

namespace ValviNix.BBS.Enum
{
	/// <summary>查找密码类型</summary>
	public enum GetPassMode
	{
		/// <summary>
		/// 第一步
		/// </summary>
		Step1,
		/// <summary>
		/// 第二步
		/// </summary>
		Step2,
		/// <summary>
		/// 第三步
		/// </summary>
		Step3,
		/// <summary>
		/// 修改密码
		/// </summary>
		ModifyPass,
		/// <summary>
		/// 更新用户
		/// </summary>
		UpdateUser,
		/// <summary>
		/// 更新用户最后登录时间
		/// </summary>
		UpdateUserLastLogin
	}
}
