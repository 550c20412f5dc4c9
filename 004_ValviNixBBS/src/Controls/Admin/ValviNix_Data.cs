/*
 * Admin skin control that loads its skin only when the current request carries no action and hides
 * itself for any other action. It reads nothing from the skin.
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
	public class ValviNix_Data : AdminBase
	{
		string skinFileName = "ValviNix_Data.ascx";
		public ValviNix_Data()
		{
		}
		protected override void CreateChildControls()
		{
            if(Globals.Action.ActionType() == ActionType.None)
			{
				// A skin file name set from markup takes precedence over the default.
				if(this.SkinFileName == null)
					this.SkinFileName = skinFileName;
				base.CreateChildControls();
			}
			else
				this.Visible = false;
		}

		protected override void InitializeSkin(Control skin)
		{

		}
	}
}
