using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace ValviNix.Tests
{
	/// <summary>A visitor of the started site (test.sh sets VALVINIX_URL); keeps its cookies.</summary>
	public class Site
	{
		public static readonly string Url = Environment.GetEnvironmentVariable("VALVINIX_URL") ?? "http://127.0.0.1:18080/";
		public static readonly string Root = Environment.GetEnvironmentVariable("VALVINIX_ROOT") ?? "";
		public readonly CookieContainer Cookies = new CookieContainer();
		public string UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)";
		/// <summary>Where the last request ended, after redirects.</summary>
		public string LastUrl;

		public HttpWebResponse Get(string page, byte[] form = null, string contentType = "application/x-www-form-urlencoded")
		{
			var request = (HttpWebRequest)WebRequest.Create(page.StartsWith("http") ? page : Url + page);
			request.CookieContainer = Cookies;
			request.UserAgent = UserAgent;
			if (LastUrl != null) request.Referer = new Uri(LastUrl).AbsoluteUri;
			if (form != null)
			{
				request.Method = "POST";
				request.ContentType = contentType;
				using (var stream = request.GetRequestStream()) stream.Write(form, 0, form.Length);
			}
			request.AllowAutoRedirect = false;
			HttpWebResponse response;
			try { response = (HttpWebResponse)request.GetResponse(); }
			catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
			LastUrl = response.ResponseUri.ToString();
			string location = response.Headers["Location"];
			if (location == null)
				return response;
			// The forum redirects with raw UTF-8 in Location, as browsers read it; .NET reads the header as Latin-1.
			response.Close();
			return Get(new Uri(response.ResponseUri, Encoding.UTF8.GetString(Encoding.GetEncoding("ISO-8859-1").GetBytes(location))).ToString());
		}

		public string Text(string page)
		{
			return Encoding.UTF8.GetString(Body(Get(page)));
		}

		/// <summary>Opens the page, fills the form as a browser would (fields matched by the end of their names),
		/// presses the named button and answers the page it ends on.</summary>
		public string Post(string page, string button, params string[] fields)
		{
			return Submit(Text(page), button, fields);
		}

		/// <summary>Posts back the form of a page already read (the page LastUrl names), as Post does.</summary>
		public string Submit(string html, string button, params string[] fields)
		{
			var form = new Dictionary<string, string>();
			foreach (Match input in Regex.Matches(html, "<input[^>]*>"))
			{
				string name = Attribute(input.Value, "name"), type = Attribute(input.Value, "type") ?? "text";
				if (name != null && (type == "hidden" || type == "text" || type == "password" || ((type == "radio" || type == "checkbox") && Regex.IsMatch(input.Value, "\\schecked", RegexOptions.IgnoreCase))))
					form[name] = Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : "");
			}
			// The forum's own raw selects write <Select>/<Option Value=".." Selected>; a multiple select posts only what is selected.
			foreach (Match select in Regex.Matches(html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
			{
				Match option = Regex.Match(select.Groups[2].Value, "<option(?=[^>]*\\sselected)[^>]*value=\"([^\"]*)\"", RegexOptions.IgnoreCase);
				if (!option.Success && !select.Value.Contains("multiple")) option = Regex.Match(select.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"", RegexOptions.IgnoreCase);
				if (option.Success) form[HttpUtility.HtmlDecode(select.Groups[1].Value)] = HttpUtility.HtmlDecode(option.Groups[1].Value);
			}
			foreach (Match area in Regex.Matches(html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
				form[HttpUtility.HtmlDecode(area.Groups[1].Value)] = HttpUtility.HtmlDecode(Regex.Replace(area.Groups[2].Value, "^\r?\n", ""));
			for (int i = 0; i + 1 < fields.Length; i += 2)
				form[form.Keys.FirstOrDefault(k => k == fields[i] || k.EndsWith("$" + fields[i])) ?? fields[i]] = fields[i + 1];
			Match submit = Regex.Match(html, "<input[^>]*type=\"submit\"[^>]*name=\"([^\"]*" + Regex.Escape(button) + ")\"[^>]*value=\"([^\"]*)\"");
			form[HttpUtility.HtmlDecode(submit.Groups[1].Value)] = HttpUtility.HtmlDecode(submit.Groups[2].Value);
			string action = HttpUtility.HtmlDecode(Regex.Match(html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
			string body = string.Join("&", form.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value)));
			return Encoding.UTF8.GetString(Body(Get(new Uri(new Uri(LastUrl), action).ToString(), Encoding.ASCII.GetBytes(body))));
		}

		/// <summary>Sends a file through the page's form as a browser would (multipart: its hidden fields, its submit
		/// button(s) — only the one whose name ends in button when given — and the file) and answers where it ends.</summary>
		public string Upload(string page, string fileName, byte[] data, string button = null)
		{
			string html = Text(page), boundary = "----b" + Guid.NewGuid().ToString("N");
			var body = new MemoryStream();
			Action<string> write = s => { byte[] b = Encoding.UTF8.GetBytes(s); body.Write(b, 0, b.Length); };
			foreach (Match input in Regex.Matches(html, "<input[^>]*type=\"(hidden|submit)\"[^>]*>"))
			{
				string name = Attribute(input.Value, "name");
				if (name == null || (input.Groups[1].Value == "submit" && button != null && !name.EndsWith(button))) continue;
				write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + name + "\"\r\n\r\n" + (Attribute(input.Value, "value") ?? "") + "\r\n");
			}
			string file = Attribute(Regex.Match(html, "<input[^>]*type=\"file\"[^>]*>").Value, "name");
			write("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + file + "\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
			body.Write(data, 0, data.Length);
			write("\r\n--" + boundary + "--\r\n");
			return Encoding.UTF8.GetString(Body(Get(page, body.ToArray(), "multipart/form-data; boundary=" + boundary)));
		}

		public string LogIn(string name = "admin", string password = "admin")
		{
			return Post("ValviNixLogin.aspx", "Submit_Login", "UserName", name, "UserPassword", password);
		}

		private static string Attribute(string tag, string name)
		{
			Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
			return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
		}

		public static byte[] Body(HttpWebResponse response)
		{
			using (response)
			using (var stream = response.GetResponseStream())
			using (var memory = new MemoryStream())
			{
				stream.CopyTo(memory);
				return memory.ToArray();
			}
		}

		/// <summary>Reads the verification code of a ValviNixGetCode.aspx image: Config.GetCode draws it with
		/// Arial 10 in blue at (3,3); each character is the candidate whose drawing, after the ones already
		/// read, matches the image best up to that candidate's last inked column.</summary>
		public static string ReadCode(byte[] png)
		{
			const string candidates = "0123456789abcdefghijklmnopqrstuvwxyz";
			using (var target = new Bitmap(new MemoryStream(png)))
			{
				string code = "";
				for (int k = 0; k < target.Width / 11; k++)
				{
					string best = null;
					long bestScore = long.MaxValue;
					foreach (char c in candidates)
						using (var drawn = new Bitmap(target.Width, target.Height))
						{
							using (var g = Graphics.FromImage(drawn))
								g.DrawString(code + c, new Font("Arial", 10), new SolidBrush(Color.Blue), 3, 3);
							int right = 0;
							for (int x = 0; x < drawn.Width; x++)
								for (int y = 0; y < drawn.Height; y++)
									if (drawn.GetPixel(x, y).A > 0) right = x;
							long score = 0;
							for (int x = 0; x <= right; x++)
								for (int y = 0; y < drawn.Height; y++)
									score += Math.Abs(drawn.GetPixel(x, y).A - target.GetPixel(x, y).A);
							if (score < bestScore) { bestScore = score; best = code + c; }
						}
					code = best;
				}
				return code;
			}
		}

		/// <summary>Runs a query with sqlite3 on one of the started site's databases.</summary>
		public static string Sql(string query, string database = "ValviNixBBS.db")
		{
			var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("sqlite3", "\"" + Path.Combine(Root, "Database", database) + "\" \"" + query + "\"")
				{ RedirectStandardOutput = true, UseShellExecute = false });
			string output = process.StandardOutput.ReadToEnd().Trim();
			process.WaitForExit();
			return output;
		}
	}
}
