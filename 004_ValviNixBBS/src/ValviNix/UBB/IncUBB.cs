/*
 * Scans forum post text for UBB and script-like markers and reports what it finds as a
 * comma-separated list of numeric codes. FixTable separately checks whether one HTML tag name
 * opens and closes in a plausible order.
 */
using System;
namespace ValviNix.UBB
{
	/// <summary>
	/// IncUBB 的摘要说明。
	/// </summary>
	public class IncUBB
	{
		//UBB过滤器
		public string UBBInc(string Str)
		{
			// The list starts with a comma and each code adds a trailing one, so every code sits
			// between commas, as in ",18,35,39,".
			string LabelStr = ",";
			Str = Str.ToLower();
			string[] Tag = new string[55];
			Tag[0]="javascript";
			Tag[1]="jscript:";
			Tag[2]="js:";
			Tag[3]="value";
			Tag[4]="about:";
			Tag[5]="file:";
			Tag[6]="document.cookie";
			Tag[7]="vbscript:";
			Tag[8]="vbs:";
			Tag[9]="mouse";
			Tag[10]="exit";
			Tag[11]="error";
			Tag[12]="click";
			Tag[13]="key";
			Tag[14]="[/img]";
			Tag[15]="[/upload]";
			Tag[16]="[/dir]";
			Tag[17]="[/qt]";
			Tag[18]="[/mp]";
			Tag[19]="[/rm]";
			Tag[20]="[/sound]";
			Tag[21]="[/flash]";
			Tag[22]="[/money]";
			Tag[23]="[/point]";
			Tag[24]="[/usercp]";
			Tag[25]="[/power]";
			Tag[26]="[/post]";
			Tag[27]="[/replyview]";
			Tag[28]="[/usemoney]";
			Tag[29]="[/url]";
			Tag[30]="[/email]";
			Tag[31]="http";
			Tag[32]="https";
			Tag[33]="ftp";
			Tag[34]="rtsp";
			Tag[35]="mms";
			Tag[36]="[/html]";
			Tag[37]="[/code]";
			Tag[38]="[/color]";
			Tag[39]="[/face]";
			Tag[40]="[/align]";
			Tag[41]="[/quote]";
			Tag[42]="[/fly]";
			Tag[43]="[/move]";
			Tag[44]="[/shadow]";
			Tag[45]="[/glow]";
			Tag[46]="[/size]";
			Tag[47]="[/i]";
			Tag[48]="[/b]";
			Tag[49]="[/u]";
			Tag[50]="[em";
			Tag[51]="www.";
			Tag[52]="[newVersion]";
			Tag[53]="[/table]";
            Tag[54]="[/backcolor]";
			// Code 0 is added at most once. It appears if any of Tag[0] to Tag[13], "&#" or
			// "button" occurs anywhere in the lowercased text.
			for(int i=0;i<14;i++)
			{
				if((Str.IndexOf(Tag[i])>-1)||(Str.IndexOf("&#")>-1)||(Str.IndexOf("button")>-1))
				{
					LabelStr+="0,";
					break;
				}
			}
			for(int i=14;i<55;i++)
			{
				if((i!=52)&&(Str.IndexOf(Tag[i])>-1))
				{
					LabelStr=LabelStr+Convert.ToString(i-13)+",";
				}
			}
			// Code 39, which index 52 would have produced, is always appended.
			LabelStr+="39,";
			return LabelStr;
		}
		//检查UBB字符集是否成对
		public string FixTable(string Str,string tag)
		{
			// An empty string returns an empty result, just as text with neither tag does.
			if (Str=="")
			{
				return string.Empty;
			}
			else
			{
				string Tag1="</"+tag+">";
				string Tag2="<"+tag;
				int i=Str.IndexOf(Tag1);
				int j=Str.IndexOf(Tag2);

				// Only the first occurrence of each tag is compared. For example, "x</table>" with
				// tag "table" gives i=1 and j=-1, which returns "table,". "<table>x</table>" gives
				// j=0 and i=8, which returns empty.
				if ((i>-1)&&(j>-1))
				{
					if (j>i)
						return tag+ ",";
					else
						return string.Empty;
				}
				else if((i==-1)&&(j==-1))
				{
					return string.Empty;
				}
				else if((j>-1)&&(i==-1))
				{
					return tag+",";
				}
				else if((j==-1)&&(i>-1))
				{
					return tag+",";
				}
				else
					return string.Empty;
			}
		}
	}
}
