namespace ValviNix.BBS.Controls.Admin
{	
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	
	 /// <summary>
	 /// Renders its skin only for the ValviNix_Top action and hides itself otherwise; it binds no
	 /// controls.
	 /// </summary>
	 public class ValviNix_Top : AdminBase
	{
		private string skinFileName = "ValviNix_Top.ascx";

		protected override void CreateChildControls() 
		{
			if (ValviNix.BBS.Globals.Action.ActionType() == ValviNix.BBS.Enum.ActionType.ValviNix_Top)	//不是 ValviNix_Top 则不执行 Controls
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
			
		}
	}
}
