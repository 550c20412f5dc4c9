/*
 * Writes a licence notice as one literal, then lets the base class finish creating child controls.
 * The notice holds the licensee name, taken from entry [0,0] of ValviNixBBSInfo, and the version
 * number, cut out of the assembly's full name.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using ValviNix.BBS.Globals;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 控件类名：ValviNix_Licence
	/// 功能说明：显示软件许可证
	/// </summary>
	public class ValviNix_Licence : System.Web.UI.UserControl
	{
		#region 创建控件

		public ValviNix_Licence()
		{
		}

		/// <summary>
		/// 创建控件
		/// </summary>
		protected override void CreateChildControls()
		{
			string		verString	= typeof(Globals.Globals).Assembly.FullName;
			verString				= verString.Substring(verString.IndexOf("=")+1);
			verString				= verString.Substring(0,verString.IndexOf(","));

			StringBuilder strLicence= new StringBuilder();
			strLicence.Append("本软件由<a href=\"http://www.vendor.example\"><b>星河软件工作室</b></a>授权给<b>");
			strLicence.Append(Globals.Globals.ValviNixBBSInfo[0,0]);
			strLicence.Append("</b>使用<br>本软件版本为<b>热点论坛 V"+verString+" Access 简体中文共享版</b><br>");
			Controls.Add(new LiteralControl(strLicence.ToString()));
			strLicence.Remove(0,strLicence.Length);
			strLicence = null;

			base.CreateChildControls();
		}
		#endregion
	}
}
