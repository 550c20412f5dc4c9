/*
 * Lets an admin recalculate users' post counts, grades and money over a begin-to-end ID range. The
 * control builds its skin only for the Set action and hides itself otherwise. Each of the three
 * buttons has a handler that checks its begin and end IDs, then replaces the page output with a
 * progress bar and runs the matching ValviNixUpdate method. The Update_All checkbox is shared by
 * all three handlers.
 */
namespace ValviNix.BBS.Controls.Admin
{	
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	
	public class ValviNix_UpdateUser : AdminBase
	{
		private string skinFileName = "ValviNix_UpdateUser.ascx";
		HttpRequest Request = HttpContext.Current.Request;
		HttpResponse Response = HttpContext.Current.Response;

		CheckBox Update_All = null;
		TextBox PostCount_BeginID = null;
		TextBox PostCount_EndID = null;
		Button Submit_PostCount = null;

		TextBox Grade_BeginID = null;	
		TextBox Grade_EndID = null;	
		Button Submit_Grade = null;	

		TextBox Money_BeginID = null;	
		TextBox Money_EndID = null;	
		Button Submit_Money = null;

		protected override void CreateChildControls() 
		{
			if (ValviNix.BBS.Globals.Action.ActionType() == ValviNix.BBS.Enum.ActionType.Set)	//不是 Set 则不执行 Controls
			{
				if (SkinFileName == null)
					SkinFileName = skinFileName;
			
				base.CreateChildControls();
			}
			else
			{
				this.Visible = false;
			}
		}

		protected override void InitializeSkin(Control skin)
		{
			Update_All = (CheckBox)skin.FindControl("Update_All");

			PostCount_BeginID = (TextBox)skin.FindControl("PostCount_BeginID");
			PostCount_EndID = (TextBox)skin.FindControl("PostCount_EndID");
			Submit_PostCount = (Button)skin.FindControl("Submit_PostCount");

			Grade_BeginID = (TextBox)skin.FindControl("Grade_BeginID");
			Grade_EndID = (TextBox)skin.FindControl("Grade_EndID");
			Submit_Grade = (Button)skin.FindControl("Submit_Grade");

			Money_BeginID = (TextBox)skin.FindControl("Money_BeginID");
			Money_EndID = (TextBox)skin.FindControl("Money_EndID");
			Submit_Money = (Button)skin.FindControl("Submit_Money");

			Submit_PostCount.Click += new EventHandler(this.Submit_PostCount_Click);
			Submit_Grade.Click += new EventHandler(this.Submit_Grade_Click);
			Submit_Money.Click += new EventHandler(this.Submit_Money_Click);
		}

		private void Submit_PostCount_Click(object sender, System.EventArgs e)
		{	
			// Both IDs must be non-empty integers according to ValviNixIsInteger, and end must not
			// be below begin, so 5 to 5 passes while 10 to 5 redirects with an error. Each
			// redirect ends the request, so the int.Parse calls further down only see checked
			// input.
			if (PostCount_BeginID.Text.Trim() == "" || !ValviNix.Config.Config.ValviNixIsInteger(PostCount_BeginID.Text.Trim()))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

			if (PostCount_EndID.Text.Trim() == "" || !ValviNix.Config.Config.ValviNixIsInteger(PostCount_EndID.Text.Trim()))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

			if (int.Parse(PostCount_EndID.Text.Trim()) < int.Parse(PostCount_BeginID.Text.Trim()))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			
			// A very large script timeout lets a long update run without the request timing out.
			HttpContext.Current.Server.ScriptTimeout = 999999999;
			// Removes this control and its siblings from the parent so that they are not rendered
			// after the progress bar.
			Parent.Controls.Clear();
			// The element names img1 and txt1 given to the bar are passed again to the update
			// call, so the two sets must stay the same.
			ValviNix_Flush.WriterBar("Images/bar3.gif", "img1", "txt1");
			ValviNix.BBS.Data.Admin.ValviNixUpdate UpdateData = new ValviNix.BBS.Data.Admin.ValviNixUpdate();
			UpdateData.Update_CountUserPost(int.Parse(PostCount_BeginID.Text.Trim()), int.Parse(PostCount_EndID.Text.Trim()), Update_All.Checked, "img1", "txt1");
			// No redirect follows, and the handler ends once the update returns.
			UpdateData = null;
		}

		private void Submit_Grade_Click(object sender, System.EventArgs e)
		{	
			// Uses the same checks and progress sequence as the post-count handler, then runs the
			// grade update over the range.
			if (Grade_BeginID.Text.Trim() == "" || !ValviNix.Config.Config.ValviNixIsInteger(Grade_BeginID.Text.Trim()))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

			if (Grade_EndID.Text.Trim() == "" || !ValviNix.Config.Config.ValviNixIsInteger(Grade_EndID.Text.Trim()))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

			if (int.Parse(Grade_EndID.Text.Trim()) < int.Parse(Grade_BeginID.Text.Trim()))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			
			HttpContext.Current.Server.ScriptTimeout = 999999999;
			Parent.Controls.Clear();
			ValviNix_Flush.WriterBar("Images/bar3.gif", "img1", "txt1");
			ValviNix.BBS.Data.Admin.ValviNixUpdate UpdateData = new ValviNix.BBS.Data.Admin.ValviNixUpdate();
			UpdateData.Update_UserGrade(int.Parse(Grade_BeginID.Text.Trim()), int.Parse(Grade_EndID.Text.Trim()), Update_All.Checked, "img1", "txt1");
			UpdateData = null;
		}

		private void Submit_Money_Click(object sender, System.EventArgs e)
		{	
			// Uses the same checks and progress sequence again, this time for users' money.
			if (Money_BeginID.Text.Trim() == "" || !ValviNix.Config.Config.ValviNixIsInteger(Money_BeginID.Text.Trim()))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

			if (Money_EndID.Text.Trim() == "" || !ValviNix.Config.Config.ValviNixIsInteger(Money_EndID.Text.Trim()))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

			if (int.Parse(Money_EndID.Text.Trim()) < int.Parse(Money_BeginID.Text.Trim()))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			
			HttpContext.Current.Server.ScriptTimeout = 999999999;
			Parent.Controls.Clear();
			ValviNix_Flush.WriterBar("Images/bar3.gif", "img1", "txt1");
			ValviNix.BBS.Data.Admin.ValviNixUpdate UpdateData = new ValviNix.BBS.Data.Admin.ValviNixUpdate();
			UpdateData.Update_UserMoney(int.Parse(Money_BeginID.Text.Trim()), int.Parse(Money_EndID.Text.Trim()), Update_All.Checked, "img1", "txt1");
			UpdateData = null;
		}
	}
}
