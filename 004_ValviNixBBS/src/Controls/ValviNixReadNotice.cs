/*
 * Shows one forum notice. InitializeSkin gets the NoticeID query value through CheckRequest, loads
 * the notice with IHDLabBBS.GetValviNixNotice, and copies its title, content, author and publish
 * time into the skin's literals. It redirects to the message page when the ID is bad or no notice
 * is found.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Caching;
using System.Data.SqlClient;
using System.ComponentModel.Design;

using ValviNix.BBS.Globals;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// 阅读论坛公告类
	/// </summary>
	public class ValviNixReadNotice:ChildControls
	{
		private string skinFileName="ValviNixReadNotice.ascx";
		private System.Web.HttpRequest Request=System.Web.HttpContext.Current.Request; 
		private System.Web.HttpResponse Response=System.Web.HttpContext.Current.Response; 

		private int noticeID=0;
		Literal NTitle=null;
		Literal NContent=null;
		Literal UserName=null;
		Literal PublicTime=null;

		/// <summary>
		/// 构造函数
		/// </summary>
		public ValviNixReadNotice()
		{
		}

		/// <summary>
		/// 重写创建控件事件
		/// </summary>
		protected override void CreateChildControls()
		{
			// A skin file set by the page takes precedence over the default.
			if (SkinFileName==null)
				SkinFileName=skinFileName;
			base.CreateChildControls();
		}//CreateChildControls

		/// <summary>
		/// 重写加载皮肤事件
		/// </summary>
		protected override void InitializeSkin(Control skin)
		{
			CheckRequest();
			ValviNix.BBS.Components.ValviNixNotice valvinixNotice=Globals.Globals.IHDLabBBS.GetValviNixNotice(noticeID);
			// Redirect ends the response, so a null notice is never read below.
			if (valvinixNotice==null)
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数，系统中不存在你要查找的公告。");

			NTitle=(Literal)skin.FindControl("NTitle");
			NContent=(Literal)skin.FindControl("NContent");
			UserName=(Literal)skin.FindControl("UserName");
			PublicTime=(Literal)skin.FindControl("PublicTime");
			// Each Literal ID must exist in the skin; the values are assigned as stored.
			NTitle.Text=valvinixNotice.NTitle;
			NContent.Text=valvinixNotice.NContent;
			UserName.Text=valvinixNotice.UserName;
			PublicTime.Text=valvinixNotice.PublicTime.ToString();
			valvinixNotice=null;

		}//InitializeSkin

		/// <summary>
		/// 获取公告编号参数
		/// </summary>
		private void CheckRequest()
		{
			// A missing or non-numeric NoticeID makes Int32.Parse throw, and the catch turns that
			// into a redirect; an ID of 0 is rejected the same way just below.
			try
			{
				noticeID=Int32.Parse(Request.QueryString["NoticeID"]);
			}
			catch
			{
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数。");
			}
			if (noticeID==0)
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数。");
		}//CheckRequest

	}
}
