/*
 * Reads and writes the ValviNixLog table. InsertLog builds a single INSERT from a
 * Components.ValviNixLog and stamps PublicTime with the server clock. Log_List returns one page of
 * rows, newest LogID first and optionally filtered by type, along with the total count. Log_Delete
 * and Log_Clear remove only entries older than three days, then record their own action through
 * InsertLog with LogType 1, and strings pass through SqlText while numbers are concatenated as is.
 */
namespace ValviNix.BBS.Data.Admin
{
	using System;
	using System.Data;
	using System.Data.SqlTypes;
	using System.Data.SqlClient;

	using ValviNix.Config;
	using ValviNix.BBS.Components;

	/// <summary>
	/// Db.
	/// </summary>
	public class ValviNixLog : BaseData
	{
		/// <summary>
		/// 添加日志
		/// </summary>
		/// <param name="log">log</param>
		public void InsertLog( ValviNix.BBS.Components.ValviNixLog log )
		{
			string sqlQuery;

			sqlQuery = "Insert Into ValviNixLog ";

			sqlQuery += "(PostID,ForumID,Oobject,Author,Content,PublicTime,AuthorIP,LogType)";

			sqlQuery += " Values ";

			// DateTime.Now is turned into text with the current culture's default format and
			// quoted, and the numeric fields use their plain ToString; the database has to accept
			// that date text as a date.
			sqlQuery 	+= "(" + log.PostID + "," + log.ForumID + ",'" + SqlText( log.Oobject ) + "','" + SqlText( log.Author ) + "','" + SqlText( log.Content ) + "','" + System.DateTime.Now + "','" + SqlText( log.AuthorIP ) + "'," + log.LogType + ")";

			this.ExecuteNonQuery( sqlQuery );
		}

		/// <summary>
		/// 返回日志列表
		/// </summary>
		/// <param name="logType">日志类型, 0全部,1登录日志,2积分日志,3管理日志</param>
		/// <param name="currentPage">页码</param>
		/// <param name="pageSize">每页数量</param>
		/// <returns>ValviNixCollection 集合</returns>
		public Components.ValviNixCollection Log_List( byte logType, int currentPage, int pageSize )
		{
			System.Data.DataSet myDataSet;

			string sqlQuery, sqlCount;

			sqlQuery = "Select LogID,PostID,ForumID,Oobject,Author,Content,PublicTime,AuthorIP,LogType From ValviNixLog";

			sqlCount = "Select Count(*) From ValviNixLog";

			// A logType of 0 means no filter; otherwise both queries get the same Where clause so
			// Counts matches the filtered rows, e.g. 3 gives "... Where LogType=3 Order By LogID
			// Desc" and "... Where LogType=3".
			if(logType == 0) sqlQuery += " Order By LogID Desc";
			else
			{
				sqlQuery += " Where LogType=" + logType + " Order By LogID Desc";
				sqlCount += " Where LogType=" + logType;
			}

			ValviNix.BBS.Components.ValviNixLog valvinixLog = null;
			ValviNix.BBS.Components.ValviNixCollection valvinixCollection = new ValviNix.BBS.Components.ValviNixCollection();
			DataRow myRow;
			// Only the rows for the requested page land in the table "TempLogList"; the loop below
			// reads columns by position, so their order must match the Select list.
			myDataSet = this.DataSet(sqlQuery, "TempLogList", currentPage, pageSize); //取得数据集
			for(int rownum=0;rownum<myDataSet.Tables["TempLogList"].Rows.Count;rownum++)
			{
				myRow = myDataSet.Tables["TempLogList"].Rows[rownum];
				valvinixLog = new ValviNix.BBS.Components.ValviNixLog();
				// These are direct casts, so a DBNull in any column throws InvalidCastException,
				// and LogType must come back boxed as a byte for the unboxing to succeed.
				valvinixLog.LogID = (int)myRow[0];
				valvinixLog.PostID = (int)myRow[1];
				valvinixLog.ForumID = (int)myRow[2];
				valvinixLog.Oobject = (string)myRow[3];
				valvinixLog.Author = (string)myRow[4];
				valvinixLog.Content = (string)myRow[5];
				valvinixLog.PublicTime = (System.DateTime)myRow[6];
				valvinixLog.AuthorIP = (string)myRow[7];
				valvinixLog.LogType = (byte)myRow[8];
				valvinixCollection.Add(valvinixLog);
			}
			myRow = null;
			myDataSet.Clear();
			myDataSet.Dispose();
			myDataSet = null;
			valvinixLog = null;

			// The count runs separately from the page query, so Counts holds the total over all
			// pages; the result must be boxed as int for the cast.
			valvinixCollection.Counts = (int)this.ExecuteScalar( sqlCount );

			return valvinixCollection;
		}

		/// <summary>
		/// 删除日志
		/// </summary>
		/// <param name="logID">logID</param>
		public void Log_Delete( string logID )
		{
			string sqlQuery;

			// Everything except digits and commas is removed, so "12, 15;x" becomes "12,15", and
			// null becomes an empty list.
			logID = System.Text.RegularExpressions.Regex.Replace( logID ?? "", "[^0-9,]", "" );
	
			// Listed IDs no more than three days old are kept, and the log entry below is written
			// even when nothing matched.
			sqlQuery = "Delete From ValviNixLog Where LogID In (" + logID + ") And Datediff('d',PublicTime,Now()) > 3";

			this.ExecuteNonQuery( sqlQuery );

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
			log.Content = "删除日志成功。";
			valvinixLog.InsertLog( log );
			log = null;
			valvinixLog = null;
			valvinixUser = null;
		}

		/// <summary>
		/// 清空日志
		/// </summary>
		/// <param name="logType">logType</param>
		public void Log_Clear( byte logType )
		{
			string sqlQuery;
	
			// The same three-day limit applies; logType 0 clears every type, and the entry
			// recorded below is inserted after the delete, so it is kept.
			sqlQuery = "Delete From ValviNixLog Where Datediff('d',PublicTime,Now()) > 3";
			if(logType>0)sqlQuery += " And LogType=" + logType;

			this.ExecuteNonQuery( sqlQuery );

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
			log.Content = "清空日志成功。";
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
			return value == null ? value : value.Replace( "'", "''" );
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		public ValviNixLog() {}
	}
}
