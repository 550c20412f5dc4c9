/*
 * Manages the post tables registered in ValviNixList. Adding one inserts a list row, then creates
 * a physical table and four indexes under the bracketed name. Deleting removes the row, the table
 * and the related ValviNixBest and ValviNixTopic rows, and Default moves the IsDefault flag and
 * ValviNixBBSInfo.DefaultTable. After its SQL, each public method drops the
 * "ValviNixListCollection" cache entry, calls Globals.IHDLabBBS.ValviNixList(), and writes a log
 * entry through ValviNixLog.InsertLog with the current user, page name and IP from Config. Names
 * reach the SQL text through SqlText for quoted literals and TableName for identifiers.
 */
namespace ValviNix.BBS.Data.Admin
{
	using System;
	using System.Web;
	using System.Web.Caching;
	using System.Runtime.InteropServices;
	
	using ValviNix.Config;
	using ValviNix.ValviNixCache;
	using ValviNix.BBS;
	using ValviNix.BBS.Globals;

	/// <summary>
	/// Db.
	/// </summary>
	public class ValviNixList : BaseData
	{
		/// <summary>
		/// 添加数据表
		/// </summary>
		/// <param name="valvinixList">valvinixList</param>
		public void ValviNixList_Add( ValviNix.BBS.Components.ValviNixList valvinixList )
		{
			string sqlQuery;
			// TableName runs before any SQL, so a null or empty name, or one containing a bracket,
			// throws ArgumentException and nothing is inserted or created.
			string tableName = TableName( valvinixList.ValviNixName );
	
			// New tables start with no posts and never as the default; ValviNixList_Default is the
			// only place that sets IsDefault.
			sqlQuery = "Insert Into ValviNixList (ValviNixName,ValviNixReadme,PostCount,IsDefault) Values ('" + SqlText( valvinixList.ValviNixName ) + "','" + SqlText( valvinixList.ValviNixReadme ) + "',0,0)";

			this.ExecuteNonQuery( sqlQuery );

			//添加表
			sqlQuery = "CREATE TABLE " + tableName + " (\r\n						PostID int IDENTITY (1, 1) NOT NULL CONSTRAINT PrimaryKey PRIMARY KEY,\r\n						RootID int Default 0 ,\r\n						ParentID int Default 0 ,\r\n						ForumID int Default 0 ,\r\n						UserName varchar (50) ,\r\n						UserID int Default 0 ,\r\n						Topic varchar (255) ,\r\n						Content text ,\r\n						PublicTime datetime Default Now() ,\r\n						Length int Default 0 ,\r\n						Orders int Default 0 ,\r\n						Layer int Default 0 ,\r\n						AuthorIP varchar (50) ,\r\n						Expression varchar (50) ,\r\n						IsSign tinyint Default 0 ,\r\n						IsEmail tinyint Default 0 ,\r\n						PostBuyUser text ,\r\n						IsBest tinyint Default 0 ,\r\n						IsLocked int Default 0 ,\r\n						IsUpLoad tinyint Default 0 ,\r\n						UBBCodes varchar (255) )";

			// The new table gets an identity key PostID starting at 1, and most numeric columns
			// default to 0; the \r\n and tabs only lay out the SQL text, so a name such as Posts2
			// yields CREATE TABLE [Posts2] (...).
			this.ExecuteNonQuery( sqlQuery );

			//添加索引
			sqlQuery = "CREATE  INDEX newpostid ON " + tableName + "(UserID)";

			this.ExecuteNonQuery( sqlQuery );

			// The index names are fixed, so every post table carries indexes with the same names,
			// each keyed on RootID plus ForumID, ParentID or Orders.
			sqlQuery = "CREATE  INDEX ShowPost ON " + tableName + "(RootID, ForumID)";

			this.ExecuteNonQuery( sqlQuery );

			sqlQuery = "CREATE  INDEX quickreply ON " + tableName + "(RootID, ParentID)";

			this.ExecuteNonQuery( sqlQuery );

			sqlQuery = "CREATE  INDEX quickreply2 ON " + tableName + "(RootID, Orders)";

			this.ExecuteNonQuery( sqlQuery );
			
			// The cache entry is dropped only after all the SQL has run and before
			// Globals.IHDLabBBS.ValviNixList() is called; Delete and Default end with the same
			// pair of steps.
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject( "ValviNixListCollection" );
			Globals.IHDLabBBS.ValviNixList();

			ValviNix.BBS.Components.ValviNixUsers valvinixUsers = new ValviNix.BBS.Components.ValviNixUsers();
			// GetUser is read only to fill log.Author below; if it yields null, reading UserName
			// throws NullReferenceException after the table already exists.
			ValviNix.BBS.Components.ValviNixUser valvinixUser = valvinixUsers.GetUser;
			valvinixUsers = null;

			// Inside this namespace the unqualified ValviNixLog is the data class with InsertLog,
			// while the fully qualified Components.ValviNixLog is the entry object it stores; the
			// two classes share a name.
			ValviNixLog valvinixLog = new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog log = new ValviNix.BBS.Components.ValviNixLog();

			// Every admin action in these files records LogType 1 with PostID and ForumID 0.
			log.LogType = 1;
			log.PostID = 0;
			log.ForumID = 0;
			log.Oobject = Config.CurrentPageName();
			log.Author = valvinixUser.UserName;
			log.AuthorIP = Config.UserTrueIP();
			// The message is a fixed text with the table name inserted; InsertLog applies SqlText
			// to it.
			log.Content = "添加数据表" + valvinixList.ValviNixName + "成功。";
			valvinixLog.InsertLog( log );
			log = null;
			valvinixLog = null;
			valvinixUser = null;
		}

