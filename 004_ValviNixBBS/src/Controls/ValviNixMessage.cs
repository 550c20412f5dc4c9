/*
 * Renders a success or error notice page from query-string values. The constructor picks the mode
 * from MessageType. CreateChildControls then loads the matching skin. InitializeSkin binds a
 * repeater to the list built by DataSource. In success mode it also sets the title and writes a
 * meta refresh tag chosen by Redirect. Every query value placed in that tag goes through
 * AttributeValue, and the free-form RedirectUrl must also pass LocalRedirectUrl. The property
 * setters run after the constructor, so they only matter if used before CreateChildControls.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using ValviNix.BBS.Components;
using ValviNix.BBS.Enum;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// ValviNix     1.0
	/// 
	/// Name:ValviNixMessage
	/// 
	/// Description: 后台信息提示控件
	/// </summary>
	public class ValviNixMessage : ChildControls
	{
		#region 声明变量
		/// <summary>
		/// Taken from the current HTTP context when the control is constructed, so the control must
		/// be created during a request.
		/// </summary>
		private HttpRequest Request = HttpContext.Current.Request;
		private string sucSkinFileName = "ValviNixSuccess.ascx";
		private string errSkinFileName = "ValviNixError.ascx";
		private MessageMode messageMode = MessageMode.Error;
		private string controlName = "ValviNixMessage";
		#endregion

		#region 公用属性
		/// <summary>
		/// 信息为Success模式时的模板名
		/// </summary>
		public string SucSkinFileName
		{
			set
			{
				sucSkinFileName = value;
			}
		}
		/// <summary>
		/// 信息为Error模式时的模板名
		/// </summary>
		public string ErrSkinFileName
		{
			set
			{
				errSkinFileName = value;
			}
		}
		/// <summary>
		/// 信息模式
		/// </summary>
		public MessageMode MessageMode
		{
			set
			{
				messageMode = value;
			}
		}
		/// <summary>
		/// 自定义ID
		/// </summary>
		public string ControlName
		{
			set
			{
				controlName = value;
			}
		}
		#endregion

		#region 构造函数
		/// <summary>
		/// Only MessageType "1" selects success; a missing or any other value means error. A
		/// MessageMode assigned afterwards through the property overrides this choice.
		/// </summary>
		public ValviNixMessage()
		{
			if(Request.QueryString["MessageType"] != null && Request.QueryString["MessageType"] == "1")
				messageMode = MessageMode.Success;
			else
				messageMode = MessageMode.Error;
		}
		#endregion

		#region 重载
		protected override void CreateChildControls()
		{
			// The skin file has to be chosen before base.CreateChildControls loads it.
			if(messageMode == MessageMode.Error)
				SkinFileName = errSkinFileName;
			else
				SkinFileName = sucSkinFileName;
			base.CreateChildControls();
		}

		protected override void InitializeSkin(Control skin)
		{
			// The repeater is found by controlName. A skin that uses another ID shows no messages
			// unless ControlName is set to match it.
			Repeater MessageRepeater = (Repeater)skin.FindControl(controlName);
			if(MessageRepeater != null)
			{
				MessageRepeater.DataSource = DataSource();
				MessageRepeater.DataBind();
			}

			if(messageMode == MessageMode.Success)
			{
				Literal ShowTitle = (Literal)skin.FindControl("ShowTitle");
				if(ShowTitle != null)
				{
					// The title is HTML-encoded. An absent or empty Title leaves the skin's own
					// text.
					if(Request.QueryString["Title"] != null && Request.QueryString["Title"] != "")
						ShowTitle.Text = HttpUtility.HtmlEncode(Request.QueryString["Title"]);
				}

				if(Request.QueryString["Redirect"] != null)
				{
					// Values other than "0" to "3" write no refresh tag. Each case reloads the
					// page after 3 seconds.
					switch(Request.QueryString["Redirect"])
					{
						case "0":
							// '|' is turned back into '/', matching how
							// ValviNixNewUser.RedirectUrl stores slashes. The URL is then limited
							// to the current host and attribute-encoded.
							HttpContext.Current.Response.Write("<meta http-equiv=refresh content='3; URL=" + AttributeValue(LocalRedirectUrl(Request.QueryString["RedirectUrl"].Replace("|","/"))) + "'>");
							break;
						case "1":
							HttpContext.Current.Response.Write("<meta http-equiv=refresh content='3; URL=ValviNixBBS.aspx'>");
							break;
						case "2":
							HttpContext.Current.Response.Write("<meta http-equiv=refresh content='3;URL=ValviNixTopicList.aspx?ForumID=" + AttributeValue(Request.QueryString["ForumID"]) + "'>");
							break;
						case "3":
							// With PostMode "1" the URL also carries PostID and Page plus an
							// anchor to the post. Otherwise it carries only the forum and topic.
							if(Request.QueryString["PostMode"] == "1")
								HttpContext.Current.Response.Write("<meta http-equiv=refresh content='3;URL=ValviNixShowPost.aspx?ForumID=" + AttributeValue(Request.QueryString["ForumID"]) + "&TopicID=" + AttributeValue(Request.QueryString["TopicID"]) + "&PostID=" + AttributeValue(Request.QueryString["PostID"]) + "&Page=" + AttributeValue(Request.QueryString["Page"]) + "#" + AttributeValue(Request.QueryString["PostID"]) + "'>");
							else
								HttpContext.Current.Response.Write("<meta http-equiv=refresh content='3;URL=ValviNixShowPost.aspx?ForumID=" + AttributeValue(Request.QueryString["ForumID"]) + "&TopicID=" + AttributeValue(Request.QueryString["TopicID"]) + "'>");
							break;
					}
				}
			}
		}
		#endregion

		private string LocalRedirectUrl(string url)
		{
			Uri target;
			if(Uri.TryCreate(Request.Url, url, out target)
				&& (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
				&& String.Compare(target.Host, Request.Url.Host, true) == 0)
				return url;
			return "ValviNixBBS.aspx";
		}

		/// <summary>
		/// Null becomes an empty string. The Replace makes sure single quotes are encoded, since
		/// they delimit the meta tag's content value.
		/// </summary>
		private static string AttributeValue(string value)
		{
			if(value == null)
				return "";
			return HttpUtility.HtmlAttributeEncode(value).Replace("'", "&#39;");
		}

		/// <summary>
		/// Without a Messages value, it builds three default links: forum home, the current forum,
		/// and the topic given by ForumID and TopicID. Otherwise each '$'-separated segment becomes
		/// one item, so "A$B" yields two items and empty segments stay as empty items.
		/// </summary>
		private ArrayList DataSource()
		{
			ArrayList list = new ArrayList();
			ValviNix.BBS.Components.ValviNixMessage valvinixMessage = null;
			string[] Messages = null;

			if(Request.QueryString["Messages"] == null || Request.QueryString["Messages"] == "")
			{
				valvinixMessage = new ValviNix.BBS.Components.ValviNixMessage();
				valvinixMessage.Message = "<a href=\"ValviNixBBS.aspx\">论坛首页</a>";
				list.Add(valvinixMessage);

				valvinixMessage = new ValviNix.BBS.Components.ValviNixMessage();
				valvinixMessage.Message = "<a href=\"ValviNixTopicList.aspx?ForumID=" + AttributeValue(Request.QueryString["ForumID"]) + "\">当前版面</a>";
				list.Add(valvinixMessage);

				valvinixMessage = new ValviNix.BBS.Components.ValviNixMessage();
				valvinixMessage.Message = "<a href=\"ValviNixShowPost.aspx?ForumID=" + AttributeValue(Request.QueryString["ForumID"]) + "&TopicID=" + AttributeValue(Request.QueryString["TopicID"]) + "\">你发表的帖子</a>";
				list.Add(valvinixMessage);
			}
			else
			{
				// '$' is the separator the form controls use when they join several validation
				// messages.
				Messages = Request.QueryString["Messages"].Split('$');
				for(int i=0;i<Messages.Length;i++)
				{
					valvinixMessage = new ValviNix.BBS.Components.ValviNixMessage();
					valvinixMessage.Message = Messages[i];
					list.Add(valvinixMessage);
				}
			}
			Messages = null;
			valvinixMessage = null;
			return list;
		}
	}
}
