/*
 * User control that renders the HTML string returned by LoadAllLink as one literal child, added
 * before the base class builds its children.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.BBS.Globals;

namespace ValviNix.BBS.Controls
{
	public class ValviNixLink : System.Web.UI.UserControl
	{
		public ValviNixLink()
		{
		}

		#region CreateChildControls

		protected override void CreateChildControls()
		{
			base.Controls.Add(new LiteralControl(Globals.Globals.IHDLabBBS.LoadAllLink()));
			base.CreateChildControls();
		}
		#endregion

	}
}
