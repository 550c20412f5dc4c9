/*
 * Drives the forum's social pages over HTTP and checks both the returned HTML and the database
 * rows: private messages, friend groups, favourite topics, announcements, the member ranking, the
 * online list and IP locking. Each test builds its own actors through Member, which registers a
 * member with a random name, or through Admin, which signs in the administrator. Pages are read
 * with Text, and forms are sent with Post or Submit on a Site visitor, while Site.Sql reads or
 * changes rows directly. All tests share one database, so queries filter on the test's own member
 * names, and counts are taken before and after a step where other tests may add rows. A refusal is
 * recognised by a message page whose final URL carries MessageType=0, and a successful
 * registration by one carrying MessageType=1.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace ValviNix.Tests
{
	/// <summary>Members together: private messages, friends, favourites, announcements, ranking, who is online, IP lookup.
	/// Each test registers the members it needs through the register page.</summary>
	public class SocialJobTests
	{
		// ---------------------------------------------------------------- private messages

		[Fact]
		public void TwoMembersExchangeReplyAndForwardMessages()
		{
			var alice = Member(out string a);
			var bob = Member(out string b);
			// Post takes the page, the button to press, then field name and value pairs. The title
			// holds an apostrophe so later steps can check its HTML encoding, and the body holds a
			// bracket bold tag and a CRLF line break so the read view's rendering can be checked.
			Assert.Contains("发送短消息成功。", alice.Post("ValviNixSms.aspx?Action=New", "Submit_Send", "Incept", b, "Title", "Hello, it's " + a, "Content", "line one [b]bold[/b]\r\nline two"));

			// Bob's chrome counts his unread messages (the welcome message and this one) and opens the newest.
			string home = bob.Text("ValviNixBBS.aspx");
			// Group 1 captures the read link and group 2 the SmsID. The red count must be exactly
			// 2, the welcome message plus this one, so the notice only matches if no other unread
			// message reached Bob.
			Match notice = Regex.Match(home, "openScript\\('(ValviNixSms.aspx\\?Action=Read&SmsID=(\\d+)&Sender=" + a + ")',500,400\\)\"><font color=#FF0000>2</font>");
			Assert.True(notice.Success, "new-message notice");
			string read = bob.Text(notice.Groups[1].Value);
			Assert.Contains("<b>" + a + "</b>给您发送的消息！", read);
			// The stored apostrophe comes back as &#39;. The next line expects the bracket tag
			// turned into <b> and the CRLF into <br>.
			Assert.Contains("Hello, it&#39;s " + a, read);
			Assert.Contains("line one <b>bold</b><br>line two", read);

			// The reply goes back to the author with the letter quoted; the forward carries the original author.
			string id = notice.Groups[2].Value;
			// Reading the message through the notice link must have marked it read.
			Assert.Equal("1", Site.Sql("select IsRead from ValviNixSms where SmsID=" + id));
			// Opening New with ToUser and SmsID fills in a reply: the title gets the RW: prefix
			// and the body quotes the letter.
			string reply = bob.Text("ValviNixSms.aspx?Action=New&ToUser=" + a + "&SmsID=" + id);
			Assert.Contains("value=\"RW:Hello, it&#39;s " + a + "\"", reply);
			Assert.Contains("您在来信中写道", reply);
			// Submit sends the reply form as served, pre-filled fields included.
			Assert.Contains("发送短消息成功。", bob.Submit(reply, "Submit_Send"));
			Assert.Contains("发送短消息成功。", bob.Post("ValviNixSms.aspx?Action=FW&SmsID=" + id, "Submit_Send", "Incept", "admin"));
			// The || concatenation yields one string per row. The reply keeps the raw apostrophe
			// in the database, and IsRead is 0 because Alice has not opened it.
			Assert.Equal("RW:Hello, it's " + a + "|" + b + "|0", Site.Sql("select SmsTitle||'|'||Author||'|'||IsRead from ValviNixSms where Incept='" + a + "' and Author='" + b + "'"));
			Assert.Contains("原发件人：" + a, Site.Sql("select SmsContent from ValviNixSms where Incept='admin' and Author='" + b + "'"));
		}

		[Fact]
		public void FoldersListDeleteAndClearMessagesAndPage()
		{
			var alice = Member(out string a);
			var bob = Member(out string b);
			alice.Post("ValviNixSms.aspx?Action=New", "Submit_Send", "Incept", b, "Title", "first note", "Content", "one");
			alice.Post("ValviNixSms.aspx?Action=New", "Submit_Send", "Incept", b, "Title", "second note", "Content", "two");
			// The sender's sent folder lists the note as well as the recipient's inbox.
			Assert.Contains("> second note</a>", alice.Text("ValviNixSmsList.aspx?Action=IsSend"));
			string inbox = bob.Text("ValviNixSmsList.aspx?Action=InBox");
			Assert.Contains("发件人", inbox);
			Assert.Contains("> first note</a>", inbox);
			// SmsID picks each message's id out of the inbox links by exact title.
			string first = SmsID(inbox, "first note"), second = SmsID(inbox, "second note");

			// Deleting from the inbox or from the read view puts a message in the recycle bin.
			Assert.Contains("删除的消息将置于您的回收站内", bob.Submit(inbox, "Submit_Del", "SmsID", first));
			Assert.Contains("删除的消息将置于您的回收站内", bob.Text("ValviNixSms.aspx?Action=Delete&SmsID=" + second));
			// Neither note may remain in the inbox. The welcome message's title does not end in
			// "note", so it does not trip this check.
			Assert.DoesNotContain("note</a>", bob.Text("ValviNixSmsList.aspx?Action=InBox"));
			string recycle = bob.Text("ValviNixSmsList.aspx?Action=Recycle");
			Assert.Contains("> first note</a>", recycle);
			Assert.Contains("> second note</a>", recycle);
			Assert.Contains("value=\"清空垃圾箱\"", recycle);
			// Emptying the bin removes the rows themselves, not just the listing, as the count on
			// the table confirms.
			Assert.Contains("删除的消息将不可恢复", bob.Submit(recycle, "Submit_DelAll"));
			Assert.Equal("0", Site.Sql("select count(*) from ValviNixSms where Incept='" + b + "' and SmsTitle like '% note'"));

			// A folder longer than a page (20; with the welcome message, 22 here) links its next page in the same folder.
			for (int i = 1; i <= 21; i++)
				Site.Sql("insert into ValviNixSms (Author,Incept,SmsTitle,SmsContent,SendTime,IsRead,IsSend,IsDel) values ('" + a + "','" + b + "','bulk " + i + "','x',datetime('now','localtime'),0,1,0)");
			// The loop inserted 21 rows with IsSend 1 and IsDel 0 straight into the table, so they
			// count as received. With the welcome message that makes 22, more than a page of 20,
			// and the list opened without an Action shows the inbox with a page 2 link.
			Assert.Contains("href='ValviNixSmsList.aspx?Action=InBox&Page=2'", bob.Text("ValviNixSmsList.aspx"));
			string page2 = bob.Text("ValviNixSmsList.aspx?Action=InBox&Page=2");
			// The assertions fit a newest-first list: bulk 21 down to bulk 2 fill page 1, and bulk
			// 1 falls to page 2. The "</a>" right after the number stops "bulk 2" from matching
			// "bulk 21".
			Assert.Contains("> bulk 1</a>", page2);
			Assert.DoesNotContain("> bulk 2</a>", page2);
		}

		[Fact]
		public void ADraftIsKeptEditedAndSent()
		{
			var alice = Member(out string a);
			Member(out string b);
			// Submit_Save stores the message as a draft without sending it.
			Assert.Contains("保存短消息成功。", alice.Post("ValviNixSms.aspx?Action=New", "Submit_Save", "Incept", b, "Title", "draft", "Content", "not yet"));
			string drafts = alice.Text("ValviNixSmsList.aspx?Action=OutBox");
			Assert.Contains("收件人", drafts);
			// Drafts are listed in the OutBox, and each edit link carries the draft's SmsID.
			string id = Regex.Match(drafts, "ValviNixSms.aspx\\?Action=Edit&SmsID=(\\d+)").Groups[1].Value;
			Assert.Equal("0", Site.Sql("select count(*) from ValviNixSms where Author='" + a + "' and IsSend=1"));
			string edit = alice.Text("ValviNixSms.aspx?Action=Edit&SmsID=" + id);
			Assert.Contains("not yet</textarea>", edit);
			// The edit form is sent again with only Content replaced.
			Assert.Contains("发送短消息成功。", alice.Submit(edit, "Submit_Send", "Content", "ready now"));
			// Alice has a single row and it keeps the draft's SmsID, so sending updates the draft
			// in place and marks it sent rather than adding a new message.
			Assert.Equal(id + "|" + b + "|ready now|1", Site.Sql("select SmsID||'|'||Incept||'|'||SmsContent||'|'||IsSend from ValviNixSms where Author='" + a + "'"));
			Assert.DoesNotContain("SmsID=" + id, alice.Text("ValviNixSmsList.aspx?Action=OutBox"));
		}

		[Theory]
		[InlineData("", "", "", "收件人不能为空，请返回输入收件人。$短消息标题不能为空，请返回输入短消息标题。$短消息内容不能为空，请返回输入短消息内容。")]
		[InlineData("nosuchmember", "title", "text", "系统中暂时不存在你要查找的用户。")]
		public void SendingNeedsARecipientWhoExistsATitleAndAText(string incept, string title, string content, string message)
		{
			var alice = Member(out string a);
			// With all three fields empty, the refusal page lists every missing item at once. The
			// expected text joins them with $.
			string html = alice.Post("ValviNixSms.aspx?Action=New", "Submit_Send", "Incept", incept, "Title", title, "Content", content);
			Assert.Contains("MessageType=0", alice.LastUrl);
			foreach (string line in message.Split('$'))
				Assert.Contains(line, html);
			// A refused send stores nothing for Alice.
			Assert.Equal("0", Site.Sql("select count(*) from ValviNixSms where Author='" + a + "'"));
		}

		[Theory]
		[InlineData(false, "你不能编辑别人的短信。")]
		[InlineData(true, "已经发送的短消息不能进行编辑。")]
		public void OnlyTheAuthorsUnsentDraftCanBeEdited(bool sent, string message)
		{
			var alice = Member(out string a);
			var bob = Member(out string b);
			// When sent is false, Bob tries to edit Alice's draft. When sent is true, Alice tries
			// to edit her own message that has already gone out.
			alice.Post("ValviNixSms.aspx?Action=New", sent ? "Submit_Send" : "Submit_Save", "Incept", b, "Title", "mine", "Content", "text");
			// Alice has exactly one row here, so Sql returns a single id.
			string id = Site.Sql("select SmsID from ValviNixSms where Author='" + a + "'");
			Assert.Contains(message, (sent ? alice : bob).Text("ValviNixSms.aspx?Action=Edit&SmsID=" + id));
			Assert.Contains("MessageType=0", (sent ? alice : bob).LastUrl);
		}

		[Theory]
		[InlineData("ValviNixSms.aspx?Action=Read&SmsID=abc", "请指定正确的参数！")]
		[InlineData("ValviNixSms.aspx?Action=Read&SmsID=99999", "系统中暂时不存在你要查找的短消息。")]
		[InlineData("ValviNixSms.aspx?Action=Delete&SmsID=", "请指定正确的参数！")]
		[InlineData("ValviNixSms.aspx?Action=FW", "请指定正确的参数！")]
		public void AMessageIsNamedByAnIDTheMemberMaySee(string page, string message)
		{
			var alice = Member(out string a);
			// Each case tries a malformed id, an unknown id or a missing id, and no member is
			// signed in as anyone else.
			Assert.Contains(message, alice.Text(page));
			Assert.Contains("MessageType=0", alice.LastUrl);
		}

		[Fact]
		public void DeletingNothingTickedIsRefused()
		{
			var alice = Member(out string a);
			// The delete button is posted with no SmsID ticked.
			Assert.Contains("请指定正确的参数！", alice.Post("ValviNixSmsList.aspx?Action=InBox", "Submit_Del"));
		}

		[Theory]
		[InlineData("ValviNixSmsList.aspx")]
		[InlineData("ValviNixSms.aspx?Action=New")]
		[InlineData("ValviNixFriendList.aspx")]
		[InlineData("ValviNixFavList.aspx")]
		[InlineData("ValviNixLockIP.aspx?IP=10.1.2.3")]
		public void GuestsAreSentToLogIn(string page)
		{
			// A Site that has not signed in or registered acts as a guest.
			var guest = new Site();
			string html = guest.Text(page);
			Assert.Contains("MessageType=0", guest.LastUrl);
			// The optional group accepts both wordings of the permission refusal.
			Assert.Matches("您没有(查看本页的)?权限", html);
		}

		// ---------------------------------------------------------------- friends

		[Fact]
		public void AMemberKeepsFriendsInGroups()
		{
			var alice = Member(out string a);
			Member(out string b);
			Member(out string c);
			// FriendName takes several comma-separated names, and all of them go to group 2.
			Assert.Contains("添加论坛好友成功。", alice.Post("ValviNixFriendList.aspx", "Submit_Add", "FriendName", b + "," + c, "AddFGroupID", "2"));
			// Adding through the GET link places admin in group 1, as the group counts below
			// expect.
			Assert.Contains("添加论坛好友成功。", alice.Text("ValviNixFriendList.aspx?Action=Add&FriendName=admin"));
			string list = alice.Text("ValviNixFriendList.aspx");
			Assert.Contains(">" + b + "</a>", list);
			Assert.Contains(">admin</a>", list);
			// Rows from Sql come back joined by newlines: one friend in group 1 and two in group
			// 2.
			Assert.Equal("1|1\n2|2", Site.Sql("select FGroupID||'|'||count(*) from ValviNixFriend where UserName='" + a + "' group by FGroupID order by FGroupID"));

			string idB = Friend(a, b), idC = Friend(a, c);
			// Move takes comma-separated FriendIDs. Group 3 is shown as the blacklist in the next
			// checks.
			Assert.Contains("移动好友成功。", alice.Submit(list, "Submit_Move", "FriendID", idB + "," + idC, "MoveGroupID", "3"));
			string blacklist = alice.Text("ValviNixFriendList.aspx?FGroupID=3");
			Assert.Contains(">" + c + "</a>", blacklist);
			Assert.Contains("<td>黑名单</td>", blacklist);
			// Admin stays in group 1, so the group 3 view leaves him out.
			Assert.DoesNotContain(">admin</a>", blacklist);

			Assert.Contains("删除好友成功。", alice.Post("ValviNixFriendList.aspx", "Submit_Delete", "FriendID", idB));
			Assert.DoesNotContain(">" + b + "</a>", alice.Text("ValviNixFriendList.aspx"));

			// A fourth group name is accepted, and the next line expects it offered as option
			// value 4.
			Assert.Contains("编辑用户好友分组成功。", alice.Post("ValviNixFriendList.aspx", "Submit_Group", "FriendGroups", "好友,路人,黑名单,同事"));
			Assert.Contains("<Option Value=\"4\">同事</Option>", alice.Text("ValviNixFriendList.aspx"));
			// Clearing removes every friend row of Alice's, whatever its group.
			Assert.Contains("清空好友列表成功。", alice.Post("ValviNixFriendList.aspx", "Submit_Clear"));
			Assert.Equal("0", Site.Sql("select count(*) from ValviNixFriend where UserName='" + a + "'"));
		}

		[Theory]
		[InlineData("Submit_Add", "FriendName", "", "请输入要添加的好友ID。")]
		[InlineData("Submit_Add", "FriendName", "nosuchmember", "系统中不存在你要查找的用户！")]
		[InlineData("Submit_Add", "FriendName", "SELF", "您不能添加您自己为好友。")]
		[InlineData("Submit_Add", "FriendName", "admin", "您所选择的好友已经存在于您的好友列表中。")]
		[InlineData("Submit_Move", "FriendID", "", "请指定正确的参数！")]
		[InlineData("Submit_Group", "FriendGroups", "好友,陌生人", "必须保留系统默认的三个好友分组")]
		public void FriendChangesThatBreakARuleAreRefused(string button, string field, string value, string message)
		{
			var alice = Member(out string a);
			alice.Text("ValviNixFriendList.aspx?Action=Add&FriendName=admin");
			// SELF stands for Alice's own name. AddFGroupID is sent with every case, even where
			// the button ignores it.
			string html = alice.Post("ValviNixFriendList.aspx", button, field, value == "SELF" ? a : value, "AddFGroupID", "1");
			Assert.Contains("MessageType=0", alice.LastUrl);
			Assert.Contains(message, html);
			// After any refusal, admin is still Alice's only friend and her group names keep their
			// registered default.
			Assert.Equal("admin", Site.Sql("select group_concat(FriendName) from ValviNixFriend where UserName='" + a + "'"));
			Assert.Equal("我的好友,陌生人,黑名单", Site.Sql("select UserFriendGroup from ValviNixUser where UserName='" + a + "'"));
		}

		// ---------------------------------------------------------------- favourites

		[Fact]
		public void AMemberKeepsFavouriteTopics()
		{
			var alice = Member(out string a);
			var bob = Member(out string b);
			// The second title holds an apostrophe, checked encoded in the list and quoted as a
			// doubled quote in Topic's SQL.
			int first = Topic(alice, "fav one " + a), second = Topic(alice, "fav two's " + a);
			string topic = bob.Text("ValviNixShowPost.aspx?ForumID=2&TopicID=" + first);
			// The topic page offers the add-to-favourites link with HTML-encoded ampersands.
			Assert.Contains("ValviNixFavList.aspx?Action=Add&amp;ForumID=2&amp;TopicID=" + first, topic);
			Assert.Contains("加入收藏成功。", bob.Text("ValviNixFavList.aspx?Action=Add&ForumID=2&TopicID=" + first));
			Assert.Contains("加入收藏成功。", bob.Text("ValviNixFavList.aspx?Action=Add&ForumID=2&TopicID=" + second));
			// Adding a topic already in the favourites is refused.
			Assert.Contains("已经在你的收藏夹中存在", bob.Text("ValviNixFavList.aspx?Action=Add&ForumID=2&TopicID=" + first));

			string list = bob.Text("ValviNixFavList.aspx");
			Assert.Contains("<a href=\"ValviNixShowPost.aspx?ForumID=2&amp;TopicID=" + first + "\">fav one " + a + "</a>", list);
			Assert.Contains(">fav two&#39;s " + a + "</a>", list);
			// Takes the first delete link in Bob's list.
			string favID = Regex.Match(list, "FavID=(\\d+)\">删除").Groups[1].Value;
			// Alice may not delete an entry from Bob's favourites by its id.
			Assert.Contains("你不能删除别人收藏夹中的内容。", alice.Text("ValviNixFavList.aspx?Action=Del&FavID=" + favID));
			Assert.Contains("删除收藏夹内容成功。", bob.Text("ValviNixFavList.aspx?Action=Del&FavID=" + favID));
			// One of Bob's two favourites remains.
			Assert.Equal("1", Site.Sql("select count(*) from ValviNixFav where UserName='" + b + "'"));
		}

		[Theory]
		[InlineData("ValviNixFavList.aspx?Action=Add&ForumID=2&TopicID=99999", "您要查找的主题在系统暂时不存在！")]
		[InlineData("ValviNixFavList.aspx?Action=Add&ForumID=99999&TopicID=TOPIC", "没有找到你所需要的版面。")]
		[InlineData("ValviNixFavList.aspx?Action=Del&FavID=x", "请指定正确的参数！")]
		[InlineData("ValviNixFavList.aspx?Action=Keep", "请指定正确的参数！")]
		public void AFavouriteNeedsATopicInABoard(string page, string message)
		{
			var alice = Member(out string a);
			int topic = Topic(alice, "fav rule " + a);
			// TOPIC becomes a real topic id, so the unknown-board case fails on the ForumID alone.
			Assert.Contains(message, alice.Text(page.Replace("TOPIC", topic.ToString())));
			Assert.Contains("MessageType=0", alice.LastUrl);
			// No refused case leaves a favourite behind.
			Assert.Equal("0", Site.Sql("select count(*) from ValviNixFav where UserName='" + a + "'"));
		}

		// ---------------------------------------------------------------- announcements

		[Fact]
		public void AnAdministratorPublishesAnAnnouncementThatMembersRead()
		{
			var admin = Admin();
			// The random suffix keeps titles distinct between runs. The apostrophe forces doubled
			// quotes in the SQL lookups and HtmlEncode in the list check.
			string title = "Members' meeting " + Guid.NewGuid().ToString("N").Substring(0, 6);
			// ForumID 0 is used for a site-wide announcement, and ForumID 2 for one on the seeded
			// board, also sent as a form field.
			Assert.Contains("发布论坛公告成功。", admin.Post("ValviNixNotice.aspx?Action=Add&ForumID=0", "Submit", "NTitle", title, "NContent", "Friday <b>8pm</b>"));
			Assert.Contains("发布论坛公告成功。", admin.Post("ValviNixNotice.aspx?Action=Add&ForumID=2", "Submit", "NTitle", "rules " + title, "NContent", "be kind", "ForumID", "2"));
			string id = Site.Sql("select NoticeID from ValviNixNotice where NTitle='" + title.Replace("'", "''") + "'");
			string boardID = Site.Sql("select NoticeID from ValviNixNotice where NTitle='rules " + title.Replace("'", "''") + "' and ForumID=2");

			// Each list holds the announcements of its board, with links to edit them.
			string site = admin.Text("ValviNixNotice.aspx?Action=List&ForumID=0");
			Assert.Contains(HttpUtility.HtmlEncode(title) + "</a>", site);
			// The site-wide list does not show the board's announcement.
			Assert.DoesNotContain("rules ", site);
			string board = admin.Text("ValviNixNotice.aspx?Action=List&ForumID=2");
			Assert.Contains("ValviNixNotice.aspx?Action=Edit&amp;NoticeID=" + boardID + "&amp;ForumID=2", board);
			string edit = admin.Text("ValviNixNotice.aspx?Action=Edit&NoticeID=" + boardID + "&ForumID=2");
			// The edit form preselects the announcement's board.
			Assert.Contains("<Option Value=\"2\" Selected>", edit);
			Assert.Contains("编辑论坛公告成功。", admin.Submit(edit, "Submit", "NContent", "be kind, always"));

			// Members see them on the home page and read them.
			var bob = Member(out string b);
			// The home page link shows the title as given, apostrophe unencoded, while the list
			// above expects it HTML-encoded.
			Assert.Contains("ValviNixReadNotice.aspx?NoticeID=" + id + "',500,400)>" + title + "</a>", bob.Text("ValviNixBBS.aspx"));
			string read = bob.Text("ValviNixReadNotice.aspx?NoticeID=" + id);
			Assert.Contains(title, read);
			// The announcement body keeps its HTML tags when read.
			Assert.Contains("Friday <b>8pm</b>", read);
			Assert.Contains("admin 发布于", read);
			Assert.Contains("be kind, always", bob.Text("ValviNixReadNotice.aspx?NoticeID=" + boardID));

			// Deletion posts the chosen NoticeID back to the board's list page.
			Assert.Contains("删除公告成功。", admin.Post("ValviNixNotice.aspx?Action=List&ForumID=2", "Submit", "NoticeID", boardID));
			Assert.Equal("0", Site.Sql("select count(*) from ValviNixNotice where NoticeID=" + boardID));
			Assert.DoesNotContain("NoticeID=" + boardID + "'", bob.Text("ValviNixBBS.aspx"));
		}

		[Theory]
		[InlineData("admin", "ValviNixNotice.aspx?Action=Add", "Submit", "公告标题不能为空，请输入公告标题。$公告内容不能为空，请输入公告内容。")]
		[InlineData("admin", "ValviNixNotice.aspx?Action=List", "Submit", "请指定正确的参数！")]
		[InlineData("member", "ValviNixNotice.aspx?Action=Add", null, "您没有查看本页的权限")]
		[InlineData("member", "ValviNixNotice.aspx?Action=List", null, "您没有查看本页的权限")]
		[InlineData("member", "ValviNixReadNotice.aspx?NoticeID=abc", null, "请指定正确的参数。")]
		[InlineData("member", "ValviNixReadNotice.aspx?NoticeID=99999", null, "系统中不存在你要查找的公告。")]
		public void AnnouncementsAreKeptByTheTeamAndNamedByID(string who, string page, string button, string message)
		{
			// Member overwrites who with the new name, which the test does not use after this.
			var site = who == "admin" ? Admin() : Member(out who);
			// Other tests add announcements, so only the change in count matters.
			int before = int.Parse(Site.Sql("select count(*) from ValviNixNotice"));
			// A null button means a plain page read. Otherwise the form is posted with an empty
			// title and content.
			string html = button == null ? site.Text(page) : site.Post(page, button, "NTitle", "", "NContent", "");
			Assert.Contains("MessageType=0", site.LastUrl);
			foreach (string line in message.Split('$'))
				Assert.Contains(line, html);
			Assert.Equal(before.ToString(), Site.Sql("select count(*) from ValviNixNotice"));
		}

		// ---------------------------------------------------------------- ranking, online, IP

		[Theory]
		[InlineData("1", "poster", "newcomer")]
		[InlineData("2", "newcomer", "poster")]
		[InlineData("3", "rich", "newcomer")]
		[InlineData("4", "newcomer", "poster")]
		[InlineData("5", "admin", null)]
		public void TheRankingSortsMembersByTheChosenOrder(string orders, string before, string after)
		{
			var poster = Member(out string p);
			// The topic gives the poster a post row. The 99999 added next puts the poster above
			// other tests' members so they stay in any Top 20.
			Topic(poster, "ranked " + p);
			// Other tests' members post too: lift the poster's count above any of theirs for the Top 20.
			Site.Sql("update ValviNixUser set UserPostNum=UserPostNum+99999 where UserName='" + p + "'");
			Member(out string r);
			// The second member gets 99999 money. The third registers last and is the newest, and
			// the poster's registration is then moved a day earlier.
			Site.Sql("update ValviNixUser set UserMoney=99999 where UserName='" + r + "'");
			Member(out string n);
			Site.Sql("update ValviNixUser set UserRegTime=datetime(UserRegTime,'-1 day') where UserName='" + p + "'");
			// Maps the data's role words to this test's names. Any other word, such as admin,
			// passes through unchanged.
			string Name(string role) => role == "poster" ? p : role == "rich" ? r : role == "newcomer" ? n : role;

			// A guest reads the ranking, and the chosen order must come back selected in the
			// drop-down.
			string html = new Site().Text("ValviNixTopList.aspx?Orders=" + orders);
			Assert.Contains("<option selected=\"selected\" value=\"" + orders + "\">", html);
			// Position of the member expected earlier. When after is given, that member must be
			// missing or listed later. For order 5 the poster must not appear.
			int first = html.IndexOf(">" + Name(before) + "</a>");
			Assert.True(first > 0, Name(before) + " listed");
			// A Top 20 order may leave the other out.
			if (after != null)
				Assert.True(html.IndexOf(">" + Name(after) + "</a>") is int i && (i < 0 || i > first), Name(after) + " after " + Name(before));
			else
				Assert.DoesNotContain(">" + p + "</a>", html);
		}

		[Fact]
		public void WhoIsOnlineShowsTheMembersAndToTheTeamTheirAddresses()
		{
			var alice = Member(out string a);
			// The online list links each member to a profile by UserID.
			string id = Site.Sql("select UserID from ValviNixUser where UserName='" + a + "'");
			var bob = Member(out string b);
			string seen = bob.Text("ValviNixForumStat.aspx?Action=Online");
			Assert.Contains("<a href=\"ValviNixShowUser.aspx?UserID=" + id + "\" target=\"_blank\">" + a + "</a>", seen);
			Assert.Contains("openScript('ValviNixSms.aspx?Action=New&ToUser=" + a + "',500,400)", seen);
			// A member sees addresses marked as hidden and no lock link. The administrator's view
			// links each address to the lock page.
			Assert.Contains("设置为保密", seen);
			Assert.DoesNotContain("ValviNixLockIP.aspx", seen);

			var admin = Admin();
			Assert.Matches("<a href=\"ValviNixLockIP.aspx\\?IP=[0-9.]+\">", admin.Text("ValviNixForumStat.aspx?Action=Online"));
		}

		[Fact]
		public void TheTeamSeesWhereAnAddressComesFromAndLocksAndUnlocksIt()
		{
			Site.Sql("insert into ValviNixIPAddress (BeginIPNum,EndIPNum,BeginIP,EndIP,Country,City) values (168427520,168493055,'10.10.0.0','10.10.255.255','局域网','测试楼')");
			var admin = Admin();
			string page = admin.Text("ValviNixLockIP.aspx?IP=10.10.2.3");
			Assert.Contains("来自：局域网 测试楼", page);
			Assert.Contains("value=\"锁定此IP\"", page);
			Assert.Contains("来自：未知", admin.Text("ValviNixLockIP.aspx?IP=10.11.2.3"));

			// Pressing LockIP adds the address to BBS_LockIP in the forum settings row. The page
			// then offers unlocking instead.
			Assert.Contains("锁定IP[10.10.2.3]成功。", admin.Submit(page, "LockIP"));
			Assert.Contains("10.10.2.3", Site.Sql("select BBS_LockIP from ValviNixBBSInfo"));
			page = admin.Text("ValviNixLockIP.aspx?IP=10.10.2.3");
			Assert.Contains("value=\"解除锁定\"", page);
			Assert.Contains("解除锁定IP[10.10.2.3]成功。", admin.Submit(page, "UnLockIP"));
			// Unlocking removes the address from the setting again.
			Assert.DoesNotContain("10.10.2.3", Site.Sql("select BBS_LockIP from ValviNixBBSInfo"));
		}

		[Theory]
		[InlineData("member", "IP=10.10.2.3", "您没有权限查看此页")]
		[InlineData("admin", "IP=", "所查看的IP不能为空。")]
		[InlineData("admin", "IP=10.10.2", "所指定的IP有误。")]
		[InlineData("admin", "IP=a.b.c.d", "所指定的IP有误。")]
		public void TheIPPageNeedsTheRightAndAFourPartAddress(string who, string query, string message)
		{
			var site = who == "admin" ? Admin() : Member(out who);
			// A member lacks the right, and for the administrator the address must be present with
			// four numeric parts.
			Assert.Contains(message, site.Text("ValviNixLockIP.aspx?" + query));
			Assert.Contains("MessageType=0", site.LastUrl);
		}

		// ---------------------------------------------------------------- helpers

		/// <summary>Registers a new member through the register page (reading the verification code) and answers the
		/// visitor, signed in as that member.</summary>
		static Site Member(out string name)
		{
			// "so" plus ten hex digits keeps names distinct across tests sharing the database.
			name = "so" + Guid.NewGuid().ToString("N").Substring(0, 10);
			var site = new Site();
			// The verification code is fetched and read on the same visitor that then registers.
			string code = Site.ReadCode(Site.Body(site.Get("ValviNixGetCode.aspx")));
			site.Post("ValviNixNewUser.aspx", "Submit", "UserName", name, "UserPassword", "secret123", "UserChkPassword", "secret123",
				"UserQuestion", "pet", "UserAnswer", "kitty", "UserEmail", name + "@example.com", "InputCode", code);
			// The test takes MessageType=1 as the success page of registration.
			Assert.Contains("MessageType=1", site.LastUrl);
			return site;
		}

		static Site Admin()
		{
			var site = new Site();
			// LogIn signs in as admin, and the page must confirm the login.
			Assert.Contains("登陆成功", site.LogIn());
			return site;
		}

		/// <summary>Posts a topic in the seeded board (ForumID 2) and answers its TopicID.</summary>
		static int Topic(Site site, string title)
		{
			string page = "ValviNixPost.aspx?ForumID=2";
			// The editor's textarea name is read from the form and HTML-decoded, since the field
			// must be posted under that name.
			string editor = HttpUtility.HtmlDecode(Regex.Match(site.Text(page), "<textarea[^>]*name=\"([^\"]*MyValviNixEditor)\"").Groups[1].Value);
			site.Post(page, "Submit", "Title", title, editor, "text of " + title, "TopicMode", "0");
			// The topic is found by its exact title, with quotes doubled for the SQL literal.
			return int.Parse(Site.Sql("select TopicID from ValviNixTopic where Title='" + title.Replace("'", "''") + "'"));
		}

		static string SmsID(string html, string title)
		{
			// Matches an inbox or bin read link followed by a space and the escaped title, and
			// returns its SmsID, or an empty string if none matches.
			return Regex.Match(html, "SmsID=(\\d+)&Sender=[^']*',500,400\\)\"> " + Regex.Escape(title) + "</a>").Groups[1].Value;
		}

		static string Friend(string user, string friend)
		{
			// Returns the FriendID of one user's friend row.
			return Site.Sql("select FriendID from ValviNixFriend where UserName='" + user + "' and FriendName='" + friend + "'");
		}
	}
}
