/*
 * Static helpers for ASP.NET pages. They read the current request through HttpContext.Current and
 * write to its response. They cover quote doubling for SQL text, input checks (referer host,
 * username characters, digits, email), MD5 hex slices, random strings from a cryptographic
 * generator, a PNG text image, client address lookup, and regex rewrites between HTML, UBB tags
 * and plain text. Apart from the request context there is no shared state, so any method that
 * touches HttpContext.Current must run inside a request. UserTrueIP passes its result through
 * CheckStr, and both Random overloads draw from SecureNext.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;


namespace ValviNix.Config
{
    /// <summary>
    /// ValviNix 总的配置类
    /// </summary>
    public class Config
    {
        /// <summary>
        /// 获取完整路径
        /// </summary>
        /// <param name="FilePath">相对文本</param>
        /// <returns></returns>
        public static string MapPath(string FilePath)
        {
            // Resolves the path against the current request's application and throws if called
            // outside a request, where HttpContext.Current is null.
            return HttpContext.Current.Server.MapPath(FilePath);
        }

        /// <summary>
        /// 检查非法字符串写入数据库
        /// </summary>
        /// <param name="Str">字符串</param>
        /// <returns></returns>
        public static string CheckStr(string Str)
        {
            // Null and empty input both give string.Empty, so callers never get null back.
            if (Str == null || Str == "")
            {
                return string.Empty;
            }
            // Doubles every single quote and changes nothing else, so "O'Neil" becomes "O''Neil",
            // fit for a single-quoted SQL literal.
            return Str.Replace("'", "''");
        }

        /// <summary>
        /// 检查是否是POST过来的数据
        /// </summary>
        /// <returns></returns>
        public static bool CheckPost()
        {
            string Referer = HttpContext.Current.Request.ServerVariables["HTTP_REFERER"];
            string ServerName = HttpContext.Current.Request.ServerVariables["SERVER_NAME"];
            if (Referer == null || Referer == "" || Referer.Length < 7 + ServerName.Length || (Referer.Substring(7, ServerName.Length)) != ServerName)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 检查用户名是否合法的
        /// </summary>
        /// <param name="Str">用户名</param>
        /// <returns></returns>
        public static bool CheckUserName(string Str)
        {
            // Rejects a name containing any of ten characters: = % newline ? & ; , ' space $. A
            // null Str throws on the first IndexOf.
            if (Str.IndexOf("=") > -1 || Str.IndexOf("%") > -1 || Str.IndexOf("\n") > -1 || Str.IndexOf("?") > -1 || Str.IndexOf("&") > -1 || Str.IndexOf(";") > -1 || Str.IndexOf(",") > -1 || Str.IndexOf("'") > -1 || Str.IndexOf(" ") > -1 || Str.IndexOf("$") > -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// MD5 加密字符串
        /// </summary>
        /// <param name="Str">待加密的字符串</param>
        /// <param name="type">类型: 0:返回 32位 1：返回 16位 MD5加密</param>
        /// <param name="IsLower">返回字符: 0:返回 小写字符 1: 返回 大写写字符</param>
        /// <returns></returns>
        public static string MD5(string Str, byte type, bool IsLower)
        {
            // The helper returns the 32-character upper-case hex MD5 digest, which is lowercased
            // only when IsLower is true.
            Str = FormsAuthentication.HashPasswordForStoringInConfigFile(Str, "md5");
            if (IsLower)
            {
                Str = Str.ToLower();
            }
            // type picks a slice of the 32 hex characters. 0 or any unlisted value returns all 32,
            // 1 returns characters 8 to 23, 2 the first 16, and 3 the last 16.
            switch (type)
            {
                case 0:
                    return Str;
                case 1:
                    return Str.Substring(8, 16);
                case 2:
                    return Str.Substring(0, 16);
                case 3:
                    return Str.Substring(16, 16);
                default:
                    return Str;
            }
        }

        /// <summary>
        /// 判断是否为整形
        /// </summary>
        /// <param name="str">传入值</param>
        /// <returns>True或False</returns>
        public static bool ValviNixIsInteger(string str)
        {
            // Every character must be 0 to 9, so "0042" passes while "-5", "+5" and "1.0" fail.
            // There is no length limit, so a digit run too large for int still passes, and a null
            // str throws at str.Length.
            if (str == "") return false;

            for (int i = 0; i < str.Length; i++)
            {
                if (str.Substring(i, 1) == "9" || str.Substring(i, 1) == "8" || str.Substring(i, 1) == "7" || str.Substring(i, 1) == "6" || str.Substring(i, 1) == "5" || str.Substring(i, 1) == "4" || str.Substring(i, 1) == "3" || str.Substring(i, 1) == "2" || str.Substring(i, 1) == "1" || str.Substring(i, 1) == "0")
                {
                    continue;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 图像验证法
        /// </summary>
        /// <param name="Str">待转换的字符串</param>
        public static void GetCode(string Str)
        {
            // Width is 11 pixels per character and height is fixed at 20. The text is drawn at
            // offset (3,3) in 10pt blue Arial.
            int Width = Str.Length * 11;
            Bitmap image = new Bitmap(Width, 20);
            Graphics gp = Graphics.FromImage(image);
            gp.DrawString(Str, new Font("Arial", 10), new SolidBrush(Color.Blue), 3, 3);
            MemoryStream ms = new MemoryStream();
            image.Save(ms, ImageFormat.Png);
            // ClearContent drops any buffered body so the response carries only the PNG bytes. The
            // response is not ended, so later page output may follow.
            HttpContext.Current.Response.ClearContent();
            HttpContext.Current.Response.ContentType = "image/Png";
            HttpContext.Current.Response.BinaryWrite(ms.ToArray());
            ms.Close();
            gp.Dispose();
            image.Dispose();
        }

        /// <summary>
        /// 产生 0 到 maxValue-1 之间的安全随机数
        /// </summary>
        /// <param name="maxValue">上限(不含)</param>
        /// <returns></returns>
        private static int SecureNext(int maxValue)
        {
            // Four random bytes form an unsigned 32-bit value reduced modulo maxValue, giving 0 to
            // maxValue-1. A maxValue of 0 throws DivideByZeroException, and each call creates and
            // disposes its own generator.
            byte[] buffer = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(buffer);
            }
            return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)maxValue);
        }

        /// <summary>
        /// 产生随机字符串
        /// </summary>
        /// <param name="Length">随机数长度</param>
        /// <returns></returns>
        public static string Random(int Length)
        {
            // The pool has 36 symbols, ten digits and 26 lowercase letters, split on commas into
            // single-character strings.
            string ALL = "0,1,2,3,4,5,6,7,8,9,a,b,c,d,e,f,g,h,i,j,k,l,m,n,o,p,q,r,s,t,u,v,w,x,y,z";
            string[] Source = ALL.Split(',');
            string Result = "";
            int LastIndex = -1;
            // The loop runs Length times, so a Length of zero or less returns "".
            for (int i = 1; i < Length + 1; i++)
            {
                int Index = SecureNext(Source.Length);
                // When an index equals the previous one, the partial result is discarded and a
                // fresh string is built recursively. No two adjacent characters are ever equal, so
                // "a3k9" can come back but "a33k" never does.
                if (LastIndex != -1 && LastIndex == Index)
                {
                    return Random(Length);
                }
                LastIndex = Index;
                Result += Source[Index];
            }
            return Result;
        }

        /// <summary>
        /// 随机生成4个数字字符串
        /// </summary>
        /// <returns>随机4个数字</returns>
        public static string Random()
        {
            // SecureNext(8999) yields 0 to 8998, so the result runs from 1000 to 9998 and always
            // has four digits.
            return (1000 + SecureNext(8999)).ToString();
        }

        /// <summary>
        /// 获取用户的IP
        /// </summary>
        /// <returns>IP</returns>
        public static string UserTrueIP()
        {
            string UserTrueIP = "";
            if (HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"] != null && HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"] != "")
            {
                UserTrueIP = HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
                if (UserTrueIP != null && UserTrueIP != "")
                {
                    UserTrueIP = UserTrueIP.Split(',')[0].Trim();
                }
            }
            // Falls back to REMOTE_ADDR when the header is absent or empty.
            if (UserTrueIP == "")
            {
                UserTrueIP = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
            }
            // A null REMOTE_ADDR also enters this branch, and CheckStr turns null into "", so the
            // method returns "" rather than null.
            if (UserTrueIP != "")
            {
                UserTrueIP = CheckStr(UserTrueIP);
            }
            return UserTrueIP;
        }

        /// <summary>
        /// 当前页面名称
        /// </summary>
        /// <returns></returns>
        public static string CurrentPageName()
        {
            // Gives the path of the page executing now, which after Server.Transfer is the target
            // page, not the requested URL.
            return HttpContext.Current.Request.CurrentExecutionFilePath;
        }

        /// <summary>
        /// 取一个字符串中的字符数，1个汉字记作1个字符
        /// </summary>
        /// <param name="Str">论坛的帖子内容</param>
        /// <returns>字符串长度</returns>
        public static int StrLength(string Str)
        {
            // Counts UTF-16 code units, so a Chinese character counts one and a character outside
            // the Basic Multilingual Plane counts two. A null Str throws on ToCharArray.
            if (Str == "")
            {
                return 0;
            }
            else
            {
                return Str.ToCharArray().Length;
            }
        }

        /// <summary>
        /// 将HTML代码转换为UBB
        /// </summary>
        /// <param name="Str">HTML字串</param>
        /// <param name="html">true代表保留HTML标记</param>
        /// <returns></returns>
        public static string Html2Ubb(string Str, bool html)
        {
            if (Str == null || Str == "")
            {
                return string.Empty;
            }
            // <br> becomes a [br] marker first so it survives the later tag rewrites, then turns
            // into CRLF below.
            Str = Regex.Replace(Str, "(<br>)", "[br]", RegexOptions.IgnoreCase);
            if (!html)
            {
                // Group 2 keeps the slash, so </b> becomes [/b].
                Str = Regex.Replace(Str, "(<(i|b|p)>)", "[$2]", RegexOptions.IgnoreCase);
                Str = Regex.Replace(Str, "(<(\\/i|\\/b|\\/p)>)", "[$2]", RegexOptions.IgnoreCase);
                Str = Regex.Replace(Str, "(>)(\r\n)(<)", "$1$3", RegexOptions.IgnoreCase);
                Str = Regex.Replace(Str, "(>)(\r\n\r\n)(<)", "$1$3", RegexOptions.IgnoreCase);
                // The greedy pattern runs from the first quote DIV to the last </div> in the text,
                // which makes them one [quote] block.
                Str = Regex.Replace(Str, "(<DIV class=quote>)((.|\n)*)(<\\/div>)", "[quote]$2[/quote]", RegexOptions.IgnoreCase);
            }
            //特殊处理一些基本的回车换行
            Str = Str.Replace("[br]", "\r\n");
            // These steps run whatever html is. Because STRONG is rewritten after the i/b/p step,
            // "<strong>x</strong>" with html false comes out as "<b>x</b>", not [b].
            Str = Regex.Replace(Str, "(&nbsp;)", " ", RegexOptions.IgnoreCase);
            Str = Regex.Replace(Str, "(<STRONG>)", "<b>", RegexOptions.IgnoreCase);
            Str = Regex.Replace(Str, "(<\\/STRONG>)", "</b>", RegexOptions.IgnoreCase);
            Str = Regex.Replace(Str, "(<TBODY>)", "", RegexOptions.IgnoreCase);
            Str = Regex.Replace(Str, "(<\\/TBODY>)", "", RegexOptions.IgnoreCase);
            return Str;
        }

        /// <summary>
        /// 取消论坛的一些UBB代码，如回复帖子时的quote之类
        /// </summary>
        /// <param name="Str">帖子内容</param>
        /// <returns>去掉UBB代码</returns>
        public static string ReUbbCode(string Str)
        {
            // Existing &nbsp; turns into spaces before the regexes insert their own &nbsp;
            // placeholders, so the placeholders stay in the output.
            Str = Str.Replace("&nbsp;", " ");
            // Quote blocks are removed entirely. The lazy match removes each pair separately, and
            // (.|\n) lets the content span lines because . does not match a newline.
            Str = Regex.Replace(Str, "(\\[QUOTE\\])(.|\\n)*?(\\[\\/QUOTE\\])", "", RegexOptions.IgnoreCase);
            // Tags with an optional "=digits" argument are replaced by &nbsp;, together with their
            // content; "=*" accepts zero or more equals signs.
            Str = Regex.Replace(Str, "(\\[point=*([0-9]*)\\])(.|\\n)*?(\\[\\/point\\])", "&nbsp;", RegexOptions.IgnoreCase);
            Str = Regex.Replace(Str, "(\\[post=*([0-9]*)\\])(.|\n)*?(\\[\\/post\\])", "&nbsp;", RegexOptions.IgnoreCase);
            Str = Regex.Replace(Str, "(\\[power=*([0-9]*)\\])(.|\n)*?(\\[\\/power\\])", "&nbsp;", RegexOptions.IgnoreCase);
            Str = Regex.Replace(Str, "(\\[usercp=*([0-9]*)\\])(.|\n)*?(\\[\\/usercp\\])", "&nbsp;", RegexOptions.IgnoreCase);
            Str = Regex.Replace(Str, "(\\[money=*([0-9]*)\\])(.|\n)*?(\\[\\/money\\])", "&nbsp;", RegexOptions.IgnoreCase);
            Str = Regex.Replace(Str, "(\\[replyview\\])(.|\n)*?(\\[\\/replyview\\])", "&nbsp;", RegexOptions.IgnoreCase);
            Str = Regex.Replace(Str, "(\\[usemoney=*([0-9]*)\\])(.|\n)*?(\\[\\/usemoney\\])", "&nbsp;", RegexOptions.IgnoreCase);
            Str = Str.Replace("<I></I>", "");
            return Str;
        }

        /// <summary>
        ///  摘要处理主题类型
        /// </summary>
        /// <param name="Title">文章的标题</param>
        /// <param name="TopicType">主题类型</param>
        /// <returns>处理完的摘要</returns>
        public static string ValviNixTopicType(string Title, byte TopicType)
        {
            // Types 1 to 3 wrap the HTML-encoded title in a red, blue or green font tag. Type 4
            // returns the title unencoded, so it is emitted as raw HTML, and any other value is
            // only encoded.
            switch (TopicType)
            {
                case 1:
                    Title = HttpContext.Current.Server.HtmlEncode(Title);
                    return  "<font color=\"red\">"+Title+"</font>";
                case 2:
                    Title = HttpContext.Current.Server.HtmlEncode(Title);
                    return "<font color=\"blue\">" + Title + "</font>";
                case 3:
                    Title = HttpContext.Current.Server.HtmlEncode(Title);
                    return "<font color=\"green\">" + Title + "</font>";
                case 4:
                    return  Title;
                default:
                    return  HttpContext.Current.Server.HtmlEncode(Title);
            }
        }

        /// <summary>
        /// A thin wrapper over the request's server utility that needs a live request context, like
        /// HtmlDecode below.
        /// </summary>
        public static string HtmlEncode(string Str)
        {
            return HttpContext.Current.Server.HtmlEncode(Str);
        }

        public static string HtmlDecode(string Str)
        {
            return HttpContext.Current.Server.HtmlDecode(Str);
        }
        /// <summary>
        /// 截取指定的字符
        /// </summary>
        /// <param name="Str">待截取的字符</param>
        /// <param name="Length">截取字符的长度</param>
        /// <returns>截取后的长度</returns>
        public static string ValviNixCutStr(string Str, int Length)
        {
            // Tags are stripped before measuring, so "<b>Hello</b> world" cut to 5 gives "Hello".
            // A negative Length throws in Substring.
            Str = Regex.Replace(Str, "<(.[^>]*)>", "", RegexOptions.IgnoreCase);
            if (Str == "")
            {
                return string.Empty;
            }
            Str = Str.Replace("\u00010", "");
            char[] Len = Str.ToCharArray();
            // Text shorter than Length comes back whole. Otherwise the first Length UTF-16 units
            // are kept.
            if (Len.Length < Length)
            {
                return Str;
            }
            else
            {
                return Str.Substring(0, Length);
            }
        }

        /// <summary>
        /// 干掉 Html标记
        /// </summary>
        /// <param name="Str">Html语句</param>
        /// <returns>干掉后的结果</returns>
        public static string RemoveHtml(string Str)
        {
            // Removes everything from a < to the next >, so "a < b > c" becomes "a  c". The
            // pattern needs at least one character inside, so "<>" is left alone.
            Str = Regex.Replace(Str, "<(.[^>]*)>", "", RegexOptions.IgnoreCase);
            return Str;
        }

        /// <summary>
        /// 检查Email
        /// </summary>
        /// <param name="Email">email地址</param>
        /// <returns>true为email地址</returns>
        public static bool ChkEmail(string Email)
        {
            if (Email == "")
            {
                return false;
            }
            if (!Regex.IsMatch(Email, "([^(=)])((\\w)+[@]{1}((\\w)+[.]){1,3}(\\w)+)", RegexOptions.IgnoreCase))
            {
                return false;
            }
            return true;
        }

        public static string Get_ScriptNameUrl()
        {
            string Url = "";
            HttpRequest Request = HttpContext.Current.Request;
            // The page's own path: IIS also gives it as PATH_INFO, which the fastcgi host leaves empty.
            string[] UrlArray = Request.ServerVariables["SCRIPT_NAME"].Split('/');
            string FilePath = UrlArray[UrlArray.Length - 1];

            if (Request.ServerVariables["SERVER_PORT"] == "80")
            {
                // Replace removes every occurrence of the file name in the path, not only the last
                // segment. Only the path is lowercased, not the host.
                Url = "http://" + Request.ServerVariables["server_name"] + Request.ServerVariables["script_name"].Replace(FilePath,"").ToLower();
            }
            else
            {
                Url = "http://" + Request.ServerVariables["server_name"] + ":" + Request.ServerVariables["SERVER_PORT"] + Request.ServerVariables["script_name"].Replace(FilePath,"").ToLower();
            }

            return Url;
        }

        public static string Get_SriptUrl()
        {
            string Url = "";
            HttpRequest Request = HttpContext.Current.Request;

            if (Request.ServerVariables["SERVER_PORT"] == "80")
            {
                Url = "http://" + Request.ServerVariables["server_name"] ;
            }
            else
            {
                Url = "http://" + Request.ServerVariables["server_name"] + ":" + Request.ServerVariables["SERVER_PORT"];
            }

            return Url;
        }
    }
}
