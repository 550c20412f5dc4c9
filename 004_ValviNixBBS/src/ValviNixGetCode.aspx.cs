/*
 * On each load, this page stores a new random value from Config.Config.Random(4) in
 * Session["GetCode"]. It then passes that same value to Config.Config.GetCode.
 */
using System;
using System.Drawing.Imaging;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ValviNix.Config;
namespace ValviNix.BBS
{
	/// <summary>
	/// ValviNixGetCode 的摘要说明。
	/// </summary>
	public class ValviNixGetCode : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			Session["GetCode"]=Config.Config.Random(4);
			// Each load overwrites Session["GetCode"], so the session holds only the value from
			// the latest load.
			Config.Config.GetCode(Convert.ToString(Session["GetCode"]));
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
