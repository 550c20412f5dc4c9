namespace ValviNix.BBS.Components
{
	/// <summary>
	/// 数据层入口
	/// </summary>
	public class DataProvider
	{
		/// <summary>
		/// 论坛的数据层（Access 数据库）
		/// </summary>
		public static IHDLabBBS Instance()
		{
			return new ValviNix.BBS.Data.ValviNixBBS();
		}
	}
}
