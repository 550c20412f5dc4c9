namespace ValviNix.BBS.Enum
{
	/// <summary>
	/// 后台菜单的打开方式（ValviNixMenu.ShowMode；0 为在主框架中打开）
	/// </summary>
	public enum MenuMode
	{
		/// <summary>
		/// 新窗口
		/// </summary>
		New = 1,
		/// <summary>
		/// 弹出窗口，大小取自 MenuSetting（"宽|高"）
		/// </summary>
		Window = 2
	};
}
