/*
 * Moves post data between two tables chosen on the form. The control loads its skin when the
 * request has no action, and InitializeSkin finds the inputs and attaches both button handlers.
 * The move handler clears the parent's controls and checks the two table names and the count. It
 * then writes a progress bar and asks ValviNixTopic to move that many records in Top or End mode,
 * passing the bar's image and text ids.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_DataMove : AdminBase
	{
		string skinFileName = "ValviNix_DataMove.ascx";
		System.Web.HttpRequest Request = System.Web.HttpContext.Current.Request;
		System.Web.HttpResponse Response = System.Web.HttpContext.Current.Response;

		TextBox Keyword = null;
		TextBox MoveNum = null;
		RadioButtonList SearchType = null;
		RadioButtonList MoveType = null;
		Button Submit_Search = null;
		Button Submit_Move = null;

		public ValviNix_DataMove()
		{
		}

		protected override void CreateChildControls()
		{
			if(Globals.Action.ActionType() == ActionType.None)
			{
				if(this.SkinFileName == null)
					this.SkinFileName = skinFileName;
				base.CreateChildControls();
			}
			else
				this.Visible = true;
		}

		protected override void InitializeSkin(Control skin)
		{
			Keyword = (TextBox)skin.FindControl("Keyword");
			MoveNum = (TextBox)skin.FindControl("MoveNum");
			SearchType = (RadioButtonList)skin.FindControl("SearchType");
			MoveType = (RadioButtonList)skin.FindControl("MoveType");
			Submit_Search = (Button)skin.FindControl("Submit_Search");
			Submit_Move = (Button)skin.FindControl("Submit_Move");

			Submit_Search.Click +=new EventHandler(Submit_Search_Click);
			Submit_Move.Click +=new EventHandler(Submit_Move_Click);
		}

		private void Submit_Search_Click(object sender, EventArgs e)
		{

		}

		private void Submit_Move_Click(object sender, EventArgs e)
		{	
			// Removes the parent's child controls, so they do not render alongside the progress
			// output written below.
			this.Parent.Controls.Clear();
			// MoveFromTable and MoveToTable are read straight from the posted form; both must be
			// non-empty and different, so moving a table into itself is refused.
			if(Request.Form["MoveFromTable"] == "" || Request.Form["MoveToTable"] == "")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=选择正确的数据表。");
			else if(Request.Form["MoveFromTable"] == Request.Form["MoveToTable"])
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=源数据表和目标数据表不能相同。");			
			// The mode defaults to Top; a MoveType value of "1" selects End.
			DataMoveMode DataMoveMode = DataMoveMode.Top;
			if(MoveType.SelectedValue == "1")
				DataMoveMode = DataMoveMode.End;
			int moveNum = 0;
			try
			{
				// An empty, non-numeric or out-of-range count throws and lands in the redirect
				// below; a negative number such as "-5" passes this step.
				moveNum = Convert.ToInt32(this.MoveNum.Text.Trim());
			}
			catch(Exception)
			{
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请输入正确的转移数量。");
			}
			// The ids img1 and txt1 given here are the same ones passed to the move, so it can
			// update this bar.
			ValviNix_Flush.WriterBar("Images/bar3.gif","img1","txt1");
			ValviNixTopic ValviNixTopic = new ValviNixTopic();
			ValviNixTopic.PostData_Move_TopEnd(Request.Form["MoveFromTable"],Request.Form["MoveToTable"],moveNum,DataMoveMode,"img1","txt1");
			ValviNixTopic = null;
		}		
	}
}
