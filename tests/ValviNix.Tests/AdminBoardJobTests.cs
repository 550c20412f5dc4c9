/*
 * Drives the admin area's board and content pages from start to finish through Site sessions, then
 * checks both the pages' replies and the database rows left behind. Each test builds its own
 * category and boards with AddBoard. Unique keeps their names distinct, so that name lookups
 * against the shared data find only this test's rows. Rows are read back through Site.Sql as text,
 * often several columns joined with '|' in SQL so that one assertion checks them all. Outcomes are
 * read through Message: a refusal shows as MessageType=0 in the address the session ends on, and a
 * success as MessageType=1.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace ValviNix.Tests
{
	/// <summary>The admin area's board and content jobs: boards, their settings, merging, recounting, board permissions,
	/// bulk moves and deletes, the recycle bin, uploaded files and avatars.</summary>
	public class AdminBoardJobTests
	{
		/// <summary>
		/// Decodes the last address the session reached, so Chinese message text carried in its
		/// query string can be matched as written; an expected string such as
		/// MessageType=1&amp;Messages=... checks the outcome flag and the text at once.
		/// </summary>
		static string Message(Site site)
		{
			return HttpUtility.UrlDecode(site.LastUrl);
		}

		/// <summary>
		/// Appends the first six hex digits of a fresh GUID to the prefix (分类 becomes, say,
		/// 分类3f9a0c); AddBoard and Topic then find their new row by this name, so the name must not
		/// already be in use.
		/// </summary>
		static string Unique(string prefix)
		{
			return prefix + Guid.NewGuid().ToString("N").Substring(0, 6);
		}

		/// <summary>
		/// Answers one board row's column expression as text; an empty answer is what the tests
		/// read as the board no longer existing, as after a delete or a merge.
		/// </summary>
		static string Forum(int forumID, string columns)
		{
			return Site.Sql("select " + columns + " from ValviNixForum where ForumID=" + forumID);
		}

		/// <summary>Adds a category (parent 0) or a board through the add form and answers its ForumID.</summary>
		static int AddBoard(Site admin, string name, int parent = 0)
		{
			// The parent goes into the query as ForumID only when it is positive, so parent 0 adds
			// a category; the readme is filled in because the form refuses an empty one, as the
			// refusal theory below checks.
			admin.Post("admin/ValviNix_Forum.aspx?ActionType=Add" + (parent > 0 ? "&ForumID=" + parent : ""), "Submit", "ForumName", name, "ForumReadme", name + "的说明");
			Assert.Contains("添加论坛版面成功。", Message(admin));
			return int.Parse(Site.Sql("select ForumID from ValviNixForum where ForumName='" + name + "'"));
		}

		/// <summary>Posts a topic at the front and answers its TopicID.</summary>
		static int Topic(Site site, int forumID, string title)
		{
			// The body repeats the title after a prefix, so it is never empty; the TopicID is then
			// looked up by the unique title.
			BoardJobTests.Write(site, "ValviNixPost.aspx?ForumID=" + forumID, title, "内容" + title);
			return int.Parse(Site.Sql("select TopicID from ValviNixTopic where Title='" + title + "'"));
		}

		static Site Member(string name)
		{
			// The account is made first, then a fresh session logs in with password admin and must
			// see the login success text before it is handed back.
			AdminJobTests.Member(name);
			var site = new Site();
			Assert.Contains("登陆成功", site.LogIn(name, "admin"));
			return site;
		}

		[Fact]
		public void ACategoryAndTwoBoardsAreAddedEditedAndOneDeletedIntoTheRecycleBin()
		{
			// Covers the tree bookkeeping for one category and two boards, an edit of one board's
			// readme, and deleting the other board while it still holds a topic.
			var admin = AdminJobTests.Admin();
			string category = Unique("分类");
			int c = AddBoard(admin, category);
			int b1 = AddBoard(admin, Unique("版面"), c), b2 = AddBoard(admin, Unique("版面"), c);
			// For the category the five fields are ClassParentID, ParentID, ParentStr, ForumDepth
			// and ForumChild; with category 40 they read 40|0|0|0|2 once both boards exist.
			Assert.Equal(c + "|0|0|0|2", Forum(c, "ClassParentID||'|'||ParentID||'|'||ParentStr||'|'||ForumDepth||'|'||ForumChild"));
			Assert.Equal(c + "|" + c + "|0|" + c + "|1", Forum(b2, "ClassParentID||'|'||ParentID||'|'||ParentStr||'|'||ForumDepth"));
			// The admin list shows the category in bold with its child count in full-width
			// brackets, and a delete link for each board.
			string list = admin.Text("admin/ValviNix_Forum.aspx");
			Assert.Contains("<b>" + category + "</b>（2）", list);
			Assert.Contains("ValviNix_Forum.aspx?ActionType=Del&ForumID=" + b2 + "\"", list);

			// The edit form is fetched first, and Submit works from that page with the readme as
			// the one field given.
			string form = admin.Text("admin/ValviNix_Forum.aspx?ActionType=Edit&ForumID=" + b1);
			Assert.Contains("编辑版面[", form);
			admin.Submit(form, "Submit", "ForumReadme", "改过的说明");
			Assert.Contains("编辑论坛版面成功。", Message(admin));
			// The new readme appears on the front page, so the edit reached the data the front
			// reads.
			Assert.Contains("改过的说明", admin.Text("ValviNixBBS.aspx"));

			int topic = Topic(admin, b2, Unique("主题"));
			// A plain GET on the delete link performs the delete.
			admin.Text("admin/ValviNix_Forum.aspx?ActionType=Del&ForumID=" + b2);
			Assert.Contains("MessageType=1&Messages=删除第[" + b2 + "]号版面成功。", Message(admin));
			// After the delete the row is gone, the category's ForumChild drops from 2 to 1, and
			// the topic reads 555 with its old board number in IsLocked.
			Assert.Equal("", Forum(b2, "ForumID"));
			Assert.Equal("1", Forum(c, "ForumChild"));
			Assert.Equal("555|" + b2, Site.Sql("select ForumID||'|'||IsLocked from ValviNixTopic where TopicID=" + topic));
		}

		[Fact]
		public void CategoriesAndTheBoardsInOneAreReordered()
		{
			var admin = AdminJobTests.Admin();
			string first = Unique("分类"), second = Unique("分类"), b1 = Unique("版面"), b2 = Unique("版面");
			int c1 = AddBoard(admin, first), c2 = AddBoard(admin, second);
			int f1 = AddBoard(admin, b1, c1), f2 = AddBoard(admin, b2, c1);
			string list = admin.Text("admin/ValviNix_Forum.aspx");
			// Categories and boards list in the order they were added, which the reorder must then
			// reverse.
			Assert.True(list.IndexOf(first) < list.IndexOf(second) && list.IndexOf(b1) < list.IndexOf(b2));

			string orders = admin.Text("admin/ValviNix_Forum.aspx?ActionType=ClassOrders");
			Assert.Contains("name=\"ClassParentID\" value=\"" + c2 + "\"", orders);
			// ClassParentID and ClassOrders are parallel comma lists, so c1 takes c2's order and
			// c2 takes c1's; for example, orders 7 and 8 become 8 and 7.
			admin.Submit(orders, "Submit", "ClassParentID", c1 + "," + c2, "ClassOrders", Forum(c2, "ClassOrders") + "," + Forum(c1, "ClassOrders"));
			Assert.Contains("设置版面一级分类成功。", Message(admin));
			// Again parallel lists: f1 gets order 2 and f2 gets order 1, so b2 must now list
			// before b1.
			admin.Post("admin/ValviNix_Forum.aspx?ActionType=ForumOrders&ForumID=" + c1, "Submit", "ForumID", f1 + "," + f2, "ForumOrders", "2,1");
			Assert.Contains("设置版面N级分类成功。", Message(admin));

			list = admin.Text("admin/ValviNix_Forum.aspx");
			Assert.True(list.IndexOf(second) < list.IndexOf(first) && list.IndexOf(b2) < list.IndexOf(b1));
			// A board carries its category's ClassOrders, so after the swap f1 holds c1's new
			// value as well.
			Assert.Equal(Forum(c1, "ClassOrders"), Forum(f1, "ClassOrders"));
		}

		[Fact]
		public void AModeratorNamedForABoardJoinsTheModeratorsAndLeavesWhenRemoved()
		{
			// Naming a member as a board's ForumMaster must move him into user group 3, and
			// clearing the field must put him back in group 4 with grade 新手上路.
			var admin = AdminJobTests.Admin();
			string name = Unique("版主");
			AdminJobTests.Member(name);
			int category = AddBoard(admin, Unique("分类")), board = AddBoard(admin, Unique("版面"), category);
			// A longer name holding his moderates the category: it does not keep him among the moderators.
			Site.Sql("update ValviNixForum set ForumMaster='" + name + "甲' where ForumID=" + category);
			// Only ForumMaster is posted; the same edit address with an empty value is what
			// removes him again.
			admin.Post("admin/ValviNix_Forum.aspx?ActionType=Edit&ForumID=" + board, "Submit", "ForumMaster", name);
			Assert.Equal("3", Site.Sql("select UserGroupID from ValviNixUser where UserName='" + name + "'"));
			admin.Post("admin/ValviNix_Forum.aspx?ActionType=Edit&ForumID=" + board, "Submit", "ForumMaster", "");
			// Group and grade are read as one text, so 4|新手上路 checks that both were restored.
			Assert.Equal("4|新手上路", Site.Sql("select UserGroupID||'|'||UserGrade from ValviNixUser where UserName='" + name + "'"));
		}

		/// <summary>{B} stands for a new board, {C} for its category.</summary>
		[Theory]
		[InlineData("admin/ValviNix_Forum.aspx?ActionType=Add", "Submit", "ForumName||ForumReadme|", "版面名称不能为空。$版面说明不能为空。")]
		[InlineData("admin/ValviNix_Forum.aspx?ActionType=Add", "Submit", "ForumName|重复|ForumReadme|x|ForumID|1", "此版面ID已经存在，请重新指定版面ID。")]
		[InlineData("admin/ValviNix_Forum.aspx?ActionType=Edit&ForumID={B}", "Submit", "ParentID|{B}", "所属分类不能指定为自己。")]
		[InlineData("admin/ValviNix_Forum.aspx?ActionType=Edit&ForumID={C}", "Submit", "ParentID|{B}", "您不能指定该版面的下属版面作为所属分类。")]
		[InlineData("admin/ValviNix_Forum.aspx?ActionType=Edit&ForumID=99999", null, "", "系统中暂时不存在你要查找的版面。")]
		[InlineData("admin/ValviNix_Forum.aspx?ActionType=Del&ForumID={C}", null, "", "本版面下面含有子版面，请先删除子版面才能删除本版面。")]
		[InlineData("admin/ValviNix_Forum.aspx?ActionType=Del&ForumID=x", null, "", "请指定正确的参数。")]
		[InlineData("admin/ValviNix_Forum.aspx?ActionType=ClassOrders", "Submit", "ClassOrders||ClassParentID|", "请指定正确的参数。")]
		[InlineData("admin/ValviNix_Forum.aspx?ActionType=ForumOrders&ForumID=99999", null, "", "系统中暂时不存在你要查找的版面。")]
		[InlineData("admin/ValviNix_Forum.aspx?ActionType=Set&ForumID=x", null, "", "请指定正确的参数。")]
		[InlineData("admin/ValviNix_ForumSetting.aspx", null, "", "系统中暂时不存在你要查找的版面。")]
		public void ABoardFormRefusesWhatItChecks(string page, string button, string fields, string message)
		{
			// Each case runs against a fresh category and board; {B} and {C} are put into the page
			// address, and {B} into the field values, which split on '|' into name/value pairs, so
			// ForumName||ForumReadme| posts two empty fields.
			var admin = AdminJobTests.Admin();
			int c = AddBoard(admin, Unique("分类"));
			int b = AddBoard(admin, Unique("版面"), c);
			page = page.Replace("{B}", b.ToString()).Replace("{C}", c.ToString());
			// An empty string must give no fields at all, because splitting "" on '|' would give
			// one empty entry.
			string[] values = fields == "" ? new string[0] : fields.Replace("{B}", b.ToString()).Split('|');
			// A null button means the check happens on a GET, as for a missing board or a
			// non-numeric ID.
			if (button == null) admin.Text(page); else admin.Post(page, button, values);
			// Every refusal ends on the message page with MessageType=0; where two checks fail,
			// the expected text joins both messages with $.
			Assert.Contains("ValviNix_Message.aspx?MessageType=0", admin.LastUrl);
			Assert.Contains(message, Message(admin));
		}

		[Fact]
		public void ABoardsSettingsAreEnforcedAtTheFront()
		{
			var admin = AdminJobTests.Admin();
			int board = AddBoard(admin, Unique("版面"), AddBoard(admin, Unique("分类")));
			// The settings page must offer field Forum_Setting28 before it is submitted.
			string setting = admin.Text("admin/ValviNix_ForumSetting.aspx?ForumID=" + board);
			Assert.Contains("name=\"Forum_Setting28\"", setting);
			admin.Submit(setting, "Submit", "Forum_Setting14", "20", "Forum_Setting16", "30", "Forum_Setting28", "专题甲,专题乙", "Forum_Setting29", "a.gif,b.gif", "Forum_Setting30", "1,2");
			Assert.Contains("MessageType=1&Messages=成功对版面进行高级设置！", Message(admin));
			// Forum_Setting is stored as a single comma-joined list of 71 values, so commas typed
			// inside one value are kept as '|': 专题甲,专题乙 comes back as 专题甲|专题乙.
			string[] saved = Forum(board, "Forum_Setting").Split(',');
			Assert.Equal(71, saved.Length);
			Assert.Equal(new[] { "30", "专题甲|专题乙", "a.gif|b.gif", "1|2" }, new[] { saved[16], saved[28], saved[29], saved[30] });

			// The front's post form must now offer 专题乙 as option value 2.
			string post = admin.Text("ValviNixPost.aspx?ForumID=" + board);
			Assert.Contains("<Option Value=\"2\">专题乙</Option>", post);
			// 太短 is under the 30-byte minimum set through Forum_Setting16, so the post is refused
			// with that figure.
			BoardJobTests.Write(admin, "ValviNixPost.aspx?ForumID=" + board, Unique("短帖"), "太短");
			Assert.Contains("帖子内定长度不能小于<b>30</b>个字节。", Message(admin));
			// The title is twenty 长 plus six GUID digits, which exceeds the 20-byte maximum set
			// through Forum_Setting14, while the 40-character body clears the minimum.
			BoardJobTests.Write(admin, "ValviNixPost.aspx?ForumID=" + board, Unique(new string('长', 20)), new string('长', 40));
			Assert.Contains("帖子主题长度不能大于<b>20</b>个字节。", Message(admin));
		}

		[Theory]
		[InlineData("0", false)]
		[InlineData("3", true)]
		public void SettingsAreSavedToTheBoardOrToItsWholeCategory(string saveType, bool siblingChanged)
		{
			// SaveType 0 writes setting 10 to this board only, and SaveType 3 to every board in
			// its category; when the sibling is left alone, it keeps the value 20 it was created
			// with.
			var admin = AdminJobTests.Admin();
			int c = AddBoard(admin, Unique("分类"));
			int board = AddBoard(admin, Unique("版面"), c), sibling = AddBoard(admin, Unique("版面"), c);
			admin.Post("admin/ValviNix_ForumSetting.aspx?ForumID=" + board, "Submit", "SaveType", saveType, "Forum_Setting10", "7");
			Assert.Equal("7", Forum(board, "Forum_Setting").Split(',')[10]);
			Assert.Equal(siblingChanged ? "7" : "20", Forum(sibling, "Forum_Setting").Split(',')[10]);
		}

		[Fact]
		public void AnAuthenticatedBoardAdmitsOnlyTheUsersListedForIt()
		{
			var admin = AdminJobTests.Admin();
			string listed = Unique("认证"), other = Unique("未认证");
			var allowed = Member(listed);
			var refused = Member(other);
			int c = AddBoard(admin, Unique("分类"));
			int board = AddBoard(admin, Unique("版面"), c);
			// Setting 1 set to 1 makes the board an authenticated one, which the admin list then
			// shows with a link for choosing its users.
			admin.Post("admin/ValviNix_ForumSetting.aspx?ForumID=" + board, "Submit", "Forum_Setting1", "1");
			Assert.Contains("ValviNix_Forum.aspx?ActionType=Set&ForumID=" + board + "\">认证用户</a>", admin.Text("admin/ValviNix_Forum.aspx"));
			// Users are entered one per line; the blank line is dropped and the rest are stored
			// joined by '|', giving nobody|name.
			admin.Post("admin/ValviNix_Forum.aspx?ActionType=Set&ForumID=" + board, "Submit", "AuthUsers", "nobody\r\n\r\n" + listed);
			Assert.Contains("认证版面用户成功。", Message(admin));
			Assert.Equal("nobody|" + listed, Forum(board, "ForumUsers"));

			// An admitted member stays on the topic list instead of being redirected to the
			// message page.
			allowed.Text("ValviNixTopicList.aspx?ForumID=" + board);
			Assert.Contains("ValviNixTopicList.aspx?ForumID=" + board, allowed.LastUrl);
			refused.Text("ValviNixTopicList.aspx?ForumID=" + board);
			Assert.Contains("本版面为认证版面，请确认您的用户名已经得到管理员的认证后进入。", Message(refused));
		}

		[Fact]
		public void ABoardMergedIntoAnotherHandsOverItsTopicsAndGoes()
		{
			var admin = AdminJobTests.Admin();
			int c = AddBoard(admin, Unique("分类"));
			int from = AddBoard(admin, Unique("版面"), c), into = AddBoard(admin, Unique("版面"), c);
			int t1 = Topic(admin, from, Unique("并入")), t2 = Topic(admin, into, Unique("原有"));
			// A board whose ID begins with the merged board's, and its sub-board, are not below it and stay.
			admin.Post("admin/ValviNix_Forum.aspx?ActionType=Add&ForumID=" + c, "Submit", "ForumName", Unique("版面"), "ForumReadme", "说明", "ForumID", from + "0");
			// from * 10 is the same number as from followed by 0, so sub is made as a child of
			// that look-alike board.
			int sub = AddBoard(admin, Unique("版面"), from * 10), t3 = Topic(admin, sub, Unique("留下"));
			string form = admin.Text("admin/ValviNix_ForumUnion.aspx");
			Assert.Contains("<Select name=\"OldForumID\"", form);
			admin.Submit(form, "Submit", "OldForumID", from.ToString(), "NewForumID", into.ToString());
			Assert.Contains("合并成功，已经将被合并版面中的所有数据转入您所选择的目标版面。", Message(admin));
			Assert.Equal("", Forum(from, "ForumID"));
			Assert.Equal("3", Forum(c, "ForumChild"));
			// sub still exists and t3 still points to it, so the merge did not reach the
			// look-alike branch.
			Assert.Equal(sub + "|" + sub, Forum(sub, "ForumID||'|'||(select ForumID from ValviNixTopic where TopicID=" + t3 + ")"));
			// Both the moved topic and the target's own topic now report the target board.
			Assert.Equal(into + "|" + into, Site.Sql("select group_concat(ForumID,'|') from ValviNixTopic where TopicID in (" + t1 + "," + t2 + ")"));
			// No post rows in ValviNixBBS1 remain on the merged board.
			Assert.Equal("0", Site.Sql("select count(*) from ValviNixBBS1 where ForumID=" + from));
		}

		[Theory]
		[InlineData("S", "S", "请不要在相同版面内进行操作。")]
		[InlineData("0", "S", "请选择正确的源版面或者目标版面。")]
		[InlineData("C", "S", "不能将一个版面合并到其下属版面中。")]
		public void AMergeIsRefusedForTheSameBoardNoBoardOrItsOwnSubBoard(string from, string into, string message)
		{
			// S and C stand for the board and its category in either field, and 0 picks no board;
			// after each refusal the board must still exist.
			var admin = AdminJobTests.Admin();
			int c = AddBoard(admin, Unique("分类"));
			int s = AddBoard(admin, Unique("版面"), c);
			Func<string, string> id = v => v.Replace("S", s.ToString()).Replace("C", c.ToString());
			admin.Post("admin/ValviNix_ForumUnion.aspx", "Submit", "OldForumID", id(from), "NewForumID", id(into));
			Assert.Contains(message, Message(admin));
			Assert.NotEqual("", Forum(s, "ForumID"));
		}

		[Fact]
		public void BoardsTheForumAndMembersAreRecounted()
		{
			var admin = AdminJobTests.Admin();
			int board = AddBoard(admin, Unique("版面"), AddBoard(admin, Unique("分类")));
			Topic(admin, board, Unique("计数"));
			Topic(admin, board, Unique("计数"));
			// The counts are spoiled by hand so that the recount must rebuild them from the two
			// topics, turning 99|99 into 2|2.
			Site.Sql("update ValviNixForum set TotalTopic=99, TotalPost=99 where ForumID=" + board);
			string page = admin.Post("admin/ValviNix_Update.aspx?ActionType=Update&ForumID=" + board, "Submit_UpdateForum");
			Assert.Contains("所有操作已经成功完成", page);
			Assert.Equal("2|2", Forum(board, "TotalTopic||'|'||TotalPost"));

			// The whole-forum message must quote the number of topics the database actually holds.
			admin.Post("admin/ValviNix_Update.aspx", "Submit_UpdateAll");
			Assert.Contains("更新论坛总数据成功！$全部论坛共有", Message(admin));
			Assert.Contains("篇贴子，" + Site.Sql("select count(*) from ValviNixTopic") + "篇主题", Message(admin));

			string name = Unique("计数");
			AdminJobTests.Member(name);
			string id = Site.Sql("select UserID from ValviNixUser where UserName='" + name + "'");
			// The new member has posted nothing, so a per-user recount over the range from his ID
			// to his ID resets 50|50 to 0|0.
			Site.Sql("update ValviNixUser set UserPostNum=50, UserTopicNum=50 where UserID=" + id);
			page = admin.Post("admin/ValviNix_Update.aspx?Action=Set", "Submit_PostCount", "PostCount_BeginID", id, "PostCount_EndID", id);
			Assert.Contains("正在更新用户[" + name + "]", page);
			Assert.Equal("0|0", Site.Sql("select UserPostNum||'|'||UserTopicNum from ValviNixUser where UserID=" + id));
		}

		[Theory]
		[InlineData("admin/ValviNix_Update.aspx", "Submit_Repair", "LastInfo_BeginID||LastInfo_EndID|5")]
		[InlineData("admin/ValviNix_Update.aspx", "Submit_UpdateUBB", "UBB_BeginID|9|UBB_EndID|5")]
		[InlineData("admin/ValviNix_Update.aspx?Action=Set", "Submit_Money", "Money_BeginID|1|Money_EndID|x")]
		public void ARecountRefusesAMissingOrReversedRange(string page, string button, string fields)
		{
			// Fields alternate names and values; each case gives an empty, reversed (9 to 5) or
			// non-numeric end of the range.
			var admin = AdminJobTests.Admin();
			admin.Post(page, button, fields.Split('|'));
			Assert.Contains("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。", Message(admin));
		}

		[Fact]
		public void AGroupsPermissionsAreSetForOneBoard()
		{
			var admin = AdminJobTests.Admin();
			int c = AddBoard(admin, Unique("分类"));
			int closed = AddBoard(admin, Unique("版面"), c), open = AddBoard(admin, Unique("版面"), c);
			string chooser = admin.Text("admin/ValviNix_ForumPermission.aspx");
			// Choosing a board and group 4 on the chooser page leads to that group's permission
			// form, headed 注册用户.
			string form = admin.Submit(chooser, "Submit", "ForumID", closed.ToString(), "UserGroupID", "4");
			Assert.Contains("&gt;&gt; 注册用户", form);
			// IsCustom 1 keeps a custom setting for this board alone, with UserGroupSetting4 set
			// to 0.
			admin.Submit(form, "Submit", "IsCustom", "1", "UserGroupSetting4", "0");
			Assert.Contains("MessageType=1&Messages=操作成功！", Message(admin));
			// The custom rights are stored as one ValviNixSpecil row with SpecilType 1, the group
			// number 4 in UserID and the chosen board.
			Assert.Equal("1", Site.Sql("select count(*) from ValviNixSpecil where UserID=4 and SpecilType=1 and ForumID=" + closed));

			var member = Member(Unique("会员"));
			BoardJobTests.Write(member, "ValviNixPost.aspx?ForumID=" + closed, Unique("不许"), "新帖的内容");
			Assert.Contains("您没有足够的权限在本版面发布新帖。", Message(member));
			// The same member can still post on the sibling board, which ends on a success page.
			BoardJobTests.Write(member, "ValviNixPost.aspx?ForumID=" + open, Unique("可以"), "新帖的内容");
			Assert.Contains("MessageType=1", member.LastUrl);

			// A non-numeric board ID on the chooser is refused.
			admin.Post("admin/ValviNix_ForumPermission.aspx", "Submit", "ForumID", "x", "UserGroupID", "4");
			Assert.Contains("MessageType=0&Messages=请指定正确的参数。", Message(admin));
		}

		[Fact]
		public void PostsAreMovedAndDeletedInBulk()
		{
			var admin = AdminJobTests.Admin();
			int c = AddBoard(admin, Unique("分类"));
			int a = AddBoard(admin, Unique("版面"), c), b = AddBoard(admin, Unique("版面"), c);
			string name = Unique("作者");
			var author = Member(name);
			int old = Topic(admin, a, Unique("旧帖")), recent = Topic(admin, a, Unique("新帖")), his = Topic(author, a, Unique("他的"));
			// The old topic and its posts are backdated 40 days, so that of the three only it
			// falls under the 30-day move and delete.
			Site.Sql("update ValviNixTopic set PublicTime=datetime('now','localtime','-40 days') where TopicID=" + old + "; update ValviNixBBS1 set PublicTime=datetime('now','localtime','-40 days') where RootID=" + old);
			Func<int, string> forumOf = t => Site.Sql("select ForumID from ValviNixTopic where TopicID=" + t);

			string move = admin.Text("admin/ValviNix_Post.aspx?ActionType=Move");
			admin.Submit(move, "Submit_TimeLimited", "TimeLimited", "30", "Date_OldForumID", a.ToString(), "Date_NewForumID", b.ToString());
			Assert.Contains("移动30天前的帖子数据成功。", Message(admin));
			admin.Post("admin/ValviNix_Post.aspx?ActionType=Move", "Submit_UserName", "UserName", name, "User_OldForumID", a.ToString(), "User_NewForumID", b.ToString());
			Assert.Contains("移动" + name + "的帖子数据成功。", Message(admin));
			// After both moves, old (by age) and his (by author) are in b, while recent stays in
			// a.
			Assert.Equal(new[] { b.ToString(), a.ToString(), b.ToString() }, new[] { forumOf(old), forumOf(recent), forumOf(his) });
			Assert.Equal(b.ToString(), Site.Sql("select ForumID from ValviNixBBS1 where RootID=" + old));

			admin.Post("admin/ValviNix_Post.aspx?ActionType=Delete", "Submit_TimeLimited", "TimeLimited", "30", "TimeForumID", b.ToString());
			Assert.Contains("删除30天前的帖子成功。", Message(admin));
			admin.Post("admin/ValviNix_Post.aspx?ActionType=Delete", "Submit_UserName", "UserName", name, "UserNameForumID", b.ToString());
			Assert.Contains("删除" + name + "的所有帖子。", Message(admin));
			// The deletes run on board b, so recent in a survives, while old and his vanish along
			// with all their posts.
			Assert.Equal(new[] { "", a.ToString(), "" }, new[] { forumOf(old), forumOf(recent), forumOf(his) });
			Assert.Equal("0", Site.Sql("select count(*) from ValviNixBBS1 where RootID in (" + old + "," + his + ")"));
		}

		[Theory]
		[InlineData("Move", "Submit_TimeLimited", "不能在同一版面下进行移动操作。", "TimeLimited|1|Date_OldForumID|2|Date_NewForumID|2")]
		[InlineData("Move", "Submit_TimeLimited", "请指定正确的参数。", "TimeLimited||Date_OldForumID|1|Date_NewForumID|2")]
		[InlineData("Move", "Submit_UserName", "系统中不存你要查找的用户。", "UserName|没有这个人|User_OldForumID|1|User_NewForumID|2")]
		[InlineData("Delete", "Submit_NoReply", "请指定正确的参数。", "NoReply|abc")]
		[InlineData("Delete", "Submit_UserName", "请指定正确的参数。", "UserName|")]
		public void ABulkJobRefusesWhatItChecks(string action, string button, string message, string fields)
		{
			// Each case posts one bulk job with a same-board move, an empty or non-numeric value,
			// or an unknown user.
			var admin = AdminJobTests.Admin();
			admin.Post("admin/ValviNix_Post.aspx?ActionType=" + action, button, fields.Split('|'));
			Assert.Contains("MessageType=0&Messages=" + message, Message(admin));
		}

		[Fact]
		public void TheRecycleBinRestoresDeletesAndEmpties()
		{
			var admin = AdminJobTests.Admin();
			int board = AddBoard(admin, Unique("版面"), AddBoard(admin, Unique("分类")));
			string kept = Unique("还原"), gone = Unique("删除");
			int t1 = Topic(admin, board, kept), t2 = Topic(admin, board, gone), t3 = Topic(admin, board, Unique("清空"));
			BoardJobTests.Write(admin, "ValviNixReply.aspx?ForumID=" + board + "&TopicID=" + t1, "回复", "被删的回复");
			// ParentID>0 picks out the reply rather than the topic's first post.
			string reply = Site.Sql("select PostID from ValviNixBBS1 where RootID=" + t1 + " and ParentID>0");
			Assert.NotEqual("", reply);
			// What the front's deletes do: the rows go to ForumID 555 and keep their board in IsLocked.
			Site.Sql("update ValviNixTopic set IsLocked=ForumID, ForumID=555 where TopicID in (" + t2 + "," + t3 + "); update ValviNixBBS1 set IsLocked=ForumID, ForumID=555 where RootID in (" + t2 + "," + t3 + ") or PostID=" + reply
				+ "; update ValviNixTopic set ReplyCount=0 where TopicID=" + t1);

			// The bin lists deleted topics by title: gone appears and kept does not, and a link
			// leads to the post table.
			string bin = admin.Text("admin/ValviNix_Recycle.aspx");
			Assert.Contains(">" + gone + "</td>", bin);
			Assert.DoesNotContain(">" + kept + "</td>", bin);
			Assert.Contains("<a href=\"ValviNix_Recycle.aspx?TableName=ValviNixBBS1\">", bin);
			string posts = admin.Text("admin/ValviNix_Recycle.aspx?TableName=ValviNixBBS1");
			Assert.Contains("name=\"TopicID\" value=\"" + reply + "\"", posts);
			admin.Submit(posts, "Submit", "TopicID", reply);
			Assert.Contains("MessageType=1&Messages=还原帖子成功。", Message(admin));
			// Restoring puts the reply back on its board, taken from IsLocked, and brings t1's
			// ReplyCount from the zero set above back to 1.
			Assert.Equal(board + "|1", Site.Sql("select (select ForumID from ValviNixBBS1 where PostID=" + reply + ")||'|'||ReplyCount from ValviNixTopic where TopicID=" + t1));

			// Deleting from the bin removes the topic and all its posts outright.
			admin.Submit(bin, "Delete", "TopicID", t2.ToString());
			Assert.Contains("MessageType=1&Messages=删除帖子成功。", Message(admin));
			Assert.Equal("0|0", Site.Sql("select (select count(*) from ValviNixTopic where TopicID=" + t2 + ")||'|'||(select count(*) from ValviNixBBS1 where RootID=" + t2 + ")"));
			// Submitting with no topic chosen is refused.
			admin.Post("admin/ValviNix_Recycle.aspx", "Submit");
			Assert.Contains("MessageType=0&Messages=请指定正确的参数。", Message(admin));
			// Clearing empties every row still at 555, here t3 and its posts.
			admin.Post("admin/ValviNix_Recycle.aspx", "Clear");
			Assert.Contains("清空回收站帖子成功。", Message(admin));
			Assert.Equal("0|0", Site.Sql("select (select count(*) from ValviNixTopic where ForumID=555)||'|'||(select count(*) from ValviNixBBS1 where ForumID=555)"));
		}

		[Fact]
		public void AnUploadedFileIsFoundAndDeletedWithItsFile()
		{
			var admin = AdminJobTests.Admin();
			// A small text file and a 3000-byte zip are uploaded, so the search by extension can
			// tell them apart.
			BoardJobTests.Upload(admin, "find.txt", Encoding.ASCII.GetBytes("to be found"));
			BoardJobTests.Upload(admin, "keep.zip", new byte[3000]);
			string txt = Site.Sql("select max(FileID) from ValviNixUpFile where FileExt='txt'"), zip = Site.Sql("select max(FileID) from ValviNixUpFile where FileExt='zip'");
			// The stored FileName is relative to the UpLoadFile folder under the site root.
			string path = Path.Combine(Site.Root, "UpLoadFile", Site.Sql("select FileName from ValviNixUpFile where FileID=" + txt));
			Assert.True(File.Exists(path));

			// Searching by uploader and extension lists only the txt file and offers a link to
			// list every upload.
			string found = admin.Post("admin/ValviNix_UpLoadFile.aspx", "Submit", "UserName", "admin", "FileExt", "txt");
			Assert.Contains("name=\"FileID\" value=\"" + txt + "\"", found);
			Assert.DoesNotContain("name=\"FileID\" value=\"" + zip + "\"", found);
			Assert.Contains("ValviNix_UpLoadFile.aspx?ActionType=FileSearch&amp;SearchType=1", found);
			// Deleting removes both the row and the file on disk.
			admin.Submit(found, "Submit_Del", "FileID", txt);
			Assert.Contains("删除论坛附件成功。", Message(admin));
			Assert.Equal("", Site.Sql("select FileID from ValviNixUpFile where FileID=" + txt));
			Assert.False(File.Exists(path));

			string all = admin.Text("admin/ValviNix_UpLoadFile.aspx?ActionType=FileSearch&SearchType=1");
			Assert.Contains("name=\"FileID\" value=\"" + zip + "\"", all);
			// Submit_Del with no file chosen is refused.
			admin.Submit(all, "Submit_Del");
			Assert.Contains("MessageType=0&Messages=请指定正确的参数。", Message(admin));
		}

		[Fact]
		public void UploadedAvatarsAreListedDeletedAndCleanedOfOrphans()
		{
			var admin = AdminJobTests.Admin();
			string name = Unique("头像");
			AdminJobTests.Member(name);
			string id = Site.Sql("select UserID from ValviNixUser where UserName='" + name + "'");
			string folder = Path.Combine(Site.Root, "UpLoadFace");
			// own becomes the member's current avatar, old is another file with his ID prefix,
			// orphan carries prefix 999999, and junk is a text file.
			string own = id + "_Own.png", old = id + "_old.png", orphan = "999999_x.png", junk = Unique("junk") + ".txt";
			foreach (string f in new[] { own, old, orphan, junk })
				File.WriteAllText(Path.Combine(folder, f), f);
			Site.Sql("update ValviNixUser set UserFace='UpLoadFace/" + own + "' where UserID=" + id);

			string list = admin.Text("admin/ValviNix_UpUserFace.aspx");
			// old is listed against its member's name.
			Assert.Contains(">" + old + "</a></td><td>" + name + "</td>", list);
			// A single avatar is deleted by GET, with its name in FileName.
			admin.Text("admin/ValviNix_UpUserFace.aspx?ActionType=Del&FileName=" + junk);
			Assert.Contains("删除上传头像" + junk + "成功。", Message(admin));
			Assert.False(File.Exists(Path.Combine(folder, junk)));

			// Cleaning keeps only the avatar in use: own stays, while old and orphan are removed.
			admin.Submit(list, "Submit");
			Assert.Contains("清理上传头像成功，本次共清理了", Message(admin));
			Assert.Equal(new[] { true, false, false }, new[] { own, old, orphan }.Select(f => File.Exists(Path.Combine(folder, f))));
		}

		[Theory]
		[InlineData("../web.config", "请指定正确的参数。")]
		[InlineData("nosuch.png", "你指定要删除的文件不存在")]
		public void AnAvatarOutsideTheFolderOrMissingIsNotDeleted(string fileName, string message)
		{
			// The name is URL-encoded so that ../ reaches the page intact; a path leading out of
			// the folder is refused as a bad parameter, and a missing file gets its own message.
			var admin = AdminJobTests.Admin();
			admin.Text("admin/ValviNix_UpUserFace.aspx?ActionType=Del&FileName=" + HttpUtility.UrlEncode(fileName));
			Assert.Contains(message, Message(admin));
		}
	}
}
