/*
 * Renders one line of site statistics. It fills the {$SetupDate$}, {$MaxOnlineDate$} and
 * {$MaxOnline$} placeholders in a settable template with values from the global info object, then
 * adds the result as a literal child control.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using ValviNix.BBS.Globals;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// ValviNixSystemInfo自定义用户控件
	/// 详细功能描述请参看“自定义用户控件”的说明部分。
	/// </summary>
	public class ValviNixSystemInfo : System.Web.UI.UserControl
	{
		private string formatString = "自<b>{$SetupDate$}</b>建站以来，创造历史的时刻是在<b>{$MaxOnlineDate$}</b>，最高在线纪录是 <b>{$MaxOnline$}</b> 人同时在线。";
		/// <summary>
		/// 显示格式化
		/// </summary>
		public string FormatString{set{formatString = value;}}

		#region 初始化检测以及装载皮肤
		/// <summary>
		/// 该基本方法调用在Render之前。
		/// </summary>
		protected override void CreateChildControls() 
		{
			// The replacements are written back into formatString itself, so the placeholders are
			// gone if this runs again. A template without a given placeholder keeps its text
			// unchanged.
			formatString = formatString.Replace("{$SetupDate$}",Globals.Globals.ValviNixBBSInfo[9,0]).Replace("{$MaxOnlineDate$}",Globals.Globals.ValviNixBBSInfo.MaxOnlineDate.ToString()).Replace("{$MaxOnline$}",Globals.Globals.ValviNixBBSInfo.MaxOnline.ToString());
			Controls.Add(new LiteralControl(formatString));
			base.CreateChildControls ();
		}
		#endregion
	}
}
