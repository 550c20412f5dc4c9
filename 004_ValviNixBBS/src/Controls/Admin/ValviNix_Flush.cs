/*
 * Streams a progress-bar page to the browser during long admin jobs. WriterBar is called first and
 * writes a complete HTML page holding a bar image of width zero and a percent span, both named by
 * caller-chosen IDs. MoveBar is then called repeatedly with the same IDs and appends script blocks
 * that resize the bar and rewrite the percentage. Both methods flush before and after writing, so
 * each piece reaches the browser while the work is still running.
 */
namespace ValviNix.BBS.Controls.Admin
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	/// <summary>
	/// 系统数据更新输出控件。
	/// </summary>
	public class ValviNix_Flush
	{
		/// <summary>
		/// 输出进度条界面。
		/// </summary>
		public static void WriterBar(string ImageUrl,string BarID,string TitleID)
		{
			// Flushing first sends anything buffered earlier, so the page markup follows it in
			// order. Once output is flushed, headers are sent and the request can no longer be
			// redirected.
			HttpResponse Response=HttpContext.Current.Response;
			Response.Flush();
			Response.Write("<html>\n");
			Response.Write("<head>\n<title>");
			Response.Write(ValviNix.BBS.Globals.Globals.ValviNixBBSInfo[0,0]);
			Response.Write("</title>\n");
			Response.Write("<LINK href=\"Css/ValviNixBBS.css\" type=\"text/css\" rel=\"stylesheet\">\n");
			Response.Write("</head>\n");
			Response.Write("<body bottomMargin=\"0\" leftMargin=\"0\" topMargin=\"0\" rightMargin=\"0\">\n");
			Response.Write("<br><br><br><br>\n");
			Response.Write("<TABLE class=\"TableBody1\" cellSpacing=\"0\" cellPadding=\"0\" align=\"center\" border=\"0\" style=\"width:500px\">\n");
			Response.Write("<tr>\n");
			Response.Write("<td class=\"Tablebody2\" width=\"*\" colSpan=\"2\" rowSpan=\"2\">\n");
			Response.Write("<TABLE cellSpacing=\"0\" cellPadding=\"0\" width=\"90%\" align=\"center\" border=\"0\">\n");
			Response.Write("<tr>\n");
			Response.Write("<td align=\"center\">\n");
			Response.Write("<br>\n");
			Response.Write("<table width=\"400\" border=\"0\" cellspacing=\"1\" cellpadding=\"1\">\n");
			Response.Write("<tr>\n");
			Response.Write("<td bgcolor=\"#000000\" align=\"center\">\n");
			Response.Write("<table width=\"400\" border=\"0\" cellspacing=\"0\" cellpadding=\"1\">\n");
			Response.Write("<tr>\n");
			Response.Write("<td bgcolor=\"#ffffff\" height=\"16\" width=\"400\">\n");
			// The bar starts at width 0 inside a 400-pixel cell, and MoveBar scales its width
			// against that same 400.
			Response.Write("<img src=\""+ImageUrl+"\" width=\"0\" height=\"16\" id=\""+BarID+"\" name=\""+BarID+"\" align=\"absmiddle\">\n");
			Response.Write("</td>\n");
			Response.Write("</tr>\n");
			Response.Write("</table>\n");
			Response.Write("</td>\n");
			Response.Write("</tr>\n");
			Response.Write("</table>\n");
			// This span starts at 0 and is what MoveBar overwrites with the percentage text; the %
			// sign stays in a separate span.
			Response.Write("<span id=\""+TitleID+"\" name=\""+TitleID+"\" style=\"font-size:9pt\">0</span><span style=\"font-size:9pt\">%</span>\n");
			Response.Write("</td>\n");
			Response.Write("</tr>\n");
			Response.Write("</table>\n");
			Response.Write("</td>\n");
			Response.Write("<td width=\"3\" height=\"3\"><IMG src=\"Images/dot.gif\" border=\"0\"></td>\n");
			Response.Write("</tr>\n");
			Response.Write("<tr>\n");
			Response.Write("<td class=\"TableBody3\" width=\"3\" height=\"*\"><IMG src=\"Images/dot.gif\" border=\"0\"></td>\n");
			Response.Write("</tr>\n");
			Response.Write("<tr>\n");
			Response.Write("<td width=\"20\"><IMG src=\"Images/dot.gif\" border=\"0\"></td>\n");
			Response.Write("<td class=\"TableBody3\" width=\"98%\" height=\"4\"><IMG src=\"Images/dot.gif\" border=\"0\"></td>\n");
			Response.Write("<td class=\"TableBody3\" width=\"3\" height=\"4\"><IMG src=\"Images/dot.gif\" border=\"0\"></td>\n");
			Response.Write("</tr>\n");
			Response.Write("</TABLE>\n");
			Response.Write("</tr>\n");
			Response.Write("</table>\n");
			Response.Write("</body>\n");
			Response.Write("</html>\n");
			Response.Flush();
		}



		/// <summary>
		/// 输出进度条数据。
		/// </summary>
		public static void MoveBar(string BarID,string TitleID,int Value,int Total,string Title,string Text)
		{
			HttpResponse Response=HttpContext.Current.Response;  
			Response.Flush();
			Response.Write("<script>\n");
			// Width is Value/Total*400 in float arithmetic: for Value 30 and Total 120 the ratio
			// is 0.25, giving width 100.
			Response.Write("document.getElementById('"+BarID+"').width="+((float) Value/(float) Total)*400+";\n");
			// The span becomes Text followed by the percentage, so the same example shows Text
			// then 25, ahead of the static % sign.
			Response.Write("document.getElementById('"+TitleID+"').innerHTML=\""+Text+Convert.ToString(((float) Value/(float) Total)*100)+"\";\n");
			Response.Write("document.getElementById('"+BarID+"').title=\""+Title+"\";\n");
			Response.Write("</script>");
			// The trailing flush pushes this script block out at once, so the bar moves while the
			// caller keeps working.
			Response.Flush();
		}
	}
}
