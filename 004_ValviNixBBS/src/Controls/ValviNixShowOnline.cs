/*
 * Writes a script block that drives the client-side online-members list for the current forum. It
 * sets the forum ID, the optional columns chosen by board settings 39–43, the group icon URLs and
 * the interface strings. It also writes the first page of online data and the paging values, then
 * calls ShowOnlineList. CheckRequest must run first so that currentPage is valid.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using ValviNix.XML;
using ValviNix.Config;
using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// 显示在线会员列表的控件。
	/// </summary>
	public class ValviNixShowOnline : UserControl
	{
		private int currentPage = 1;
		/// <summary>
		/// Page size comes from board setting 46 when the control is created. It must be a nonzero
		/// integer, since it is the divisor in the page count.
		/// </summary>
		private int pageSize = int.Parse(Globals.Globals.ValviNixBBSInfo[46,1]);
		private string onlineJs = "ValviNixOnline.js";
	
		/// <summary>
		///	显示在线会员列表使用的JS文件
		/// </summary>
		public string OnlineJs
		{
			set{onlineJs = value;}
		}

		public ValviNixShowOnline()
		{
		}
		
		protected override void Render(HtmlTextWriter writer)
		{
			CheckRequest();
			writer.Write("<Script language=\"javascript\" src=\"" + ValviNix.BBS.Components.ValviNixSkins.GetSkin["hdlabjs"] + onlineJs + "\"></Script>\r\n");//js文件
			writer.Write("<Script language=\"javascript\">\r\n");
			ForumContext forumContext = new ForumContext();//获取版面信息
			writer.Write("ForumID = " + forumContext.ForumID + ";\r\n");
			string selectList = "";
			// Each enabled column adds a comma-prefixed name; settings 39 and 43 on give
			// ",UserIP,Browser".
			if(Globals.Globals.ValviNixBBSInfo[39,1] == "1") selectList+= ",UserIP";
			if(Globals.Globals.ValviNixBBSInfo[40,1] == "1") selectList+= ",RealFrom";
			if(Globals.Globals.ValviNixBBSInfo[41,1] == "1") selectList+= ",UserStats";
			if(Globals.Globals.ValviNixBBSInfo[42,1] == "1") selectList+= ",ComeTime,LastTime";
			if(Globals.Globals.ValviNixBBSInfo[43,1] == "1") selectList+= ",Browser";
			writer.Write("Selectlist = '" + selectList + "';\r\n");
			
			BaseUserGroup userGroup = null;//会员组图标
			ArrayList Groupcol = Globals.Globals.IHDLabBBS.ValviNixUserGroups();
			int count = 0;
			foreach(object reg in Groupcol)
			{
				userGroup = (BaseUserGroup)reg;
				// PicList indexes follow the order of the user-group collection.
				writer.Write("PicList[" + count + "] = '" + Globals.ValviNixSkin.GetImages() + userGroup.UserGroupPic + "';\r\n");
				count ++;
			}
			userGroup = null;
			Groupcol = null;

			string[] strTips = "在线列表|关闭详细列表|显示详细列表|隐身会员|目前位置：|来访时间：|活动时间：|操作系统：|浏 览 器：|I P地 址：|来源鉴定：|查看资料|给他留言|共有在线记录 {$Count$} 条,每页显示 {$PageSize$} 条,共 {$PageCount$} 页,当前为第 {$Page$} 页。转到：|[首页]|[上一页]|[下一页]|[尾页]|正在读取在线信息，请稍侯……".Split('|');
			for(count=0;count<strTips.Length;count++) writer.Write("Strings[Strings.length]='" + strTips[count] + "';\r\n");//输出文本

			// The ReShow call is left out when Action is "3".
			if(Request.QueryString["Action"] != "3")  writer.Write("ReShow(" + forumContext.ForumID + ");\r\n");//开始读取
			
			ValviNix.BBS.Components.ValviNixShowOnline valvinixOnline = Globals.Globals.IHDLabBBS.ValviNixShowOnline(forumContext.ForumID,currentPage,pageSize);
			writer.Write("var OnlineStr = '" + valvinixOnline.OnlineStr + "';\r\n");//在线列表
										
			int pageCount = 0;//分页算法
			// Ceiling division: 25 online with page size 10 gives 2 + 1 = 3 pages, and 20 gives
			// exactly 2.
			if(valvinixOnline.OnlineCount % pageSize == 0) pageCount = valvinixOnline.OnlineCount / pageSize;
			else pageCount = valvinixOnline.OnlineCount / pageSize + 1;
			writer.Write("Count = " + valvinixOnline.OnlineCount + ";\r\n");
			writer.Write("pageCount = " + pageCount + ";\r\n");
			writer.Write("PageSize = " + pageSize + ";\r\n");
			writer.Write("page = " + currentPage + ";\r\n");
			valvinixOnline = null;
			writer.Write("ShowOnlineList(OnlineStr);\r\n");//显示在线列表
			writer.Write("</script>");
			forumContext = null;
			base.Render(writer);
		}
		
		private void CheckRequest()//检查使用URL提交的参数
		{
			// A missing, empty or non-integer Page gives page 1, and values below 1 are raised to
			// 1; no upper bound is applied.
			if(Request.QueryString["Page"] == null || Request.QueryString["Page"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["Page"])) currentPage = 1;
			else currentPage = int.Parse(Request.QueryString["Page"]);
			if(currentPage < 1 ) currentPage = 1;
		}

	}
}
