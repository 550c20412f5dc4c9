/*
 * Manages uploaded avatar files in the UpLoadFace folder. It lists them a page at a time, deletes
 * one named file when the action is Del, and on submit deletes each file that is not the stored
 * picture of an existing user. CreateChildControls picks the path. For the list, CheckRequest sets
 * currentPage and pageSize before the skin is built. InitializeSkin then calls DataSource, which
 * fills the shared fileCount that the pager reads afterwards. Both delete paths end in a redirect
 * to the message page.
 */
using System;
using System.IO;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Data.Admin;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 论坛上传头像管理
	/// </summary>
	public class ValviNix_UpUserFace : AdminBase
	{
		#region 属性设置部分
		/// <summary>
		/// 控件名
		/// </summary>
		public string ControlName
		{
			set { controlName = value; }
		}
		#endregion

		#region 私有变量声明部分
		/// <summary>
		/// Skin used when no SkinFileName was set from outside.
		/// </summary>
		private string skinFileName = "ValviNix_UpUserFace.ascx";
		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		/// <summary>
		/// ID of the Repeater looked up in the skin; the ControlName property can replace it.
		/// </summary>
		private string controlName = "ValviNix_UpUserFace";
		/// <summary>
		/// 1-based page number, taken from the Page query value by CheckRequest.
		/// </summary>
		private int currentPage = 1;
		/// <summary>
		/// Default page size; CheckRequest replaces it with the value from the forum settings.
		/// </summary>
		private int pageSize = 20;
		/// <summary>
		/// Total file count in the folder, not just the current page; DataSource sets it and the
		/// pager reads it.
		/// </summary>
		private int fileCount = 0;
		private Button Submit = null;
		#endregion

		#region 构造函数
		public ValviNix_UpUserFace(){}
		#endregion

		#region 重载函数部分
		protected override void CreateChildControls()
		{
			// The Del path builds no skin: the control is hidden, and Delete ends the request with
			// a redirect on every branch.
			if (Globals.Admin.ActionType() == ActionType.Del)
			{
				this.Visible = false;
				Delete();
			}
			else
			{
				// Must run before the skin is built, because DataSource slices the file list by
				// currentPage and pageSize.
				CheckRequest();
				if (SkinFileName == null) SkinFileName = skinFileName;
				base.CreateChildControls();
			}
		}
		protected override void InitializeSkin(Control skin)
		{
			Repeater rpeData = (Repeater)skin.FindControl(controlName);
			// DataSource has to run before TotalRec is set below, because it is what fills
			// fileCount.
			rpeData.DataSource = DataSource();
			rpeData.DataBind();
			rpeData.Dispose();
			rpeData = null;

			//页面导航变量
			ValviNixSplitPages splitPage = (ValviNixSplitPages)skin.FindControl("MyValviNixSplitPage");
			splitPage.CurrentPage = currentPage;
			splitPage.PageSize    = pageSize;
			splitPage.TotalRec    = fileCount;
			splitPage.FileUrl     = "ValviNix_UpUserFace.aspx";

			// The handler is attached whenever the skin is built, so a postback click on Submit
			// reaches Submit_Click.
			Submit = (Button)skin.FindControl("Submit");
			Submit.Click += new EventHandler(Submit_Click);
		}
		#endregion

		#region 判断当前返回请求是否规范, 避免注入SQL代码
		/// <summary>
		/// 判断当前返回请求是否规范
		/// </summary>
		private void CheckRequest()
		{
			//如果传过来的页码为空或者不是系统所采用的类型的话，那么系统自动将其重置为第一页
			if (Request.QueryString["Page"] == null || Request.QueryString["Page"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["Page"]))
				currentPage = 1;
			else
				currentPage = int.Parse(Request.QueryString["Page"]);
			// A page of 0, or any value below 1 that passes the integer check, falls back to the
			// first page.
			if (currentPage < 1) currentPage = 1;

			//每页显示数量按照基本配置中的设置
			pageSize = int.Parse(Globals.Globals.ValviNixBBSInfo[32, 1]);
		}
		#endregion

		#region 数据源
		/// <summary>
		/// 数据源
		/// </summary>
		/// <returns>数据</returns>
		private DataTable DataSource()
		{
			//创建一个新的数据表用来装载文件信息
			DataTable table = new DataTable();

			DataRow newRow = null;
			DataColumn newColumn = null;

			//用户ID
			newColumn = new DataColumn();
			// The table is built by hand with these six columns so that the Repeater can bind file
			// details the way it binds database rows.
			newColumn.DataType = System.Type.GetType("System.Int32");
			newColumn.ColumnName = "UserID";
			table.Columns.Add(newColumn);

			//文件大小
			newColumn = new DataColumn();
			newColumn.DataType = System.Type.GetType("System.Int32");
			newColumn.ColumnName = "FileSize";
			table.Columns.Add(newColumn);

			//文件名
			newColumn = new DataColumn();
			newColumn.DataType = System.Type.GetType("System.String");
			newColumn.ColumnName = "FileName";
			table.Columns.Add(newColumn);

			//用户名
			newColumn = new DataColumn();
			newColumn.DataType = System.Type.GetType("System.String");
			newColumn.ColumnName = "UserName";
			table.Columns.Add(newColumn);

			//最后访问时间
			newColumn = new DataColumn();
			newColumn.DataType = System.Type.GetType("System.DateTime");
			newColumn.ColumnName = "LastTime";
			table.Columns.Add(newColumn);

			//创建时间
			newColumn = new DataColumn();
			newColumn.DataType = System.Type.GetType("System.DateTime");
			newColumn.ColumnName = "UpLoadTime";
			table.Columns.Add(newColumn);
			newColumn = null;

			//如果上传目录存在的话
			if (Directory.Exists(Config.Config.MapPath("..\\UpLoadFace\\")))
			{
				//生成一个新的目录信息类
				System.IO.DirectoryInfo dir = new DirectoryInfo(Config.Config.MapPath("..\\UpLoadFace\\"));
				
				//获取所有文件数量
				fileCount = dir.GetFiles().Length;

				// i is the 1-based position of the file in the listing. With currentPage 3 and
				// pageSize 20, files 1–40 are skipped, files 41–60 become rows, and file 61 ends
				// the loop.
				int i = 0;
				foreach (System.IO.FileInfo fileInfo in dir.GetFiles())
				{
					i++;

					//跳过当前页之前的文件
					if (i <= (currentPage - 1) * pageSize) continue;

					//只有当文件属于当前页的时候再进行读取文件信息
					if (i <= currentPage * pageSize)
					{
						// A row is created only for files on the current page, so user-name
						// lookups happen at most pageSize times per request.
						newRow = table.NewRow();

						//文件名称
						newRow["FileName"] = fileInfo.Name;

						//用户ID
						if (fileInfo.Name.IndexOf("_") > 0)
						{
							// For a name such as "12_a.jpg", the part before the first underscore
							// ("12") is taken as the user ID. Names with no underscore, or with
							// one at index 0, leave UserID and UserName empty.
							string[] strSplit = fileInfo.Name.Split('_');
							if (Config.Config.ValviNixIsInteger(strSplit[0]))
							{
								newRow["UserID"] = int.Parse(strSplit[0]);

								//读取用户名
								ValviNixUser valvinixUser = new ValviNixUser();
								// One user-name lookup per listed file whose prefix is an integer.
								newRow["UserName"] = valvinixUser.ValviNixGetUserNameByID(int.Parse(strSplit[0]));
								valvinixUser = null;
							}
						}

						//文件大小
						newRow["FileSize"] = (fileInfo.Length/1024);

						//最后访问时间
						newRow["LastTime"] = fileInfo.LastAccessTime;

						//创建时间
						newRow["UpLoadTime"] = fileInfo.LastWriteTime;

						// FileSize is whole kilobytes from integer division, so a 1500-byte file
						// shows as 1. UpLoadTime holds the last write time.
						table.Rows.Add(newRow);
					}
					else
					{
						// Files come in listing order, so once past the end of the page no later
						// file can belong to it.
						break;
					}
				}
				dir = null;
			}
			newRow = null;

			return table;
		}
		#endregion

		#region 删除头像文件
		/// <summary>
		/// 删除头像文件
		/// </summary>
		private void Delete()
		{
			// The name must be non-empty and free of '\\', '/' and ':', so it is joined to
			// UpLoadFace as a plain file name. Response.Redirect ends the request, so later steps
			// run only when the check passes.
			if (Request.QueryString["FileName"] == null || Request.QueryString["FileName"] == "" || Request.QueryString["FileName"].IndexOfAny(new char[] { '\\', '/', ':' }) >= 0)
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

			// A missing file ends the request with a message here, so File.Delete below is only
			// reached for a file that existed at this check.
			if (!File.Exists(Config.Config.MapPath("..\\UpLoadFace\\" + Request.QueryString["FileName"])))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=你指定要删除的文件不存在");

			File.Delete(Config.Config.MapPath("..\\UpLoadFace\\" + Request.QueryString["FileName"]));
			// The success message repeats the requested file name.
			Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=删除上传头像" + Request.QueryString["FileName"] + "成功。");
		}
		#endregion

		#region 清理垃圾头像
		/// <summary>
		/// 清理垃圾头像
		/// </summary>
		/// <param name="sender">对象</param>
		/// <param name="e">参数</param>
		private void Submit_Click(object sender, EventArgs e)
		{
			//不存在该目录
			if (!Directory.Exists(Config.Config.MapPath("..\\UpLoadFace\\")))
			{
				// A missing folder is created and the request ends at once, so the cleanup loop
				// below never runs against a folder that does not exist.
				Directory.CreateDirectory(Config.Config.MapPath("..\\UpLoadFace\\"));
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=上传头像文件夹不存在，系统已经自动创建。");
			}

			//要删除的文件数量
			int fileCount = 0;

			//获取目录
			System.IO.DirectoryInfo dir = new DirectoryInfo(Config.Config.MapPath("..\\UpLoadFace\\"));

			//检查文件
			foreach (System.IO.FileInfo fileInfo in dir.GetFiles())
			{
				// A file is kept only when digits come before the first underscore, that number
				// names an existing user, and that user's stored picture is this file (names
				// compared in lower case). Every other file is deleted.
				if (fileInfo.Name.IndexOf("_") > 0)
				{
					// Only strSplit[0], the text before the first underscore, is used as the user
					// ID.
					string[] strSplit = fileInfo.Name.Split('_');
					if (!Config.Config.ValviNixIsInteger(strSplit[0]))
					{
						fileInfo.Delete();
						fileCount++;
						continue;
					}
					else
					{
						// Each file with an integer prefix costs one lookup for the user name and,
						// if that is non-empty, a second one for the stored picture.
						ValviNixUser User = new ValviNixUser();
						if (User.ValviNixGetUserNameByID(int.Parse(strSplit[0])) == string.Empty)
						{
							fileInfo.Delete();
							fileCount++;
							continue;
						}
						// The stored picture is a path such as "UpLoadFace/12_x.jpg" (lowered by
						// CheckUserFace), so its file name part is compared with this file's name.
						if (Path.GetFileName(User.CheckUserFace(int.Parse(strSplit[0]))) != fileInfo.Name.ToLower())
						{
							fileInfo.Delete();
							fileCount++;
							continue;
						}
					}
				}
				else
				{
					// Files with no underscore, or with one at index 0 such as "_a.jpg", cannot
					// name a user and are deleted.
					fileInfo.Delete();
					fileCount++;
				}
			}
			dir = null;

			// Unlike the other messages, this one uses MessageType=1. The count is the local
			// fileCount of deleted files, not the field used for paging.
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=清理上传头像成功，本次共清理了" + fileCount.ToString() + "个文件。");
		}
		#endregion
	}
}
