using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// ValviNixSplitPage 的摘要说明。
	/// </summary>
	public class ValviNixSplitPage : Literal
	{	
		#region 成员属性
		/// <summary>
		/// 信息总数
		/// </summary>
		public int TotalRec{set{totalRec = value;}}
		/// <summary>
		/// 每页大小
		/// </summary>
		public int PageSize{set{pageSize = value;}}
		/// <summary>
		/// 当前页
		/// </summary>
		public int CurrentPage{set{currentPage = value;}}
		/// <summary>
		/// 当前页URL地址
		/// </summary>
		public string FileUrl{set{fileUrl = value;}}
		/// <summary>
		/// 页码样式定义
		/// </summary>
		public string CssClass{set{cssClass = value;}}
		/// <summary>
		/// 默认文字
		/// </summary>
		public string DefaultText{set{defaultText = value;}}
		#endregion
		private int totalRec = 0;
		private int pageSize = 20;
		private int currentPage = 1;
		private string fileUrl = "";
		private string cssClass = "TableWidth";
		private string defaultText = "";

		protected override void CreateChildControls() 
		{
			StringBuilder sb = new StringBuilder();
			// A page size of 0 would divide by zero below, so it falls back to 20.
			if(pageSize ==0 )pageSize = 20;
			int page=0;		//共多少页
			int pageBlock=0;
			int pageNo=0;
			// Ceiling division, for example 45 records at 20 per page gives 3 pages. An empty list
			// still has its one (empty) page, so the links stop at page 1.
			if(totalRec%pageSize==0) page=totalRec/pageSize; else page=totalRec/pageSize+1;
			if(page<1)page=1;
			if(currentPage>page)currentPage=page;
			if(currentPage<1)currentPage=1;
			// pageBlock is the zero-based block of ten page links. Pages 1-10 give 0 and 11-20 give
			// 1. Both branches compute the same thing.
			if((currentPage-1)%10==0) pageBlock=(currentPage-1)/10; else pageBlock=(currentPage-1)/10;
			sb.Append("<TABLE cellSpacing=\"1\" cellPadding=\"3\" border=\"0\" class=\""+cssClass+"\" align=\"center\">\r\n<tr>\r\n<td align=left>");
			sb.Append("页次：<b>" + currentPage + "</b> / <b>" + page + "</b> 页 每页<b>" + pageSize + "</b> " + defaultText + "<b>" + totalRec + "</b></td><td align=right>分页：");
			//首页
			if(currentPage==1) sb.Append("<font face=webdings Class=FontClass1>9</font>   "); else sb.Append("<a href='" + fileUrl + "&Page=1' title=\"首页\"><font face=webdings>9</font></a>   ");
			//前十页
			if(pageBlock*10>0) sb.Append("<a href='" + this.fileUrl + "&Page=" + (pageBlock*10).ToString() + "' title=\"上十页\"><font face=webdings>7</font></a>   ");
			//中间十个页码
			sb.Append("<B>");
			// Writes at most ten links and stops early at the last page.
			for(pageNo=pageBlock*10+1;pageNo<=pageBlock*10+10;pageNo++)
			{
				if(pageNo==currentPage)sb.Append("<font Class=FontClass1>"+pageNo.ToString()+"</font>   "); else sb.Append("<a href='"+fileUrl+"&Page="+pageNo.ToString()+"'>"+pageNo.ToString()+"</a>   ");
				if(pageNo==page)
				{
					break;
				}
			}
			sb.Append("</B>");
			//后十页
			if(pageNo<page) sb.Append("<a href='" + fileUrl + "&Page=" + pageNo.ToString() + "' title=\"下十页\"><font face=webdings>8</font></a>   ");
			//末页
			if(currentPage==page) sb.Append("<font face=webdings Class=FontClass1>:</font>   "); else sb.Append("<a href='" + fileUrl + "&Page=" + page.ToString() + "' title=\"尾页\"><font face=webdings>:</font></a>   ");
			sb.Append("</td></tr></table>");
			base.Text = sb.ToString();
			sb = null;
			base.CreateChildControls();
		}
	}
}
