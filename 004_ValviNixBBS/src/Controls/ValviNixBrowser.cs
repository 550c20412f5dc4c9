/*
 * Shows the visitor's IP, operating system and browser by filling three placeholders in
 * formatString and adding the result as one literal. Each inserted value is HTML-encoded; the
 * template itself is not.
 */
namespace ValviNix.BBS.Controls
{
	using System;
	using System.Web;
	using ValviNix.Config ;
	using ValviNix.Browser ;

	/// <summary>
	///		ValviNixBrowser 的摘要说明。
	/// </summary>
	public class ValviNixBrowser : System.Web.UI.UserControl
	{
		public ValviNixBrowser()
		{
		}

		// 可自定义的设置
		#region Skin

		private String formatString	= "您的真实<B>ＩＰ</B> 是：{$GuestIP$}，<B>操作系统</B>：{$GuestOS$}，<B>浏 览 器</B>：{$GuestBrowser$}";

		/// <summary>
		/// 设置输出格式
		/// </summary>
		public String FormatString
		{
			// Replaces the whole template; any placeholder it leaves out is simply not shown.
			set{ formatString=value; }
		}

		#endregion

		/// <summary>
		///		建立控件树
		/// </summary>
		protected override void CreateChildControls() 
		{
			// 创建其他控件
			ValviNix.Browser.ValviNixBrowser browser = new ValviNix.Browser.ValviNixBrowser() ;
			// The browser name and version are joined with no separator. The result is written
			// back into formatString itself.
			formatString = formatString.Replace("{$GuestIP$}",HttpUtility.HtmlEncode(Config.UserTrueIP())).Replace("{$GuestOS$}",HttpUtility.HtmlEncode(browser.PlatForm)).Replace("{$GuestBrowser$}",HttpUtility.HtmlEncode(browser.Browser+browser.Version)) ;
			this.Controls.Add(new System.Web.UI.LiteralControl( formatString ));

			//输出父类容器的内容
			base.CreateChildControls();

			// 释放实例
			browser = null ;
		}
	}
}
