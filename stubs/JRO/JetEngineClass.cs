// Stands in for Jet's JRO compaction COM object (JRO.JetEngine) and hands the work to SQLite:
// the database named by the source connection string is compacted into the destination file.
namespace JRO
{
	using System.Data.OleDb;

	public class JetEngineClass
	{
		public void CompactDatabase(string SourceConnection, string Destconnection)
		{
			OleDbConnection source = new OleDbConnection(SourceConnection);
			try
			{
				source.Open();
				OleDbCommand vacuum = new OleDbCommand("VACUUM INTO ?", source);
				vacuum.Parameters.AddWithValue("@Destination", OleDbConnection.DataSource(Destconnection));
				vacuum.ExecuteNonQuery();
			}
			finally
			{
				source.Close();
			}
		}
	}
}
