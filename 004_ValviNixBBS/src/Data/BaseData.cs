/*
 * Runs SQL against a Jet database through one OleDb connection per ASP.NET session, kept in
 * Globals.ConnCollection under the session ID. ConnStr builds and caches the connection string.
 * OpenDataBase creates or reopens the session's connection, and CloseDataBase closes and removes
 * it. Every protected Execute*, DataSet and ValviNixDataSet helper fetches that connection by the
 * current session ID, so OpenDataBase must run first in the same session. The MakeParam helpers
 * build OleDbParameter objects for the parameterized overloads.
 */
namespace ValviNix.BBS.Data
{
	#region 引用命名空间
	using System;
	using System.Web;
	using System.Data;
	using System.Data.OleDb;
	using System.Collections;
	using ValviNix.BBS.Components;
	using ValviNix.BBS.Globals;
	using ValviNix.Config;
	using ValviNix.ValviNixCache;
	using ValviNix.XML;
	#endregion

	/// <summary>
	/// BaseData 是一个抽象类，需要创建数据访问类

	/// </summary>
	public abstract class BaseData
	{
		/// <summary>
		/// 连接字符串

		/// </summary>
		/// <returns></returns>
		public static string ConnStr()
		{
			// The string is built only when the cache has no "ConnStr" entry; later calls read the
			// cached copy.
			if(ValviNixCache.ObjectIsNull("ConnStr"))
			{
				// The database file path is the "SystemRoot" setting joined to the "DataBase"
				// setting, mapped to a physical path and placed after the Jet 4.0 provider.
				string connStr = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Config.MapPath(ValviNixXML.AppSettings("SystemRoot") + ValviNixXML.AppSettings("DataBase"));
				ValviNixCache.AddCache((object)connStr,"ConnStr","web.config");
			}			
			return (string)ValviNixCache.ReadObject("ConnStr",ReadObjectType.NoReload);
		}

		/// <summary>
		/// 打开数据库

		/// </summary>
		public static void OpenDataBase()
		{
			// Each session ID gets its own connection, so requests in one session share a
			// connection and different sessions never do.
			if(!Globals.ConnCollection.ContainsKey(HttpContext.Current.Session.SessionID))
				Globals.ConnCollection.Add(HttpContext.Current.Session.SessionID,new OleDbConnection(ConnStr()));
			else
			{
				if((OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID] == null)
					Globals.ConnCollection.Add(HttpContext.Current.Session.SessionID,new OleDbConnection(ConnStr())); 
			}

			// A connection that already exists but is closed is opened again here, so calling
			// OpenDataBase twice in one request leaves a single open connection.
			if(((OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]).State != ConnectionState.Open)
				((OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]).Open();
		}
		
		/// <summary>
		/// 关闭数据库

		/// </summary>
		public static void CloseDataBase()
		{
			// Close and Dispose run before the entry is removed, so the next OpenDataBase for this
			// session creates a fresh connection rather than reusing a disposed one.
			if(Globals.ConnCollection.ContainsKey(HttpContext.Current.Session.SessionID))
			{
				((OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]).Close();
				((OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]).Dispose();
				Globals.ConnCollection.Remove(HttpContext.Current.Session.SessionID);
			}
		}

		/// <summary>
		/// 执行SQL语句（增、删、改）

