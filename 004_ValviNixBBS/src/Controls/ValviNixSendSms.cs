/*
 * Runs the page for writing, replying to, forwarding, editing and saving short messages.
 * CreateChildControls loads the current user and checks access. It can also load an existing
 * message by SmsID, and it picks the skin. InitializeSkin then binds the skin's controls, wires
 * the two buttons and pre-fills the form on first load. Both button handlers validate the form
 * with CheckRequest. They then store one message per comma-separated recipient, up to the group's
 * limit, and redirect to the message page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.XML;
using ValviNix.Config;
using ValviNix.BBS.Components;
using ValviNix.BBS.Data;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.Editor;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// 发送短消息控件。
	/// </summary>
	public class ValviNixSendSms : ChildControls
	{
		/// <summary>
		/// Skin used when no SkinFileName was set from outside.
		/// </summary>
		private string	skinFileName = "ValviNixSendSms.ascx";
		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		
		/// <summary>
		/// Message loaded from the SmsID query value; InitializeSkin reads it to pre-fill the form
		/// for reply, forward or edit.
		/// </summary>
		private ValviNixSms						valvinixSms = null;
		private ValviNixUser						user = null;
		
	
		#region 皮肤控件声明

		/// <summary>
		/// Skin controls, found by ID in InitializeSkin; they are null until that runs.
		/// </summary>
		private TextBox							Incept = null;
		private TextBox							Title = null;
		private ValviNixEditor						Content = null;
		private Literal							MaxUser = null;
		private Literal							MaxContent = null;
		private Button							Submit_Send = null;
		private Button							Submit_Save = null;

		#endregion

		public ValviNixSendSms()
		{
		}

		/// <summary>
		/// Only clears the two references; it releases nothing else.
		/// </summary>
		~ValviNixSendSms()
		{
			valvinixSms = null;
			user = null;
		}
		
		/// <summary>
		///	开始创建控件
		/// </summary>
		protected override void CreateChildControls()
		{
			ValviNixUsers users = new ValviNixUsers();
			user = users.GetUser;
			users = null;

			// Response.Redirect ends the request, so later lines run only for a logged-in user
			// (UserID not 0) whose group setting 43 is "1".
			if(user.UserID == 0)
			{
				user = null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有查看本页的权限，请<a href=\"ValviNixLogin.aspx\">登陆</a>或者联系管理员。");
			}
			if(user.UserGroupSetting[43] != "1")
			{
				user = null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有发送短消息的权限！");
			}
            switch(Globals.Action.ActionType())
			{
				case ActionType.New:
					// A New action with a valid integer SmsID on first load loads that message so
					// it can be quoted as a reply; without SmsID the form starts blank.
					if(Request.QueryString["SmsID"] != null && Request.QueryString["SmsID"] != "" && Config.Config.ValviNixIsInteger(Request.QueryString["SmsID"])&&!Page.IsPostBack) valvinixSms = Globals.Globals.IHDLabBBS.ValviNixSms(int.Parse(Request.QueryString["SmsID"]),user.UserName,SmsMode.Nomal);
					if(SkinFileName == null) SkinFileName = this.skinFileName;
					base.CreateChildControls();
					break;
				case ActionType.Edit:
				case ActionType.FW:
					// Edit and Forward cannot work without a source message, so a missing or
					// non-integer SmsID redirects.
					if(Request.QueryString["SmsID"] == null || Request.QueryString["SmsID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["SmsID"]) )
					{
						user = null;
						Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
					}
					// Forward needs the source only to pre-fill the first load. Edit reloads on
					// every request, so the existence, already-sent and author checks also run on
					// the postback that saves the edit.
					if(!Page.IsPostBack || Globals.Action.ActionType() ==  ActionType.Edit)
					{
						valvinixSms = Globals.Globals.IHDLabBBS.ValviNixSms(int.Parse(Request.QueryString["SmsID"]),user.UserName,SmsMode.Nomal);
						if(Globals.Action.ActionType() ==  ActionType.Edit)
						{
							if(valvinixSms == null) Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数，系统中不存在你要查找的短消息。");
							if(valvinixSms.IsSend == 1) Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=已经发送的短消息不能进行编辑。");
							if(valvinixSms.Author != user.UserName) Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=你不能编辑别人的短信。");
						}
					}
					
					if(SkinFileName == null) SkinFileName = this.skinFileName;
					base.CreateChildControls();
					break;
				default:
					base.Visible = false;
					break;
			}
			
		}

		/// <summary>
		/// 初始化皮肤
		/// </summary>
		/// <param name="skin">皮肤控件</param>
		protected override void InitializeSkin(System.Web.UI.Control skin)
		{
			// The casts assume the skin holds controls with these IDs and types.
			Incept	= (TextBox)skin.FindControl("Incept");
			Title	= (TextBox)skin.FindControl("Title");
			Content	= (ValviNixEditor)skin.FindControl("Content");
			Content.SupportFolder = ValviNixXML.AppSettings("SystemRoot") + "ValviNixEditor/";

			MaxUser	= (Literal)skin.FindControl("MaxUser");
			MaxContent= (Literal)skin.FindControl("MaxContent");
			
			Submit_Send	= (Button)skin.FindControl("Submit_Send");
			Submit_Save	= (Button)skin.FindControl("Submit_Save");

			Submit_Send.Click +=new EventHandler(Submit_Send_Click);
			Submit_Save.Click +=new EventHandler(Submit_Save_Click);
			
			// Pre-filling only on first load keeps the user's posted text from being overwritten
			// on postback.
			if(!Page.IsPostBack)
			{
				// For Edit, the stored recipient replaces any ToUser value set here.
				if(Request.QueryString["ToUser"] != null && Request.QueryString["ToUser"] != "") Incept.Text = Request.QueryString["ToUser"];
				if(valvinixSms != null)
				{
					switch(Globals.Action.ActionType())
					{
						case ActionType.New:
							Title.Text = "RW:" + valvinixSms.SmsTitle;
							Content.Text = "====在" + valvinixSms.SendTime + "，您在来信中写道====\r\n" + valvinixSms.SmsContent + "\r\n================================";
							break;
						case ActionType.FW:
							Title.Text = "FW:" + valvinixSms.SmsTitle;
							// Fills the forward template by swapping the placeholders for a line
							// break, the original author and the original content.
							Content.Text = "=========下面是转发信息========={$rn$}原发件人：{$Author$}{$rn$}原发件内容：{$rn$}{$Content$}{$rn$}================================".Replace("{$rn$}","\r\n").Replace("{$Author$}",valvinixSms.Author).Replace("{$Content$}",valvinixSms.SmsContent);
							break;
						case ActionType.Edit:
							Incept.Text	= valvinixSms.Incept;
							Title.Text  = valvinixSms.SmsTitle;
							Content.Text= valvinixSms.SmsContent;
							break;
					}
				}
				// Group settings 44 and 45 are shown as the recipient and content limits; setting
				// 44 also caps the send loops below.
				MaxUser.Text  = user.UserGroupSetting[44];
				MaxContent.Text = user.UserGroupSetting[45];
			}
		}

		private void Submit_Send_Click(object sender, System.EventArgs e)
		{
			CheckRequest();
			
			// Apostrophes are stripped and the list is split on commas. With limit 3 and
			// "a,b,c,d", entries a, b and c are sent and d is dropped by the break.
			string strIncept = Incept.Text.Trim().Replace("'","");
			string[] incepts = strIncept.Split(',');
			for(int i=0; i<incepts.Length; i++)
			{
				if(i >= int.Parse(user.UserGroupSetting[44])){
					break;
				}
				// Each recipient name must exist; the first unknown name redirects and stops the
				// loop, so earlier recipients in the list have already been stored.
				if(!Globals.Globals.IHDLabBBS.CheckUserVoid(incepts[i],"",CheckUserMode.UserName))	Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数，系统中暂时不存在你要查找的用户。");
				ValviNixSms valvinixSms = new ValviNixSms();
				// In Edit mode every recipient's copy carries the same SmsID from the query.
				if(Globals.Action.ActionType() ==  ActionType.Edit) valvinixSms.SmsID	= int.Parse(Request.QueryString["SmsID"]);
				valvinixSms.Incept = incepts[i];
				valvinixSms.Author = user.UserName;
				valvinixSms.SmsTitle = Title.Text.Trim();//数据层用参数保存，不再转义单引号
				valvinixSms.SmsContent = Config.Config.Html2Ubb(Content.Text.Trim(),false);
				valvinixSms.IsDel = 0;
				valvinixSms.IsSend = 1;
				valvinixSms.IsRead = 0;
				if(ActionType.Edit == Globals.Action.ActionType())
				{
					// The last recipient handled uses SmsMode.Update and the others use Nomal.
					// With limit 3 and "a,b", i=1 is last by list length; with "a,b,c,d", i=2 is
					// last by the limit.
					if(i == (int.Parse(user.UserGroupSetting[44]) - 1) || i == (incepts.Length - 1)) Globals.Globals.IHDLabBBS.EditSms(valvinixSms,SmsMode.Update);
					else Globals.Globals.IHDLabBBS.EditSms(valvinixSms,SmsMode.Nomal);
				}
				else
				{
					if(i == (int.Parse(user.UserGroupSetting[44]) - 1) || i == (incepts.Length - 1)) Globals.Globals.IHDLabBBS.SendSms(valvinixSms,SmsMode.Update);
					else Globals.Globals.IHDLabBBS.SendSms(valvinixSms,SmsMode.Nomal);
									
				}
				valvinixSms = null;
			}
			bool isRedirect = false;
			// The truncation notice is picked whenever the count reaches the limit, so exactly 3
			// names with limit 3 also show it.
			if(incepts.Length >= int.Parse(user.UserGroupSetting[44]))	isRedirect = true;
			string[] messages = "发送短消息成功。|你同时最多只能给{$MaxUser$}个好友发送短消息，多有的系统已经自动截去。|保存短消息成功。|你同时最多只能给{$MaxUser$}个好友发送短消息，多有的系统已经自动截去。".Split('|');
			if(isRedirect)	Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=" + messages[1]);
			else Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=" + messages[0]);
		}

		/// <summary>
		/// Same flow as sending, but stores IsSend 0 and always uses SmsMode.Nomal.
		/// </summary>
		private void Submit_Save_Click(object sender, System.EventArgs e)
		{
			CheckRequest();
			
			string strIncept = Incept.Text.Trim().Replace("'","");
			string[] incepts = strIncept.Split(',');
			for(int i=0; i<incepts.Length; i++)
			{
				if(i >= int.Parse(user.UserGroupSetting[44])){
					break;
				}
				
				if(!Globals.Globals.IHDLabBBS.CheckUserVoid(incepts[i],"",CheckUserMode.UserName))	Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数，系统中暂时不存在你要查找的用户。");

				ValviNixSms valvinixSms = new ValviNixSms();
				if(Globals.Action.ActionType() ==  ActionType.Edit) valvinixSms.SmsID	= int.Parse(Request.QueryString["SmsID"]);
				valvinixSms.Incept = incepts[i];
				valvinixSms.Author = user.UserName;
				valvinixSms.SmsTitle = Title.Text.Trim();//数据层用参数保存，不再转义单引号
				valvinixSms.SmsContent = Config.Config.Html2Ubb(Content.Text.Trim(),false);
				valvinixSms.IsDel = 0;
				valvinixSms.IsSend = 0;
				valvinixSms.IsRead = 0;
				if(Globals.Action.ActionType() ==  ActionType.Edit) Globals.Globals.IHDLabBBS.EditSms(valvinixSms,SmsMode.Nomal);
				else Globals.Globals.IHDLabBBS.SendSms(valvinixSms,SmsMode.Nomal);
				valvinixSms = null;
			}
			bool isRedirect = false;
			if(incepts.Length >= int.Parse(user.UserGroupSetting[44]))	isRedirect = true;
			string[] messages = "发送短消息成功。|你同时最多只能给{$MaxUser$}个好友发送短消息，多有的系统已经自动截去。|保存短消息成功。|你同时最多只能给{$MaxUser$}个好友发送短消息，多有的系统已经自动截去。".Split('|');
			// Entries 2 and 3 of the list are the save-success and save-truncation messages.
			if(isRedirect)	Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=" + messages[3]);
			else Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=" + messages[2]);
		}

		/// <summary>
		/// Checks recipient, title and content in turn and joins every failing message with "$", so
		/// all empty fields are reported in a single redirect.
		/// </summary>
		private void CheckRequest()
		{
			string message = "";
			bool isToRedirect = false;
			string[] str = "收件人不能为空，请返回输入收件人。|短消息标题不能为空，请返回输入短消息标题。|短消息内容不能为空，请返回输入短消息内容。|已经发送的短消息不能进行编辑。|你不能编辑别人的短信。".Split('|');
			if(Incept.Text.Trim() == "")
			{
				isToRedirect = true;
				message = str[0];
			}
			if(Title.Text.Trim() == "")
			{
				isToRedirect = true;
				if(message == "") message = str[1];
				else message = message + "$" + str[1];
			}
			if(Content.Text.Trim() == "")
			{
				isToRedirect = true;
				if(message == "") message = str[2];
				else message = message + "$" + str[2];
			}
			if(isToRedirect) Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=" + message);
		}
	}
}
