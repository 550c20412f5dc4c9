/*
 * Shows four texts from the language resources on first load: the agreement, mail and SMS texts
 * for new users, and the lost-password mail body. The control attaches no submit handler and saves
 * nothing itself.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.XML;

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_BeginInfo : AdminBase
	{
		private string skinFileName		 = "ValviNix_BeginInfo.ascx";
		
		private TextBox AgreeMent        = null;
		private TextBox MailBody         = null;
		private TextBox SmsBody          = null;
		private TextBox LostPass         = null;

		public ValviNix_BeginInfo()
		{

		}

		protected override void CreateChildControls()
		{
			if(SkinFileName == null)
			{
				SkinFileName = skinFileName;
			}		
			base.CreateChildControls();
		}

		protected override void InitializeSkin(Control skin)
		{
			//取得该Skin中的各控件
			this.AgreeMent        = (TextBox)skin.FindControl("AgreeMent");
			this.MailBody         = (TextBox)skin.FindControl("MailBody");
			this.SmsBody          = (TextBox)skin.FindControl("SmsBody");
			this.LostPass         = (TextBox)skin.FindControl("LostPass");
			
			// The boxes are filled only on first load, so text posted back is not overwritten.
			if(!Page.IsPostBack)
			{
				//载入新用户设置
				this.AgreeMent.Text       = Languages.GetString("ValviNixBBS","NewUser","AgreeMent");
				this.MailBody.Text        = Languages.GetString("ValviNixBBS","NewUser","MailBody");
				this.SmsBody.Text         = Languages.GetString("ValviNixBBS","NewUser","SmsBody");
				this.LostPass.Text        = Languages.GetString("ValviNixBBS","LostPass","MailBody");
			}
		}
	}
}
