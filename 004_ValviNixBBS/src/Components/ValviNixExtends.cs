/*
 * Static pass-through to Data.Admin.ValviNixExtend. Each method builds a new data-layer instance
 * for that call and forwards its arguments unchanged, so nothing is kept between calls.
 */
namespace ValviNix.BBS.Components
{
	/// <summary>
	/// 扩展插件的数据操作（即 Data.Admin.ValviNixExtend 的各方法）
	/// </summary>
	public static class ValviNixExtends
	{
		public static ValviNixExtend GetValviNixExtend(int extendID)
		{
			return new Data.Admin.ValviNixExtend().GetValviNixExtend(extendID);
		}

		public static void Extend_Add(ValviNixExtend valvinixExtend)
		{
			new Data.Admin.ValviNixExtend().Extend_Add(valvinixExtend);
		}

		public static void Extend_Edit(ValviNixExtend valvinixExtend)
		{
			new Data.Admin.ValviNixExtend().Extend_Edit(valvinixExtend);
		}

		/// <summary>
		/// Both arrays are forwarded as given, with no length or null check here.
		/// </summary>
		public static void Class_Orders(string[] classOrders, string[] parentID)
		{
			new Data.Admin.ValviNixExtend().Class_Orders(classOrders, parentID);
		}

		public static void Extend_Orders(int classOrders, string[] extendID, string[] extendOrders)
		{
			new Data.Admin.ValviNixExtend().Extend_Orders(classOrders, extendID, extendOrders);
		}
	}
}
