/*
 * Calls static helpers of Config.Config in-process, with no site running. It checks the user-name
 * character rule, MD5 slicing and casing, the digits-only integer test, and quote doubling.
 */
using Xunit;
using ValviNix.Config;

namespace ValviNix.Tests
{
	public class ConfigRuleTests
	{
		[Theory]
		[InlineData("member_01", true)]
		[InlineData("a=b", false)]
		[InlineData("a b", false)]
		[InlineData("o'neil", false)]
		[InlineData("x;drop", false)]
		public void UserNamesWithUrlOrSqlCharactersAreRefused(string name, bool ok)
		{
			Assert.Equal(ok, Config.Config.CheckUserName(name));
		}

		[Fact]
		public void Md5SlicesTheHexDigestAndCasesIt()
		{
			const string full = "21232F297A57A5A743894A0E4A801FC3";
			// Mode 0 returns the full digest. Mode 1 returns the 16 characters starting at 8, mode
			// 2 the first 16, and mode 3 the last 16. Passing true lowercases the result.
			Assert.Equal(full, Config.Config.MD5("admin", 0, false));
			Assert.Equal(full.Substring(8, 16).ToLower(), Config.Config.MD5("admin", 1, true));
			Assert.Equal(full.Substring(0, 16), Config.Config.MD5("admin", 2, false));
			Assert.Equal(full.Substring(16, 16), Config.Config.MD5("admin", 3, false));
		}

		[Theory]
		[InlineData("0123456789", true)]
		[InlineData("", false)]
		[InlineData("-1", false)]
		[InlineData("12a", false)]
		public void OnlyDigitStringsAreIntegers(string text, bool ok)
		{
			Assert.Equal(ok, Config.Config.ValviNixIsInteger(text));
		}

		[Fact]
		public void CheckStrDoublesQuotesAndMapsNullToEmpty()
		{
			Assert.Equal("it''s", Config.Config.CheckStr("it's"));
			Assert.Equal("", Config.Config.CheckStr(null));
		}
	}
}
