/*
 * Lets a system administrator browse deleted topics in the recycle bin and restore them.
 * CreateChildControls redirects any user whose Master flag is false before the skin loads. On the
 * first load, ShowValue writes one link per board table and reads the page and table from the
 * query string. It then binds that table's recycled topics to the repeater and pager. On postback
 * the list is not rebuilt, and Submit_Click restores the ticked topic IDs. Both methods check
 * TableName by the same rules, and the two checks must be kept in step.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ValviNix.BBS.Controls
{
	public class ValviNixRecycle : ChildControls
	{
		private string skinFileName = "ValviNixRecycle.ascx";

		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		
		/// <summary>
		/// ID of the repeater looked up in the skin; the ControlName setter lets a page point it at
		/// another repeater.
		/// </summary>
		private string controlName = "ValviNixRecycle";

		private Literal ShowValviNix = null;
		private Button Submit = null;
		private ValviNixSplitPage MyValviNixSplitPage = null;
		private Repeater repeater = null;

		public string ControlName
		{
			set
			{
				controlName = value;
			}
		}


		public ValviNixRecycle()
		{
		}

		protected override void CreateChildControls()
		{
			Components.ValviNixUsers Users = new Components.ValviNixUsers();
			Components.ValviNixUser user = Users.GetUser;
			Users = null;
			if(!user.Master)
			{
				user = null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=你不是系统管理员，没有权限访问该页。");
			}
			user = null;
			if(SkinFileName == null) this.SkinFileName = skinFileName;
			base.CreateChildControls();
		}

		protected override void InitializeSkin(Control skin)
		{
			ShowValviNix = (Literal)skin.FindControl("ShowValviNix");
			Submit = (Button)skin.FindControl("Submit");
			MyValviNixSplitPage = (ValviNixSplitPage)skin.FindControl("MyValviNixSplitPage");
			repeater = (Repeater)skin.FindControl(controlName);

			// Binding happens only on the first request, but the Click handler is attached on
			// every request so that the postback from Submit can reach Submit_Click.
			if(!Page.IsPostBack) ShowValue();
			Submit.Click += new EventHandler(Submit_Click);
		}

		/// <summary>
		/// 显示信息
		/// </summary>
		private void ShowValue()
		{
			System.Collections.ArrayList arr = Globals.Globals.IHDLabBBS.ValviNixList();
			Components.ValviNixList hdlablist = null;
			// Each board adds " | " plus a link that selects its table, so the text starts with a
			// separator.
			foreach(object o1 in arr)
			{
				hdlablist = (Components.ValviNixList)o1;
				ShowValviNix.Text += " | <a href=\"ValviNixRecycle.aspx?TableName=" + hdlablist.ValviNixName + "\">帖子" + hdlablist.ValviNixReadme + "</a>";				
			}
			hdlablist = null;
			arr = null;			

			int page = 1;
			// A missing or non-numeric Page throws and falls back to 1, and zero or negative
			// values are raised to 1, e.g. "abc" and "-2" both give page 1.
			try
			{
				page = int.Parse(Request.QueryString["Page"]);
			}
			catch
			{
				page = 1;
			}
			if(page < 1) page = 1;
	
			string TableName = "";
			if(Request.QueryString["TableName"] == null || Request.QueryString["TableName"] == "") 
				TableName = "ValviNixTopic";
			else 
			{
				// The table name is lowercased and quotes are removed. Only "valvinixtopic" or
				// "valvinixbbs" followed by an integer is kept, e.g. "ValviNixBBS1" becomes "valvinixbbs1".
				// Anything else falls back to ValviNixTopic.
				TableName = Request.QueryString["TableName"].ToLower();
				TableName = TableName.Replace("'","");
				if(TableName != "valvinixtopic")
				{
					if(TableName.Length < 6) 
						TableName = "ValviNixTopic";
					else if(!TableName.StartsWith("valvinixbbs")) 
						TableName = "ValviNixTopic";
					else
					{
						// For example, "valvinixbbs12" leaves "12", which passes, while
						// "valvinixbbsx" leaves "x" and falls back to ValviNixTopic.
						string id = TableName.Replace("valvinixbbs","");
						if(!Config.Config.ValviNixIsInteger(id))  TableName = "ValviNixTopic";
					}
				}
			}

			// Settings entry [32,1] serves as the page size both for this query and for the pager
			// below.
			Components.ValviNixTopicCollection hdlabtopics = Globals.Globals.IHDLabBBS.ValviNix_Recycle(TableName, page, int.Parse(Globals.Globals.ValviNixBBSInfo[32,1]));
			repeater.DataSource = hdlabtopics;
			repeater.DataBind();
			repeater.Dispose();		

			MyValviNixSplitPage.CurrentPage = page;
			MyValviNixSplitPage.PageSize = int.Parse(Globals.Globals.ValviNixBBSInfo[32,1]);
			// The collection's TopicCount gives the pager its total, and FileUrl keeps the checked
			// table name in the page links.
			MyValviNixSplitPage.TotalRec = hdlabtopics.TopicCount;
			MyValviNixSplitPage.FileUrl = "ValviNixRecycle.aspx?TableName=" + TableName;
		}

		private void Submit_Click(object sender,EventArgs e)
		{
			if(Request.Form["TopicID"] == null || Request.Form["TopicID"] == "")
			{
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数。");
				return;
			}

			string TableName = "";
			if(Request.QueryString["TableName"] == null || Request.QueryString["TableName"] == "") 
				TableName = "ValviNixTopic";
			else 
			{
				TableName = Request.QueryString["TableName"].ToLower();
				TableName = TableName.Replace("'","");
				if(TableName != "valvinixtopic")
				{
					if(TableName.Length < 6) 
						TableName = "ValviNixTopic";
					else if(!TableName.StartsWith("valvinixbbs")) 
						TableName = "ValviNixTopic";
					else
					{
						string id = TableName.Replace("valvinixbbs","");
						if(!Config.Config.ValviNixIsInteger(id))  TableName = "ValviNixTopic";
					}
				}
			}
			// Quotes and semicolons are removed, then every comma-separated part, trimmed, must be
			// an integer. For example, "3, 7" passes and is sent whole to RestoreRecycle, while
			// "3,x" redirects before anything is restored.
			string ID = Request.Form["TopicID"].Replace("'","").Replace(";","");
			foreach(string part in ID.Split(','))
			{
				if(!Config.Config.ValviNixIsInteger(part.Trim()))
				{
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数。");
					return;
				}
			}
			
			Globals.Globals.IHDLabBBS.RestoreRecycle(ID, TableName);

			Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=还原帖子成功。");
		}
	}
}
