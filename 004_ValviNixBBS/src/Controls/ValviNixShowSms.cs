/*
 * Shows the signed-in user's inbox status as literal HTML and hides itself for UserID 0. When the
 * first UserSmsList entry parses to a positive count, it renders the new-mail image, an inbox link
 * and a count link that opens the message named by entries 1 and 2. Depending on site settings, it
 * may also add a sound tag and a script that opens that message at once. Otherwise it shows the
 * no-mail image and "(0)".
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;
using ValviNix.Config;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// ValviNixShowSms 的摘要说明。
	/// </summary>
	[DefaultProperty("Text")]
	[ToolboxData("<{0}:ValviNixShowSms runat=server></{0}:ValviNixShowSms>")]
	public class ValviNixShowSms : Literal
	{

		/// <summary>
		/// 有短信新消息
		/// </summary>
		[Bindable(true),Category("Skin"),DefaultValue("msg_new_bar.gif")]
		public string HaveNew
		{
			set{haveNew = value;}
		}
		private string haveNew = "msg_new_bar.gif";

		/// <summary>
		/// 无新消息
		/// </summary>
		[Bindable(true),Category("Skin"),DefaultValue("msg_no_new_bar.gif")]
		public string NoNew
		{
			set{noNew = value;}
		}
		private string noNew = "msg_no_new_bar.gif";


		public ValviNixShowSms()
		{
		}

		protected override void CreateChildControls()
		{
			ValviNixUsers valvinixUsers = new ValviNixUsers();
			ValviNixUser user = valvinixUsers.GetUser;
			valvinixUsers = null;

			if(user.UserID==0)
				this.Visible = false;
			else
			{
				// int.Parse expects entry 0 to be a numeric string, and that count is printed
				// unchanged in red.
				if(int.Parse(user.UserSmsList[0])>0)
				{/*收件箱有信息*/
					this.Text ="<img src=\""+Globals.ValviNixSkin.GetImages() +haveNew+"\" align=\"absmiddle\" border=\"0\"> <a href=\"ValviNixSmsList.aspx?Action=InBox\">我的收件箱</a> (<a href=\"javascript:openScript('ValviNixSms.aspx?Action=Read&SmsID="+user.UserSmsList[1]+"&Sender="+user.UserSmsList[2]+"',500,400)\"><font color=#FF0000>"+user.UserSmsList[0]+"</font></a>)";
					// When setting [72,1] is "1", a bgsound tag plays the file named by setting
					// [73,1] from the skin image folder.
					if(Globals.Globals.ValviNixBBSInfo[72,1] == "1")
					{/*有新消息是否播放声音*/
						this.Text += "<bgsound src=\""+Globals.ValviNixSkin.GetImages() +Globals.Globals.ValviNixBBSInfo[73,1] +"\" border=0>";
					}
					if(Globals.Globals.ValviNixBBSInfo[49,1] == "1")
					{/*是否立刻弹出消息窗口*/
						this.Text += "<script language=\"JavaScript\">openScript(\"ValviNixSms.aspx?Action=Read&SmsID="+user.UserSmsList[1]+"&Sender="+user.UserSmsList[2]+"\",500,400)</script>";
					}
				}
				else
				{/*收件箱无信息*/
					this.Text = "<img src=\""+Globals.ValviNixSkin.GetImages() +noNew+"\" align=\"absmiddle\" border=\"0\"> <a href=\"ValviNixSmsList.aspx?Action=InBox\">我的收件箱</a> (0)";
				}
			}
			user = null;
			base.CreateChildControls();
		}
	}
}
