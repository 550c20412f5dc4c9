/*
 * Skinned control that loads ValviNixFriend.ascx unless a SkinFileName was already set;
 * InitializeSkin binds nothing to it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.BBS.Globals;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls
{
	public class ValviNixFriend : ChildControls
	{
		private string skinFileName="ValviNixFriend.ascx";

		#region GlobalsFile

		/// <summary>
		/// Taken from the current HTTP context when the control is constructed.
		/// </summary>
		private HttpRequest Request=HttpContext.Current.Request;
		private HttpResponse Response=HttpContext.Current.Response;

		#endregion

		public ValviNixFriend()
		{
		}

		#region CreateChildControls
		protected override void CreateChildControls()
		{
			if(SkinFileName==null)
				SkinFileName=skinFileName;

			base.CreateChildControls();
		}
		#endregion

		#region InitializeSkin
		protected override void InitializeSkin(Control skin)
		{

		}
		#endregion
	}
}
