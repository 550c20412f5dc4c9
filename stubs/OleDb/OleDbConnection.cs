// Stands in for the Jet OLE DB provider (System.Data.OleDb) and hands the work to SQLite:
// the connection opens the file named by "Data Source" of the Jet connection string.
namespace System.Data.OleDb
{
	using System.Data.Common;
	using Mono.Data.Sqlite;

	public sealed class OleDbConnection : IDisposable
	{
		static OleDbConnection()
		{
			SqliteFunction.RegisterFunction(typeof(JetDateDiff));
		}

		internal readonly SqliteConnection Sqlite;

		public OleDbConnection(string connectionString)
		{
			SqliteConnectionStringBuilder sqlite = new SqliteConnectionStringBuilder();
			sqlite.DataSource = DataSource(connectionString);
			sqlite.FailIfMissing = true;
			Sqlite = new SqliteConnection(sqlite.ConnectionString);
		}

		public ConnectionState State => Sqlite.State;

		public void Open() => Sqlite.Open();

		public void Close() => Sqlite.Close();

		public void Dispose() => Sqlite.Dispose();

		// The file named in a Jet connection string ("Provider=...;Data Source=<file>").
		internal static string DataSource(string connectionString)
		{
			DbConnectionStringBuilder jet = new DbConnectionStringBuilder();
			jet.ConnectionString = connectionString;
			return (string)jet["Data Source"];
		}
	}
}
