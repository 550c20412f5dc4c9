/*
 * Holds one extension entry as a mutable data object: an ID, a name, a URL, a parent ID, two
 * ordering values, an action string and a picture string. Each property reads or writes its field
 * with no checks. Strings start empty rather than null, and integers start at zero.
 */
using System;
using ValviNix.Config;

namespace ValviNix.BBS.Components {
	/// <summary>
	/// HDLab动态扩展
	/// </summary>
	public class ValviNixExtend 
	{
		#region 
			private int extendID=0;
			private string extendName="";
			private string extendUrl="";
			private int parentID=0;
			/// <summary>
			/// ClassOrders and ExtendOrders are stored exactly as given; nothing in this class
			/// compares or sorts by them.
			/// </summary>
			private int classOrders=0;
			private int extendOrders=0;
			private string action="";
			private string extendPic="";
		#endregion

		#region
		public ValviNixExtend()
		{}

		public int ExtendID
		{
			set{extendID=value;}
			get{return extendID;}
		}
		public string ExtendName
		{
			set{extendName=value;}
			get{return extendName;}
		}
		public string ExtendUrl
		{
			set{extendUrl=value;}
			get{return extendUrl;}
		}
		public int ParentID
		{
			set{parentID=value;}
			get{return parentID;}
		}
		public int ClassOrders
		{
			set{classOrders=value;}
			get{return classOrders;}
		}
		public int ExtendOrders
		{
			set{extendOrders=value;}
			get{return extendOrders;}
		}
		public string Action
		{
			set{action=value;}
			get{return action;}
		}
		public string ExtendPic
		{
			set{extendPic=value;}
			get{return extendPic;}
		}
		#endregion
	}
}
