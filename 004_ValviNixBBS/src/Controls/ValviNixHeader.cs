/*
 * Skinned page header that loads ValviNixHeader.ascx unless SkinFileName is already set;
 * InitializeSkin binds nothing, so the skin renders as is.
 */
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls
{
	public class ValviNixHeader : ChildControls
	{
		private string skinFileName="ValviNixHeader.ascx";

		public ValviNixHeader()
		{
		}

		protected override void CreateChildControls()
		{
			if(SkinFileName==null)
				SkinFileName=skinFileName;

			base.CreateChildControls();
		}

		protected override void InitializeSkin(Control skin)
		{
		}
	}
}
