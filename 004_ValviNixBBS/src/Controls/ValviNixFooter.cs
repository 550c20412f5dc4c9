using System;
using System.Web;
using System.Web.UI;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// ValviNixFooter 底部Control
	/// </summary>
	public class ValviNixFooter:ChildControls
	{
		private string skinFileName="ValviNixFooter.ascx";
		/*============================================================*/
		public ValviNixFooter()
		{
			
		}
		/*============================================================*/
		protected override void CreateChildControls()
		{
			if (SkinFileName==null)  SkinFileName=skinFileName;
			base.CreateChildControls();
		}
		/*============================================================*/
		protected override void InitializeSkin(System.Web.UI.Control skin)
		{
			System.Web.UI.WebControls.Literal MyCopyright=(System.Web.UI.WebControls.Literal)skin.FindControl("Copyright");
			if (MyCopyright==null)
			{
				throw new System.Exception("版权信息必须保留，没有经过作者授权，请勿删除版权信息！");
			}
			// A control only renders when every ancestor is visible, so the loop walks up the
			// parent chain and turns each one on.
			for (Control MyParent=MyCopyright.Parent;MyParent != null;MyParent=MyParent.Parent)
				MyParent.Visible=true;
			MyCopyright.Visible=true;
			MyCopyright.Text="Powered by："+"<a href=http://www.forum-vendor.example/NewVer.aspx>ValviNixBBS V4.0.3</a> Access Shared 简体中文版<br>"; 
						
			MyCopyright=(System.Web.UI.WebControls.Literal)skin.FindControl("SiteCopyright");
			if (MyCopyright!=null) MyCopyright.Text=Globals.Globals.ValviNixBBSInfo.Copyright;
			#region 页面执行时间 SQL查询次数 页面应用内存
			if (Globals.Globals.ValviNixBBSInfo[16,1]=="1")
			{
				MyCopyright=(System.Web.UI.WebControls.Literal)skin.FindControl("RunTimes");
				if (MyCopyright!=null)
				{
					TimeSpan RunTime=new TimeSpan();
					// Elapsed time is the difference between now and Globals.StartTime.
					RunTime =  System.DateTime.Now - ValviNix.BBS.Globals.Globals.StartTime;
					MyCopyright.Text=string.Format("页面执行时间：{0}秒",Convert.ToString(RunTime.TotalSeconds));
				}
				MyCopyright=(System.Web.UI.WebControls.Literal)skin.FindControl("SQLQuery");
				if (MyCopyright!=null) 
					MyCopyright.Text=string.Format("，查询数据库{0}次。",Convert.ToString(ValviNix.BBS.Globals.Globals.SQLQuery));
				MyCopyright=(System.Web.UI.WebControls.Literal)skin.FindControl("UseMemory");
				if (MyCopyright!=null) 
					MyCopyright.Text+=string.Format("系统共占用内存{0}。",(System.GC.GetTotalMemory(true)/1024).ToString("###,### KB"));
			}
			else
			{
				// With statistics off, the three literals are hidden rather than left with skin
				// text.
				MyCopyright=(System.Web.UI.WebControls.Literal)skin.FindControl("RunTimes");
				if (MyCopyright!=null)  MyCopyright.Visible=false;
				MyCopyright=(System.Web.UI.WebControls.Literal)skin.FindControl("SQLQuery");
				if (MyCopyright!=null)  MyCopyright.Visible=false;
				MyCopyright=(System.Web.UI.WebControls.Literal)skin.FindControl("UseMemory");
				if (MyCopyright!=null)  MyCopyright.Visible=false;
			}
			#endregion
		}
	}
}
