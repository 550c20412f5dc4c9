/*
 * Drives the running forum over HTTP as a signed-in member or a guest, and checks both the HTML it
 * serves and the rows it leaves in the SQLite database. The flows are posting, replying, editing,
 * voting, attaching files and paging in board 2. Tests start from Member(), give titles a random
 * suffix with Unique so rows from other runs cannot match, and look up new topics with TopicID.
 * Write fills posting forms through Site.Post, and Upload goes through the upload frame. Site.Sql
 * reads back counts and columns, and also inserts bulk replies, filler topics and an extra board.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace ValviNix.Tests
{
	/// <summary>Reading and writing in the seeded board (ForumID 2): topic list, topic, posting, polls, attachments.</summary>
	public class BoardJobTests
	{
		/// <summary>
		/// Topic list of the seeded board 2. The paging test also builds its Page= links from this
		/// string.
		/// </summary>
		const string Board = "ValviNixTopicList.aspx?ForumID=2";

		[Fact]
		public void PostingATopicPutsItInTheListAndOnItsPage()
		{
			var site = Member();
			string title = Unique("新主题");
			string done = Write(site, "ValviNixPost.aspx?ForumID=2", title, "第一行 [b]粗体[/b]\r\n第二行 <script>x</script> it's");
			Assert.Contains("你可以选择以下操作", done);
			// The save ends, after redirects, on a message page whose URL carries Redirect=3.
			Assert.Contains("Redirect=3", site.LastUrl);

			string list = site.Text(Board);
			Assert.Contains(">" + title + "</a>", list);
			int topicID = TopicID(title);
			string page = site.Text("ValviNixShowPost.aspx?ForumID=2&TopicID=" + topicID);
			Assert.Contains("<b>" + title + "</b>", page);
			Assert.Contains("第一行 <b>粗体</b><br>第二行 &lt;script&gt;x&lt;/script&gt; it&#39;s", page);
			Assert.Contains("楼主", page);
			// One query checks three things joined with SQLite's ||: exactly one ValviNixBBS1 row
			// has RootID equal to the TopicID, ReplyCount is still 0, and the title is stored as
			// typed.
			Assert.Equal("1|0|" + title, Site.Sql("select (select count(*) from ValviNixBBS1 where RootID=TopicID)||'|'||ReplyCount||'|'||Title from ValviNixTopic where TopicID=" + topicID));
		}

		[Fact]
		public void RepliesQuotesAndQuickRepliesFollowTheTopic()
		{
			var site = Member();
			string title = Unique("回复主题");
			Write(site, "ValviNixPost.aspx?ForumID=2", title, "楼主的话");
			int topicID = TopicID(title);
			string topicPage = "ValviNixShowPost.aspx?ForumID=2&TopicID=" + topicID;

			string reply = "ValviNixReply.aspx?ForumID=2&TopicID=" + topicID;
			// The reply form fills in its title field as "Re:" plus the topic title.
			Assert.Contains("value=\"Re:" + title + "\"", site.Text(reply));
			Write(site, reply, "Re:" + title, "第一个回复");
			Assert.Contains("PostMode=1", site.LastUrl);

			// The root post is the one with ParentID 0. Its PostID is needed to build the quote
			// URL.
			int rootPost = FirstPost(topicID);
			string quote = reply + "&PostID=" + rootPost + "&Action=Quote";
			Assert.Contains("[Quote][B]以下是引用[i]admin在", site.Text(quote));
			// Action=Quote without a PostID still serves the ordinary reply form with its
			// prefilled title.
			Assert.Contains("value=\"Re:" + title + "\"", site.Text(reply + "&Action=Quote"));
			Write(site, quote, "引用楼主", "[quote]楼主的话[/quote]我同意");

			string shown = site.Text(topicPage);
			Assert.Contains("快速回复", shown);
			// Posting back the topic page itself uses its quick-reply form. Write finds that
			// form's editor textarea on this page.
			Write(site, topicPage, "快速的回复", "快速回复的内容");

			shown = site.Text(topicPage);
			Assert.Contains("第一个回复", shown);
			Assert.Contains("<div class=\"quote TableBody2\">楼主的话</div>我同意", shown);
			Assert.Contains("快速回复的内容", shown);
			// Three replies have been saved, so the last one is numbered floor 3.
			Assert.Contains("第<font class=\"FontClass1\">3</font>楼", shown);
			Assert.Equal("3", Site.Sql("select ReplyCount from ValviNixTopic where TopicID=" + topicID));
			// The reply made through the quote link is stored with Layer 2.
			Assert.Equal("2", Site.Sql("select Layer from ValviNixBBS1 where Topic='引用楼主' and RootID=" + topicID));

			string list = site.Text(Board);
			// Once a topic has replies, the topic list links to its tree view.
			Assert.Contains("ValviNixShowTree.aspx?ForumID=2&TopicID=" + topicID + "&Action=TopicList&ReAction=1", list);
			string tree = site.Text("ValviNixShowTree.aspx?ForumID=2&TopicID=" + topicID + "&Action=TopicList&ReAction=1");
			Assert.Contains(">引用楼主</a>", tree);
			Assert.Contains(">快速的回复</a>", tree);
			Assert.Contains("followTd" + topicID, tree);
			// Asking for one post with SkinType=1 gives the flat view, which links to the paged
			// tree at Page=1.
			string flat = site.Text(topicPage + "&PostID=" + rootPost + "&SkinType=1");
			Assert.Contains("ValviNixShowTree.aspx?ForumID=2&Page=1&TopicID=" + topicID, flat);
			Assert.Contains(">引用楼主</a>", site.Text("ValviNixShowTree.aspx?ForumID=2&Page=1&TopicID=" + topicID + "&PostID=" + rootPost));
		}

		[Fact]
		public void TheAuthorEditsAPostAndTheEditIsSigned()
		{
			var site = Member();
			string title = Unique("编辑主题");
			Write(site, "ValviNixPost.aspx?ForumID=2", title, "原来的内容");
			int topicID = TopicID(title);
			string edit = "ValviNixEditPost.aspx?ForumID=2&TopicID=" + topicID + "&PostID=" + FirstPost(topicID);
			// The edit form's textarea is prefilled with the post's current content.
			Assert.Contains("原来的内容</textarea>", site.Text(edit));
			Write(site, edit, title + "改", "改过的内容");
			string page = site.Text("ValviNixShowPost.aspx?ForumID=2&TopicID=" + topicID);
			Assert.Contains("改过的内容", page);
			Assert.Contains("此贴子已经被作者于", page);
			Assert.Contains(">" + title + "改</a>", site.Text(Board));
			// A new Site has no cookies, so it is a guest and gets the permission message instead
			// of the form.
			Assert.Contains("您没有查看本页的权限", new Site().Text(edit));
		}

		[Fact]
		public void APollIsShownVotedOnOnceAndItsVotersListed()
		{
			var site = Member();
			string title = Unique("投票");
			string form = "ValviNixVote.aspx?ForumID=2";
			// The poll form states the option limit of 10.
			Assert.Contains("最多 10 项", site.Text(form));
			// The options go one per line in the VoteContent field, passed as an extra field pair
			// to Write.
			Write(site, form, title, "大家选一个", "VoteContent", "红\r\n绿\r\n蓝");
			int topicID = TopicID(title);
			string voteID = Site.Sql("select VoteID from ValviNixTopic where TopicID=" + topicID);
			// Options are stored joined by |, with one zero count per option.
			Assert.Equal("红|绿|蓝 0|0|0", Site.Sql("select VoteContent||' '||VoteCount from ValviNixVote where VoteID=" + voteID));

			string topicPage = "ValviNixShowPost.aspx?ForumID=2&TopicID=" + topicID;
			string page = site.Text(topicPage);
			Assert.Contains("name=\"VoteItem\" value=\"2\" /> 2. 绿", page);
			Assert.Contains("value=\"投 票\"", page);
			// VoteButton pulls the server-generated name of the vote submit button out of the
			// page. Item value 2 is the second option.
			string voted = site.Post(topicPage, VoteButton(page), "VoteItem", "2");
			Assert.Contains("您已经成功的进行了投票", voted);
			// Only the second option's count went up.
			Assert.Equal("0|1|0", Site.Sql("select VoteCount from ValviNixVote where VoteID=" + voteID));

			page = site.Text(topicPage);
			Assert.Contains("您已经投过票了", page);
			// After voting, the page shows a notice instead of the vote button.
			Assert.DoesNotContain("value=\"投 票\"", page);
			string voters = site.Text("ValviNixViewVoters.aspx?ForumID=2&VoteID=" + voteID);
			Assert.Contains("共有1人参加投票", voters);
			Assert.Contains("2.绿", voters);
			// A guest sees a login prompt in place of the poll form.
			Assert.Contains("您还没有登陆，不能进行投票", new Site().Text(topicPage));
		}

		[Fact]
		public void AnAttachmentIsUploadedLinkedFromThePostAndDownloaded()
		{
			var site = Member();
			string content = "附件内容 " + Guid.NewGuid();
			string frame = Upload(site, "readme.txt", Encoding.UTF8.GetBytes(content));
			// The frame answers with script that calls parent.AddFile with an
			// [upload=txt]ID[/upload] tag. Group 1 is the whole tag, which is pasted into the
			// post. Group 2 is the FileID.
			Match added = Regex.Match(frame, @"parent\.AddFile\('(\[upload=txt\](\d+)\[/upload\])'\)");
			// The frame HTML is the failure message, so a missed match shows what the server sent.
			Assert.True(added.Success, frame);
			Assert.Contains("parent.AddFileToHidden('txt')", frame);
			Assert.Contains("文件上传成功", frame);
			string fileID = added.Groups[2].Value;
			string fileName = Site.Sql("select FileName from ValviNixUpFile where FileID=" + fileID);
			// The file is stored under a generated name in UpLoadFile below the site root. Its
			// text must equal what was sent.
			Assert.Equal(content, File.ReadAllText(Path.Combine(Site.Root, "UpLoadFile", fileName)));

			string title = Unique("附件");
			// UpFiles=txt is posted along with the text. It is the same value the frame hands to
			// parent.AddFileToHidden.
			Write(site, "ValviNixPost.aspx?ForumID=2", title, "请看附件 " + added.Groups[1].Value, "UpFiles", "txt");
			int topicID = TopicID(title);
			string page = site.Text("ValviNixShowPost.aspx?ForumID=2&TopicID=" + topicID);
			Assert.Contains("<a href=\"ValviNixViewFile.aspx?ForumID=2&amp;FileID=" + fileID + "\"", page);
			// The root post is flagged IsUpLoad=1.
			Assert.Equal("1", Site.Sql("select IsUpLoad from ValviNixBBS1 where PostID=" + FirstPost(topicID)));

			// Site.Text follows the redirect to the stored file, so the body read here is the raw
			// file content.
			Assert.Equal(content, site.Text("ValviNixViewFile.aspx?ForumID=2&FileID=" + fileID));
			Assert.EndsWith("/UpLoadFile/" + fileName, site.LastUrl);
			// One download raises DownCount to 1.
			Assert.Equal("1", Site.Sql("select DownCount from ValviNixUpFile where FileID=" + fileID));

			var guest = new Site();
			Assert.Contains("你没有下载论坛附件的权限", guest.Text("ValviNixViewFile.aspx?ForumID=2&FileID=" + fileID));
			// A server-page file is refused by its type, even from a member.
			Assert.Contains("上传的文件格式不正确", Upload(site, "page.aspx", Encoding.UTF8.GetBytes("<% %>")));
		}

		[Fact]
		public void AGuestMayReadButNotPost()
		{
			var site = Member();
			string title = Unique("访客");
			Write(site, "ValviNixPost.aspx?ForumID=2", title, "访客能看到");
			int topicID = TopicID(title);

			var guest = new Site();
			Assert.Contains(">" + title + "</a>", guest.Text(Board));
			Assert.Contains("访客能看到", guest.Text("ValviNixShowPost.aspx?ForumID=2&TopicID=" + topicID));
			// A guest posting with empty credentials is refused. MessageType=0 in the final URL
			// marks an error page.
			string refused = Write(guest, "ValviNixPost.aspx?ForumID=2", Unique("不该出现"), "内容", "UserName", "", "UserPassword", "");
			Assert.Contains("请输入您的用户名！", refused);
			Assert.Contains("MessageType=0", guest.LastUrl);

			// A visitor who is not logged in may give a member's name and password with the post.
			string byName = Unique("带密码");
			Write(guest, "ValviNixPost.aspx?ForumID=2", byName, "边登陆边发帖", "UserName", "admin", "UserPassword", "admin");
			Assert.Equal("admin", Site.Sql("select UserName from ValviNixTopic where Title='" + byName + "'"));
			// An unknown board and an unknown topic each get their own message.
			Assert.Contains("没有找到你所需要的版面", guest.Text("ValviNixTopicList.aspx?ForumID=99999"));
			Assert.Contains("您要查找的主题在系统暂时不存在", guest.Text("ValviNixShowPost.aspx?ForumID=2&TopicID=999999"));
		}

		[Fact]
		public void TheListPagesItsTopicsAndTheTopicPagesItsReplies()
		{
			var site = Member();
			string title = Unique("分页");
			Write(site, "ValviNixPost.aspx?ForumID=2", title, "第一页的楼主");
			int topicID = TopicID(title);
			// Ten posts fill the topic's first page; the eleventh is alone on page 2.
			for (int i = 1; i <= 10; i++)
				Site.Sql("insert into ValviNixBBS1 (RootID,ParentID,ForumID,UserName,UserID,Topic,Content,PublicTime,Length,Orders,Layer,AuthorIP,Expression,IsSign,IsEmail,IsBest,IsLocked,IsUpLoad,UBBCodes)"
					+ " values (" + topicID + "," + topicID + ",2,'admin',1,'第" + i + "个','回复" + i + "号',datetime('now','localtime'),4," + i + ",2,'127.0.0.1','',0,0,0,0,0,',39,')");
			// Raw inserts leave ReplyCount unchanged, so it is set to 10 to match the rows just
			// added.
			Site.Sql("update ValviNixTopic set ReplyCount=10 where TopicID=" + topicID);
			string topicPage = "ValviNixShowPost.aspx?ForumID=2&TopicID=" + topicID;
			string first = site.Text(topicPage);
			Assert.Contains("回复9号", first);
			Assert.DoesNotContain("回复10号", first);
			// The first page links to page 2 with single-quoted hrefs.
			Assert.Contains("&Page=2'>2</a>", first);
			string second = site.Text(topicPage + "&Page=2");
			Assert.Contains("回复10号", second);
			// Floor numbers keep counting across pages, so the tenth reply is floor 10 on page 2.
			Assert.Contains("第<font class=\"FontClass1\">10</font>楼", second);
			// The topic list shows an inline page link for a topic that spans two pages.
			Assert.Contains("&TopicID=" + topicID + "&Page=2\"><font class=FontClass1> 2 </font>", site.Text(Board));

			// Twenty older topics fill at least the list's first page, whatever else the board holds: the
			// oldest is on the last page, and the newest topics stay on the first.
			string filler = Unique("填充");
			// Filler i gets a LastPostTime one day and i minutes ago. Filler 19 therefore has the
			// oldest time of the batch and sorts last.
			for (int i = 0; i < 20; i++)
				Site.Sql("insert into ValviNixTopic (Title,ForumID,ReplyCount,UserName,UserID,PublicTime,ReadCount,Expression,VoteCount,LastPostTime,TopicType,TopicScore,MarkUser,IsTop,IsLocked,IsBest,IsVote,IsReading,TopicMode,PostTable,VoteID)"
					+ " values ('" + filler + i + "',2,0,'admin',1,datetime('now','localtime','-1 day'),0,'',0,datetime('now','localtime','-1 day','-" + i + " minutes'),0,0,0,0,0,0,0,0,0,'ValviNixBBS1',0)");
			// Counts non-top topics in board 2 and rounds up to pages of 20 with integer
			// arithmetic. For example, 45 topics give (45 + 19) / 20 = 3 pages.
			int pages = (int.Parse(Site.Sql("select count(*) from ValviNixTopic where ForumID=2 and IsTop=0")) + 19) / 20;
			string list = site.Text(Board);
			Assert.Contains(">" + title + "</a>", list);
			Assert.DoesNotContain(">" + filler + "19</a>", list);
			Assert.Contains("href='" + Board + "&Page=2'", list);
			Assert.Contains(">" + filler + "19</a>", site.Text(Board + "&Page=" + pages));
		}

		[Fact]
		public void ABoardThatAsksForTheVerificationCodeTakesOnlyTheRightOne()
		{
			// Board 9090 is board 2 with setting 48 (verification code for posts) on; the boards are cached
			// until a post is saved, so a post in board 2 brings it in and, at the end, takes it out again.
			var site = Member();
			// Forum_Setting is a comma-separated list. Slot 48 is changed on a copy of board 2's
			// values.
			string[] setting = Site.Sql("select Forum_Setting from ValviNixForum where ForumID=2").Split(',');
			setting[48] = "1";
			// INSERT ... SELECT copies board 2's row into a new board 9090 with the edited setting
			// string. It gets an empty master list and zeroed counters.
			Site.Sql("insert into ValviNixForum (ForumID,ForumName,ForumReadme,ClassParentID,ParentID,ParentStr,ForumDepth,ClassOrders,ForumOrders,ForumChild,TotalPost,TotalTopic,TodayPost,LastPostInfo,LastDate,AreaTopList,SkinID,StyleID,ForumAds,Forum_Setting,Forum_UserSetting,ForumMaster,ForumUsers,ForumPic,CustomSetting)"
				+ " select 9090,'验证版面','',ClassParentID,ParentID,ParentStr,ForumDepth,ClassOrders,ForumOrders+1,0,0,0,0,'$0$9090$$0$0$2024-01-01 00:00:00$',LastDate,'',SkinID,StyleID,ForumAds,'" + string.Join(",", setting) + "',Forum_UserSetting,'','','','' from ValviNixForum where ForumID=2");
			// The finally block removes board 9090 and reloads the boards even when an assertion
			// fails, so later tests never see the extra board.
			try
			{
				Write(site, "ValviNixPost.aspx?ForumID=2", Unique("刷新版面"), "让版面重新读取");
				string form = "ValviNixPost.aspx?ForumID=9090";
				// With the setting on, the posting form embeds the code image.
				Assert.Contains("src=\"/ValviNixGetCode.aspx\"", site.Text(form));
				Assert.Contains("验证码错误", Write(site, form, Unique("错码"), "验证码不对", "InputCode", "zzzz"));

				// The code is read from an image fetched through this same Site. The server checks
				// it against this visitor's session.
				string code = Site.ReadCode(Site.Body(site.Get("ValviNixGetCode.aspx")));
				string title = Unique("对码");
				Assert.Contains("你可以选择以下操作", Write(site, form, title, "验证码对了", "InputCode", code));
				// The accepted topic was saved in board 9090, not board 2.
				Assert.Equal("9090", Site.Sql("select ForumID from ValviNixTopic where Title='" + title + "'"));
			}
			finally
			{
				Site.Sql("delete from ValviNixForum where ForumID=9090");
				Write(site, "ValviNixPost.aspx?ForumID=2", Unique("刷新版面"), "让版面重新读取");
			}
		}

		// ---------------------------------------------------------------- helpers

		internal static Site Member()
		{
			var site = new Site();
			// Signs in with LogIn's default admin account and fails the test at once if the login
			// message is missing.
			Assert.Contains("登陆成功", site.LogIn());
			return site;
		}

		internal static string Unique(string prefix)
		{
			// Appends the first 8 hex digits of a new GUID. For example, prefix "投票" becomes "投票"
			// followed by eight digits.
			return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
		}

		internal static int TopicID(string title)
		{
			// Doubles single quotes to build the SQL literal. If no row matches, Sql returns an
			// empty string and int.Parse throws.
			return int.Parse(Site.Sql("select TopicID from ValviNixTopic where Title='" + title.Replace("'", "''") + "'"));
		}

		static int FirstPost(int topicID)
		{
			// The root post of a topic is the one with ParentID 0.
			return int.Parse(Site.Sql("select PostID from ValviNixBBS1 where RootID=" + topicID + " and ParentID=0"));
		}

		/// <summary>Fills a posting form (ValviNixPost) with its title and text, plus any other fields, and presses Submit.</summary>
		internal static string Write(Site site, string page, string title, string text, params string[] fields)
		{
			// The editor is a textarea and the topic mode an upper-case <Select> (DropDownDissertation), which
			// Site.Post does not read: the one is named in full here, the other given its first option.
			string editor = Regex.Match(site.Text(page), "<textarea[^>]*name=\"([^\"]*MyValviNixEditor)\"").Groups[1].Value;
			// Fails early when the page has no editor textarea.
			Assert.NotEqual("", editor);
			// Extra field pairs come after the fixed ones. Submit assigns pairs in order, so a
			// later pair for the same field wins. The editor name is HTML-decoded because it was
			// read raw from the markup.
			return site.Post(page, "Submit", new[] { "Title", title, HttpUtility.HtmlDecode(editor), text, "TopicMode", "0" }.Concat(fields).ToArray());
		}

		static string VoteButton(string html)
		{
			// Answers an empty string when the page has no vote button.
			return Regex.Match(html, "<input type=\"submit\" name=\"([^\"]*)\" value=\"投 票\"").Groups[1].Value;
		}

		/// <summary>Sends a file through the upload frame (ValviNixPostUpLoad.aspx) and answers the frame.</summary>
		internal static string Upload(Site site, string fileName, byte[] data)
		{
			// Always posts to the upload frame of board 2.
			return site.Upload("ValviNixPostUpLoad.aspx?ForumID=2", fileName, data);
		}
	}
}
