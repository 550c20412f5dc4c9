/*
 * Paged log viewer with delete and clear actions. InitializeSkin reads the page size from the
 * board settings and takes LogType and Page from the query. It then fetches one page of entries of
 * that type and binds them to the repeater and the pager. On first load the two buttons get
 * confirm prompts and the heading names the log type. On postback the click handlers are attached
 * instead, and each handler calls the log data class and redirects to the message page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using ValviNix.Config;
using ValviNix.BBS.Components;
using ValviNix.BBS.Description;
using ValviNix.BBS.Data.Admin;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 控件名称：ValviNix_Log
	/// 功能说明：日志管理控件
	/// </summary>
	public class ValviNix_Log : AdminBase
	{
		#region 定义变量

		private string				skinFileName	= "ValviNix_Log.ascx";
		private HttpRequest			Request			= HttpContext.Current.Request;
		private HttpResponse		Response		= HttpContext.Current.Response;
		private string				controlName		= "ValviNix_Log";
		/// <summary>
		/// A log type from 0 to 5 maps to the headings at LanguageString indexes 5 to 10, where 0
		/// is all logs.
		/// </summary>
		private byte				logType			= 0;
		private int					currentPage		= 1;
		private int					pageSize		= 20;
		/// <summary>
		/// Index map: 0 and 1 are the confirm prompts, 2 to 4 are labels, and 5 to 10 are the log
		/// type names that ShowText uses.
		/// </summary>
		private string[] LanguageString				= "您确定执行的操作吗?|确定清除所有的日志纪录吗?|删除|清空日志|总数|所有日志|后台日志|帖子管理|帖子固顶|用户奖惩|用户处理".Split('|');
		
		private Button				Submit_Del		= null;
		private Button				Submit_Clear	= null;
		private Literal				LitLogType		= null;

		#endregion

		#region 属性列表
		
		[GenericPropertyAttribute(Default="ValviNix_Log")]
		public string ControlName
		{
			set { controlName = value; }
		}
		#endregion

		#region 创建控件

		public ValviNix_Log() 
		{
		}
		
		/// <summary>
		/// 创建控件
		/// </summary>
		protected override void CreateChildControls()
		{
			if(SkinFileName==null) SkinFileName=skinFileName;
			base.CreateChildControls();
		}
		
		/// <summary>
		/// 显示控件
		/// </summary>
		/// <param name="skin">加载后的用户控件</param>
		protected override void InitializeSkin(Control skin)
		{
			// Setting [32,1] must parse as an int, or int.Parse throws.
			pageSize						= int.Parse(Globals.Globals.ValviNixBBSInfo[32,1]);
			// This must run before Log_List, so that logType and currentPage come from the query.
			CheckRequest();

			ValviNix.BBS.Data.Admin.ValviNixLog	logData	= new ValviNix.BBS.Data.Admin.ValviNixLog();
			ValviNixCollection					logList	= logData.Log_List(logType,currentPage,pageSize);
			logData							= null;

			Repeater logRepeater			= (Repeater)skin.FindControl(controlName);
			logRepeater.DataSource			= logList;
			logRepeater.DataBind();
			logRepeater.Dispose();
			logRepeater						= null;
			LitLogType						= (Literal)skin.FindControl("LitLogType");
			ValviNixSplitPage	Pager			= (ValviNixSplitPage)skin.FindControl("MyValviNixSplitPage");
			// The pager gets the total from the collection and builds its page links from FileUrl,
			// for example ValviNix_Event.aspx?LogType=2.
			Pager.TotalRec					= logList.Counts;
			Pager.CurrentPage				= currentPage;
			Pager.PageSize					= pageSize;
			Pager.FileUrl					= "ValviNix_Event.aspx?LogType=" + logType;
			logList							= null;
			Submit_Del						= (Button)skin.FindControl("Submit_Del");
			Submit_Clear					= (Button)skin.FindControl("Submit_Clear");
			// The click handlers are attached only on postback, the only request on which a click
			// can be raised.
			if(!Page.IsPostBack)
			{
				string deleteString			= "{if(confirm('" + LanguageString[0] + "')){return true;}return false;}";
				Submit_Del.Attributes.Add("onclick",deleteString);
				deleteString				= "{if(confirm('" + LanguageString[1] + "')){return true;}return false;}";
				Submit_Clear.Attributes.Add("onclick",deleteString);
				ShowText();
			}
			else 
			{
				Submit_Del.Click			+= new EventHandler(Submit_Del_Click);
				Submit_Clear.Click			+= new EventHandler(Submit_Clear_Click);				
			}
		}

		private void ShowText()
		{
			// A log type above 5 matches no case and leaves the heading empty.
			switch(logType)
			{
				case(0):
					LitLogType.Text			= LanguageString[5];
					break;
				case(1):
					LitLogType.Text			= LanguageString[6];
					break;
				case(2):
					LitLogType.Text			= LanguageString[7];
					break;
				case(3):
					LitLogType.Text			= LanguageString[8];
					break;
				case(4):
					LitLogType.Text			= LanguageString[9];
					break;
				case(5):
					LitLogType.Text			= LanguageString[10];
					break;
			}
		}

		private void CheckRequest()
		{
			// Missing or non-integer values fall back to type 0 and page 1. A value that passes
			// the integer check but exceeds 255 makes byte.Parse throw OverflowException.
			if(Request.QueryString["LogType"]==null || Request.QueryString["LogType"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["LogType"]))	logType		= 0;
			else logType		= byte.Parse(Request.QueryString["LogType"]);
			if(Request.QueryString["Page"]==null || Request.QueryString["Page"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["Page"]))		currentPage	= 1;
			else currentPage	= int.Parse(Request.QueryString["Page"]);
			// A page of 0 or less becomes 1, so Page=-3 shows the first page.
			if(currentPage<1)		currentPage	= 1;
			if(logType<0)			logType		= 0;
		}
		
		/// <summary>
		/// 删除日志删除事件
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">System.EventArgs</param>
		private void Submit_Del_Click(object sender, System.EventArgs e)
		{
			// LogID comes from the posted form. If several inputs named LogID are checked, the
			// value is their comma-joined list, for example "4,9".
			if(Request.Form["LogID"]==null || Request.Form["LogID"]=="")	Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			ValviNix.BBS.Data.Admin.ValviNixLog	deleteLog	= new ValviNix.BBS.Data.Admin.ValviNixLog();
			// Single quotes are stripped from the posted value before it is passed to Log_Delete.
			deleteLog.Log_Delete(Request.Form["LogID"].Replace("'",""));
			deleteLog						= null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=删除日志成功。");
		}
		
		/// <summary>
		/// 清空日志事件
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">System.EventArgs</param>
		private void Submit_Clear_Click(object sender, System.EventArgs e)
		{
			ValviNix.BBS.Data.Admin.ValviNixLog	clearLog	= new ValviNix.BBS.Data.Admin.ValviNixLog();
			// The current logType is passed in, so what gets cleared follows the LogType value in
			// the query.
			clearLog.Log_Clear(logType);
			clearLog						= null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=清空日志成功。");
		}
		
		#endregion
	}
}
