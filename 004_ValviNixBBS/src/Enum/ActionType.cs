/*
 * Names the actions a page or request can ask for. The members from List to Delete take values 0
 * to 29 in order, and the four names at the end reuse 0.
 */
namespace ValviNix.BBS.Enum
{
	public enum ActionType
	{
		/// <summary>
		/// List is 0, which is also the value of default(ActionType).
		/// </summary>
		List,
		Add,
		Edit,
		Del,
		EditCss,
		New,
		Read,
		OutRead,
		FW,
		Logout,
		Move,
		Set,
		FileSearch,
		UserSearch,
		UserPermission,
		ClassOrders,
		ForumOrders,
		SpaceSize,
		Update,
		Search,
		ValviNix_Top,
		ValviNix_Left,
		ValviNix_Main,
		BackUp,
		Restore,
		Compress,
        EditBase,
        FindUser,
        Batch,
		Delete,
		// 列表状态的别名：没有 ActionType/Action 参数时的状态
		None = List,
		All = List,
		Null = List,
		Default = List
	}
}
