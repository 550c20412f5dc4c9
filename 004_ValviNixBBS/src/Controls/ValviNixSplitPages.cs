using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// ValviNixSplitPages 的摘要说明。
	/// </summary>
	public class ValviNixSplitPages : Literal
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
		/// 默认文字
		/// </summary>
		public string DefaultText{set{defaultText = value;}}
		#endregion
		private int totalRec = 0;
		private int pageSize = 10;
		private int currentPage = 1;
		private string fileUrl = "";
		private string defaultText = "";

		public ValviNixSplitPages(){}
		protected override void CreateChildControls() 
		{
			StringBuilder sb = new StringBuilder();
			// A page size of 0 would divide by zero below, so it falls back to 10.
			if(pageSize ==0 )pageSize = 10;
			int page=0;		//共多少页
			int pageBlock=0;
			int pageNo=0;
			// Ceiling division, for example 25 records at 10 per page gives 3 pages. An empty list
			// still has its one (empty) page, so the links stop at page 1.
			if(totalRec%pageSize==0) page=totalRec/pageSize; else page=totalRec/pageSize+1;
			if(page<1)page=1;
			if(currentPage>page)currentPage=page;
			if(currentPage<1)currentPage=1;
			// pageBlock is the zero-based block of ten links. Both branches compute the same value.
			if((currentPage-1)%10==0) pageBlock=(currentPage-1)/10; else pageBlock=(currentPage-1)/10;
			// Unlike ValviNixSplitPage, this version renders inline text with no table wrapper.
			// FileUrl must already contain a query string because "&Page=" is appended.
			sb.Append(defaultText+"<b>"+totalRec+"</b>分页：");
			//首页
			if(currentPage==1) sb.Append("<font face=webdings Class=FontClass1>9</font>   "); else sb.Append("<a href='" + fileUrl + "&Page=1' title=\"首页\"><font face=webdings>9</font></a>   ");
			//前十页
			if(pageBlock*10>0) sb.Append("<a href='" + this.fileUrl + "&Page=" + (pageBlock*10).ToString() + "' title=\"上十页\"><font face=webdings>7</font></a>   ");
			//中间十个页码
			sb.Append("<B>");
			// At most ten links are written, stopping at the last page. A full block leaves pageNo
			// one past the block, and that value becomes the "next ten" target.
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
			base.Text = sb.ToString();
			sb = null;
			base.CreateChildControls();
		}
	}
}
