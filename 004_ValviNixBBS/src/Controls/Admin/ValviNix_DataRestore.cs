/*
 * Restores the live database from a named file in the backup folder. The control shows only for
 * the Restore action. The click handler checks the name and redirects if that backup does not
 * exist. It then closes the database connection, copies the backup over the configured database
 * file with overwrite, and reopens the connection in a finally block before redirecting with the
 * result.
 */
using System;
using System.Web;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Data;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_DataRestore : AdminBase
	{
		string skinFileName = "ValviNix_DataRestore.ascx";
		System.Web.HttpRequest Request = System.Web.HttpContext.Current.Request;
		System.Web.HttpResponse Response = System.Web.HttpContext.Current.Response;

		TextBox DataBase = null;
		Button Submit = null;

		public ValviNix_DataRestore()
		{
		}

		protected override void CreateChildControls()
		{
			if(Globals.Action.ActionType() == ActionType.Restore)
			{
				if(this.SkinFileName == null)
					this.SkinFileName = skinFileName;
				base.CreateChildControls();
			}
			else
				this.Visible = false;
		}

		protected override void InitializeSkin(Control skin)
		{
			DataBase = (TextBox)skin.FindControl("DataBase");
			Submit = (Button)skin.FindControl("Submit");
			Submit.Click +=new EventHandler(Submit_Click);
		}

		private void Submit_Click(object sender, EventArgs e)
		{
			if(DataBase.Text.Trim() == "")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的备份数据库名称。");
			// The same name check as the backup control: after trimming, "." and ".." are
			// rejected, as is any slash, backslash or colon.
			if(!IsBackUpFileName(DataBase.Text))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的备份数据库名称。");
			try
			{
				string SystemRoot = XML.ValviNixXML.AppSettings("SystemRoot");
				if(!SystemRoot.EndsWith("/"))
					SystemRoot +="/";
				// The backup path is the root with a separator, then the DataBackUp setting, then
				// the typed name. For example, root "/bbs", folder "backup/" and name "a.mdb" give
				// "/bbs/backup/a.mdb" before MapPath.
				if(!File.Exists(Config.Config.MapPath(SystemRoot + XML.ValviNixXML.AppSettings("DataBackUp") + DataBase.Text)))				
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=你指定备份数据库不存在。");
				
				// Closing first frees the database file for overwriting, and the finally block
				// reopens it even when the copy throws.
				BaseData.CloseDataBase();
				try
				{
					File.Copy(
						Config.Config.MapPath(SystemRoot + XML.ValviNixXML.AppSettings("DataBackUp") + DataBase.Text),
						Config.Config.MapPath(XML.ValviNixXML.AppSettings("SystemRoot") + XML.ValviNixXML.AppSettings("DataBase")),true);
				}
				finally
				{
					BaseData.OpenDataBase();
				}
				Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=恢复系统数据库成功。");
			}
			catch(Exception err)
			{
				throw err;
			}
		}

		private static bool IsBackUpFileName(string FileName)
		{
			string Name = FileName.Trim();
			return Name != "." && Name != ".." && Name.IndexOfAny(new char[] { '/', '\\', ':' }) < 0;
		}
	}
}
