/*
 * Turns UBB markup into HTML. Basic HTML-encodes the text, turns line breaks into <br> and applies
 * the simple tag rules; ValviNix_UbbCode adds quote and code boxes and, for posts, attachment
 * links and view limits that depend on the current user. The allCodes field, set at the start of
 * each public call, decides through Has which tag numbers are converted, so it must be set before
 * any rule runs.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using ValviNix.BBS.Components;

namespace ValviNix.UBB
{
	/// <summary>
	/// 把帖子、短消息和签名中的 UBB 代码转换为 HTML。原文先做 HTML 编码，所以只有下列 UBB 标签产生 HTML：
	/// [b] [i] [u] [br] [color=] [size=] [align=] [quote] [code] [url] [email] [img]，
	/// 帖子中另有附件 [upload=扩展名]…[/upload] 和限制查看的 [replyview] [post=] [money=] [point=] [usercp=] [power=] [usemoney=]。
	/// </summary>
	public class ValviNixUBB
	{
		/// <summary>
		/// 当前帖子所在行的样式（引用框使用）
		/// </summary>
		public string aBgColor { get; set; } = "TableBody1";
		/// <summary>
		/// 帖子中出现的 UBB 标签编号（IncUBB.UBBInc 的结果，如 ",1,35,39,"）
		/// </summary>
		public string UBBCodes { get; set; } = "";
		public string PostTable { get; set; } = "";
		public int TopicID { get; set; }
		/// <summary>
		/// 帖子所在版面，附件下载链接（ValviNixViewFile.aspx）使用
		/// </summary>
		public int ForumID { get; set; }

		private static readonly RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
		private bool allCodes = true;

		/// <summary>
		/// 转换帖子（mode 1）或短消息（mode 2）的内容；oldData 为 1 时不参考 UBBCodes，所有标签都转换
		/// </summary>
		public string ValviNix_UbbCode(string content, int mode, int oldData)
		{
			// A null or empty UBBCodes also turns on every tag, so content saved without a tag
			// list still renders.
			allCodes = oldData == 1 || UBBCodes == null || UBBCodes == "";
			string str = Basic(content);
			if (Has(28)) str = Pair(str, "quote", "<div class=\"quote " + aBgColor + "\">$1</div>");
			if (Has(24)) str = Pair(str, "code", "<pre class=\"code\">$1</pre>");
			// Attachments and view limits are only resolved for posts; in a short message those
			// tags stay as plain text.
			if (mode == 1)
			{
				if (Has(2)) str = Regex.Replace(str, @"\[upload=(\w{1,10})\]([\w\-./]+?)\[/upload\]", Attachment, Options);
				str = Hidden(str);
			}
			return str;
		}

		/// <summary>
		/// 转换签名
		/// </summary>
		public string ValviNix_SignUbbCode(string sign)
		{
			allCodes = true;
			return Basic(sign);
		}

		// 是否需要转换编号为 code 的标签（编号见 IncUBB.UBBInc）
		private bool Has(int code)
		{
			// Numbers are matched with their commas: with UBBCodes ",1,35," code 35 matches but
			// code 3 does not, since ",3," is absent.
			return allCodes || UBBCodes.IndexOf("," + code + ",") > -1;
		}

		private string Basic(string content)
		{
			string str = HttpUtility.HtmlEncode(content == null ? "" : content);
			// Line breaks become <br> before any tag rule, so [code] and [quote] bodies hold <br>
			// rather than newlines.
			str = str.Replace("\r\n", "<br>").Replace("\n", "<br>");
			str = Regex.Replace(str, @"\[br\]", "<br>", Options);
			if (Has(35)) str = Pair(str, "b", "<b>$1</b>");
			if (Has(34)) str = Pair(str, "i", "<i>$1</i>");
			if (Has(36)) str = Pair(str, "u", "<u>$1</u>");
			if (Has(25)) str = Pair(str, @"color=([#\w]+)", "<font color=\"$1\">$2</font>", "color");
			if (Has(33)) str = Pair(str, "size=([1-7])", "<font size=\"$1\">$2</font>", "size");
			if (Has(27)) str = Pair(str, "align=(left|center|right)", "<div align=\"$1\">$2</div>", "align");
			if (Has(16))
			{
				str = Regex.Replace(str, @"\[url\]([^\[]+?)\[/url\]", m => Link(m.Groups[1].Value, m.Groups[1].Value), Options);
				str = Regex.Replace(str, @"\[url=([^\]]+)\](.*?)\[/url\]", m => Link(m.Groups[1].Value, m.Groups[2].Value), Options);
			}
			if (Has(17))
			{
				str = Regex.Replace(str, @"\[email\]([\w.+-]+@[\w.-]+)\[/email\]", "<a href=\"mailto:$1\">$1</a>", Options);
				str = Regex.Replace(str, @"\[email=([\w.+-]+@[\w.-]+)\](.*?)\[/email\]", "<a href=\"mailto:$1\">$2</a>", Options);
			}
			if (Has(1))
				str = Regex.Replace(str, @"\[img\]([^\[]+?)\[/img\]", m => SafeUrl(m.Groups[1].Value) ? "<img src=\"" + m.Groups[1].Value + "\" border=\"0\" onload=\"if(this.width>600)this.width=600\">" : m.Value, Options);
			return str;
		}

		// [tag]…[/tag]，由内向外反复替换以支持嵌套
		private static string Pair(string str, string open, string html, string close = null)
		{
			if (close == null) close = open;
			// The body may not contain another opening of the same tag, so each pass matches only
			// innermost pairs, and the loop repeats until nothing changes. Example:
			// [b]x[b]y[/b][/b] becomes [b]x<b>y</b>[/b] on the first pass and <b>x<b>y</b></b> on
			// the second.
			Regex regex = new Regex(@"\[" + open + @"\]((?:(?!\[" + close + @"[\]=]).)*?)\[/" + close + @"\]", Options);
			string last;
			do
			{
				last = str;
				str = regex.Replace(str, html);
			} while (str != last);
			return str;
		}

		// ValviNixUpLoad 写入的附件代码：图片、音乐等为上传目录下的文件名，其他文件为 FileID，经 ValviNixViewFile.aspx 检查权限后下载
		private string Attachment(Match m)
		{
			string ext = m.Groups[1].Value, file = m.Groups[2].Value;
			// An all-digit name is a FileID and links through the download page, which is given
			// ForumID; any other name is joined to the prefix read from the settings table.
			if (Regex.IsMatch(file, @"^\d+$"))
				return "<a href=\"ValviNixViewFile.aspx?ForumID=" + ForumID + "&amp;FileID=" + file + "\" target=\"_blank\">[附件：" + ext + " 文件]</a>";
			// A name containing .. is returned as its original UBB text instead of being joined to
			// the prefix.
			if (file.IndexOf("..") > -1)
				return m.Value;
			string url = ValviNix.BBS.Globals.Globals.ValviNixBBSInfo[50, 1] + file;
			if (Regex.IsMatch(ext, "^(gif|jpg|jpeg|png|bmp)$", RegexOptions.IgnoreCase))
				return "<img src=\"" + url + "\" border=\"0\" alt=\"\" onload=\"if(this.width>600)this.width=600\">";
			return "<a href=\"" + url + "\" target=\"_blank\">[附件：" + ext + " 文件]</a>";
		}

		private static bool SafeUrl(string url)
		{
			// An absolute address must use one of the listed schemes; an address with no colon at
			// all counts as relative and is accepted.
			return Regex.IsMatch(url, @"^(https?|ftp|rtsp|mms)://", RegexOptions.IgnoreCase) || url.IndexOf(':') == -1;
		}

		private static string Link(string url, string text)
		{
			if (!SafeUrl(url)) return text;
			return "<a href=\"" + url + "\" target=\"_blank\">" + text + "</a>";
		}

		// 限制查看的内容：不满足条件时只显示提示
		private string Hidden(string str)
		{
			ValviNixUser user = new ValviNixUsers().GetUser;
			// A master of any level sees all limited content: each threshold check gets
			// int.MaxValue and the reply check is skipped; otherwise replyview also needs a UserID
			// above 0.
			bool master = user.Master || user.SuperForumMaster || user.ForumMaster;
			if (Has(14))
				str = Regex.Replace(str, @"\[replyview\](.*?)\[/replyview\]", m => master || (user.UserID > 0 && ValviNix.BBS.Globals.Globals.IHDLabBBS.CanViewReply(TopicID, user.UserID, PostTable)) ? m.Groups[1].Value : Notice("回复后才能查看"), Options);
			str = Limit(str, 13, "post", master ? int.MaxValue : user.UserPostNum, "发帖数达到 {0} 才能查看");
			str = Limit(str, 9, "money", master ? int.MaxValue : user.UserMoney, "金钱达到 {0} 才能查看");
			str = Limit(str, 10, "point", master ? int.MaxValue : user.UserExperience, "经验达到 {0} 才能查看");
			str = Limit(str, 11, "usercp", master ? int.MaxValue : user.UserCP, "魅力达到 {0} 才能查看");
			str = Limit(str, 12, "power", master ? int.MaxValue : user.UserPower, "威望达到 {0} 才能查看");
			// Ordinary users get -1 here, and a price is never below 0, so they always see the
			// notice.
			str = Limit(str, 15, "usemoney", master ? int.MaxValue : -1, "需要 {0} 金钱购买才能查看");
			return str;
		}

		private string Limit(string str, int code, string tag, int value, string message)
		{
			if (!Has(code)) return str;
			// Thresholds are at most nine digits, so int.Parse cannot overflow; for
			// [money=100]…[/money] a user with 80 sees "金钱达到 100 才能查看".
			return Regex.Replace(str, @"\[" + tag + @"=(\d{1,9})\](.*?)\[/" + tag + @"\]", m => value >= int.Parse(m.Groups[1].Value) ? m.Groups[2].Value : Notice(String.Format(message, m.Groups[1].Value)), Options);
		}

		private static string Notice(string text)
		{
			return "<div class=\"quote\">[" + text + "]</div>";
		}
	}
}
