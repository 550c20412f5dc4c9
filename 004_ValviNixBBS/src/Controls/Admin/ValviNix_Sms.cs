/*
 * Sends forum short messages to a chosen group and deletes them by user name, by date or by
 * keyword. InitializeSkin looks up the skin's controls by ID and wires one click handler per form.
 * Each handler checks its input, calls the ValviNixSms data class once and redirects to
 * ValviNix_Message.aspx, with MessageType=0 for an error and 1 for success. Response.Redirect ends
 * the request, so a failed check stops the handler before any data call.
 */
namespace ValviNix.BBS.Controls.Admin
{	
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	
	public class ValviNix_Sms : AdminBase
	{
		private string skinFileName = "ValviNix_Sms.ascx";
		HttpRequest Request = HttpContext.Current.Request;
		HttpResponse Response = HttpContext.Current.Response;

		/// <summary>
		/// Validation messages split on '|'. Index 0 asks for a title, 1 for the content, 2 for a
		/// user name to delete and 3 for a valid keyword; the handlers pick them by these indexes.
		/// </summary>
		private string[] LanguageString = ("请输入短信标题。" + "|" + "请输入短信内容。" + "|" + "请输入所要删除的用户名。" + "|" + "请输入正确的关键字。").Split('|');

		TextBox UserName = null;
		Button Submit_UserName = null;

		DropDownList DeleteDate = null;
		CheckBox NotRead = null;
		Button Submit_Date = null;

		TextBox KeyWord = null;
		DropDownList KeyType = null;
		Button Submit_Keyword = null;

		TextBox Title = null;
		DropDownList Incept = null;
		TextBox Content = null;
		Button Submit_Send = null;

		protected override void CreateChildControls() 
		{
			if (SkinFileName == null)
				SkinFileName = skinFileName;
			
			base.CreateChildControls();
		}

		protected override void InitializeSkin(Control skin)
		{
			// The skin must define every one of these IDs with the matching control type. A
			// missing ID leaves the field null, and the Click wiring below then throws.
			UserName = (TextBox)skin.FindControl("UserName");
			Submit_UserName = (Button)skin.FindControl("Submit_UserName");

			DeleteDate = (DropDownList)skin.FindControl("DeleteDate");
			NotRead = (CheckBox)skin.FindControl("NotRead");
			Submit_Date = (Button)skin.FindControl("Submit_Date");

			KeyWord = (TextBox)skin.FindControl("KeyWord");
			KeyType = (DropDownList)skin.FindControl("KeyType");
			Submit_Keyword = (Button)skin.FindControl("Submit_Keyword");

			Title = (TextBox)skin.FindControl("Title");
			Incept = (DropDownList)skin.FindControl("Incept");
			Content = (TextBox)skin.FindControl("Content");
			Submit_Send = (Button)skin.FindControl("Submit_Send");

			Submit_UserName.Click += new EventHandler(this.Submit_UserName_Click);
			Submit_Date.Click += new EventHandler(this.Submit_Date_Click);
			Submit_Keyword.Click += new EventHandler(this.Submit_Keyword_Click);
			Submit_Send.Click += new EventHandler(this.Submit_Send_Click);
		}

		private void Submit_Send_Click(object sender, System.EventArgs e)
		{
			if (Title.Text.Trim() == "")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=" + LanguageString[0]);

			if (Content.Text.Trim() == "")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=" + LanguageString[1]);

			ValviNix.BBS.Data.Admin.ValviNixSms SmsData = new ValviNix.BBS.Data.Admin.ValviNixSms();
			// Title and content are trimmed and passed through CheckStr. The group's value must
			// parse as a byte (0 to 255), and its display text is passed as well and reused in the
			// success message.
			SmsData.SendSms(ValviNix.Config.Config.CheckStr(Title.Text.Trim()), ValviNix.Config.Config.CheckStr(Content.Text.Trim()), byte.Parse(Incept.SelectedValue), Incept.SelectedItem.Text);
			SmsData = null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=给" + Incept.SelectedItem.Text + "发送短消息成功。");
		}
	
		private void Submit_UserName_Click(object sender, System.EventArgs e)
		{
			if (UserName.Text.Trim() == "")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=" + LanguageString[2]);

			ValviNix.BBS.Data.Admin.ValviNixSms SmsData = new ValviNix.BBS.Data.Admin.ValviNixSms();
			// Mode 1 deletes by user name, and the flag is passed as false.
			SmsData.Delete(ValviNix.Config.Config.CheckStr(UserName.Text.Trim()), false, 1);
			SmsData = null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=删除论坛短消息成功。");
		}
	
		private void Submit_Date_Click(object sender, System.EventArgs e)
		{
			ValviNix.BBS.Data.Admin.ValviNixSms SmsData = new ValviNix.BBS.Data.Admin.ValviNixSms();
			// Mode 2 takes the selected date option as its value without CheckStr, and the NotRead
			// box as its flag.
			SmsData.Delete(DeleteDate.SelectedValue, NotRead.Checked, 2);
			SmsData = null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=删除论坛短消息成功。");
		}

		private void Submit_Keyword_Click(object sender, System.EventArgs e)
		{
			if (KeyWord.Text.Trim() == "")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=" + LanguageString[3]);

			// Keyword type "1" looks in the titles; any other value in the contents.
			bool inTitle = false;
			if (KeyType.SelectedValue == "1")
			{
				inTitle = true;
			}
			else
			{
				inTitle = false;
			}

			ValviNix.BBS.Data.Admin.ValviNixSms SmsData = new ValviNix.BBS.Data.Admin.ValviNixSms();
			// Mode 3 deletes by keyword, and inTitle from above becomes the flag.
			SmsData.Delete(ValviNix.Config.Config.CheckStr(KeyWord.Text.Trim()), inTitle, 3);
			SmsData = null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=删除论坛短消息成功。");
		}
	}
}
