/*
 * Drives the admin data pages through a signed-in administrator session and checks each outcome
 * twice: in the message page the site redirects to, and directly in the SQLite file through
 * Site.Sql. Message URL-decodes that last address because results arrive as query text on
 * ValviNix_Message.aspx. Names made by Unique carry eight random hex digits, so objects from
 * earlier runs don't clash. Tests that add a post table or change the default table undo that in
 * finally blocks.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace ValviNix.Tests
{
	/// <summary>The admin area's database jobs: backup and restore, compaction, post tables, space, moving topics, SQL.</summary>
	public class AdminDataJobTests
	{
		const string Data = "admin/ValviNix_Data.aspx";
		const string Tables = Data + "?Action=Set";
		static readonly string Db = Path.Combine(Site.Root, "Database", "ValviNixBBS.db");

		static string Message(Site site)
		{
			return HttpUtility.UrlDecode(site.LastUrl);
		}

		static string Unique(string prefix)
		{
			return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
		}

		/// <summary>Adds a post table through the table page.</summary>
		static string AddTable(Site site)
		{
			string name = Unique("ValviNixT");
			site.Post(Tables, "Submit_Add", "ValviNixName", name, "ValviNixReadme", "测试数据表");
			Assert.Contains("MessageType=1&Messages=添加数据表" + name + "成功。", Message(site));
			return name;
		}

		static void DeleteTable(Site site, string name)
		{
			// Deletion is a plain GET; callers read its result from Message, since it may succeed,
			// refuse the default table or report a missing one.
			site.Text(Tables + "&ReAction=delhdlab&ValviNixName=" + name);
		}

		[Fact]
		public void ABackupRestoredBringsBackTheOldState()
		{
			var site = AdminJobTests.Admin();
			string backup = Unique("backup") + ".db";
			site.Post(Data + "?Action=BackUp", "Submit", "DataBase", backup);
			Assert.Contains("MessageType=1&Messages=备份系统数据库成功。", Message(site));
			// Only lengths are compared: the backup must be the same size as the live file.
			Assert.Equal(File.ReadAllBytes(Db).Length, File.ReadAllBytes(Path.Combine(Site.Root, "DataBackUp", backup)).Length);
			string logs = Site.Sql("select count(*) from ValviNixLog");

			string table = Unique("Gone");
			site.Post("admin/ValviNix_ExecuteSql.aspx", "Submit_Sql", "ExecuteSql", "Create Table " + table + " (Note varchar(9))");
			Assert.Equal(table, Site.Sql("select name from sqlite_master where name='" + table + "'"));

			// Restoring the backup, taken before the table existed, must remove the table again.
			site.Post(Data + "?Action=Restore", "Submit", "DataBase", backup);
			Assert.Contains("MessageType=1&Messages=恢复系统数据库成功。", Message(site));
			Assert.Equal("", Site.Sql("select name from sqlite_master where name='" + table + "'"));
			// ExecuteSql writes an admin log entry, so an unchanged count shows the log table came
			// back from the backup too.
			Assert.Equal(logs, Site.Sql("select count(*) from ValviNixLog"));
			Assert.Contains("数据表管理", site.Text(Tables));
		}

		[Fact]
		public void CompactionShrinksTheFileAndKeepsTheData()
		{
			var site = AdminJobTests.Admin();
			// Inserts 300 rows of 1000 random bytes, about 300 KB, then drops them, leaving free
			// pages inside the file that compaction must give back.
			Site.Sql("create table Junk15 (x); insert into Junk15 select randomblob(1000) from (with recursive n(i) as (select 1 union all select i+1 from n where i<300) select i from n); drop table Junk15;");
			long before = new FileInfo(Db).Length;
			string menus = Site.Sql("select count(*) from ValviNixMenu");

			string page = site.Text(Data + "?Action=Compress");
			Assert.Contains("value=\"/Database/ValviNixBBS.db\"", page);
			site.Submit(page, "Submit");
			Assert.Contains("MessageType=1&Messages=压缩系统数据库成功。", Message(site));
			// The file must lose more than 250000 of the roughly 300000 bytes freed above; on
			// failure the message shows both sizes.
			Assert.True(new FileInfo(Db).Length < before - 250000, "not compacted: " + before + " -> " + new FileInfo(Db).Length);
			// Afterwards the file must pass SQLite's integrity check, keep every menu row and
			// report journal mode delete.
			Assert.Equal("ok", Site.Sql("pragma integrity_check"));
			Assert.Equal(menus, Site.Sql("select count(*) from ValviNixMenu"));
			Assert.Equal("delete", Site.Sql("pragma journal_mode"));
		}

		[Fact]
		public void ASecondPostTableMadeDefaultTakesTheNewTopics()
		{
			var site = AdminJobTests.Admin();
			string name = AddTable(site);
			Assert.Contains("<td>" + name + "</td><td>测试数据表</td>", site.Text(Tables));
			// A new post table must get four indexes of its own; SQLite index names are per
			// database, so each table needs distinct ones.
			Assert.Equal("4", Site.Sql("select count(*) from sqlite_master where type='index' and tbl_name='" + name + "'"));
			string title = Unique("新表主题");
			try
			{
				site.Post(Tables, "Submit_Default", "DefaultTable", name);
				Assert.Contains("MessageType=1&Messages=设置默认数据表为" + name + "成功。", Message(site));
				Assert.Contains("name=\"DefaultTable\" value=\"" + name + "\" Checked>", site.Text(Tables));

				BoardJobTests.Write(site, "ValviNixPost.aspx?ForumID=2", title, "落在新表里");
				string topicID = Site.Sql("select TopicID from ValviNixTopic where Title='" + title + "' and PostTable='" + name + "'");
				Assert.Equal(title, Site.Sql("select Topic from " + name + " where RootID=" + topicID));
				Assert.Contains("落在新表里", site.Text("ValviNixShowPost.aspx?ForumID=2&TopicID=" + topicID));

				// While the table is the default, deletion is refused with MessageType 0.
				DeleteTable(site, name);
				Assert.Contains("MessageType=0&Messages=当前正在使用的数据表不能删除。", Message(site));
			}
			finally
			{
				// Resetting the default in finally keeps later topics in ValviNixBBS1 even when an
				// assert above fails.
				site.Post(Tables, "Submit_Default", "DefaultTable", "ValviNixBBS1");
			}
			Assert.Equal("ValviNixBBS1", Site.Sql("select DefaultTable from ValviNixBBSInfo"));
			DeleteTable(site, name);
			Assert.Contains("MessageType=1&Messages=删除数据表" + name + "成功。", Message(site));
			// One query joined with |: no table or index left under that name, no list entry, and
			// no topic with the title, so deleting a table also removed the topic whose posts it
			// held.
			Assert.Equal("0|0|0", Site.Sql("select (select count(*) from sqlite_master where tbl_name='" + name + "')||'|'||(select count(*) from ValviNixList where ValviNixName='" + name + "')||'|'||(select count(*) from ValviNixTopic where Title='" + title + "')"));
			DeleteTable(site, name);
			Assert.Contains("MessageType=0&Messages=你指定的数据表不存在。", Message(site));
		}

		[Fact]
		public void TopicsMoveToAnotherPostTableAndStillRead()
		{
			var site = AdminJobTests.Admin();
			string name = AddTable(site);
			try
			{
				string first = Unique("搬走甲"), second = Unique("搬走乙");
				BoardJobTests.Write(site, "ValviNixPost.aspx?ForumID=2", first, "甲的内容");
				BoardJobTests.Write(site, "ValviNixPost.aspx?ForumID=2", second, "乙的内容");
				string ids = Site.Sql("select group_concat(TopicID) from ValviNixTopic where Title in ('" + first + "','" + second + "')");

				string page = site.Post("admin/ValviNix_DataMove.aspx", "Submit_Move", "MoveFromTable", "ValviNixBBS1", "MoveToTable", name, "MoveNum", "2", "MoveType", "1");
				Assert.Contains("所有操作已经成功完成", page);
				Assert.Contains("document.getElementById('txt1').innerHTML=\"50\"", page);
				// Both topics must now name the new table, and "0|2" means none of their posts
				// remain in ValviNixBBS1 and both are in the new table.
				Assert.Equal(name + "|" + name, Site.Sql("select group_concat(PostTable,'|') from ValviNixTopic where TopicID in (" + ids + ")"));
				Assert.Equal("0|2", Site.Sql("select (select count(*) from ValviNixBBS1 where RootID in (" + ids + "))||'|'||(select count(*) from " + name + " where RootID in (" + ids + "))"));
				Assert.Contains("乙的内容", site.Text("ValviNixShowPost.aspx?ForumID=2&TopicID=" + ids.Split(',').Max(int.Parse)));
			}
			finally
			{
				DeleteTable(site, name);
			}
		}

		[Fact]
		public void TheSpacePageSizesEachPartOfTheSite()
		{
			var site = AdminJobTests.Admin();
			string page = site.Text(Data + "?Action=SpaceSize");
			// Collects every size printed as "> n MB<", including exponent forms such as 1.5E-05,
			// parsed with the invariant culture.
			float[] sizes = Regex.Matches(page, "> ([-0-9.E]+) MB<").Cast<Match>().Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
			Assert.Equal(9, sizes.Length);
			// Of the nine sizes the third is the database and the ninth the total; the database
			// figure must be at least the file's length and at most the total.
			float database = sizes[2], total = sizes[8];
			Assert.InRange(database * 1024 * 1024, new FileInfo(Db).Length, total * 1024 * 1024);
			Assert.Contains("src=\"/admin/Images/bar3.gif\" style=\"height:10px;width:400px;\"", page);
			Assert.StartsWith("GIF89a", Encoding.ASCII.GetString(Site.Body(site.Get("admin/Images/bar3.gif"))));
		}

		[Fact]
		public void TypedStatementsRunOneAfterAnother()
		{
			var site = AdminJobTests.Admin();
			string table = Unique("Sql");
			site.Post("admin/ValviNix_ExecuteSql.aspx", "Submit_Sql", "ExecuteSql",
				"-- 一张表\r\nCreate Table " + table + " (Note varchar(20));\r\nInsert Into " + table + " Values ('a;b');\r\nSelect Count(*) From " + table);
			Assert.Contains("MessageType=1&Messages=运行脚本成功。", Message(site));
			Assert.Equal("a;b", Site.Sql("select Note from " + table));
			Site.Sql("drop table " + table);
		}

		[Fact]
		public void AScriptRunsFromAServerFileOrFromAnUpload()
		{
			var site = AdminJobTests.Admin();
			string table = Unique("Sql");
			string file = Unique("script") + ".sql";
			// Server scripts are given by site-relative path, so the file written under DataBackUp
			// is posted as /DataBackUp/name.
			File.WriteAllText(Path.Combine(Site.Root, "DataBackUp", file), "Create Table " + table + " (Note varchar(20));\nInsert Into " + table + " Values ('file');\n");
			site.Post("admin/ValviNix_ExecuteSql.aspx", "Submit_File", "ExecuteFile", "/DataBackUp/" + file);
			Assert.Contains("MessageType=1&Messages=运行服务器上的脚本[/DataBackUp/" + file + "]成功。", Message(site));

			// The uploaded script is UTF-8 without a trailing semicolon, and its Chinese value
			// must come through decoding intact.
			site.Upload("admin/ValviNix_ExecuteSql.aspx", "local.sql", Encoding.UTF8.GetBytes("Insert Into " + table + " Values ('本地');"), "Submit_Local");
			Assert.Contains("MessageType=1&Messages=运行客户端的脚本[local.sql]成功。", Message(site));
			Assert.Equal("file|本地", Site.Sql("select group_concat(Note,'|') from " + table));
			site.Upload("admin/ValviNix_ExecuteSql.aspx", "", new byte[0], "Submit_Local");
			Assert.Contains("MessageType=0&Messages=请选择要运行的本地Sql文件。", Message(site));
			Site.Sql("drop table " + table);
		}

		[Theory]
		[InlineData(Data + "?Action=BackUp", "Submit", "请指定正确的备份数据库名称。", "DataBase", "")]
		[InlineData(Data + "?Action=BackUp", "Submit", "请指定正确的备份数据库名称。", "DataBase", "../Database/x.db")]
		[InlineData(Data + "?Action=Restore", "Submit", "请指定正确的备份数据库名称。", "DataBase", "")]
		[InlineData(Data + "?Action=Restore", "Submit", "你指定备份数据库不存在。", "DataBase", "nosuch.db")]
		[InlineData(Data + "?Action=Compress", "Submit", "请指定正确的数据库路径。", "DataBase", "")]
		[InlineData(Tables, "Submit_Add", "请输入正确的数据表名。", "ValviNixName", "", "ValviNixReadme", "介绍")]
		[InlineData(Tables, "Submit_Add", "请输入正确的数据表介绍。", "ValviNixName", "ValviNixX", "ValviNixReadme", "")]
		[InlineData(Tables, "Submit_Default", "你指定的数据表不存在。", "DefaultTable", "NoSuchTable")]
		[InlineData("admin/ValviNix_DataMove.aspx", "Submit_Move", "选择正确的数据表。", "MoveFromTable", "", "MoveToTable", "ValviNixBBS1", "MoveNum", "1")]
		[InlineData("admin/ValviNix_DataMove.aspx", "Submit_Move", "源数据表和目标数据表不能相同。", "MoveFromTable", "ValviNixBBS1", "MoveToTable", "ValviNixBBS1", "MoveNum", "1")]
		[InlineData("admin/ValviNix_ExecuteSql.aspx", "Submit_Sql", "请输入要执行的Sql语句。", "ExecuteSql", "")]
		[InlineData("admin/ValviNix_ExecuteSql.aspx", "Submit_File", "请输入要运行的Sql文件路径(相对路径)。", "ExecuteFile", "")]
		[InlineData("admin/ValviNix_ExecuteSql.aspx", "Submit_File", "请输入的Sql文件并不存在。", "ExecuteFile", "/DataBackUp/nosuch.sql")]
		public void AMistakeIsAnsweredWithItsMessage(string page, string button, string message, params string[] fields)
		{
			// fields holds name and value pairs; each row posts them with its button and expects
			// its message with MessageType 0. The "../Database/x.db" row shows a backup name
			// carrying a path is refused.
			var site = AdminJobTests.Admin();
			site.Post(page, button, fields);
			Assert.Contains("/admin/ValviNix_Message.aspx?MessageType=0&Messages=" + message, Message(site));
		}

		[Fact]
		public void TheDataPagesAreForSignedInAdministratorsOnly()
		{
			// A signed-in user who is not an administrator is sent to the message page with the
			// no-permission text.
			var site = new Site();
			site.LogIn();
			site.Text(Data + "?Action=Restore");
			Assert.Contains("您没有查看本页的权限", Message(site));
		}

	}
}
