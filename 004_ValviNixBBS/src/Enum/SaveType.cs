namespace ValviNix.BBS.Enum
{
	/// <summary>保存用户修改的类型</summary>
	public enum SaveType
	{
		/// <summary>
		/// 修改当前论坛用户的权限
		/// </summary>
		Current=1,
		/// <summary>
		/// 修改当前论坛及子论坛所有用户的权限
		/// </summary>
		All=2,
		/// <summary>
		/// 修改当前论坛下同级相同权限用户
		/// </summary>
		SameChild=3,
		/// <summary>
		/// 修改当前论坛下同级
		/// </summary>		
		SameClass=4,
		/// <summary>
		/// 修改当前论坛同级及子论坛下所有相同权限用户
		/// </summary>
		AllSame=5
	}
}
