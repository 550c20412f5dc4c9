/*
 * Exercises front-end moderation with an administrator session from Admin, members from Member and
 * role-based visitors from Visitor. Topics and replies are written to board 2 through
 * BoardJobTests.Write and found again by their titles. Tools run by posting to the postings page
 * through Moderate, and results are read back with Site.Sql. Board 9091 is created once by
 * OtherBoard as the target for moves and copies. Titles and names come from Unique, because many
 * tests share board 2 and the same accounts.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace ValviNix.Tests
{
	/// <summary>Moderating the boards at the front: post tools (ValviNixPostings), board management (ValviNixManager),
	/// the recycle bin, the event log and a group's permission table. The administrator moderates everywhere.</summary>
	public class ModerationJobTests
	{
		/// <summary>
		/// The seeded board that every topic here is written to.
		/// </summary>
		const string Board = "ValviNixTopicList.aspx?ForumID=2";

		// ---------------------------------------------------------------- post tools

		[Fact]
		public void ATopicIsLockedPinnedAndMovedFromItsPage()
		{
			var admin = Admin();
			int other = OtherBoard(admin);
			string title = BoardJobTests.Unique("管理");
			int topicID = Topic(admin, title);
			string page = admin.Text("ValviNixShowPost.aspx?ForumID=2&TopicID=" + topicID);

			// Link finds each tool on the topic page. The tool's Title field is the reason, which
			// is echoed in the result message.
			Assert.Contains("锁定帖子" + title + "成功，原因：违规内容，没有对用户进行分值操作", admin.Post(Link(page, "锁定"), "Submit", "Title", "违规内容"));
			Assert.Equal("1", Topics(topicID, "IsLocked"));
			// TopForumID 2 pins the topic within board 2, which adds its id to the board's comma
			// list of pinned topics.
			admin.Post(Link(page, "固顶"), "Submit", "Title", "精彩内容", "TopForumID", "2");
			Assert.Equal("1", Topics(topicID, "IsTop"));
			Assert.Contains(topicID.ToString(), Site.Sql("select AreaTopList from ValviNixForum where ForumID=2").Split(','));

			// The move form must offer board 9091 as a target.
			string move = admin.Text(Link(page, "移动"));
			Assert.Contains("<Option Value=\"" + other + "\">", move);
			// IsDispName 1 adds the moderator's mark to the title, and the move also clears the
			// pin, as the next query reads.
			Assert.Contains("移动主题" + title + "成功", admin.Submit(move, "Submit", "Title", "整理版面", "NewForumID", other.ToString(), "IsDispName", "1"));
			Assert.Equal(other + "|0|" + title + "(admin移动)", Topics(topicID, "ForumID||'|'||IsTop||'|'||Title"));
			Assert.Contains(">" + title + "(admin移动)</a>", admin.Text("ValviNixTopicList.aspx?ForumID=" + other));
			Assert.DoesNotContain(">" + title, admin.Text(Board));
			// A TopicTitle sent with the move replaces the marked title, and its quote must be
			// stored intact.
			admin.Post(Link(page, "移动"), "Submit", "Title", "整理版面", "NewForumID", other.ToString(), "TopicTitle", title + "'s");
			Assert.Equal(title + "'s", Topics(topicID, "Title"));
		}

		/// <summary>
		/// Each case first sets a column so the tool's change shows: the mode set to 3, the lock
		/// lifted, an old last-post time brought forward (the comparison reads 1), and a wrong
		/// reply count repaired to 0 because the topic has no replies.
		/// </summary>
		[Theory]
		[InlineData("TopicMode", "TopicMode=0", "TopicMode", "3", "TopicMode", "3")]
		[InlineData("UnLockTopic", "IsLocked=1", "", "", "IsLocked", "0")]
		[InlineData("UpGrade", "LastPostTime='2020-01-01 00:00:00'", "", "", "LastPostTime>'2021'", "1")]
		[InlineData("Repair", "ReplyCount=9", "", "", "ReplyCount", "0")]
		public void EachTopicToolChangesTheTopic(string action, string before, string field, string value, string column, string expected)
		{
			var admin = Admin();
			int topicID = Topic(admin, BoardJobTests.Unique("主题工具"));
			Site.Sql("update ValviNixTopic set " + before + " where TopicID=" + topicID);
			// Moderate always sends a reason, so the cases without a field send only that.
			Moderate(admin, action, topicID, 0, field == "" ? new string[0] : new[] { field, value });
			Assert.Contains("MessageType=1", admin.LastUrl);
			Assert.Equal(expected, Topics(topicID, column));
		}

		/// <summary>
		/// For IsBest, the post is marked and gets a ValviNixBest row. For CopyPost, a topic with
		/// the reply's title appears on board 9091. For DelPost, the row moves to ForumID 555,
		/// IsLocked becomes 2 and the topic's reply count drops to 0.
		/// </summary>
		[Theory]
		[InlineData("IsBest", "IsBest=0", "", "IsBest||'|'||(select count(*) from ValviNixBest B where B.PostID=P.PostID)", "1|1")]
		[InlineData("UnBest", "IsBest=1", "", "IsBest", "0")]
		[InlineData("SingerLock", "IsLocked=0", "", "IsLocked", "1")]
		[InlineData("NoSingerLock", "IsLocked=1", "", "IsLocked", "0")]
		[InlineData("CopyPost", "IsLocked=0", "NewForumID", "(select count(*) from ValviNixTopic T where T.ForumID=9091 and T.Title=P.Topic)", "1")]
		[InlineData("DelPost", "IsLocked=0", "", "ForumID||'|'||IsLocked||'|'||(select ReplyCount from ValviNixTopic where TopicID=P.RootID)", "555|2|0")]
		public void EachPostToolChangesTheReply(string action, string before, string field, string column, string expected)
		{
			var admin = Admin();
			int other = OtherBoard(admin);
			string name;
			var member = Member(out name);
			int topicID = Topic(admin, BoardJobTests.Unique("帖子工具"));
			int postID = Reply(member, topicID, BoardJobTests.Unique("回帖"));
			Site.Sql("update ValviNixBBS1 set " + before + " where PostID=" + postID);
			// The only extra field, for CopyPost, is NewForumID with board 9091.
			Moderate(admin, action, topicID, postID, field == "" ? new string[0] : new[] { field, other.ToString() });
			Assert.Contains("MessageType=1", admin.LastUrl);
			Assert.Equal(expected, Site.Sql("select " + column + " from ValviNixBBS1 P where PostID=" + postID));
		}

		[Fact]
		public void TheRepliesAuthorIsToldInAMessageWhenAsked()
		{
			var admin = Admin();
			string name, reply = BoardJobTests.Unique("被删");
			var member = Member(out name);
			int topicID = Topic(admin, BoardJobTests.Unique("通知"));
			int postID = Reply(member, topicID, reply);
			// The form is read first so the unchecked IsSms box's full name can be found. When the
			// box is ticked, the author gets a message whose title is the given SmsContent and
			// whose body is the action's log text.
			string form = admin.Text(Postings("DelPost", topicID, postID));
			admin.Submit(form, "Submit", "Title", "重复发帖", Field(form, "IsSms"), "on", "SmsContent", "你的回帖已删除");
			Assert.Equal(name + "|你的回帖已删除|删除跟帖" + reply + "成功，原因：重复发帖，没有对用户进行分值操作",
				Site.Sql("select Incept||'|'||SmsTitle||'|'||SmsContent from ValviNixSms where SmsContent like '%" + reply + "%'"));
			Assert.Contains("你的回帖已删除", member.Text("ValviNixSmsList.aspx"));
		}

		[Theory]
		[InlineData("AwardTopic", 10, 1)]
		[InlineData("Punish", 3, -1)]
		public void AwardAndPunishChangeTheAuthorsPoints(string action, int points, int sign)
		{
			var admin = Admin();
			string name;
			var member = Member(out name);
			int topicID = Topic(member, BoardJobTests.Unique("分值"));
			string sql = "select UserMoney||'|'||UserExperience||'|'||UserCP from ValviNixUser where UserName='" + name + "'";
			// Values are read before the action, so the check holds whatever the member started
			// with.
			int[] before = Site.Sql(sql).Split('|').Select(int.Parse).ToArray();
			string p = points.ToString();
			string done = Moderate(admin, action, topicID, 0, "UserAction", "", "UserMoney", p, "UserExperience", p, "UserCP", p);
			Assert.Contains("分值操作：金钱" + p + "，经验" + p + "，魅力" + p, done);
			// Each value moves by sign times points; for example, money 0 becomes 10 after
			// AwardTopic and -3 after Punish.
			Assert.Equal(string.Join("|", before.Select(v => v + sign * points)), Site.Sql(sql));
		}

		/// <summary>
		/// Refusals: no reason, a move without a target, a reply tool without PostID, an unknown
		/// action, a member without the right, and a guest. A null reason opens the page by GET;
		/// otherwise the form is posted.
		/// </summary>
		[Theory]
		[InlineData("admin", "LockTopic", "", "请选择或者输入操作原因。")]
		[InlineData("admin", "MoveTopic", "整理版面", "请选择需要移动的版面。")]
		[InlineData("admin", "SingerLock", null, "请指定正确的参数。")]
		[InlineData("admin", "Nothing", null, "请指定正确的参数。")]
		[InlineData("member", "LockTopic", null, "你没有锁定帖子的权限。")]
		[InlineData("guest", "LockTopic", null, "您没有查看本页的权限")]
		public void APostToolIsRefused(string who, string action, string reason, string message)
		{
			int topicID = Topic(Admin(), BoardJobTests.Unique("拒绝"));
			var site = Visitor(who);
			string page = Postings(action, topicID, 0);
			string html = reason == null ? site.Text(page) : site.Post(page, "Submit", "Title", reason, "Content", "");
			Assert.Contains(message, html);
			Assert.Contains("MessageType=0", site.LastUrl);
			// Whatever the refusal, the topic stays unlocked.
			Assert.Equal("0", Topics(topicID, "IsLocked"));
		}

		// ---------------------------------------------------------------- board management

		[Fact]
		public void TheBoardsDescriptionModeratorsAndAdsAreEdited()
		{
			var admin = Admin();
			int board = OtherBoard(admin);
			string name, readme = BoardJobTests.Unique("新的说明");
			var member = Member(out name);
			string edit = "ValviNixManager.aspx?Action=Edit&ForumID=" + board;
			// The board's manager page links its own edit page.
			Assert.Contains("ForumID=" + board + "\">编辑版面</a>", admin.Text("ValviNixManager.aspx?ForumID=" + board));
			Assert.Contains("编辑版面基本信息成功。", admin.Post(edit, "Submit", "ForumReadme", readme, "ForumMaster", name));
			// Naming a member as moderator moves him into group 3.
			Assert.Equal(readme + "|" + name + "|3", Site.Sql("select ForumReadme||'|'||ForumMaster||'|'||(select UserGroupID from ValviNixUser where UserName='" + name + "') from ValviNixForum where ForumID=" + board));
			Assert.Contains(readme, admin.Text("ValviNixTopicList.aspx?ForumID=" + board));
			// Now a moderator, the member can open his board's edit form.
			Assert.Contains(readme + "</textarea>", member.Text(edit));
			// Taken off, he leaves the moderators, though a longer name holding his moderates another board.
			Site.Sql("update ValviNixForum set ForumMaster='" + name + "甲' where ForumID=2");
			admin.Post(edit, "Submit", "ForumMaster", "");
			// Board 2's moderator is cleared again right away, so other tests see it empty.
			Site.Sql("update ValviNixForum set ForumMaster='' where ForumID=2");
			// He is back in group 4 even though the longer name still held a board when he was
			// taken off.
			Assert.Equal("4", Site.Sql("select UserGroupID from ValviNixUser where UserName='" + name + "'"));

			string banner = BoardJobTests.Unique("版面横幅");
			// BBS_Ads0 is the banner and 2 to 6 switch on and describe the floating ad; posted
			// with a ForumID, they show on that board and not on the home page.
			Assert.Contains("设置论坛广告成功", admin.Post("ValviNixManager.aspx?Action=Set&ForumID=" + board, "Submit", "BBS_Ads0", banner, "BBS_Ads2", "1",
				"BBS_Ads3", "浮动", "BBS_Ads4", "http://example.com/", "BBS_Ads5", "100", "BBS_Ads6", "50"));
			string list = admin.Text("ValviNixTopicList.aspx?ForumID=" + board);
			Assert.Contains("<div>" + banner + "</div>", list);
			Assert.Contains("move_ad('浮动','http://example.com/','100','50')", list);
			Assert.DoesNotContain(banner, admin.Text("ValviNixBBS.aspx"));

			// Without a board the ads are the forum's own; they are put back as they were.
			string site = BoardJobTests.Unique("全站横幅");
			admin.Post("ValviNixManager.aspx?Action=Set", "Submit", "BBS_Ads0", site);
			Assert.Contains("<div>" + site + "</div>", admin.Text("ValviNixBBS.aspx"));
			admin.Post("ValviNixManager.aspx?Action=Set", "Submit", "BBS_Ads0", "");
			// Emptying the banner leaves the forum's ads as eight '$'-separated fields, with only
			// the third, the floating-ad switch, at 0.
			Assert.Equal("$$0$$$$$", Site.Sql("select BBS_Ads from ValviNixBBSInfo"));
		}

		/// <summary>
		/// The choice picks the batch action: 4 lock, 2 move with NewForumID, 1 delete (topics go
		/// to ForumID 555), 3 best, and 0 mode with TopicMode. The verb is read back from the
		/// message.
		/// </summary>
		[Theory]
		[InlineData(4, "", "", "IsLocked", "1", "锁定")]
		[InlineData(2, "NewForumID", "9091", "ForumID", "9091", "移动")]
		[InlineData(1, "", "", "ForumID", "555", "删除")]
		[InlineData(3, "", "", "IsBest", "1", "精华")]
		[InlineData(0, "TopicMode", "2", "TopicMode", "2", "专题")]
		public void TopicsAreHandledInABatch(int choice, string field, string value, string column, string expected, string verb)
		{
			var admin = Admin();
			OtherBoard(admin);
			int a = Topic(admin, BoardJobTests.Unique("批量")), b = Topic(admin, BoardJobTests.Unique("批量"));
			string html = admin.Text("ValviNixManager.aspx?Action=Batch&ForumID=2");
			Assert.Contains("name=\"TopicID\" value=\"" + a + "\"", html);
			// ActionCheck's full name is read from the page; both topic ids go as one comma list.
			var fields = new[] { Field(html, "ActionCheck"), choice.ToString(), "TopicID", a + "," + b };
			string done = admin.Submit(html, "Submit", field == "" ? fields : fields.Concat(new[] { field, value }).ToArray());
			Assert.Contains("批量" + verb + "帖子成功。", done);
			Assert.Equal(expected + "|" + expected, Site.Sql("select group_concat(" + column + ",'|') from ValviNixTopic where TopicID in (" + a + "," + b + ")"));
			// The board's event log records the batch with the ids in brackets.
			Assert.Contains("批量" + verb + "主题[" + a + "," + b + "]", admin.Text("ValviNixEvent.aspx?ForumID=2"));
		}

		[Fact]
		public void TheBatchPagesLinkTheBatchPage()
		{
			// 21 copies of a topic on the second board, so board 2's own pages stay as other tests expect them.
			var admin = Admin();
			int board = OtherBoard(admin), topicID = Topic(admin, BoardJobTests.Unique("翻页"));
			// Each copy keeps every column but gets a new id and board 9091, so that board's batch
			// list runs onto a second page.
			Site.Sql("create temp table t as select * from ValviNixTopic where TopicID=" + topicID + "; update t set TopicID=null, ForumID=" + board + ";"
				+ string.Concat(Enumerable.Repeat(" insert into ValviNixTopic select * from t;", 21)));
			string page2 = "ValviNixManager.aspx?Action=Batch&ForumID=" + board + "&Page=2";
			// Page 1 links page 2, and on page 2 the current number shows as marked text while the
			// list still has check boxes.
			Assert.Contains("<a href='" + page2 + "'>2</a>", admin.Text("ValviNixManager.aspx?Action=Batch&ForumID=" + board));
			string html = admin.Text(page2);
			Assert.Contains("<font Class=FontClass1>2</font>", html);
			Assert.Contains("name=\"TopicID\"", html);
		}

		[Fact]
		public void AMemberIsFoundInTheListThenLockedAndUnlocked()
		{
			var admin = Admin();
			string name = BoardJobTests.Unique("lk");
			AdminJobTests.Member(name);
			string id = Site.Sql("select UserID from ValviNixUser where UserName='" + name + "'");
			// The search gets only the first six characters of the unique name, so it must match
			// on part of a name.
			string found = admin.Post("ValviNixManager.aspx?Action=FindUser", "Submit", "UserName", name.Substring(0, 6));
			Assert.Contains(">" + name + "</a>", found);
			// The lock link is narrowed to the one carrying this member's UserID, since the list
			// may hold others.
			string lockUser = Link(found, "锁定", "UserID=" + id);
			Assert.Contains("锁定用户成功", admin.Text(lockUser));
			Assert.Equal("1", Site.Sql("select UserIsLocked from ValviNixUser where UserID=" + id));
			// A locked member's login is refused with the lock message, and the lock is logged by
			// name.
			Assert.Contains("您的用户名已经被锁定", new Site().LogIn(name, "admin"));
			Assert.Contains("锁定用户[" + name + "]", admin.Text("ValviNixEvent.aspx"));

			Assert.Contains("解除用户锁定成功", admin.Text(Link(found, "解除", "UserID=" + id)));
			// After the lock is lifted, the same login succeeds.
			Assert.Contains("登陆成功", new Site().LogIn(name, "admin"));
		}

		/// <summary>The tabs above the list: special users (a ValviNixSpecil row of their own), a group, the shielded.</summary>
		[Theory]
		[InlineData("特殊权限用户", "insert into ValviNixSpecil (UserID,ForumID,Specil_Setting,SpecilType) select {id},2,UserGroupSetting,0 from ValviNixUserGroups where UserGroupID=4", false)]
		[InlineData("注册用户组", "", true)]
		[InlineData("屏蔽用户", "update ValviNixUser set UserIsLocked=2 where UserID={id}", false)]
		public void TheListTabsListTheirMembers(string tab, string mark, bool plainListed)
		{
			string marked = BoardJobTests.Unique("tab"), plain = BoardJobTests.Unique("tab");
			AdminJobTests.Member(marked);
			AdminJobTests.Member(plain);
			// {id} in the setup SQL becomes the marked member's UserID.
			if (mark != "")
				Site.Sql(mark.Replace("{id}", Site.Sql("select UserID from ValviNixUser where UserName='" + marked + "'")));
			var admin = Admin();
			string list = admin.Text(Link(admin.Text("ValviNixManager.aspx?Action=FindUser"), tab));
			Assert.Contains(">" + marked + "</a>", list);
			// Only the group tab also lists the plain member; the special and shielded tabs list
			// just the marked one.
			Assert.Equal(plainListed, list.Contains(">" + plain + "</a>"));
		}

		[Theory]
		[InlineData("member", "ValviNixManager.aspx?Action=Edit&ForumID=2", null, null, "您不是本版版主或者你不是管理组成员")]
		[InlineData("member", "ValviNixManager.aspx?Action=Set", null, null, "您不是本版版主或者你不是管理组成员")]
		[InlineData("member", "ValviNixManager.aspx?Action=FindUser", null, null, "您没有管理用户的权限。")]
		[InlineData("guest", "ValviNixManager.aspx?Action=Batch&ForumID=2", null, null, "您没有查看本页的权限")]
		[InlineData("admin", "ValviNixManager.aspx?Action=Edit&ForumID=99999", null, null, "系统中不存在你要设置的版面")]
		[InlineData("admin", "ValviNixManager.aspx?Action=Batch&ForumID=2", "", "4", "请选择你要操作的主题。")]
		[InlineData("admin", "ValviNixManager.aspx?Action=Batch&ForumID=2", "1", null, "请选择你要进行的操作。")]
		[InlineData("admin", "ValviNixManager.aspx?Action=Batch&ForumID=2", "1", "2", "请选择您要移动的目标版面。")]
		[InlineData("moderator", "ValviNixManager.aspx?Action=FindUser&ReAction=LockUser&UserID=1", null, null, "您不能锁定等级比你高的用户。")]
		public void BoardManagementIsRefused(string who, string page, string topics, string choice, string message)
		{
			// A null topics value opens the page by GET. Otherwise the batch form is submitted
			// with the given ids and choice, so an empty list, no action, or a move without a
			// target each fails.
			var site = Visitor(who);
			string html = site.Text(page);
			if (topics != null)
				html = site.Submit(html, "Submit", choice == null ? new[] { "TopicID", topics } : new[] { "TopicID", topics, Field(html, "ActionCheck"), choice });
			Assert.Contains(message, html);
			Assert.Contains("MessageType=0", site.LastUrl);
			// UserID 1 stays unlocked, including after the moderator's attempt to lock that higher
			// user.
			Assert.Equal("0", Site.Sql("select UserIsLocked from ValviNixUser where UserID=1"));
		}

		// ---------------------------------------------------------------- recycle bin

		[Fact]
		public void ADeletedTopicIsRestoredFromTheRecycleBin()
		{
			var admin = Admin();
			string name, title = BoardJobTests.Unique("回收");
			var member = Member(out name);
			int topicID = Topic(admin, title);
			Reply(member, topicID, BoardJobTests.Unique("回收的回帖"));
			// A reply deleted on its own before the topic comes back with it, and is counted.
			Moderate(admin, "DelPost", topicID, Reply(member, topicID, BoardJobTests.Unique("先删的回帖")));
			// The topic's count drops to 1 once one of its two replies is deleted.
			Assert.Equal("1", Topics(topicID, "ReplyCount"));
			// DelTopic takes the whole topic off board 2's list.
			Assert.Contains("删除主题" + title + "成功", Moderate(admin, "DelTopic", topicID, 0));
			Assert.DoesNotContain(">" + title + "</a>", admin.Text(Board));

			string bin = admin.Text("ValviNixRecycle.aspx");
			Assert.Contains("value=\"" + topicID + "\" /></td><td>" + title + "</td>", bin);
			// Restoring the topic brings back both replies, including the one deleted earlier, so
			// the count becomes 2.
			Assert.Contains("还原帖子成功。", admin.Submit(bin, "Submit", "TopicID", topicID.ToString()));
			Assert.Equal("2|0|2", Topics(topicID, "ForumID||'|'||IsLocked||'|'||ReplyCount"));
			// The topic post and its two replies are all back on board 2.
			Assert.Equal("2|2|2", Site.Sql("select group_concat(ForumID,'|') from ValviNixBBS1 where RootID=" + topicID));
			Assert.Contains(">" + title + "</a>", admin.Text(Board));
		}

		[Fact]
		public void ADeletedReplyIsListedUnderItsPostTableAndRestored()
		{
			var admin = Admin();
			string name, reply = BoardJobTests.Unique("回收回帖");
			var member = Member(out name);
			int topicID = Topic(admin, BoardJobTests.Unique("回收主题"));
			int postID = Reply(member, topicID, reply);
			Moderate(admin, "DelPost", topicID, postID);

			// A deleted reply is listed under its post table's link rather than in the main bin
			// list.
			string table = Link(admin.Text("ValviNixRecycle.aspx"), "帖子默认数据表");
			Assert.EndsWith("ValviNixRecycle.aspx?TableName=ValviNixBBS1", table);
			string bin = admin.Text(table);
			Assert.Contains("value=\"" + postID + "\" /></td><td>" + reply + "</td>", bin);
			// The restore form uses the TopicID field for post ids too.
			Assert.Contains("还原帖子成功。", admin.Submit(bin, "Submit", "TopicID", postID.ToString()));
			// The reply is back on board 2, unlocked, and counted in its topic again.
			Assert.Equal("2|0|1", Site.Sql("select ForumID||'|'||IsLocked||'|'||(select ReplyCount from ValviNixTopic where TopicID=RootID) from ValviNixBBS1 where PostID=" + postID));
		}

		[Theory]
		[InlineData("member", null, "你不是系统管理员，没有权限访问该页。")]
		[InlineData("admin", "", "请指定正确的参数。")]
		[InlineData("admin", "1,x", "请指定正确的参数。")]
		public void TheRecycleBinIsRefused(string who, string topics, string message)
		{
			// Only administrators may open the bin; for them, an empty or non-numeric id list is
			// refused on submit.
			var site = Visitor(who);
			string html = site.Text("ValviNixRecycle.aspx");
			if (topics != null)
				html = site.Submit(html, "Submit", "TopicID", topics);
			Assert.Contains(message, html);
			Assert.Contains("MessageType=0", site.LastUrl);
		}

		// ---------------------------------------------------------------- event log

		[Fact]
		public void ModerationsAreListedInTheBoardsEventLog()
		{
			var admin = Admin();
			string title = BoardJobTests.Unique("事件");
			int topicID = Topic(admin, title);
			Moderate(admin, "LockTopic", topicID, 0, "Title", "违规内容");
			Moderate(admin, "UnLockTopic", topicID, 0);
			// The board's log is reached through the link on its topic list.
			string log = admin.Text(Link(admin.Text(Board), "版面事件"));
			Assert.Contains("锁定帖子" + title + "成功，原因：违规内容，没有对用户进行分值操作", log);
			Assert.Contains("解除锁定" + title + "成功", log);
			// Author reads the cell after the one holding the title.
			Assert.Equal("admin", Author(log, title));
		}

		[Fact]
		public void TheWholeEventLogLinksItsOwnPages()
		{
			var admin = Admin();
			// A recursive counter inserts 21 log rows, so the whole log gets a second page.
			Site.Sql("insert into ValviNixLog (PostID,ForumID,Oobject,Author,Content,PublicTime,AuthorIP,LogType) with recursive n(i) as (select 1 union all select i+1 from n where i<21)"
				+ " select 0,0,'/x','admin','翻页事件','2001-01-01 00:00:00','127.0.0.1',2 from n");
			// The page link starts its query with '?&' as the log page writes it, and page 2 shows
			// its own number as marked text.
			Assert.Contains("<a href='ValviNixEvent.aspx?&Page=2'>2</a>", admin.Text("ValviNixEvent.aspx"));
			Assert.Contains("<font Class=FontClass1>2</font>", admin.Text("ValviNixEvent.aspx?&Page=2"));
		}

		/// <summary>The moderator's name shows to the administrator, and to others on a board that shows it (setting 40).</summary>
		[Theory]
		[InlineData("member", "ValviNixEvent.aspx?ForumID=2", "admin")]
		[InlineData("member", "ValviNixEvent.aspx", "保密")]
		[InlineData("admin", "ValviNixEvent.aspx", "admin")]
		[InlineData("guest", "ValviNixEvent.aspx", null)]
		public void TheEventLogShowsTheModeratorTo(string who, string page, string author)
		{
			string title = BoardJobTests.Unique("谁看");
			// UpGrade writes the log row that each viewer then looks for.
			Moderate(Admin(), "UpGrade", Topic(Admin(), title), 0);
			var site = Visitor(who);
			string log = site.Text(page);
			// A null author stands for a guest, who is refused the log page.
			if (author == null)
				Assert.Contains("您没有查看本页的权限", log);
			else
				Assert.Equal(author, Author(log, title));
		}

		// ---------------------------------------------------------------- permission table

		[Fact]
		public void AGroupsPermissionTableIsShown()
		{
			string name;
			var member = Member(out name);
			// Group 6's settings are a comma list. Item 4 decides topic posting and item 12 the
			// attachment size, and both are printed in the table.
			string[] guest = Site.Sql("select UserGroupSetting from ValviNixUserGroups where UserGroupID=6").Split(',');
			// The permission link from board 2's manager page is followed with group 6 added.
			string html = member.Text(Link(member.Text("ValviNixManager.aspx?ForumID=2"), "用户权限") + "&UserGroupID=6");
			Assert.Contains("您所查看的用户组在 <b>默认版面</b> 使用的是默认设置", html);
			Assert.Contains("<Option Value=\"6\" Selected>游客</Option>", html);
			Assert.Contains("发表主题</td><td>" + (guest[4] == "1" ? "√" : "<b><font class=FontClass1>×</font></b>") + "</td>", html);
			Assert.Contains("附件大小(KB)</td><td>" + guest[12] + "</td>", html);

			string own = member.Text("ValviNixPermission.aspx?Action=UserInfo");
			Assert.Contains("您所属的用户组在 <b>ValviNixBBS</b> 使用的是默认设置", own);
			// A member viewing his own group's table gets no group picker.
			Assert.DoesNotContain("<Select name=\"UserGroupID\"", own);
		}

		[Theory]
		[InlineData("member", "ValviNixPermission.aspx?ForumID=2&UserGroupID=7", "insert into ValviNixSpecil (UserID,ForumID,Specil_Setting,SpecilType) select 7,2,UserGroupSetting,1 from ValviNixUserGroups where UserGroupID=7", "使用的是自定义权限")]
		[InlineData("member", "ValviNixPermission.aspx?UserGroupID=99999", "", "系统中不存在你要查找的用户组")]
		[InlineData("member", "ValviNixPermission.aspx?Action=Edit", "", "请指定正确的参数！")]
		[InlineData("guest", "ValviNixPermission.aspx", "", "您没有查看本页的权限")]
		public void ThePermissionTableAnswers(string who, string page, string setup, string expected)
		{
			// Group 7 gets its own row on board 2, so the table reports custom permissions for it.
			if (setup != "")
				Site.Sql(setup);
			Assert.Contains(expected, Visitor(who).Text(page));
		}

		// ---------------------------------------------------------------- helpers

		static Site Admin()
		{
			// Each call gives a new signed-in session from BoardJobTests.Member, used here as the
			// administrator.
			return BoardJobTests.Member();
		}

		/// <summary>A new member (group 4) signed in.</summary>
		static Site Member(out string name, int group = 4)
		{
			// AdminJobTests.Member copies the admin row, so the password is admin.
			name = BoardJobTests.Unique("mo");
			AdminJobTests.Member(name, group);
			var site = new Site();
			Assert.Contains("登陆成功", site.LogIn(name, "admin"));
			return site;
		}

		static Site Visitor(string who)
		{
			string name;
			// Any other role, guest included, gets a visitor who is not logged in.
			return who == "admin" ? Admin() : who == "member" ? Member(out name) : who == "moderator" ? Member(out name, 3) : new Site();
		}

		/// <summary>A second board (9091) to move and copy to; saving a post makes the forum read its boards again.</summary>
		static int OtherBoard(Site admin)
		{
			// The board is created once; later calls find the row and skip both steps.
			if (Site.Sql("select count(*) from ValviNixForum where ForumID=9091") == "0")
			{
				// Copies board 2's placement and settings, one place lower in order, with no
				// posts, pins or moderators.
				Site.Sql("insert into ValviNixForum (ForumID,ForumName,ForumReadme,ClassParentID,ParentID,ParentStr,ForumDepth,ClassOrders,ForumOrders,ForumChild,TotalPost,TotalTopic,TodayPost,LastPostInfo,LastDate,AreaTopList,SkinID,StyleID,ForumAds,Forum_Setting,Forum_UserSetting,ForumMaster,ForumUsers,ForumPic,CustomSetting)"
					+ " select 9091,'移入版面','',ClassParentID,ParentID,ParentStr,ForumDepth,ClassOrders,ForumOrders+1,0,0,0,0,'$0$9091$$0$0$2024-01-01 00:00:00$',LastDate,'',SkinID,StyleID,ForumAds,Forum_Setting,Forum_UserSetting,'','','','' from ValviNixForum where ForumID=2");
				BoardJobTests.Write(admin, "ValviNixPost.aspx?ForumID=2", BoardJobTests.Unique("刷新版面"), "让版面重新读取");
			}
			return 9091;
		}

		static int Topic(Site site, string title)
		{
			BoardJobTests.Write(site, "ValviNixPost.aspx?ForumID=2", title, "内容" + title);
			// TopicID finds the topic by its title, so each title must be unique.
			return BoardJobTests.TopicID(title);
		}

		static int Reply(Site site, int topicID, string title)
		{
			BoardJobTests.Write(site, "ValviNixReply.aspx?ForumID=2&TopicID=" + topicID, title, "回复" + title);
			// The reply is found by its topic and title, which is why titles come from Unique.
			return int.Parse(Site.Sql("select PostID from ValviNixBBS1 where RootID=" + topicID + " and Topic='" + title + "'"));
		}

		static string Topics(int topicID, string columns)
		{
			return Site.Sql("select " + columns + " from ValviNixTopic where TopicID=" + topicID);
		}

		static string Postings(string action, int topicID, int postID)
		{
			// PostID is added only when positive, so 0 leaves it out for topic tools.
			return "ValviNixPostings.aspx?Action=" + action + "&ForumID=2&TopicID=" + topicID + (postID > 0 ? "&PostID=" + postID : "");
		}

		/// <summary>Runs a post tool with a reason picked from the list, plus any other fields, and answers the message page.</summary>
		static string Moderate(Site site, string action, int topicID, int postID, params string[] fields)
		{
			// The reason comes first, and any fields given after it are sent as name and value
			// pairs.
			return site.Post(Postings(action, topicID, postID), "Submit", new[] { "Title", "整理版面" }.Concat(fields).ToArray());
		}

		/// <summary>The target of the link with this text (and, if given, with this in its target).</summary>
		static string Link(string html, string text, string part = "")
		{
			// part may appear anywhere in the href. Both part and text are escaped, so they are
			// matched literally.
			Match m = Regex.Match(html, "href=\"([^\"]*" + Regex.Escape(part) + "[^\"]*)\">" + Regex.Escape(text) + "</a>");
			// Fails the test, naming the link text, when no such link exists.
			Assert.True(m.Success, text);
			// Hrefs are HTML-decoded, so &amp; becomes & before the address is requested.
			return HttpUtility.HtmlDecode(m.Groups[1].Value);
		}

		/// <summary>The full name of a form field, e.g. an unchecked check box Post cannot see.</summary>
		static string Field(string html, string id)
		{
			return Regex.Match(html, "name=\"([^\"]*\\$" + id + ")\"").Groups[1].Value;
		}

		/// <summary>The moderator shown in the event log's row about the topic.</summary>
		static string Author(string log, string title)
		{
			// The title is used as a pattern as it stands; the moderator is the next cell after
			// the one containing the title.
			return Regex.Match(log, title + "[^<]*</td>\\s*<td>([^<]*)</td>").Groups[1].Value;
		}
	}
}
