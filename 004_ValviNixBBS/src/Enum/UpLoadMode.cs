using System;

namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 上传文件Mode
	/// </summary>
	public enum UpLoadMode
	{
		/// <summary>
		/// 上传帖子附件
		/// </summary>
		Post,
		/// <summary>
		/// 上传头像
		/// </summary>
		Face
	};
}
