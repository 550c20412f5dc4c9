/*
 * Repeater for a forum's Dissertation entries, each a name, picture and id held in forum settings
 * 28, 29 and 30 as pipe-separated lists. On the first request it builds a three-column table from
 * those settings for the current forum and binds to it. On postback, OnLoad reads the same three
 * fields from the form, comma-separated. It joins the kept entries back into pipe-separated
 * strings, exposed through the read-only properties.
 */
using System;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.BBS.Data;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls.Admin
{
	[ParseChildren(true)]
	public class ValviNix_DissertationList : Repeater
	{
		System.Web.HttpRequest Request = System.Web.HttpContext.Current.Request;
		private string dissertationName = "";
		private string dissertationPic = "";
		private string dissertationID = "";

		public string DissertationName
		{
			get
			{
				return dissertationName;
			}
		}
		public string DissertationPic
		{
			get
			{
				return dissertationPic;
			}
		}
		public string DissertationID
		{
			get
			{
				return dissertationID;
			}
		}
		public ValviNix_DissertationList()
		{
		}

        protected override void OnLoad(EventArgs e)
        {
			if(this.Page.IsPostBack)
			{
				// Browsers post repeated inputs of one name as a single comma-joined value, hence
				// the split on commas.
				string Setting = this.Request.Form["Forum_Setting28"];
				string[] ClassName = Setting.Split(',');
				string Setting_Pic = this.Request.Form["Forum_Setting29"];
				string[] ClassPic = Setting_Pic.Split(',');
				string Setting_Show = this.Request.Form["Forum_Setting30"];
				string[] ClassShow = Setting_Show.Split(',');
				
				for(int i=0;i<ClassName.Length;i++)
				{
					// An entry with an empty name is dropped together with the picture and id at
					// the same index. A missing picture or id becomes an empty slot, so the three
					// strings keep equal counts. For example, names "A,,B", pictures "a,x,b" and
					// ids "1,2" give "A|B", "a|b" and "1|".
					if(ClassName[i] != "")
					{
						// The first kept entry starts each string, and later entries are appended
						// after a pipe.
						if (dissertationName == "")
						{
							dissertationName = ClassName[i];
							dissertationPic = i < ClassPic.Length ? ClassPic[i] : "";
							dissertationID = i < ClassShow.Length ? ClassShow[i] : "";
						}
						else
						{
							dissertationName = dissertationName + "|" + ClassName[i];
							dissertationPic = dissertationPic + "|" + (i < ClassPic.Length ? ClassPic[i] : "");
							dissertationID = dissertationID + "|" + (i < ClassShow.Length ? ClassShow[i] : "");
						}
					}
				}
			}
            base.OnLoad(e);
        }

        protected override void CreateChildControls()
        {
			// Bound only on the first request; on postback the values come from the form in OnLoad
			// instead.
			if(!this.Page.IsPostBack)
			{
				this.DataSource = this.CreatDataSource();
				this.DataBind();
			}
        }

		private DataTable CreatDataSource()
		{
			DataTable dtDemo = new DataTable();
			DataRow dr = null;
			DataColumn dc = null;
			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.String");
			dc.ColumnName = "DissertationName";
			dtDemo.Columns.Add(dc);
			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.String");
			dc.ColumnName = "DissertationPic";
			dtDemo.Columns.Add(dc);
			dc = new DataColumn();
			dc.DataType = System.Type.GetType("System.String");
			dc.ColumnName = "DissertationID";
			dtDemo.Columns.Add(dc);
			dc = null;
			ForumContext ForumContext = new ForumContext();
			Components.ValviNixForum Forum = ForumContext.ValviNixForum;
			ForumContext = null;

			// Redirect ends the response, so a missing forum never reaches the settings below.
			if(Forum == null)
				System.Web.HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数，系统中暂时不存在你要查找的版面。");

			string Setting = Forum.Forum_Setting[28];
			string[] ClassName = Setting.Split('|');
			string Setting_Pic = Forum.Forum_Setting[29];
			string[] ClassPic = Setting_Pic.Split('|');
			string Setting_Show = Forum.Forum_Setting[30];
			string[] ClassShow = Setting_Show.Split('|');

			Forum = null;

			// One row is added for each non-empty name, using the picture and id at the same
			// position. Those two lists are indexed directly, so they need at least as many
			// entries as the name list.
			for(int i=0;i<ClassName.Length;i++)
			{
				if(ClassName[i] != "")
				{
					dr = dtDemo.NewRow();
					dr["DissertationName"] = ClassName[i];
					dr["DissertationPic"] = ClassPic[i];
					dr["DissertationID"] = ClassShow[i];
					dtDemo.Rows.Add(dr);
				}
			}
			dr = null;
			return dtDemo;
		}
	}
}
