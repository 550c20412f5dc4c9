using System;
using System.IO;
using System.Net;

namespace ValviNix.Tests
{
	/// <summary>A visitor of the started site (test.sh sets VALVINIX_URL); keeps its cookies.</summary>
	public class Site
	{
		public static readonly string Url = Environment.GetEnvironmentVariable("VALVINIX_URL") ?? "http://127.0.0.1:18080/";
		public readonly CookieContainer Cookies = new CookieContainer();

		public HttpWebResponse Get(string page)
		{
			var request = (HttpWebRequest)WebRequest.Create(Url + page);
			request.CookieContainer = Cookies;
			request.AllowAutoRedirect = true;
			try { return (HttpWebResponse)request.GetResponse(); }
			catch (WebException e) when (e.Response != null) { return (HttpWebResponse)e.Response; }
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
	}
}
