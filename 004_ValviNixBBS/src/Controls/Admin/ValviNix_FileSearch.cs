/*
 * Collects upload-file search criteria from the skin's form and forwards them as a query string to
 * the upload-file page. CreateChildControls loads the skin only in the default action.
 * InitializeSkin then binds the skin's controls to fields and, on postback, wires the submit
 * button. The button's handler assembles the URL and transfers the request server-side.
 */
namespace ValviNix.BBS.Controls.Admin
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	/// <summary>
	/// 文件搜索控件。
	/// </summary>
	public class ValviNix_FileSearch : AdminBase
	{
		/// <summary>
		/// Default skin, used when no SkinFileName was assigned before CreateChildControls.
		/// </summary>
		private string skinFileName="ValviNix_FileSearch.ascx";
		private HttpRequest Request=HttpContext.Current.Request;
		private HttpResponse Response=HttpContext.Current.Response;
		private DropDownForum MyDropDownForum=null;
		private TextBox DownCount=null;
		private RadioButtonList DownCheck=null;
		private TextBox ViewCount=null;
		private RadioButtonList ViewCheck=null;
		private TextBox UpLoadTime=null;
		private RadioButtonList UpLoadTimeCheck=null;
		private TextBox UserName=null;
		private CheckBox UserNameCheck=null;
		private TextBox FileReadme=null;
		private CheckBox ReadmeCheck=null;
		private TextBox FileSize=null;
		private RadioButtonList SizeType=null;
		private Button Submit=null;



		public ValviNix_FileSearch()
		{
		}



		protected override void CreateChildControls()
		{
			// Any other action type hides the control, so InitializeSkin and the click handler
			// never run for it.
			if(BBS.Globals.Admin.ActionType()==BBS.Enum.ActionType.Default)
			{
				if(SkinFileName==null)
					SkinFileName=skinFileName;
				base.CreateChildControls();
			}
			else
				this.Visible=false;
		}



		protected override void InitializeSkin(Control skin)
		{
			this.MyDropDownForum=(DropDownForum) skin.FindControl("MyDropDownForum");
			this.DownCount=(TextBox) skin.FindControl("DownCount");
			this.DownCheck=(RadioButtonList) skin.FindControl("DownCheck");
			this.ViewCount=(TextBox) skin.FindControl("ViewCount");
			this.ViewCheck=(RadioButtonList) skin.FindControl("ViewCheck");
			this.UpLoadTime=(TextBox) skin.FindControl("UpLoadTime");
			this.UpLoadTimeCheck=(RadioButtonList) skin.FindControl("UpLoadTimeCheck");
			this.UserName=(TextBox) skin.FindControl("UserName");
			this.UserNameCheck=(CheckBox) skin.FindControl("UserNameCheck");
			this.FileReadme=(TextBox) skin.FindControl("FileReadme");
			this.ReadmeCheck=(CheckBox) skin.FindControl("ReadmeCheck");
			this.FileSize=(TextBox) skin.FindControl("FileSize");
			this.SizeType=(RadioButtonList) skin.FindControl("SizeType");
			this.Submit=(Button) skin.FindControl("Submit");

			// The handler is attached only on postback, the only request in which the button can
			// have been clicked.
			if(Page.IsPostBack)
				this.Submit.Click +=new EventHandler(this.Submit_Click);
		}
		#region 更新WEB事件代码
		private void Submit_Click(object sender, System.EventArgs e)
		{
			string ToUrl;

			// SearchType=0 is fixed. ForumID comes from the raw posted form field rather than from
			// MyDropDownForum, and the text boxes are trimmed but otherwise passed as typed.
			ToUrl="ValviNix_UpLoadFile.aspx?ActionType=FileSearch&SearchType=0&ForumID="+Request.Form["ForumID"]
				+"&DownCount="+this.DownCount.Text.Trim()
				+"&DownCheck="+this.DownCheck.SelectedValue
				+"&ViewCount="+this.ViewCount.Text.Trim()
				+"&ViewCheck="+this.ViewCheck.SelectedValue
				+"&UpLoadTime="+this.UpLoadTime.Text.Trim()
				+"&UpLoadTimeCheck="+this.UpLoadTimeCheck.SelectedValue;
			ToUrl=ToUrl+"&UserName="+this.UserName.Text.Trim();
			// Checkbox states are sent as 1 or 0, so the receiving page always gets both flags.
			if(this.UserNameCheck.Checked)
				ToUrl+="&UserNameCheck=1";
			else
				ToUrl+="&UserNameCheck=0";
			ToUrl=ToUrl+"&FileReadme="+this.FileReadme.Text.Trim();
			if(this.ReadmeCheck.Checked)
				ToUrl+="&ReadmeCheck=1";
			else
				ToUrl+="&ReadmeCheck=0";
			ToUrl=ToUrl+"&FileSize="+this.FileSize.Text.Trim();
			ToUrl=ToUrl+"&SizeType="+this.SizeType.SelectedValue;
			// FileType and FileExt are also read straight from the posted form; a missing field
			// appends an empty value.
			ToUrl=ToUrl+"&FileType="+Request.Form["FileType"];
			ToUrl=ToUrl+"&FileExt="+Request.Form["FileExt"];
			// Server.Transfer runs the target page within the same request, so the browser's
			// address stays unchanged.
			HttpContext.Current.Server.Transfer(ToUrl);
		}
		#endregion
	}
}
