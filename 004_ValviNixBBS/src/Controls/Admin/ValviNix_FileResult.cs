/*
 * Shows a paged list of uploaded attachments that match a search described in the query string,
 * and deletes the selected ones. It renders only for the FileSearch action. CheckRequest turns the
 * query string into a ValviNixFileSearch and gives the pager a URL that repeats the same search.
 * On first load the search runs through Data.Admin.ValviNixUpFile, the results are bound to the
 * Repeater, and the pager gets the total, the current page and the page size. On postback only the
 * delete handler is wired; it removes the records and then their files on disk.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Components;
using ValviNix.Config;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 论坛管理系统-搜索附件结果控制器
	/// </summary>
	public class ValviNix_FileResult: AdminBase
	{
		private string skinFileName="ValviNix_FileResult.ascx";
		private HttpRequest Request=HttpContext.Current.Request;
		private HttpResponse Response=HttpContext.Current.Response;
		private string controlName="ValviNix_FileResult";
		private ValviNixSplitPages MyValviNixSplitPage=null;
		private Button Submit_Del=null;
		private ValviNixFileSearch fileSearch=null;
		public string ControlName
		{
			set{controlName=value;}
		}

		public ValviNix_FileResult()
		{
		}

		~ValviNix_FileResult()
		{
			fileSearch=null;
		}

		//------创建子控件树
		protected override void CreateChildControls()
		{
			if(Globals.Admin.ActionType()==ActionType.FileSearch)
			{
				if(SkinFileName==null) SkinFileName=skinFileName;
				base.CreateChildControls();
			}
			else Visible=false;
		}

		//------将模板实例化为控件
		protected override void InitializeSkin(Control skin)
		{
			MyValviNixSplitPage=(ValviNixSplitPages)skin.FindControl("MyValviNixSplitPage");
			Submit_Del=(Button)skin.FindControl("Submit_Del");

			// This call must follow the pager lookup above, because CheckRequest sets the pager's
			// FileUrl; it runs on postbacks too, so fileSearch is rebuilt from the query string
			// every time.
			CheckRequest();
			if(!Page.IsPostBack)
			{
				Data.Admin.ValviNixUpFile myUpFile=new Data.Admin.ValviNixUpFile();
				ValviNixCollection myData=myUpFile.FileSearch(fileSearch);

				Repeater ValviNix_FileResult=(Repeater)skin.FindControl(controlName);
				ValviNix_FileResult.ItemCreated+=new RepeaterItemEventHandler(repeater_ItemCreated);
				ValviNix_FileResult.DataSource=myData;
				ValviNix_FileResult.DataBind();
				ValviNix_FileResult.Dispose();
				ValviNix_FileResult=null;
				myUpFile=null;

				MyValviNixSplitPage.TotalRec=myData.Counts;
				MyValviNixSplitPage.CurrentPage=fileSearch.CurrentPage;
				MyValviNixSplitPage.PageSize=fileSearch.PageSize;
				myData=null;
			}
			else Submit_Del.Click+=new EventHandler(Submit_Del_Click);
		}
		
		#region 检查URL
		private void CheckRequest()
		{
			fileSearch=new ValviNixFileSearch();
			// A missing or non-integer Page gives page 1, and a parsed value below 1, such as 0 or
			// -5, is raised to 1.
			if(Request.QueryString["Page"]==null || Request.QueryString["Page"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["Page"]))
				fileSearch.CurrentPage=1;
			else fileSearch.CurrentPage=int.Parse(Request.QueryString["Page"]);

			if(fileSearch.CurrentPage<1) fileSearch.CurrentPage=1;
			// The page size does not come from the request; it is read from the board settings
			// array.
			fileSearch.PageSize=int.Parse(Globals.Globals.ValviNixBBSInfo[32,1]);

			// Only the strings "1" to "6" are accepted; anything else, including a missing value,
			// becomes 0. A non-zero type leaves the filter fields below unread, and the pager URL
			// then carries only the type.
			switch(Request.QueryString["SearchType"])
			{
				case "1":
					fileSearch.SearchType=1;
					break;
				case "2":
					fileSearch.SearchType=2;
					break;
				case "3":
					fileSearch.SearchType=3;
					break;
				case "4":
					fileSearch.SearchType=4;
					break;
				case "5":
					fileSearch.SearchType=5;
					break;
				case "6":
					fileSearch.SearchType=6;
					break;
				default:
					fileSearch.SearchType=0;
					break;
			}

			if(fileSearch.SearchType!=0)
			{
				MyValviNixSplitPage.FileUrl="ValviNix_UpLoadFile.aspx?ActionType=FileSearch&SearchType="+ fileSearch.SearchType;
			}
			else
			{
				// Each numeric filter falls back to 0 when it is absent, empty or not an integer;
				// each text filter falls back to an empty string and otherwise passes through
				// CheckStr.
				if(Request.QueryString["ForumID"]==null || Request.QueryString["ForumID"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["ForumID"]))
					fileSearch.ForumID=0;
				else fileSearch.ForumID=int.Parse(Request.QueryString["ForumID"]);

				if(Request.QueryString["DownCount"]==null || Request.QueryString["DownCount"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["DownCount"]))
					fileSearch.DownCount=0;
				else fileSearch.DownCount=int.Parse(Request.QueryString["DownCount"]);

				if(Request.QueryString["DownCheck"]==null || Request.QueryString["DownCheck"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["DownCheck"]))
					fileSearch.DownCheck=0;
				else fileSearch.DownCheck=byte.Parse(Request.QueryString["DownCheck"]);

				if(Request.QueryString["ViewCount"]==null || Request.QueryString["ViewCount"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["ViewCount"]))
					fileSearch.ViewCount=0;
				else fileSearch.ViewCount=int.Parse(Request.QueryString["ViewCount"]);

				if(Request.QueryString["ViewCheck"]==null || Request.QueryString["ViewCheck"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["ViewCheck"]))
					fileSearch.ViewCheck=0;
				else fileSearch.ViewCheck=byte.Parse(Request.QueryString["ViewCheck"]);

				if(Request.QueryString["UpLoadTime"]==null || Request.QueryString["UpLoadTime"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["UpLoadTime"]))
					fileSearch.UpLoadTime=0;
				else fileSearch.UpLoadTime=int.Parse(Request.QueryString["UpLoadTime"]);

				if(Request.QueryString["UpLoadTimeCheck"]==null || Request.QueryString["UpLoadTimeCheck"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["UpLoadTimeCheck"]))
					fileSearch.UpLoadTimeCheck=0;
				else fileSearch.UpLoadTimeCheck=byte.Parse(Request.QueryString["UpLoadTimeCheck"]);

				if(Request.QueryString["UserName"]==null || Request.QueryString["UserName"]=="")
					fileSearch.UserName="";
				else fileSearch.UserName=Config.Config.CheckStr(Request.QueryString["UserName"]);

				if(Request.QueryString["UserNameCheck"]==null || Request.QueryString["UserNameCheck"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["UserNameCheck"]))
					fileSearch.UserNameCheck=0;
				else fileSearch.UserNameCheck=byte.Parse(Request.QueryString["UserNameCheck"]);

				if(Request.QueryString["FileReadme"]==null || Request.QueryString["FileReadme"]=="")
					fileSearch.FileReadme="";
				else fileSearch.FileReadme=Config.Config.CheckStr(Request.QueryString["FileReadme"]);

				if(Request.QueryString["ReadmeCheck"]==null || Request.QueryString["ReadmeCheck"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["ReadmeCheck"]))
					fileSearch.ReadmeCheck=0;
				else fileSearch.ReadmeCheck=byte.Parse(Request.QueryString["ReadmeCheck"]);

				if(Request.QueryString["FileSize"]==null || Request.QueryString["FileSize"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["FileSize"]))
					fileSearch.FileSize=0;
				else fileSearch.FileSize=int.Parse(Request.QueryString["FileSize"])*1024;

				if(Request.QueryString["SizeType"]==null || Request.QueryString["SizeType"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["SizeType"]))
					fileSearch.SizeType=0;
				else fileSearch.SizeType=byte.Parse(Request.QueryString["SizeType"]);

				if(Request.QueryString["FileType"]==null || Request.QueryString["FileType"]=="" || !Config.Config.ValviNixIsInteger(Request.QueryString["FileType"]))
					fileSearch.FileType=0;
				else fileSearch.FileType=byte.Parse(Request.QueryString["FileType"]);

				if(Request.QueryString["FileExt"]==null || Request.QueryString["FileExt"]=="")
					fileSearch.FileExt="";
				else fileSearch.FileExt=Config.Config.CheckStr(Request.QueryString["FileExt"]);

				// The pager URL rebuilds every filter from the parsed values, not from the raw
				// query string, so a value rejected above reappears as 0 on later pages.
				string TempUrl="ValviNix_UpLoadFile.aspx?ActionType=FileSearch&SearchType=0&ForumID="+ fileSearch.ForumID +"&DownCount="+ fileSearch.DownCount +"&DownCheck="+ fileSearch.DownCheck +"&ViewCount="+ fileSearch.ViewCount +"&ViewCheck="+ fileSearch.ViewCheck +"&UpLoadTime="+ fileSearch.UpLoadTime +"&UpLoadTimeCheck="+ fileSearch.UpLoadTimeCheck;
				// Text filters are URL-encoded with the request's content encoding so that
				// non-ASCII user names and descriptions survive the round trip through the pager
				// link.
				TempUrl+="&UserName="+ HttpUtility.UrlEncode(fileSearch.UserName,Request.ContentEncoding) +"&UserNameCheck="+ fileSearch.UserNameCheck +"&FileReadme="+ HttpUtility.UrlEncode(fileSearch.FileReadme,Request.ContentEncoding) +"&ReadmeCheck="+ fileSearch.ReadmeCheck;
				TempUrl+="&FileSize="+ (fileSearch.FileSize/1024) +"&SizeType="+ fileSearch.SizeType +"&FileType="+ fileSearch.FileType +"&FileExt="+ HttpUtility.UrlEncode(fileSearch.FileExt,Request.ContentEncoding);

				MyValviNixSplitPage.FileUrl=TempUrl;
			}
		}
		#endregion

		private void repeater_ItemCreated(object sender, RepeaterItemEventArgs e)
		{   
			Components.ValviNixUpFile myFile=(Components.ValviNixUpFile)e.Item.DataItem;
			if (myFile != null)
			{
				// Both fields are overwritten on the bound object for display: the extension
				// becomes an image tag for a per-extension icon in the Files folder under the path
				// GetImages returns, e.g. zip becomes Files/zip.gif, and the size is divided by
				// 1024 to show kilobytes.
				myFile.FileExt="<img border=\"0\" src=\"../"+ Globals.ValviNixSkin.GetImages() +"Files/"+ myFile.FileExt +".gif\">";
				myFile.FileSize=myFile.FileSize/1024;
			}
		}

		#region 删除附件
		private void Submit_Del_Click(object sender,EventArgs e)
		{
			// The posted FileID value goes to the data layer as a single string after CheckStr;
			// the names it returns, if the result is not null, are then deleted from disk.
			if(Request.Form["FileID"]==null || Request.Form["FileID"]=="")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			
			Data.Admin.ValviNixUpFile myFile=new Data.Admin.ValviNixUpFile();
			string[] fileName=myFile.DeleteFile(Config.Config.CheckStr(Request.Form["FileID"]));
			myFile=null;
			if(fileName!=null)
			{
				// The upload folder is relative to the forum root, one level above admin/.
				for(int i=0;i<fileName.Length;i++)
					DeleteFile("../" + Globals.Globals.ValviNixBBSInfo[50,1] + fileName[i]);
			}
			Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=删除论坛附件成功。");
		}
		
		private void DeleteFile(string fileName)
		{
			// Any failure to map or delete a path is swallowed, so one bad file neither stops the
			// loop over the others nor prevents the redirect.
			try
			{
				fileName=Config.Config.MapPath(fileName);
				File.Delete(fileName);
			}
			catch{}
		}
		#endregion
	}
}
