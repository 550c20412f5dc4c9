// Stands in for the Jet OLE DB provider (System.Data.OleDb) and hands the work to SQLite:
// the adapter fills a DataSet table from an OleDbDataReader, so its columns have Jet's types.
namespace System.Data.OleDb
{
	public sealed class OleDbDataAdapter : IDisposable
	{
		readonly OleDbCommand command;

		public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
		{
			command = new OleDbCommand(selectCommandText, selectConnection);
		}

		public int Fill(DataSet dataSet, string srcTable) => Fill(dataSet, 0, 0, srcTable);

		// Skips startRecord rows, then adds up to maxRecords rows (0: all of them).
		public int Fill(DataSet dataSet, int startRecord, int maxRecords, string srcTable)
		{
			DataTable table = dataSet.Tables[srcTable] ?? dataSet.Tables.Add(srcTable);
			int count = 0;
			using (OleDbDataReader reader = command.ExecuteReader())
			{
				if (table.Columns.Count == 0)
				{
					for (int i = 0; i < reader.FieldCount; i++)
					{
						string name = reader.GetName(i);
						for (int n = 1; table.Columns.Contains(name); n++)
							name = reader.GetName(i) + n;
						table.Columns.Add(name, reader.GetFieldType(i));
					}
				}
				for (int skipped = 0; skipped < startRecord && reader.Read(); skipped++)
				{
				}
				object[] values = new object[reader.FieldCount];
				while ((maxRecords == 0 || count < maxRecords) && reader.Read())
				{
					reader.GetValues(values);
					table.Rows.Add(values);
					count++;
				}
			}
			return count;
		}

		// Nothing to free: Fill closes its reader.
		public void Dispose()
		{
		}
	}
}
