/*
 * Renders a fixed block of table rows crediting the development team and listing contact details,
 * added as a single literal child control. The output is bare TR rows with no enclosing table, so
 * the control has to be placed inside a table on the page.
 */
using System.Web;
using System.Text;
using System.Web.UI;

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_Copyright : UserControl
	{
		public ValviNix_Copyright()
		{
		}
        protected override void CreateChildControls()
        {
            StringBuilder sbr = new StringBuilder();
           
            // The markup is a verbatim string, so the doubled quotes come out as literal quote
            // characters in the HTML.
            sbr.Append(@"<TR>
					<TD colSpan=2><FONT class=FontClass><B>热点论坛开发组</B></FONT></TD>
				</TR>
				<TR>
					<TD class=TableBody3 colSpan=2></TD>
				</TR>
				<TR>
					<TD width=20%>产品研发</TD>
					<TD><a href=http://www.vendor.example>示例科技有限公司</a></TD>
				</TR>
				<TR>
					<TD width=20%>产品负责</TD>
					<TD>软件研发部&nbsp;&nbsp;热点论坛项目组</TD>
				</TR>
				<TR>
					<TD width=20%>联系方式</TD>
					<TD>电&nbsp;&nbsp;&nbsp;&nbsp;话∶000-00000000<br>
						传&nbsp;&nbsp;&nbsp;&nbsp;真∶000-00000001<br>
						技术支持：<a href=""mailto:support@forum.example"">support@forum</a><br>
						网&nbsp;&nbsp;&nbsp;&nbsp;址∶<a href=""http://www.forum.example"">http://www.forum.example<a><br>
						地&nbsp;&nbsp;&nbsp;&nbsp;址∶示例市示例区示例路1号
					</TD>
				</TR>
					");

            this.Controls.Add(new LiteralControl(sbr.ToString()));
            // Once ToString has produced the literal's text, the builder is cleared and released;
            // the literal control keeps its own string.
            sbr.Remove(0, sbr.Length);
            sbr = null;
            base.CreateChildControls();
        }
	}
}
