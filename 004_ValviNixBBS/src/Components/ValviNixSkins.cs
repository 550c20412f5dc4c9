/*
 * Builds the skin settings for the current request. It picks a skin ID and style number from the
 * current forum, or from the board defaults, and copies that skin's row from the global skin
 * collection into a case-insensitive table. It then narrows "skincss" to the single selected style
 * and keeps the result in HttpContext.Items for the rest of the request. GetSkin_Item reads single
 * values from that table.
 */
using System;
using System.Collections;
using System.Web;

namespace ValviNix.BBS.Components
{
	/// <summary>
	/// 当前使用的皮肤
	/// </summary>
	public static class ValviNixSkins
	{
		/// <summary>
		/// 当前皮肤（当前版面的 SkinID/StyleID，没有版面或版面未指定时用论坛默认值）在 ValviNixSkin 表中的一行，
		/// 键为列名且不区分大小写；"hdlabjs" 与 "valvinixjs" 同值；"skincss" 只含选中的风格（"名称@图片目录@Css"）。
		/// </summary>
		public static Hashtable GetSkin
		{
			get
			{
				HttpContext context = HttpContext.Current;
				Hashtable skin = context == null ? null : (Hashtable)context.Items["ValviNixSkins.GetSkin"];
				if (skin != null) return skin;

				ValviNixBBSInfo info = Globals.Globals.ValviNixBBSInfo;
				int skinID = info == null ? 0 : info.SkinID;
				// Without board info, the defaults are skin 0 and style 1.
				int styleID = info == null ? 1 : info.StyleID;
				ValviNixForum forum = new ForumContext().ValviNixForum;
				// A forum overrides the board only when it names a skin. Its StyleID is then used
				// even if it is 0, and the range check below turns that into style 1.
				if (forum != null && forum.SkinID > 0)
				{
					skinID = forum.SkinID;
					styleID = forum.StyleID;
				}

				Hashtable row = null;
				ValviNixSkinCollection skins = Globals.Globals.ValviNixSkinCollection;
				if (skins != null)
				{
					row = skins[skinID] as Hashtable;
					// When the chosen skin ID is absent, the first entry the Hashtable enumerates
					// is used. Hashtable order is not insertion order, so which skin that is isn't
					// fixed.
					if (row == null)
						foreach (DictionaryEntry item in skins)
						{
							row = item.Value as Hashtable;
							break;
						}
				}

				skin = row == null ? new Hashtable(StringComparer.OrdinalIgnoreCase) : new Hashtable(row, StringComparer.OrdinalIgnoreCase);
				// Copying each key only when it is absent lets either name be used. If neither
				// exists, both end up null.
				if (!skin.ContainsKey("hdlabjs")) skin["hdlabjs"] = skin["valvinixjs"];
				if (!skin.ContainsKey("valvinixjs")) skin["valvinixjs"] = skin["hdlabjs"];
				string[] styles = Convert.ToString(skin["skincss"]).Split('|');
				// Style numbers are 1-based. With "a|b|c", styleID 2 gives "b", and styleID 0 or 5
				// falls back to "a".
				if (styleID < 1 || styleID > styles.Length) styleID = 1;
				skin["skincss"] = styles[styleID - 1];

				// Only a table built from a real row is kept for the request. The empty fallback
				// table is rebuilt on every call.
				if (context != null && row != null) context.Items["ValviNixSkins.GetSkin"] = skin;
				return skin;
			}
		}

		/// <summary>
		/// 当前皮肤的一项（键不区分大小写）
		/// </summary>
		public static string GetSkin_Item(string key)
		{
			// Convert.ToString turns a missing key (null) into "".
			return Convert.ToString(GetSkin[key]);
		}
	}
}
