/*
 * Models menu entries with two mutable data classes. BaseMenu keeps the ID and name, and
 * ValviNixMenu inherits them and adds a parent, a URL, ordering values, a key, display bytes and a
 * settings string. All properties are plain field accessors with no checks.
 */
using ValviNix.Config;

namespace ValviNix.BBS.Components {
	/// <summary>
	/// HDLab菜单
	/// </summary>
	public class BaseMenu
	{
		#region 
		/// <summary>
		/// Base for menu entries: the ID and name that ValviNixMenu adds its layout fields to.
		/// </summary>
		private int menuID=0;
		private string menuName = "";
		#endregion

		#region
		public int MenuID
		{
			set{menuID=value;}
			get{return menuID;}
		}
		public string MenuName
		{
			set{menuName=value;}
			get{return menuName;}
		}
		#endregion
	}

	public class ValviNixMenu : BaseMenu
	{
		#region
		private int parentID=0;
		private string menuUrl="";
		private int classOrders=0;
		private int menuOrders=0;
		private int menuKey=0;
		/// <summary>
		/// IsShow starts at 1 and ShowMode starts at 0. Because they are bytes, the setters accept
		/// any value from 0 to 255 without checking.
		/// </summary>
		private byte isShow=1;
		private byte showMode=0;
		/// <summary>
		/// MenuSetting defaults to the pipe-separated pair "200|300". Nothing here splits or
		/// validates it, so code that parses it must cope with other formats.
		/// </summary>
		private string menuSetting="200|300";
		#endregion

		#region
		public ValviNixMenu()
		{}

		public int ParentID
		{
			set{parentID=value;}
			get{return parentID;}
		}
		public string MenuUrl
		{
			set{menuUrl=value;}
			get{return menuUrl;}
		}
		public int ClassOrders
		{
			set{classOrders=value;}
			get{return classOrders;}
		}
		public int MenuOrders
		{
			set{menuOrders=value;}
			get{return menuOrders;}
		}
		public int MenuKey
		{
			set{menuKey=value;}
			get{return menuKey;}
		}
		public byte IsShow
		{
			set{isShow=value;}
			get{return isShow;}
		}
		public byte ShowMode
		{
			set{showMode=value;}
			get{return showMode;}
		}
		public string MenuSetting
		{
			set{menuSetting=value;}
			get{return menuSetting;}
		}
		#endregion
	}
}
