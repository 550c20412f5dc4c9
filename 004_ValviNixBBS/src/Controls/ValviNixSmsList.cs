/*
 * Shows the signed-in user's short messages for one folder (inbox, drafts, sent or recycle) as a
 * paged list, and deletes either the selected messages or all of them. CreateChildControls sends
 * anonymous visitors away, then CheckMode reads the folder and page number from the query string.
 * InitializeSkin then fetches that page of messages and binds it to a repeater, whose ItemCreated
 * handler turns each message into display HTML. It also sets up the pager, and labels and wires
 * the two delete buttons. The folder held in mode is shared by every step, including both delete
 * handlers, so it decides which folder a delete acts on.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using ValviNix.BBS.Components;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// ValviNixSmsList自定义用户控件
	/// 详细功能描述请参看“自定义用户控件”的说明部分。
	/// </summary>
	public class ValviNixSmsList : ChildControls
	{
		private string skinFileName = "ValviNixSmsList.ascx";
		private ValviNixUser user = null;
		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		/// <summary>
		/// Defaults only: CheckMode overwrites both mode and currentPage on every request.
		/// </summary>
		private ReadSmsMode mode = ReadSmsMode.InBox;
		private string controlName = "ValviNixSmsList";
		private int currentPage = 1;
		/// <summary>
		/// The page size is read from the global settings table when the control is constructed;
		/// int.Parse throws if that entry is not an integer.
		/// </summary>
		private int pageSize = int.Parse(Globals.Globals.ValviNixBBSInfo[32,1]);
		/// <summary>
		/// Alt texts indexed by status: 0 new, 1 read, 2 unsent, 3 sent but not yet read by the
		/// recipient, 4 sent and read.
		/// </summary>
		private string[] smsFlag = "新短信|旧短信|未发送消息！|已发送，对方未查阅！|已发送，对方已查阅！".Split('|');
		private string newMsg = "m_news.gif";
		private string oldMsg = "m_olds.gif";
		private string notSend = "m_issend_1.gif";
		private string isSend_New = "m_issend_1.gif";
		private string isSend_Old = "m_issend_2.gif";
		private string cssClass_New = "TableBody2";
		private string cssClass_Old = "TableBody1";
		/// <summary>
		/// Both buttons are looked up in the skin by InitializeSkin, and their captions depend on
		/// mode.
		/// </summary>
		private Button Submit_Del = null;
		private Button Submit_DelAll = null;

		#region 成员属性
		/// <summary>
		/// 控件名
		/// </summary>
		public string ControlName{set{controlName = value;}}
		/// <summary>
		/// 新邮件图片文件
		/// </summary>
		public string NewMsg{set{newMsg = value;}}
		/// <summary>
		/// 旧邮件图片文件
		/// </summary>
		public string OldMsg{set{oldMsg = value;}}
		/// <summary>
		/// 未发送短消息图片文件
		/// </summary>
		public string NotSend{set{notSend = value;}}
		/// <summary>
		/// 未查阅短信图片文件
		/// </summary>
		public string IsSend_New{set{isSend_New = value;}}
		/// <summary>
		/// 已查阅短信图片文件
		/// </summary>
		public string IsSend_Old{set{isSend_Old = value;}}
		/// <summary>
		/// 新短信息样式
		/// </summary>
		public string CssClass_New{set{cssClass_New = value;}}
		/// <summary>
		/// 旧短信息样式
		/// </summary>
		public string CssClass_Old{set{cssClass_Old = value;}}
		#endregion
		#region 类构造函数
		public ValviNixSmsList(){}
		/// <summary>
		/// 类析构函数 //清理资源
		/// </summary>
		~ValviNixSmsList()
		{
			user = null;
		}
		#endregion
		#region 初始化检测以及装载皮肤
		/// <summary>
		/// 初始化基本操作 //装载皮肤以及给控件赋值之类的。所以子类一定要继承至本类。
		/// 该基本方法调用在Render之前。
		/// </summary>
		protected override void CreateChildControls() 
		{
			//判断是否已经登陆
			user = new ValviNixUsers().GetUser;
			// A UserID of 0 counts as not logged in. Response.Redirect ends the request, so
			// CheckMode and skin loading never run for such a visitor.
			if(user.UserID == 0)
			{
				user = null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有查看本页的权限，请<a href=\"ValviNixLogin.aspx\">登陆</a>或者联系管理员。");
			}
			// The folder and page must be known before the skin is loaded, because InitializeSkin
			// queries and labels by them.
			CheckMode();
			if(SkinFileName == null) SkinFileName = skinFileName;

			//加载自身皮肤对象
			base.CreateChildControls();
		}
		///**************************************
		/// <summary>
		/// 初始化皮肤操作，主要用于给皮肤里的操作控件赋值。控件名称在自定义用户控件里有描述。
		/// ValviNixReadSms控件
		/// </summary>
		///***************************************/
		protected override void InitializeSkin(Control skin) 
		{
			Literal ut = (Literal)skin.FindControl("UserType");
			// Inbox and recycle rows show the sender, while draft and sent rows show the
			// recipient.
			if(mode == ReadSmsMode.InBox || mode == ReadSmsMode.Recycle) ut.Text = "发件人"; else ut.Text = "收件人";
			// Fetches only the requested page of this folder for the current user. Its SmsCount is
			// the folder's total, which the pager needs to work out the number of pages.
			ValviNix.BBS.Components.ValviNixSmsList hsl = Globals.Globals.IHDLabBBS.ValviNixSmsList(mode,currentPage,pageSize,user.UserName);
			Repeater rep = (Repeater)skin.FindControl(controlName);
			// The handler is attached before DataBind so that it runs for each item while DataItem
			// is still set.
			rep.ItemCreated+=new RepeaterItemEventHandler(repeater_ItemCreated);
			rep.DataSource = hsl;
			rep.DataBind();
			ValviNixSplitPage sp = (ValviNixSplitPage)skin.FindControl("MyValviNixSplitPage");
			sp.TotalRec = hsl.SmsCount;
			sp.CurrentPage = currentPage;
			sp.PageSize = pageSize;
			// mode prints as its enum name, so OutBox gives "ValviNixSmsList.aspx?Action=OutBox".
			// CheckMode lowercases that back to OutBox, and the pager appends "&Page=n".
			sp.FileUrl = "ValviNixSmsList.aspx?Action=" + mode;
			hsl = null;

			Submit_Del = (Button)skin.FindControl("Submit_Del");
			Submit_DelAll = (Button)skin.FindControl("Submit_DelAll");
			string[] deleteLabels = "删除收件箱|删除草稿箱|删除已发送消息|删除垃圾箱".Split('|');
			string[] clearLabels = "清空收件箱|清空草稿箱|清空已发送消息|清空垃圾箱".Split('|');
			// Each folder picks its matching pair of captions; any other mode falls back to the
			// inbox captions.
			switch(mode)
			{
				case ReadSmsMode.InBox:
					Submit_Del.Text = deleteLabels[0];
					Submit_DelAll.Text = clearLabels[0];
					break;
				case ReadSmsMode.OutBox:
					Submit_Del.Text = deleteLabels[1];
					Submit_DelAll.Text = clearLabels[1];
					break;
				case ReadSmsMode.IsSend:
					Submit_Del.Text = deleteLabels[2];
					Submit_DelAll.Text = clearLabels[2];
					break;
				case ReadSmsMode.Recycle:
					Submit_Del.Text = deleteLabels[3];
					Submit_DelAll.Text = clearLabels[3];
					break;
				default:
					Submit_Del.Text = deleteLabels[0];
					Submit_DelAll.Text = clearLabels[0];
					break;
			}
			// Handlers are attached each time the skin is built, because event subscriptions do
			// not carry over between requests.
			Submit_Del.Click+=new EventHandler(Submit_Del_Click);
			Submit_DelAll.Click+=new EventHandler(Submit_DelAll_Click);
		}

		/// <summary>
		/// A missing or unknown Action means the inbox. A missing or non-integer Page means 1, and
		/// any value below 1 is raised to 1, so Page=0 and Page=-3 both show page 1.
		/// </summary>
		private void CheckMode()
		{
			if(Request.QueryString["Action"] == null || Request.QueryString["Action"] == null) mode = ReadSmsMode.InBox;
			else
			{
				switch(Request.QueryString["Action"].Trim().ToLower())
				{
					case "inbox":
						mode = ReadSmsMode.InBox;
						break;
					case "outbox":
						mode = ReadSmsMode.OutBox;
						break;
					case "issend":
						mode = ReadSmsMode.IsSend;
						break;
					case "recycle":
						mode = ReadSmsMode.Recycle;
						break;
					default:
						mode = ReadSmsMode.InBox;
						break;
				}
			}
			if(Request.QueryString["Page"] == null || Request.QueryString["Page"] == null || !Config.Config.ValviNixIsInteger(Request.QueryString["Page"])) currentPage = 1; else currentPage = int.Parse(Request.QueryString["Page"]);
			if(currentPage < 1) currentPage = 1;
		}

		/// <summary>
		/// Null gives an empty string. Apostrophes become %27 because these URLs sit inside
		/// single-quoted JavaScript strings in openScript('...'), so O'Neil becomes O%27Neil.
		/// </summary>
		private string UrlParam(string value)
		{
			if(value == null) return "";
			return HttpUtility.UrlEncode(value, Request.ContentEncoding).Replace("'", "%27");
		}

		#endregion

		#region 事件函数
		protected void repeater_ItemCreated(object sender, RepeaterItemEventArgs e) 
		{
			// DataItem is null for header, footer and separator items, so only data rows are
			// rewritten.
			ValviNixSms sms = (ValviNixSms)e.Item.DataItem;
			if(sms != null)
			{
				// The message's own fields are overwritten with ready-made markup, which the
				// skin's bindings then display.
				sms.Length = Config.Config.StrLength(sms.SmsContent);
				switch(mode)
				{
					case ReadSmsMode.InBox:
						// An IsRead value of 1 shows as read; any other value shows as new.
						if(sms.IsRead == 1) 
						{
							sms.SmsFlag = "<img src=\"" + Globals.ValviNixSkin.GetImages() + oldMsg + "\" border=0 alt=\"" + smsFlag[1] + "\">";
							sms.CssClass = cssClass_Old;
						}
						else 
						{
							sms.SmsFlag = "<img src=\"" + Globals.ValviNixSkin.GetImages() + newMsg + "\" border=0 alt=\"" + smsFlag[0] + "\">";
							sms.CssClass = cssClass_New;
						}
						sms.UserName = "<a href=\"ValviNixShowUser.aspx?UserName=" + UrlParam(sms.Author) + "\" target=_blank>" + HttpUtility.HtmlEncode(sms.Author) + "</a>";
						// Names and titles are HTML-encoded for the visible text and URL-encoded
						// inside the link. Inbox titles open with Action=Read.
						sms.SmsTitle = "<a href=\"JavaScript:openScript('ValviNixSms.aspx?Action=Read&SmsID=" + sms.SmsID + "&Sender=" + UrlParam(sms.Author) + "',500,400)\"> " + HttpUtility.HtmlEncode(sms.SmsTitle) + "</a>";
						break;
					case ReadSmsMode.OutBox:
						sms.SmsFlag = "<img src=\"" + Globals.ValviNixSkin.GetImages() + notSend + "\" border=0 alt=\"" + smsFlag[2] + "\">";
						sms.CssClass = cssClass_New;
						sms.UserName = "<a href=\"ValviNixShowUser.aspx?UserName=" + UrlParam(sms.Incept) + "\" target=_blank>" + HttpUtility.HtmlEncode(sms.Incept) + "</a>";
						// Drafts open with Action=Edit and name the recipient rather than the
						// sender.
						sms.SmsTitle = "<a href=\"JavaScript:openScript('ValviNixSms.aspx?Action=Edit&SmsID=" + sms.SmsID + "&Sender=" + UrlParam(sms.Author) + "',500,400)\"> " + HttpUtility.HtmlEncode(sms.SmsTitle) + "</a>";
						break;
					case ReadSmsMode.IsSend:
						if(sms.IsRead == 1) 
						{
							sms.SmsFlag = "<img src=\"" + Globals.ValviNixSkin.GetImages() + isSend_Old + "\" border=0 alt=\"" + smsFlag[4] + "\">";
							sms.CssClass = cssClass_Old;
						}
						else 
						{
							sms.SmsFlag = "<img src=\"" + Globals.ValviNixSkin.GetImages() + isSend_New + "\" border=0 alt=\"" + smsFlag[3] + "\">";
							sms.CssClass = cssClass_New;
						}
						sms.UserName = "<a href=\"ValviNixShowUser.aspx?UserName=" + UrlParam(sms.Incept) + "\" target=_blank>" + HttpUtility.HtmlEncode(sms.Incept) + "</a>";
						// Sent messages open with Action=OutRead.
						sms.SmsTitle = "<a href=\"JavaScript:openScript('ValviNixSms.aspx?Action=OutRead&SmsID=" + sms.SmsID + "&Sender=" + UrlParam(sms.Author) + "',500,400)\"> " + HttpUtility.HtmlEncode(sms.SmsTitle) + "</a>";
						break;
					case ReadSmsMode.Recycle:
						if(sms.IsRead == 1) 
						{
							sms.SmsFlag = "<img src=\"" + Globals.ValviNixSkin.GetImages() + oldMsg + "\" border=0 alt=\"" + smsFlag[1] + "\">";
							sms.CssClass = cssClass_Old;
						}
						else 
						{
							sms.SmsFlag = "<img src=\"" + Globals.ValviNixSkin.GetImages() + newMsg + "\" border=0 alt=\"" + smsFlag[0] + "\">";
							sms.CssClass = cssClass_New;
						}
						sms.UserName = "<a href=\"ValviNixShowUser.aspx?UserName=" + UrlParam(sms.Author) + "\" target=_blank>" + HttpUtility.HtmlEncode(sms.Author) + "</a>";
						// A recycled message opens as sent (OutRead) if the user wrote it, and as
						// received (Read) if the user received it. If neither name matches,
						// SmsTitle stays as stored.
						if(sms.Author == user.UserName) sms.SmsTitle = "<a href=\"JavaScript:openScript('ValviNixSms.aspx?Action=OutRead&SmsID=" + sms.SmsID + "&Sender=" + UrlParam(sms.Author) + "',500,400)\"> " + HttpUtility.HtmlEncode(sms.SmsTitle) + "</a>";
						else if(sms.Incept == user.UserName) sms.SmsTitle = "<a href=\"JavaScript:openScript('ValviNixSms.aspx?Action=Read&SmsID=" + sms.SmsID + "&Sender=" + UrlParam(sms.Author) + "',500,400)\"> " + HttpUtility.HtmlEncode(sms.SmsTitle) + "</a>";
						break;
				}
			}
		}
		
		///**************************************
		/// <summary>
		/// 删除短消息
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		///***************************************/
		private void Submit_Del_Click(object sender, EventArgs e)
		{
			// With no SmsID posted, the request ends at the redirect, so ValviNixDelSms is not
			// called.
			if(Request.Form["SmsID"] == null || Request.Form["SmsID"] == "") 
			{
				user = null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
			}
			// The posted SmsID value is passed on as it is, together with the folder and user
			// name. If the call returns false, no redirect happens and the page renders again.
			if(Globals.Globals.IHDLabBBS.ValviNixDelSms(Request.Form["SmsID"],mode,user.UserName)) 
			{
				user = null;
				// Deleting from the recycle folder is reported as permanent; for any other folder
				// the message says the items went to the recycle folder.
				if(mode == ReadSmsMode.Recycle) Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=删除论坛短信息成功，删除的消息将不可恢复。");
				else Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=删除短信息成功，删除的消息将置于您的回收站内。");
			}
		}

		///**************************************
		/// <summary>
		/// 清空短消息
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		///***************************************/
		private void Submit_DelAll_Click(object sender, EventArgs e)
		{
			// Clears the whole current folder for this user. The wording depends on the folder, as
			// with single deletes, and a false result simply renders the page again.
			if(Globals.Globals.IHDLabBBS.ValviNixClearSms(user.UserName,mode)) 
			{
				user = null;
				if(mode == ReadSmsMode.Recycle) Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=删除论坛短信息成功，删除的消息将不可恢复。");
				else Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=删除短信息成功，删除的消息将置于您的回收站内。");
			}
		}
		#endregion
	}
}
