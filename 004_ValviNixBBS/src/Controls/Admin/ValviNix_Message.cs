/*
 * Shows a success or error message page. The constructor picks the mode from MessageType in the
 * query, where only "1" means success. CreateChildControls loads the matching skin, and
 * InitializeSkin binds the repeater named ControlName to one entry per '$'-separated piece of the
 * Messages query value, each entry HTML-encoded.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Components;
using ValviNix.BBS.Description;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 控件类名：ValviNix_Message
	/// 功能说明：显示错误或正确信息
	/// </summary>
	public class ValviNix_Message : AdminBase
	{
		#region 属性列表

		[GenericPropertyAttribute(Default="ValviNix_Success.ascx")]
		public string SucSkinFileName
		{
			set { sucSkinFileName = value; }
		}

		[GenericPropertyAttribute(Default="ValviNix_Error.ascx")]
		public string ErrSkinFileName
		{
			set { errSkinFileName = value; }
		}

		[GenericPropertyAttribute(Default="MessageModeError")]
		public MessageMode MessageMode
		{
			set { messageMode = value; }
		}

		[GenericPropertyAttribute(Default="ValviNixMessage")]
		public string ControlName
		{
			set { controlName = value; }
		}

		#endregion

		#region 构造函数

		public ValviNix_Message() 
		{
			// Field initializers run before this body, so Request is already set here. A value
			// assigned later through the MessageMode property replaces this choice.
			if(Request.QueryString["MessageType"]!=null && Request.QueryString["MessageType"]=="1")	messageMode	= MessageMode.Success;
			else messageMode	= MessageMode.Error;
		}

		private HttpRequest		Request			= HttpContext.Current.Request;
		private string			sucSkinFileName	= "ValviNix_Success.ascx";
		private string			errSkinFileName	= "ValviNix_Error.ascx";
		private MessageMode		messageMode		= MessageMode.Error;
		private string			controlName		= "ValviNixMessage";

		#endregion
		
		#region 创建控件
		protected override void CreateChildControls()
		{
			// The chosen message skin replaces any SkinFileName the page may have set.
			if(messageMode == MessageMode.Error)	SkinFileName	= errSkinFileName;
			else SkinFileName	= sucSkinFileName;
			base.CreateChildControls();
		}

		protected override void InitializeSkin(Control skin)
		{
			Repeater	myMessage		= (Repeater) skin.FindControl(controlName);  
			// A skin without the repeater shows no messages and raises no error.
			if( myMessage != null )
			{
				myMessage.DataSource   = DataSource();   
				myMessage.DataBind(); 
			}  
		}

		/// <summary>
		/// 处理提示内容
		/// </summary>
		/// <returns>ArrayList</returns>
		private ArrayList DataSource()
		{
			ArrayList list				= new ArrayList();
			Components.ValviNixMessage messageData	= null;
			string[] MessageItem		= null;
			if(Request.QueryString["Messages"]!=null && Request.QueryString["Messages"]!="")
			{
				// "a$b" gives two entries, and a trailing '$' adds an empty last entry.
				MessageItem = Request.QueryString["Messages"].Split('$');
				for(int i=0;i<MessageItem.Length;i++)
				{
					messageData			= new Components.ValviNixMessage();
					// HtmlEncode makes any markup in the query value display as plain text.
					messageData.Message	= HttpUtility.HtmlEncode(MessageItem[i]);
					list.Add(messageData);
				}
			}
			MessageItem							= null;
			messageData							= null;
			return list;
		}
		#endregion
	}
}