		/// </summary>
		/// <param name="SQL">直接SQL语句</param>
		protected void ExecuteNonQuery(string SQL)
		{
			// Nothing here opens the connection; it must already be open through OpenDataBase.
			OleDbCommand CMD  = new OleDbCommand(SQL,(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);
			CMD.ExecuteNonQuery();
			CMD.Dispose();
		}

		/// <summary>
		/// 执行SQL语句（增、删、改）
		/// </summary>
		/// <param name="SQL">直接SQL语句</param>
		protected void ExecuteNonQuery(string[] SQL)
		{
			OleDbCommand CMD  = null;
			// The statements run one after another on the same connection, in array order.
			for(int i=0;i<SQL.Length;i++)
			{
				CMD  = new OleDbCommand(SQL[i],(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);
				CMD.ExecuteNonQuery();
			}
			CMD.Dispose();
		}

		/// <summary>
		/// 执行SQL语句（增、删、改）

		/// </summary>
		/// <param name="Parameter">参数集合</param>
		/// <param name="SQL">SQL语句</param>
		protected void ExecuteNonQuery(OleDbParameter[] Parameter,string SQL)
		{
			OleDbCommand CMD  = new OleDbCommand(SQL , (OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);
			// Clearing first leaves the new command holding only the parameters passed in.
			CMD.Parameters.Clear();
			// OleDb binds parameters by position rather than by name, so the array order must
			// match the order of the placeholders in the SQL.
			for(int i=0;i<Parameter.Length;i++)
				CMD.Parameters.Add(Parameter[i]);

			CMD.ExecuteNonQuery();
			// Clearing after execution detaches the parameter objects from this command, so the
			// same OleDbParameter instances can be added to another command later.
			CMD.Parameters.Clear();
			CMD.Dispose();
		}

		/// <summary>
		/// 执行SQL语句（增、删、改）

		/// </summary>
		/// <param name="Parameter">参数集合</param>
		/// <param name="SQL">SQL语句</param>
		protected void ExecuteNonQuery(OleDbParameter[] Parameter,string SQL,bool isPro)
		{
			OleDbCommand CMD  = new OleDbCommand(SQL,(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);
			
			CMD.Parameters.Clear();
			for(int i=0;i<Parameter.Length;i++)
				CMD.Parameters.Add(Parameter[i]);

			CMD.ExecuteNonQuery();
			CMD.Parameters.Clear();
			CMD.Dispose();
		}

		/// <summary>
		/// 执行SQL语句（增、删、改）

		/// </summary>
		/// <param name="Parameter">参数集合</param>
		/// <param name="SQL">SQL语句</param>
		protected void ExecuteNonQuery(OleDbParameter Parameter,string SQL,bool isPro)
		{
			// Same flow as the array overload, but for exactly one parameter.
			OleDbCommand CMD  = new OleDbCommand(SQL,(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);
			CMD.Parameters.Clear();
			CMD.Parameters.Add(Parameter);
			CMD.ExecuteNonQuery();
			CMD.Parameters.Clear();
			CMD.Dispose();
		}

		/// <summary>
		/// 执行SQL语句（增、删、改）

		/// </summary>
		/// <param name="Parameter">参数集合</param>
		/// <param name="SQL">SQL语句</param>
		/// <param name="revalue">返回的参数索引号</param>
		protected ArrayList ExecuteNonQuery(OleDbParameter[] Parameter,string SQL, int[] revalue)
		{
			OleDbCommand CMD  = new OleDbCommand(SQL,(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);

			int i;
			CMD.Parameters.Clear();
			for (i = 0; i < Parameter.Length; i++)
				CMD.Parameters.Add(Parameter[i]);

			// Output parameter values are filled in only by execution, so they are read after this
			// call and before the parameters are cleared.
			CMD.ExecuteNonQuery();

			ArrayList objValue = new ArrayList();
			// Each entry of revalue is an index into the parameter array. For example, revalue {2,
			// 0} returns the values of the third and then the first parameter, in that order.
			for(int j=0;j<revalue.Length;j++)
				objValue.Add(CMD.Parameters[revalue[j]].Value);

			CMD.Parameters.Clear();
			CMD.Dispose();

			return objValue;
		}

		/// <summary>
		/// 执行SQL语句(返回SQLDataReader)

		/// </summary>
		/// <returns>表示只读向前的游标</returns>
		protected OleDbDataReader ExecuteReader(string SQL)
		{
			// The reader is returned still open, and the caller must close it, as IsForumMaster
			// does.
			OleDbCommand CMD = new OleDbCommand(SQL,(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);
			return CMD.ExecuteReader();
		}

		/// <summary>
		/// 执行SQL语句(返回SQLDataReader)

		/// </summary>
		/// <returns>表示只读向前的游标</returns>
		protected OleDbDataReader ExecuteReader(string SQL,bool IsPro)
		{
			OleDbCommand CMD = new OleDbCommand(SQL,(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);
			CMD.Parameters.Clear();
			return CMD.ExecuteReader();
		}

		/// <summary>
		/// 执行SQL语句(返回SQLDataReader)

		/// </summary>
		/// <param name="Parameter">参数集合</param>
		/// <param name="SQL">SQL语句</param>
		/// <returns></returns>
		protected OleDbDataReader ExecuteReader(OleDbParameter[] Parameter,string SQL)
		{
			OleDbCommand CMD = new OleDbCommand(SQL,(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);

			CMD.Parameters.Clear();
			for(int i=0;i<Parameter.Length;i++)
				CMD.Parameters.Add(Parameter[i]);

			// Unlike the ExecuteNonQuery overloads, the parameters stay attached to the command
			// because the reader is still using it.
			return CMD.ExecuteReader();
		}

		/// <summary>
		/// 执行SQL语句(返回SQLDataReader)

		/// </summary>
		/// <param name="Parameter">参数集合</param>
		/// <param name="SQL">SQL语句</param>
		/// <returns></returns>
		protected OleDbDataReader ExecuteReader(OleDbParameter Parameter,string SQL,bool IsPro)
		{
			OleDbCommand CMD = new OleDbCommand(SQL,(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);

			CMD.Parameters.Clear();
			CMD.Parameters.Add(Parameter);

			return CMD.ExecuteReader();
		}

		/// <summary>
		/// 执行SQL语句(如果有记录返回第一行第一列对象)

		/// </summary>
		/// <param name="SQL">SQL语句</param>
		/// <returns></returns>
		protected object ExecuteScalar(string SQL)
		{
			OleDbCommand CMD = new OleDbCommand(SQL,(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);
			// Returns the first column of the first row, or null when the query returns no rows.
			return CMD.ExecuteScalar();
		}
        
		/// <summary>
		/// 执行SQL语句(如果有记录返回第一行第一列对象)

		/// </summary>
		/// <param name="Parameter">参数集合</param>
		/// <param name="SQL">SQL语句</param>
		/// <returns></returns>
		protected object ExecuteScalar(OleDbParameter Parameter,string SQL)
		{
			OleDbCommand CMD = new OleDbCommand(SQL,(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);
			
			CMD.Parameters.Clear();
			CMD.Parameters.Add(Parameter);
			return CMD.ExecuteScalar();	
		}

		/// <summary>
		/// 执行SQL语句(如果有记录返回第一行第一列对象)

		/// </summary>
		/// <param name="Parameter">参数集合</param>
		/// <param name="SQL">SQL语句</param>
		/// <returns></returns>
		protected object ExecuteScalar(OleDbParameter Parameter,string SQL,bool IsPro)
		{
			OleDbCommand CMD = new OleDbCommand(SQL,(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);
			
			CMD.Parameters.Clear();
			CMD.Parameters.Add(Parameter);
			return CMD.ExecuteScalar();	
		}

		/// <summary>
		/// 执行SQL语句(如果有记录返回第一行第一列对象)

		/// </summary>
		/// <param name="Parameter">参数集合</param>
		/// <param name="SQL">SQL语句</param>
		/// <returns></returns>
		protected object ExecuteScalar(OleDbParameter[] Parameter,string SQL)
		{
			OleDbCommand CMD = new OleDbCommand(SQL,(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);
			
			CMD.Parameters.Clear();
			for(int i=0;i<Parameter.Length;i++)
				CMD.Parameters.Add(Parameter[i]);
			return CMD.ExecuteScalar();	
		}

		/// <summary>
		/// 执行SQL语句(如果有记录返回第一行第一列对象)

		/// </summary>
		/// <param name="Parameter">参数集合</param>
		/// <param name="SQL">SQL语句</param>
		/// <returns></returns>
		protected object ExecuteScalar(OleDbParameter[] Parameter,string SQL,bool IsPro)
		{
			OleDbCommand CMD = new OleDbCommand(SQL,(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);
			
			CMD.Parameters.Clear();
			for(int i=0;i<Parameter.Length;i++)
				CMD.Parameters.Add(Parameter[i]);
			return CMD.ExecuteScalar();	
		}

		/// <summary>
		/// 检查字符串值并在给字符串赋值（如果为空则返回DBNull.Value）

		/// </summary>
		/// <param name="text">被检查字符串</param>
		/// <returns></returns>
		protected object CheckForNullString(string text)
		{
			// null, "" and whitespace-only text such as "   " all become DBNull.Value. Any other
			// text is returned untrimmed, exactly as passed.
			if(text == null || text.Trim().Length == 0)
				return DBNull.Value;
			else
				return text;
		}

		/// <summary>
		/// 生成存储过程参数

		/// </summary>
		/// <param name="ParamName">参数名称</param>
		/// <param name="Value">参数值</param>
		/// <returns></returns>
		protected OleDbParameter MakeInParam(string ParamName, Object Value)
		{
			// No OleDbType is given, so the provider infers the type from the runtime type of
			// Value.
			return new OleDbParameter(ParamName, Value); 
		}

		/// <summary>
		/// 生成存储过程参数

		/// </summary>
		/// <param name="ParamName">参数名称</param>
		/// <param name="DbType">参数类型</param>
		/// <param name="Size">参数大小</param>
		/// <param name="Value">参数值</param>
		/// <returns></returns>
		protected OleDbParameter MakeInParam(string ParamName,  OleDbType DbType, int Size, object Value)
		{
			// Fixes the direction to Input; size handling and value assignment follow MakeParam.
			return MakeParam(ParamName, DbType, Size,ParameterDirection.Input , Value);
		}

		/// <summary>
		/// 生成存储过程参数

		/// </summary>
		/// <param name="ParamName">参数名称</param>
		/// <param name="DbType">参数类型</param>
		/// <param name="Size">参数大小</param>
		/// <returns></returns>
		protected OleDbParameter MakeOutParam(string ParamName, OleDbType DbType, int Size)
		{
			// Passes a null value so that MakeParam leaves the output parameter's Value unset.
			return this.MakeParam(ParamName, DbType, Size, ParameterDirection.Output,null);
		}

		/// <summary>
		/// 生成存储过程参数

		/// </summary>
		/// <param name="ParamName">参数名称</param>
		/// <param name="DbType">参数类型</param>
		/// <param name="Size">参数大小</param>
		/// <param name="Direction">参数方向</param>
		/// <param name="Value">参数值</param>
		/// <returns></returns>
		protected OleDbParameter MakeParam(string ParamName,OleDbType DbType,Int32 Size,ParameterDirection Direction,object Value)
		{
			OleDbParameter param;
			// A Size of 0 or less uses the constructor without a size, leaving the provider's
			// default for that type.
			if(Size > 0)
				param = new OleDbParameter(ParamName, DbType, Size);
			else
			{
				param = new OleDbParameter(ParamName, DbType);
			}
			param.Direction = Direction;
			// Value is skipped only for an Output parameter with a null value. For example,
			// MakeOutParam("@Id", OleDbType.Integer, 4) leaves Value unset, while an Input
			// parameter with a null value still gets Value = null.
			if (!(Direction == ParameterDirection.Output)|| !(Value==null))
				param.Value = Value;
			return param;
		}

		/// <summary>
		/// 返回DataSet

		/// </summary>
		/// <param name="SQL">SQL语法语句或者是存储过程名称</param>
		/// <param name="TableName">表名</param>
		/// <returns>返回DataSet数据集</returns>
		protected DataSet DataSet(string SQL,string TableName)
		{
			DataSet Ds = new DataSet();
			OleDbDataAdapter DataAdp = new OleDbDataAdapter(SQL,(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);
			// The adapter opens and closes the connection itself only when it finds it closed;
			// after OpenDataBase it uses the open session connection.
			DataAdp.Fill(Ds,TableName);
			DataAdp.Dispose();
			DataAdp = null;

			return Ds;
		}

		/// <summary>
		/// 返回DataSet

		/// </summary>
		/// <param name="SQL">SQL语法语句或者是存储过程名称</param>
		/// <param name="CurrentPage">当前页</param>
		/// <param name="PageSize">每页记录数</param>
		/// <param name="TableName">表名</param>
		/// <returns>返回分页的DataSet数据集</returns>
		protected DataSet DataSet(string SQL,string TableName,int CurrentPage,int PageSize)
		{
			// CurrentPage is 1-based. With CurrentPage 3 and PageSize 20, StartRecord is 40, so
			// the table gets records 41 to 60 of the result.
			int StartRecord = (CurrentPage-1) * PageSize;

			DataSet Ds = new DataSet();
		
			OleDbDataAdapter DataAdp = new OleDbDataAdapter(SQL,(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);
			// Fill still runs the full query and then keeps only PageSize rows starting at
			// StartRecord, so later pages still read every earlier row.
			DataAdp.Fill(Ds,StartRecord,PageSize,TableName);
			DataAdp.Dispose();
			DataAdp = null;

			return Ds;
		}

		/// <summary>
		/// 返回HDLabDataSet

		/// </summary>
		/// <param name="SQL">SQL语法语句或者是存储过程名称</param>
		/// <param name="TableName">表名</param>
		/// <returns>返回DataSet数据集</returns>
		protected ValviNixDataSet ValviNixDataSet(string SQL,string TableName)
		{
			ValviNixDataSet Ds = new ValviNixDataSet();
			OleDbDataAdapter DataAdp = new OleDbDataAdapter(SQL,(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);
			// Same as DataSet(SQL, TableName), but fills a ValviNixDataSet instance.
			DataAdp.Fill(Ds,TableName);
			DataAdp.Dispose();
			DataAdp = null;

			return Ds;
		}

		/// <summary>
		/// 返回HDLabDataSet

		/// </summary>
		/// <param name="SQL">SQL语法语句或者是存储过程名称</param>
		/// <param name="CurrentPage">当前页</param>
		/// <param name="PageSize">每页记录数</param>
		/// <param name="TableName">表名</param>
		/// <returns>返回分页的DataSet数据集</returns>
		protected ValviNixDataSet ValviNixDataSet(string SQL,string TableName,int CurrentPage,int PageSize)
		{
			int StartRecord = 0;

			// Same paging arithmetic as the DataSet overload: page 1 starts at record 0.
			StartRecord = (CurrentPage-1) * PageSize;
			ValviNixDataSet Ds = new ValviNixDataSet();
			OleDbDataAdapter DataAdp = new OleDbDataAdapter(SQL,(OleDbConnection)Globals.ConnCollection[HttpContext.Current.Session.SessionID]);
			DataAdp.Fill(Ds,StartRecord,PageSize,TableName);
			DataAdp.Dispose();
			DataAdp = null;

			return Ds;
		}

		/// <summary>
		/// 用户是否担任某个版面的版主（ForumMaster 是以 | 或 , 分隔的用户名，须整名相同）

		/// </summary>
		/// <param name="UserName">用户名</param>
		/// <returns></returns>
		protected bool IsForumMaster(string UserName)
		{
			bool isMaster = false;
			// The LIKE '%name%' filter only narrows the rows to check. For example, "Tom" also
			// matches a row whose ForumMaster is "Tommy|Ann", so the exact check below is still
			// needed.
			OleDbDataReader dr = ExecuteReader(MakeInParam("@ForumMaster", "%" + UserName + "%"), "Select ForumMaster From ValviNixForum Where ForumMaster Like @ForumMaster", false);
			// The loop stops reading rows as soon as one exact match is found. The name comparison
			// ignores case and surrounding spaces, so " tom " in the column matches UserName
			// "Tom".
			while(!isMaster && dr.Read())
				foreach(string name in dr[0].ToString().Split('|', ','))
					if(String.Compare(name.Trim(), UserName, true) == 0) isMaster = true;
			// The reader is closed before returning, so the session connection can run other
			// commands afterward.
			dr.Close();
			return isMaster;
		}
	}
}
