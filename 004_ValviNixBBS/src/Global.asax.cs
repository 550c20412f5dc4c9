/*
 * Handles application-wide ASP.NET events. It keeps Globals.Globals.ConnCollection, a collection
 * keyed by session ID, in step with application and session lifetimes. Application_Start empties
 * the collection, and Session_End drops the entry of the session that is ending. Application_Error
 * sends failed requests to the error page.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;

using System.Collections.Generic;

using ValviNix.BBS.Globals;


namespace ValviNix.BBS
{
	/// <summary>
	/// Global 的摘要说明。
	/// </summary>
	public class Global : System.Web.HttpApplication
	{
		#region 组件设计器生成的变量
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion

		public Global()
		{
			InitializeComponent();
		}

		#region 组件设计器生成的代码
		/// <summary> 
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		protected void Application_Start(Object sender, EventArgs e)
		{
			// The collection is created outside this class, so it is cleared only if it already
			// exists.
			if (Globals.Globals.ConnCollection!=null)
				Globals.Globals.ConnCollection.Clear();
		}
 
		protected void Session_Start(Object sender, EventArgs e)
		{

		} 

		protected void Application_BeginRequest(Object sender, EventArgs e)
		{
		}

		protected void Application_EndRequest(Object sender, EventArgs e)
		{

		}

		protected void Application_AuthenticateRequest(Object sender, EventArgs e)
		{
		}

		protected void Application_Error(Object sender, EventArgs e)
		{
			if(Context!=null)
			{
				// When customErrors is off, ASP.NET's own error output is left in place. When it
				// is on, Server.Transfer runs the error page in this request, and that page reads
				// GetLastError and then clears it.
				if(Context.IsCustomErrorEnabled)
					Server.Transfer("~/ValviNixShowError.aspx",false);
			}
		}

		protected void Session_End(Object sender, EventArgs e)
		{
			// Session_End is raised only for in-process session state, so with other session modes
			// the entry for a session is not removed here.
			if(Globals.Globals.ConnCollection!=null)
				if(Globals.Globals.ConnCollection.ContainsKey(Session.SessionID))
					Globals.Globals.ConnCollection.Remove(Session.SessionID);
		}

		protected void Application_End(Object sender, EventArgs e)
		{
			
		}
		
	}
}
