// Stands in for the Jet OLE DB provider (System.Data.OleDb) and hands the work to SQLite:
// the reader hands SQLite's values back with the CLR types Jet gives (JetSql.ClrType).
namespace System.Data.OleDb
{
	using System.Collections;
	using System.Data.Common;
	using System.Globalization;
	using Mono.Data.Sqlite;

	public sealed class OleDbDataReader : DbDataReader
	{
		readonly SqliteCommand command;
		readonly SqliteDataReader reader;
		// Jet's type of each column, from its declared type; null for expressions.
		readonly Type[] types;

		internal OleDbDataReader(SqliteCommand command)
		{
			this.command = command;
			reader = command.ExecuteReader();
			types = new Type[reader.FieldCount];
			for (int i = 0; i < types.Length; i++)
				types[i] = JetSql.ClrType(reader.GetDataTypeName(i));
		}

		public override object GetValue(int i)
		{
			if (reader.IsDBNull(i))
				return DBNull.Value;
			if (types[i] == typeof(DateTime))
				return JetSql.ParseDate(reader.GetString(i));
			object value = reader.GetValue(i);
			if (types[i] != null)
				return Convert.ChangeType(value, types[i], CultureInfo.InvariantCulture);
			// Count(*), Max(), Sum() and other expressions: Jet's Long is Int32.
			if (value is long && (long)value >= int.MinValue && (long)value <= int.MaxValue)
				return (int)(long)value;
			return value;
		}

		public override Type GetFieldType(int i)
		{
			Type type = types[i] ?? reader.GetFieldType(i);
			return type == typeof(long) ? typeof(int) : type;
		}

		public override int GetValues(object[] values)
		{
			int count = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < count; i++)
				values[i] = GetValue(i);
			return count;
		}

		public override object this[int i] => GetValue(i);
		public override object this[string name] => GetValue(GetOrdinal(name));

		// Typed reads cast strictly, as Jet's do: the column must hold that type.
		public override bool GetBoolean(int i) => (bool)GetValue(i);
		public override byte GetByte(int i) => (byte)GetValue(i);
		public override char GetChar(int i) => (char)GetValue(i);
		public override DateTime GetDateTime(int i) => (DateTime)GetValue(i);
		/// <summary>
		/// The public OleDb reader gives decimal for Jet currency and decimal columns; ClrType in
		/// this stub maps no declared type to decimal, so such columns come back as double or
		/// integer and this cast throws.
		/// </summary>
		public override decimal GetDecimal(int i) => (decimal)GetValue(i);
		public override double GetDouble(int i) => (double)GetValue(i);
		/// <summary>
		/// A Jet REAL (single) column gives float in the public provider; here ClrType maps REAL to
		/// double, so this cast throws.
		/// </summary>
		public override float GetFloat(int i) => (float)GetValue(i);
		public override short GetInt16(int i) => (short)GetValue(i);
		public override int GetInt32(int i) => (int)GetValue(i);
		public override long GetInt64(int i) => (long)GetValue(i);
		public override string GetString(int i) => (string)GetValue(i);
		public override Guid GetGuid(int i) => reader.GetGuid(i);
		public override long GetBytes(int i, long offset, byte[] buffer, int bufferOffset, int length) => reader.GetBytes(i, offset, buffer, bufferOffset, length);
		public override long GetChars(int i, long offset, char[] buffer, int bufferOffset, int length) => reader.GetChars(i, offset, buffer, bufferOffset, length);

		public override bool IsDBNull(int i) => reader.IsDBNull(i);
		public override string GetName(int i) => reader.GetName(i);
		public override int GetOrdinal(string name) => reader.GetOrdinal(name);
		public override string GetDataTypeName(int i) => reader.GetDataTypeName(i);
		public override DataTable GetSchemaTable() => reader.GetSchemaTable();
		public override IEnumerator GetEnumerator() => new DbEnumerator(this);

		public override int FieldCount => reader.FieldCount;
		public override bool HasRows => reader.HasRows;
		public override bool IsClosed => reader.IsClosed;
		public override int RecordsAffected => reader.RecordsAffected;
		public override int Depth => reader.Depth;

		public override bool Read() => reader.Read();
		public override bool NextResult() => reader.NextResult();

		public override void Close()
		{
			reader.Close();
			command.Dispose();
		}
	}
}
