/*
 * Runs SQL supplied by an administrator in one of three ways: a script file on the server given as
 * a relative path, statements typed into a text box, or a script file uploaded from the browser.
 * InitializeSkin looks up the skin's text boxes, file input and three buttons and wires each
 * button to its own handler. Each handler checks its input, hands it to a new Sql object and
 * redirects to the message page with the result.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using ValviNix.Config;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Data;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 论坛管理系统-运行Sql脚本控制器
	/// </summary>

	public class ValviNix_ExecuteSql:AdminBase
	{
		private string skinFileName="ValviNix_ExecuteSql.ascx";
		private HttpRequest Request=HttpContext.Current.Request;
		private HttpResponse Response=HttpContext.Current.Response;
		private TextBox ExecuteFile=null;
		private TextBox ExecuteSql=null;
		private HtmlInputFile ExecuteLocal=null;
		private Button Submit_File,Submit_Sql,Submit_Local=null;

		public ValviNix_ExecuteSql()
		{
		}

		//------创建子控件树
		protected override void CreateChildControls()
		{
			if(SkinFileName==null) SkinFileName=skinFileName;
			base.CreateChildControls();
		}

		//------将模板实例化为控件
		protected override void InitializeSkin(Control skin)
		{
			// The skin must contain controls with exactly these IDs and types: a missing one
			// leaves a null field and the Click wiring below throws, and one of the wrong type
			// fails the cast.
			ExecuteFile=(TextBox)skin.FindControl("ExecuteFile");
			ExecuteSql=(TextBox)skin.FindControl("ExecuteSql");
			ExecuteLocal=(HtmlInputFile)skin.FindControl("ExecuteLocal");
			Submit_File=(Button)skin.FindControl("Submit_File");
			Submit_Sql=(Button)skin.FindControl("Submit_Sql");
			Submit_Local=(Button)skin.FindControl("Submit_Local");

			Submit_File.Click+=new EventHandler(Submit_File_Click);
			Submit_Sql.Click+=new EventHandler(Submit_Sql_Click);
			Submit_Local.Click+=new EventHandler(Submit_Local_Click);
		}

		#region 运行服务器端的Sql脚本
		private void Submit_File_Click(object sender,EventArgs e)
		{
			// Response.Redirect ends the response, so a failed check stops the handler here. The
			// trimmed path is mapped to a physical path twice, once for the existence test and
			// once for execution.
			if(ExecuteFile.Text.Trim()=="") Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请输入要运行的Sql文件路径(相对路径)。");
			if(!File.Exists(Config.Config.MapPath(ExecuteFile.Text.Trim()))) Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请输入的Sql文件并不存在。");

			Sql mySql=new Sql();
			mySql.ExecuteSqlInFile(Config.Config.MapPath(ExecuteFile.Text.Trim()));
			mySql=null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=运行服务器上的脚本["+ExecuteFile.Text.Trim()+"]成功。");
		}
		#endregion

		#region 运行Sql脚本
		private void Submit_Sql_Click(object sender,EventArgs e)
		{
			if(ExecuteSql.Text.Trim()=="") Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请输入要执行的Sql语句。");

			Sql mySql=new Sql();
			mySql.ExecuteSql(ExecuteSql.Text.Trim());
			mySql=null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=运行脚本成功。");

		}
		#endregion

		#region 运行本地Sql脚本
		private void Submit_Local_Click(object sender,EventArgs e)
		{
			if(ExecuteLocal.PostedFile.FileName=="") Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请选择要运行的本地Sql文件。");

			// The upload is read straight from the posted stream and never saved to disk; the
			// stream is closed only after ExecuteSqlFromLocal returns.
			Stream mySteam=ExecuteLocal.PostedFile.InputStream;
			Sql mySql=new Sql();
			mySql.ExecuteSqlFromLocal(mySteam);
			mySql=null;
			mySteam.Close();

			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=运行客户端的脚本["+ExecuteLocal.PostedFile.FileName+"]成功。");
		}
		#endregion
	}
}
