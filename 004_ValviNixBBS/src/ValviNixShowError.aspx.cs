/*
 * Displays the last server exception for the current request and then clears it.
 * Global.Application_Error transfers here when custom errors are enabled, so GetLastError still
 * holds the exception from the failed request.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using ValviNix.BBS.Globals;
using System.Text;

namespace ValviNix.BBS
{
	/// <summary>
	/// ValviNixShowError 的摘要说明。
	/// </summary>
	public class ValviNixShowError :  System.Web.UI.Page 
	{
		/// <summary>
		/// This is bound to the Label declared in the page markup and receives the finished HTML.
		/// </summary>
		protected System.Web.UI.WebControls.Label ErrMessages;
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			string defaultMessage = "没有发现错误！";

			// 获取当前请求上下文中的异常对象
			StringBuilder builder = new StringBuilder();

			Exception lastError = HttpContext.Current.Server.GetLastError();
			// The walk begins at GetBaseException, the innermost exception, whose InnerException
			// is normally null. In practice, one message is usually shown.
			for (Exception exceptionToDisplay = lastError != null ? lastError.GetBaseException() : null;
				exceptionToDisplay != null;
				exceptionToDisplay = exceptionToDisplay.InnerException)
			{
				// A missing file is reported with fixed text. Other messages are HTML-encoded,
				// because Label.Text is written to the page without encoding.
				if (exceptionToDisplay is System.IO.FileNotFoundException)
				{
					// 请求的文件不存在
					builder.Append("<p>服务器中不存在你请求的页.</p>");
				}
				else
				{
					// 其他错误
					builder.AppendFormat("<p><li>{0}</li></p>", HttpUtility.HtmlEncode(exceptionToDisplay.Message));
				}
			}

			// 清除异常，以免在内存中遗留异常	
			Server.ClearError();
			// The builder is empty when no error was recorded, for example when the page is opened
			// directly.
			if (builder.Length == 0)
				builder.Append(defaultMessage);
			ErrMessages.Text=builder.ToString();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
