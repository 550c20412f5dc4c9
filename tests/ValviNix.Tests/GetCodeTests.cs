/*
 * Fetches the verification image as a guest. It checks for a PNG 11 pixels wide per character for
 * four characters and 20 pixels high, and that the response set a session cookie.
 */
using System.Drawing;
using System.IO;
using Xunit;

namespace ValviNix.Tests
{
	public class GetCodeTests
	{
		[Fact]
		public void CodePageAnswersAPngOfFourCharactersAndASession()
		{
			var site = new Site();
			var response = site.Get("ValviNixGetCode.aspx");
			Assert.Equal("image/png", response.ContentType.ToLower());
			using (var image = new Bitmap(new MemoryStream(Site.Body(response))))
			{
				Assert.Equal(4 * 11, image.Width);
				Assert.Equal(20, image.Height);
			}
			Assert.NotNull(site.Cookies.GetCookies(new System.Uri(Site.Url))["ASP.NET_SessionId"]);
		}
	}
}
