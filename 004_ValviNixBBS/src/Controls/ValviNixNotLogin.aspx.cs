/*
 * Renders its skin only for a visitor whose user record has UserID 0. For any other user the
 * control hides itself and never loads a skin.
 */
namespace ValviNix.BBS.Controls
{
	using System.Web.UI;
	using ValviNix;
	using ValviNix.BBS.Components;

	public class ValviNixNotLogin : ChildControls
	{
		private string skinFileName = "ValviNixNotLogin.ascx";
		public ValviNixNotLogin()
		{
		}

        protected override void CreateChildControls()
		{
			ValviNixUsers valvinixUsers = new ValviNixUsers();
			ValviNixUser user = valvinixUsers.GetUser;
			valvinixUsers = null;
			if (user.UserID == 0)
			{
				// A skin name already set by the page wins, and the field value is only a
				// fallback.
				if (this.SkinFileName == null)
					this.SkinFileName = skinFileName;
				base.CreateChildControls ();
			}
			else
				this.Visible = false;
		}

		protected override void InitializeSkin (Control skin)
		{
		}
	}
}
