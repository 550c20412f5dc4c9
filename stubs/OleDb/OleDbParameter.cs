// Stands in for the Jet OLE DB provider (System.Data.OleDb) and hands the work to SQLite:
// parameters only carry a name and a value; JetSql binds them to the placeholders.
namespace System.Data.OleDb
{
	using System.Collections.Generic;

	// The Jet types the callers name. SQLite takes each value as it comes, so they are not kept.
	public enum OleDbType
	{
		Char,
		Date,
		Integer,
		LongVarChar,
		VarChar
	}

	public sealed class OleDbParameter
	{
		internal readonly string Name;

		public OleDbParameter(string name, object value)
		{
			Name = name;
			Value = value;
			Direction = ParameterDirection.Input;
		}

		public OleDbParameter(string name, OleDbType dataType) : this(name, null)
		{
		}

		public OleDbParameter(string name, OleDbType dataType, int size) : this(name, null)
		{
		}

		public ParameterDirection Direction { get; set; }

		public object Value { get; set; }
	}

	public sealed class OleDbParameterCollection
	{
		internal readonly List<OleDbParameter> Items = new List<OleDbParameter>();

		public OleDbParameter this[int index] => Items[index];

		public OleDbParameter Add(OleDbParameter parameter)
		{
			Items.Add(parameter);
			return parameter;
		}

		public OleDbParameter AddWithValue(string name, object value) => Add(new OleDbParameter(name, value));

		public void Clear() => Items.Clear();
	}
}
