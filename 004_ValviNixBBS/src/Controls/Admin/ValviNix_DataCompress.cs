/*
 * Compacts the Access database at the path in the text box using the JRO Jet engine. The compacted
 * result is written to a new file in the backup folder and then copied back over the original. The
 * control shows only for the Compress action, and on first load the box is filled with the
 * configured database path. The forum's database connection is closed around the work and reopened
 * in a finally block, even when compaction or copying throws.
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
using JRO; 

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_DataCompress : AdminBase
	{
		string skinFileName = "ValviNix_DataCompress.ascx";
		System.Web.HttpRequest Request = System.Web.HttpContext.Current.Request;
		System.Web.HttpResponse Response = System.Web.HttpContext.Current.Response;

		TextBox DataBase = null;
		Button Submit = null;

		public ValviNix_DataCompress()
		{
		}
		protected override void CreateChildControls()
		{
			if(Globals.Action.ActionType() == ActionType.Compress)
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
			// The box is filled only on the first request, so a path edited by the administrator
			// survives the postback.
			if(!this.Page.IsPostBack)
				DataBase.Text = XML.ValviNixXML.AppSettings("SystemRoot") + XML.ValviNixXML.AppSettings("DataBase");
			Submit.Click +=new EventHandler(Submit_Click);
		}

		private void Submit_Click(object sender, EventArgs e)
		{
			if(DataBase.Text.Trim() == "")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的数据库路径。");
			try
			{				
				string SystemRoot = XML.ValviNixXML.AppSettings("SystemRoot");
				if(!SystemRoot.EndsWith("/"))
					SystemRoot +="/";
				// The connection is closed first because CompactDatabase needs the source file not
				// in use, and that file is overwritten afterwards.
				BaseData.CloseDataBase();
				try
				{
					// The target name is a fixed prefix plus Config.Config.Random(), which varies
					// the file name, because CompactDatabase will not write to an existing file.
					string MdbFileName = Config.Config.MapPath(SystemRoot + XML.ValviNixXML.AppSettings("DataBackUp") + "iehigdcihsdghieg" + Config.Config.Random() + ".mdb");
					string DstConnStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + MdbFileName;
					string SrcConnStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Config.Config.MapPath(DataBase.Text.Trim());
					JRO.JetEngineClass JEO = new JRO.JetEngineClass();
					JEO.CompactDatabase(SrcConnStr,DstConnStr);
					JEO = null;
					// Overwrite is true, so the compacted file replaces the original in place; the
					// compacted copy stays in the backup folder.
					File.Copy(MdbFileName,Config.Config.MapPath(DataBase.Text.Trim()),true);
				}
				finally
				{
					BaseData.OpenDataBase();
				}
				Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=压缩系统数据库成功。");
			}
			catch(Exception err)
			{
				throw err;
			}
		}
	}
}
