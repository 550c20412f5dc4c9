/*
 * Maps the current request's Action query-string value to an ActionType member by case-insensitive
 * name, falling back to List.
 */
using System;
using System.Web;

namespace ValviNix.BBS.Globals
{
	/// <summary>
	/// 前台及后台数据页面的操作参数 ?Action=
	/// </summary>
	public static class Action
	{
		/// <summary>
		/// ?Action= 的值按 ActionType 的成员名匹配（不区分大小写）；没有、为空或不认识时为 List
		/// （None、All、Null、Default 同 List）。
		/// </summary>
		public static ValviNix.BBS.Enum.ActionType ActionType()
		{
			string action = HttpContext.Current.Request.QueryString["Action"];
			// A missing parameter gives null, and whitespace-only values count as absent.
			if (action != null && action.Trim() != "")
			{
				foreach (string name in System.Enum.GetNames(typeof(ValviNix.BBS.Enum.ActionType)))
				{
					// With trimming and case ignored, " LIST " matches List; parsing the enum's
					// own spelling cannot fail.
					if (String.Compare(name, action.Trim(), true) == 0)
						return (ValviNix.BBS.Enum.ActionType)System.Enum.Parse(typeof(ValviNix.BBS.Enum.ActionType), name);
				}
			}
			// Also reached when no member name matches.
			return ValviNix.BBS.Enum.ActionType.List;
		}
	}
}
