/*
 * Builds a ValviNixBBSInfo in memory to check its two-index indexer, which splits settings on #
 * and then on commas. It also checks bad-word replacement after putting that info into Globals'
 * private static field by reflection.
 */
using System.Reflection;
using Xunit;
using ValviNix.BBS.Components;

namespace ValviNix.Tests
{
	public class SettingsRuleTests
	{
		private static ValviNixBBSInfo Info()
		{
			return new ValviNixBBSInfo
			{
				BBS_Setting = "Forum,http://x/#0,zh-cn,1#(c) Forum#admin|system#gif|jpg#Closed today",
				BBS_BadWords = "darn|heck|drat,d**n|h**k"
			};
		}

		[Fact]
		public void IndexerReadsTheCommaSlotsOfEachSectionAndAnswersEmptyOutsideThem()
		{
			var info = Info();
			// Traced from the asserted values: [1,0] is the second comma slot before the first #,
			// and [1,1] the second slot of the next part.
			Assert.Equal("http://x/", info[1, 0]);
			Assert.Equal("zh-cn", info[1, 1]);
			Assert.Equal("(c) Forum", info[0, 2]);
			Assert.Equal("heck", info[0, 3].Split('|')[1]);
			// An index pair beyond the text answers an empty string, not an exception.
			Assert.Equal("", info[5, 1]);
			Assert.Equal("Closed today", info.BBS_ForumStop);
			info.BBS_Setting = "A#B";
			Assert.Equal("B", info[0, 1]);
		}

		[Fact]
		public void BadWordsTakeTheirReplacementOrAStarWhenNoneIsGiven()
		{
			// Globals.ValviNixChkBadWords reads the info from this private static field, so it is
			// set first.
			typeof(ValviNix.BBS.Globals.Globals).GetField("hdlabbbsinfo", BindingFlags.NonPublic | BindingFlags.Static)
				.SetValue(null, Info());
			// Words in the first comma slot pair with replacements in the second by position.
			// "drat" has no partner and becomes "*".
			Assert.Equal("d**n it, h**k, *!", ValviNix.BBS.Globals.Globals.ValviNixChkBadWords("darn it, heck, drat!"));
			Assert.Equal("", ValviNix.BBS.Globals.Globals.ValviNixChkBadWords(""));
		}
	}
}