		/// <summary>
		/// 删除数据表
		/// </summary>
		/// <param name="valvinixName">valvinixName</param>
		public void ValviNixList_Delete( string valvinixName )
		{
			// Removes the list row and the table first, then best-post rows, and topic rows last.
			// The best-post delete finds its rows through ValviNixTopic, so it must run before the
			// topic rows are removed.
			string sqlQuery;
			// Validating here means a name with a bracket throws before the list row is deleted,
			// leaving the row, the table and the topics all in place.
			string tableName = TableName( valvinixName );
			//删除列表
			sqlQuery = "Delete From ValviNixList Where ValviNixName='" + SqlText( valvinixName ) + "'";

			this.ExecuteNonQuery( sqlQuery );

			//删除表
			sqlQuery = "Drop Table " + tableName;

			// The table is dropped by its bracketed identifier, while the list row above was
			// matched by the quote-escaped literal of the same name.
			this.ExecuteNonQuery( sqlQuery );

			//删除精华
			sqlQuery = "Delete From ValviNixBest Where RootID In (Select TopicID From ValviNixTopic Where PostTable='" + SqlText( valvinixName ) + "')";

			this.ExecuteNonQuery( sqlQuery );

			//删除文章
			sqlQuery = "Delete From ValviNixTopic Where PostTable='" + SqlText( valvinixName ) + "'";

			this.ExecuteNonQuery( sqlQuery );

			ValviNix.ValviNixCache.ValviNixCache.RemoveObject( "ValviNixListCollection" );
			Globals.IHDLabBBS.ValviNixList();

			ValviNix.BBS.Components.ValviNixUsers valvinixUsers = new ValviNix.BBS.Components.ValviNixUsers();
			ValviNix.BBS.Components.ValviNixUser valvinixUser = valvinixUsers.GetUser;
			valvinixUsers = null;

			ValviNixLog valvinixLog = new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog log = new ValviNix.BBS.Components.ValviNixLog();

			log.LogType = 1;
			log.PostID = 0;
			log.ForumID = 0;
			log.Oobject = Config.CurrentPageName();
			log.Author = valvinixUser.UserName;
			log.AuthorIP = Config.UserTrueIP();
			log.Content = "删除数据表" + valvinixName + "成功。";
			valvinixLog.InsertLog( log );
			log = null;
			valvinixLog = null;
			valvinixUser = null;
		}

		/// <summary>
		/// 设置默认数据表
		/// </summary>
		/// <param name="valvinixName">valvinixName</param>
		public void ValviNixList_Default( string valvinixName )
		{
			// At most one row has IsDefault=1: all flags are cleared, then one is set. If the name
			// matches no row, no table is left marked as default, yet ValviNixBBSInfo still gets
			// the name.
			string sqlQuery;
	
			//设置默认数据表
			sqlQuery = "Update ValviNixList Set IsDefault=0 Where IsDefault=1";

			this.ExecuteNonQuery( sqlQuery );

			//设置默认数据表
			sqlQuery = "Update ValviNixList Set IsDefault=1 Where ValviNixName='" + SqlText( valvinixName ) + "'";

			this.ExecuteNonQuery( sqlQuery );

			//组件默认表格ID
			sqlQuery = "Update ValviNixBBSInfo Set DefaultTable='" + SqlText( valvinixName ) + "'";

			// This update has no Where clause, so it sets DefaultTable on every ValviNixBBSInfo
			// row.
			this.ExecuteNonQuery( sqlQuery );

			ValviNix.ValviNixCache.ValviNixCache.RemoveObject( "ValviNixListCollection" );
			Globals.IHDLabBBS.ValviNixList();

			//从缓存取得论坛配置信息
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject( "GetDefaultInfo" );
			// The "GetDefaultInfo" entry is also dropped because ValviNixBBSInfo.DefaultTable has
			// just changed; the list cache alone would not reflect it.
			Globals.IHDLabBBS.GetDefaultInfo();

			ValviNix.BBS.Components.ValviNixUsers valvinixUsers = new ValviNix.BBS.Components.ValviNixUsers();
			ValviNix.BBS.Components.ValviNixUser valvinixUser = valvinixUsers.GetUser;
			valvinixUsers = null;

			ValviNixLog valvinixLog = new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog log = new ValviNix.BBS.Components.ValviNixLog();

			log.LogType = 1;
			log.PostID = 0;
			log.ForumID = 0;
			log.Oobject = Config.CurrentPageName();
			log.Author = valvinixUser.UserName;
			log.AuthorIP = Config.UserTrueIP();
			log.Content = "设置默认数据表为" + valvinixName + "成功。";
			valvinixLog.InsertLog( log );
			log = null;
			valvinixLog = null;
			valvinixUser = null;
		}

		/// <summary>
		/// 转义SQL字符串
		/// </summary>
		/// <param name="value">value</param>
		/// <returns>转义后的字符串</returns>
		private static string SqlText( string value )
		{
			// Doubles each single quote so the value can sit inside a '...' literal, e.g. O'Brien
			// becomes O''Brien; null is returned unchanged, and concatenating it adds nothing,
			// giving '' in the SQL.
			return value == null ? value : value.Replace( "'", "''" );
		}

		/// <summary>
		/// 返回带方括号的表名
		/// </summary>
		/// <param name="value">value</param>
		/// <returns>表名</returns>
		private static string TableName( string value )
		{
			// A '[' or ']' could end the bracketed identifier early, so any name containing either
			// is refused; "Posts 2" becomes "[Posts 2]", while "a]b" throws.
			if( string.IsNullOrEmpty( value ) || value.IndexOfAny( new char[] { '[', ']' } ) >= 0 )
				throw new ArgumentException( "Invalid table name.", "value" );
			return "[" + value + "]";
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public ValviNixList() {}
	}
}
