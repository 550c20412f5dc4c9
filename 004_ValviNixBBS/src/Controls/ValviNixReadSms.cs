/*
 * Shows one private message to the signed-in user and builds its delete, send, reply and forward
 * links. CreateChildControls checks the user and the request first. A guest (UserID 0) is
 * redirected to the message page, and so is a missing or non-integer SmsID. An Action of Delete
 * tries to delete the message and redirects on success. Only the Read, OutRead and Delete actions
 * render anything, and any other action hides the control. InitializeSkin then loads the message
 * and fills the skin, relying on the user and the validated SmsID that CreateChildControls has
 * set.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ValviNix.BBS.Controls
{
	public class ValviNixReadSms : ChildControls
	{
		private string skinFileName = "ValviNixReadSms.ascx";

		/// <summary>
		/// Request and Response are taken from HttpContext.Current when the control is constructed,
		/// so the control must be created during a request.
		/// </summary>
		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		

		private Components.ValviNixUser user = null;
		private HyperLink DelLink = null;
		private HyperLink SendLink = null;
		private HyperLink ReplyLink = null;
		private HyperLink FWLink = null;
		private Literal ShowTitle = null;
		private Literal SmsTitle = null;
		private Literal SmsContent = null;
		private Literal NextSms = null;



		public ValviNixReadSms()
		{
		}

		~ValviNixReadSms()
		{
			user = null;
		}

		protected override void CreateChildControls()
		{
			Components.ValviNixUsers Users = new Components.ValviNixUsers();
			user = Users.GetUser;
			Users = null;
			// Response.Redirect ends the request here, so the code below never runs with a null
			// user.
			if(user.UserID == 0)
			{
				user = null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有查看本页的权限，请<a href=\"ValviNixLogin.aspx\">登陆</a>或者联系管理员。");
				
			}

			if(BBS.Globals.Action.ActionType() == Enum.ActionType.Read || BBS.Globals.Action.ActionType() == Enum.ActionType.OutRead || BBS.Globals.Action.ActionType() == Enum.ActionType.Delete)
			{
				if(Request.QueryString["SmsID"] == null || Request.QueryString["SmsID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["SmsID"]))
				{
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
				}
				// DelLink (Action=Delete) puts the message in the recycle bin, as deleting it from a folder does.
				if(BBS.Globals.Action.ActionType() == Enum.ActionType.Delete && Globals.Globals.IHDLabBBS.ValviNixDelSms(Request.QueryString["SmsID"], Enum.ReadSmsMode.InBox, user.UserName))
					Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=删除短信息成功，删除的消息将置于您的回收站内。");
				
				// If the delete above returned false, no redirect happens and the message is
				// loaded and shown as in a read. A skin file set from outside takes precedence,
				// and the default is used only when none was given.
				if(SkinFileName == null) this.SkinFileName = skinFileName;
				base.CreateChildControls();
			}
			else
			{
				this.Visible = false;
			}
		}

		protected override void InitializeSkin(Control skin)
		{
			// Loads the message by the SmsID already checked as an integer, together with the user
			// name. A null result, e.g. for an ID not in the system, sends the user to the error
			// page.
			Components.ValviNixSms sms = Globals.Globals.IHDLabBBS.ValviNixSms(int.Parse(Request.QueryString["SmsID"]), user.UserName, Enum.SmsMode.Update);
			if(sms == null)
			{
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数，系统中暂时不存在你要查找的短消息。");
				return;
			}
						

			// The four tooltips are split on '|', and indexes 0 to 3 map to the delete, send,
			// reply and forward links in that order.
			string linkTitle = "删除消息|发送消息|回复消息|转发消息";
			string[] linkTitles = linkTitle.Split('|');

			string PageName = this.Page.TemplateSourceDirectory;			
			// Appends a slash when the first '/' is not the last character, e.g. "/bbs" becomes
			// "/bbs/" while "/" stays as it is, so the file names below join onto a directory.
			if(PageName.IndexOf("/") != PageName.Length -1) PageName += "/";
						
			DelLink = (HyperLink)skin.FindControl("DelLink");
			// Each image URL is the directory, then the skin's image path, then the relative path
			// already set in the skin file.
			DelLink.ImageUrl = PageName + BBS.Globals.ValviNixSkin.GetImages() + DelLink.ImageUrl;
			DelLink.ToolTip = linkTitles[0];
			DelLink.NavigateUrl = PageName + "ValviNixSms.aspx?Action=Delete&SmsID=" + sms.SmsID;
			
			SendLink = (HyperLink)skin.FindControl("SendLink");
			SendLink.ImageUrl = PageName + BBS.Globals.ValviNixSkin.GetImages() + SendLink.ImageUrl;
			SendLink.ToolTip = linkTitles[1];
			SendLink.NavigateUrl = PageName + "ValviNixSms.aspx?Action=New";

			ReplyLink = (HyperLink)skin.FindControl("ReplyLink");
			ReplyLink.ImageUrl = PageName + BBS.Globals.ValviNixSkin.GetImages() + ReplyLink.ImageUrl;
			ReplyLink.ToolTip = linkTitles[2];
			// Reply prefills the recipient with the message's author and passes the SmsID along.
			ReplyLink.NavigateUrl = PageName + "ValviNixSms.aspx?Action=New&ToUser=" + sms.Author + "&SmsID=" + sms.SmsID;
			
			FWLink = (HyperLink)skin.FindControl("FWLink");
			FWLink.ImageUrl = PageName + BBS.Globals.ValviNixSkin.GetImages() + FWLink.ImageUrl;
			FWLink.ToolTip = linkTitles[3];
			FWLink.NavigateUrl = PageName + "ValviNixSms.aspx?Action=FW&SmsID=" + sms.SmsID;
			
			ShowTitle = (Literal)skin.FindControl("ShowTitle");
			SmsTitle = (Literal)skin.FindControl("SmsTitle");
			SmsContent = (Literal)skin.FindControl("SmsContent");
			NextSms = (Literal)skin.FindControl("NextSms");

			// Format 0 is for a message the user sent and names the recipient, and format 1 is for
			// a received message and names the author. For Action=Delete neither is used, and
			// ShowTitle keeps the skin's text.
			string showTitles = "在<b>{$SendTime$}</b>，您发送此消息给<b>{$Incept$}</b>！|在<b>{$SendTime$}</b>，<b>{$Author$}</b>给您发送的消息！";
			string[] titleFormats = showTitles.Split('|');

			if(BBS.Globals.Action.ActionType() == Enum.ActionType.Read)
				ShowTitle.Text = titleFormats[1].Replace("{$SendTime$}",sms.SendTime.ToString()).Replace("{$Author$}",HttpUtility.HtmlEncode(sms.Author));
			else if(BBS.Globals.Action.ActionType() == Enum.ActionType.OutRead)
				ShowTitle.Text = titleFormats[0].Replace("{$SendTime$}",sms.SendTime.ToString()).Replace("{$Incept$}",HttpUtility.HtmlEncode(sms.Incept));

			// The title is HTML-encoded, while the content is assigned as the UBB converter
			// returns it.
			SmsTitle.Text = HttpUtility.HtmlEncode(sms.SmsTitle);
			UBB.ValviNixUBB thisUbb = new UBB.ValviNixUBB();
			SmsContent.Text = thisUbb.ValviNix_UbbCode(sms.SmsContent,2,1);



			sms = null;
		}
	}
}
