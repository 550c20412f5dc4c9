/*
 * Writes the board notices into the page as a client-side array called messages. Each element is a
 * link that opens that notice's page in a 500 by 400 window through openScript. The array is
 * followed by a tag that loads the skin's notice script, which uses it.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Collections;
using ValviNix.XML;
using ValviNix.Config;
using ValviNix.BBS.Components;
using ValviNix.BBS.Data;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// 论坛公告控件
	/// </summary>
	public class ValviNixShowNotice :UserControl
	{
		private string javaScript = "ValviNixNotice.js";

		/// <summary>
		///	模块客户端脚本名称
		/// </summary>
		public string JavaScript
		{
			set{javaScript = value;}
		}
		
		public ValviNixShowNotice()
		{
		}
		
		protected override void CreateChildControls()
		{
			int count = 0;
			Components.ValviNixNotice valvinixNotice = null;
			ArrayList notice = Globals.Globals.ValviNixNoticeCollection;
			StringBuilder sb = new StringBuilder();
			sb.Append("<script language=\"JavaScript\">\n");
			sb.Append("var messages=new Array()\n");
			// Array indexes follow the order of the global notice collection, starting at 0.
			foreach(object reg in notice)
			{
				valvinixNotice = (Components.ValviNixNotice)reg;
				sb.Append("messages[" +  count + "] = \"<a href=javascript:openScript('ValviNixReadNotice.aspx?NoticeID=" + valvinixNotice.NoticeID + "',500,400)>");
				sb.Append(valvinixNotice.NTitle);
				sb.Append("</a>\"\n");
				count ++;
			}
			
			valvinixNotice = null;
			notice = null;
			sb.Append("</script>\n");
			// The script path is the skin's ValviNixJs item followed by the JavaScript property,
			// which defaults to ValviNixNotice.js.
			sb.Append("<script language=\"javascript\" src=\"" + ValviNixSkins.GetSkin_Item("ValviNixJs") + javaScript + "\"></script>\n");
			
			this.Controls.Add(new LiteralControl(sb.ToString()));
			sb.Remove(0,sb.Length);
			sb = null;
		}
	}
}
