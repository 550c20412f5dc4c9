// Stands in for the Jet OLE DB provider (System.Data.OleDb) and hands the work to SQLite:
// the command translates its Jet SQL (JetSql.cs) and runs it on the SQLite connection.
namespace System.Data.OleDb
{
	using System.Collections.Generic;
	using Mono.Data.Sqlite;

	public sealed class OleDbCommand : IDisposable
	{
		readonly string commandText;
		readonly OleDbConnection connection;
		readonly OleDbParameterCollection parameters = new OleDbParameterCollection();

		public OleDbCommand(string commandText, OleDbConnection connection)
		{
			this.commandText = commandText;
			this.connection = connection;
		}

		public OleDbParameterCollection Parameters => parameters;

		public int ExecuteNonQuery()
		{
			using (SqliteCommand command = Prepare())
				return command.ExecuteNonQuery();
		}

		public OleDbDataReader ExecuteReader() => new OleDbDataReader(Prepare());

		// Like Jet: the first column of the first row, or null when there is no row.
		public object ExecuteScalar()
		{
			using (OleDbDataReader reader = ExecuteReader())
				return reader.Read() ? reader.GetValue(0) : null;
		}

		// Nothing to free: each execution makes its own SQLite command (a reader frees its own on Close).
		public void Dispose()
		{
		}

		SqliteCommand Prepare()
		{
			List<object> values = new List<object>();
			SqliteCommand command = connection.Sqlite.CreateCommand();
			command.CommandText = JetSql.Translate(commandText, parameters.Items, values);
			foreach (object value in values)
			{
				SqliteParameter parameter = new SqliteParameter();
				parameter.Value = value;
				command.Parameters.Add(parameter);
			}
			return command;
		}
	}
}
