/*
 * Adds or edits one IP range record with its country and city, and renders only for the Add and
 * Edit actions. In Edit mode InitializeSkin loads the existing range named by the BeginIP and
 * EndIP query values and fills the text boxes. The submit handler builds a ValviNixIPAddress from
 * the form and calls either the edit or the add data method. It then redirects to the message page
 * with the outcome.
 */
namespace ValviNix.BBS.Controls.Admin
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	
	/// <summary>
	/// 增加IP控件。
	/// </summary>
	public class ValviNix_IPAddress : AdminBase
	{
		private string skinFileName="ValviNix_IPAddress.ascx";
		private HttpRequest Request=HttpContext.Current.Request;
		private HttpResponse Response=HttpContext.Current.Response;
		/// <summary>
		/// Three messages split on '|': index 0 is range not found, 1 is incomplete input, and 2 is
		/// range already present.
		/// </summary>
		private string[] ErrorString="系统中不存在你要查找的IP，你可以将它添加至IP库中。|请将信息输入完整。|IP库中已经存在你想要添加的IP范围，如需修改，请搜索此IP段。".Split('|');
		private Literal ActionName=null;
		private TextBox BeginIP=null;
		private TextBox EndIP=null;
		private TextBox Country=null;
		private TextBox City=null;
		private Button Submit=null;



		public ValviNix_IPAddress()
		{
		}



		protected override void CreateChildControls()
		{
			if(BBS.Globals.Admin.ActionType()==BBS.Enum.ActionType.Add || BBS.Globals.Admin.ActionType()==BBS.Enum.ActionType.Edit)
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
			this.ActionName=(Literal) skin.FindControl("ActionName");
			this.BeginIP=(TextBox) skin.FindControl("BeginIP");
			this.EndIP=(TextBox) skin.FindControl("EndIP");
			this.Country=(TextBox) skin.FindControl("Country");
			this.City=(TextBox) skin.FindControl("City");
			this.Submit=(Button) skin.FindControl("Submit");
			this.Submit.Click +=new EventHandler(this.Submit_Click);

			if(BBS.Globals.Admin.ActionType()==BBS.Enum.ActionType.Edit)
			{
				// Both query values are needed to identify the range. Response.Redirect ends the
				// response, so nothing below runs when one is missing.
				if(Request.QueryString["BeginIP"]==null || Request.QueryString["BeginIP"]=="" || Request.QueryString["EndIP"]==null || Request.QueryString["EndIP"]=="")
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
				BBS.Data.Admin.ValviNixIPAddress submitip=new BBS.Data.Admin.ValviNixIPAddress();
				BBS.Components.ValviNixIPAddress myValviNixIPAddress=submitip.ValviNixGetIP(Config.Config.CheckStr(Request.QueryString["BeginIP"]),Config.Config.CheckStr(Request.QueryString["EndIP"]));
				submitip=null;
				// A null result means no stored range matches; the redirect also keeps the
				// property reads below from touching null.
				if(myValviNixIPAddress==null)
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages="+ErrorString[0]);
				this.BeginIP.Text=myValviNixIPAddress.BeginIP;
				this.EndIP.Text=myValviNixIPAddress.EndIP;
				this.Country.Text=myValviNixIPAddress.Country;
				this.City.Text=myValviNixIPAddress.City;
				myValviNixIPAddress=null;
			}
		}
		#region 更新WEB事件代码
		private void Submit_Click(object sender, System.EventArgs e)
		{
			// Every field is required after trimming, and the redirect stops the handler before
			// any data call.
			if(BeginIP.Text.Trim()=="" || EndIP.Text.Trim()=="" || Country.Text.Trim()=="" || City.Text.Trim()=="")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages="+ErrorString[1]);
			BBS.Components.ValviNixIPAddress myValviNixIPAddress=new BBS.Components.ValviNixIPAddress();
			
			// Only the IP strings pass through CheckStr; country and city are stored as trimmed.
			myValviNixIPAddress.BeginIP=Config.Config.CheckStr(this.BeginIP.Text.Trim());
			myValviNixIPAddress.EndIP=Config.Config.CheckStr(this.EndIP.Text.Trim());
			myValviNixIPAddress.Country=this.Country.Text.Trim();
			myValviNixIPAddress.City=this.City.Text.Trim();
			
			BBS.Data.Admin.ValviNixIPAddress submitip=new BBS.Data.Admin.ValviNixIPAddress();
			if(BBS.Globals.Admin.ActionType()==BBS.Enum.ActionType.Edit)
			{
				// The old range from the query string identifies the record to change, while the
				// form fields carry its new values.
				myValviNixIPAddress.OldBeginIP=Config.Config.CheckStr(Request.QueryString["BeginIP"]);
				myValviNixIPAddress.OldEndIP=Config.Config.CheckStr(Request.QueryString["EndIP"]);
				int Value=submitip.ValviNixEditIP(myValviNixIPAddress);
				myValviNixIPAddress=null;
				submitip=null;
				// The edit counts any positive return as success; 0 or less is reported as range
				// not found.
				if(Value>0)
					Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=编辑IP成功。");
				else
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages="+ErrorString[0]);
			}
			else
			{
				int Value=submitip.ValviNixAddIP(myValviNixIPAddress);
				myValviNixIPAddress=null;
				submitip=null;
				// The add method's return is read the other way round: 0 means added, and any
				// other value means the range already exists.
				if(Value==0)
					Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=添加IP成功。");
				else
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages="+ErrorString[2]);
			}
		}
		#endregion
	}
}
