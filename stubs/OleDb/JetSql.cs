// Stands in for the Jet OLE DB provider (System.Data.OleDb) and hands the work to SQLite:
// turns the Jet SQL the callers send into SQLite's, maps declared column types to Jet's CLR
// types, and gives SQLite Jet's DateDiff.
namespace System.Data.OleDb
{
	using System.Collections.Generic;
	using System.Globalization;
	using System.Text;
	using System.Text.RegularExpressions;
	using Mono.Data.Sqlite;

	internal static class JetSql
	{
		// Dates are stored as this text, so that text order is time order.
		internal const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
		static readonly Regex TableDdl = new Regex(@"^\s*(CREATE|ALTER)\s+TABLE\b", Options);
		// "int IDENTITY (1, 1) NOT NULL CONSTRAINT PrimaryKey PRIMARY KEY" must auto-number.
		static readonly Regex Identity = new Regex(@"\bint\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+NOT\s+NULL)?(\s+CONSTRAINT\s+\w+)?\s+PRIMARY\s+KEY", Options);
		// Jet compares text without regard to case.
		static readonly Regex TextType = new Regex(@"\b(varchar\s*\(\s*\d+\s*\)|text\b)", Options);
		// Jet names indexes per table, SQLite per database: the table name goes into the index name.
		static readonly Regex Index = new Regex(@"^(\s*CREATE\s+(UNIQUE\s+)?INDEX\s+)(\w+)\s+ON\s+\[?([^\s\[\]()]+)\]?", Options);
		static readonly Regex Top = new Regex(@"\G\s+TOP\s+(\d+)\b", Options);
		static readonly Regex EmptyCall = new Regex(@"\G\s*\(\s*\)");
		// A date and time as DateTime.ToString() writes it into SQL text, in any culture.
		static readonly Regex DateText = new Regex(@"^\d{1,4}[-/.]\d{1,2}[-/.]\d{1,4}[ T][^']{0,8}?\d{1,2}:\d{2}(:\d{2}(\.\d+)?)?[^']{0,8}$");

		// Translates a Jet statement. Each placeholder (? or @name) becomes ? and its value is
		// appended to values: the parameter of that name if there is one, else the one in its position.
		internal static string Translate(string sql, List<OleDbParameter> parameters, List<object> values)
		{
			if (TableDdl.IsMatch(sql))
				sql = TextType.Replace(Identity.Replace(sql, "INTEGER PRIMARY KEY AUTOINCREMENT"), "$1 COLLATE NOCASE");
			sql = Index.Replace(sql, "$1[$4_$3] ON [$4]");

			StringBuilder result = new StringBuilder(sql.Length + 32);
			// The LIMIT owed by a "Select Top n" at each bracket depth.
			List<string> limits = new List<string> { null };
			int i = 0;
			while (i < sql.Length)
			{
				char c = sql[i];
				int end = i + 1;
				if (c == '\'')
				{
					while (end < sql.Length && (sql[end] != '\'' || end + 1 < sql.Length && sql[end + 1] == '\''))
						end += sql[end] == '\'' ? 2 : 1;
					end = Math.Min(end + 1, sql.Length);
					result.Append(DateLiteral(sql.Substring(i, end - i)));
				}
				else if (c == '[')
				{
					end = sql.IndexOf(']', i) + 1;
					if (end == 0)
						end = sql.Length;
					result.Append(sql, i, end - i);
				}
				else if (c == '(')
				{
					limits.Add(null);
					result.Append(c);
				}
				else if (c == ')')
				{
					if (limits.Count > 1)
					{
						result.Append(limits[limits.Count - 1]);
						limits.RemoveAt(limits.Count - 1);
					}
					result.Append(c);
				}
				else if (c == '?' || c == '@' && end < sql.Length && IsWordChar(sql[end]))
				{
					while (c == '@' && end < sql.Length && IsWordChar(sql[end]))
						end++;
					values.Add(ParameterValue(sql.Substring(i, end - i), parameters, values.Count));
					result.Append('?');
				}
				else if (IsWordChar(c))
				{
					while (end < sql.Length && IsWordChar(sql[end]))
						end++;
					string word = sql.Substring(i, end - i);
					Match match;
					if (word.Equals("Now", StringComparison.OrdinalIgnoreCase) && (match = EmptyCall.Match(sql, end)).Success)
					{
						result.Append("(datetime('now','localtime'))");
						end += match.Length;
					}
					else if (word.Equals("Select", StringComparison.OrdinalIgnoreCase) && (match = Top.Match(sql, end)).Success)
					{
						result.Append(word);
						limits[limits.Count - 1] = " LIMIT " + match.Groups[1].Value;
						end += match.Length;
					}
					else
						result.Append(word);
				}
				else
					result.Append(c);
				i = end;
			}
			if (limits[0] != null)
			{
				while (result.Length > 0 && (char.IsWhiteSpace(result[result.Length - 1]) || result[result.Length - 1] == ';'))
					result.Length--;
				result.Append(limits[0]);
			}
			return result.ToString();
		}

		static bool IsWordChar(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_';
		}

		static object ParameterValue(string placeholder, List<OleDbParameter> parameters, int position)
		{
			OleDbParameter parameter = null;
			if (placeholder != "?")
				parameter = parameters.Find(p => p.Name != null && string.Equals(p.Name.TrimStart('@'), placeholder.Substring(1), StringComparison.OrdinalIgnoreCase));
			if (parameter == null && position < parameters.Count)
				parameter = parameters[position];
			if (parameter == null)
				throw new InvalidOperationException("No value given for one or more required parameters.");
			if (parameter.Value is DateTime)
				return ((DateTime)parameter.Value).ToString(DateFormat, CultureInfo.InvariantCulture);
			return parameter.Value ?? DBNull.Value;
		}

		// A date written into SQL text in the culture's format is stored in DateFormat instead.
		static string DateLiteral(string literal)
		{
			DateTime date;
			string text = literal.Length > 1 ? literal.Substring(1, literal.Length - 2) : "";
			if (DateText.IsMatch(text) && (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date)
				|| DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)))
				return "'" + date.ToString(DateFormat, CultureInfo.InvariantCulture) + "'";
			return literal;
		}

		internal static DateTime ParseDate(string text)
		{
			DateTime date;
			if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
				return date;
			return DateTime.Parse(text, CultureInfo.CurrentCulture);
		}

		// Jet's CLR type for a declared column type; null (no declared type) leaves the value as SQLite
		// hands it, except that integers that fit become Int32.
		internal static Type ClrType(string declaredType)
		{
			string type = (declaredType ?? "").ToUpperInvariant();
			if (type.Length == 0)
				return null;
			if (type.Contains("TINYINT") || type.StartsWith("BYTE", StringComparison.Ordinal))
				return typeof(byte);
			if (type.Contains("BIT") || type.Contains("BOOL"))
				return typeof(bool);
			if (type.Contains("INT") || type.Contains("COUNTER"))
				return typeof(int);
			if (type.Contains("DATE") || type.Contains("TIME"))
				return typeof(DateTime);
			if (type.Contains("CHAR") || type.Contains("TEXT") || type.Contains("MEMO") || type.Contains("CLOB"))
				return typeof(string);
			if (type.Contains("REAL") || type.Contains("FLOA") || type.Contains("DOUB"))
				return typeof(double);
			return null;
		}
	}

	// Jet's DateDiff(interval, date1, date2): the number of interval boundaries from date1 to date2.
	[SqliteFunction(Name = "DateDiff", Arguments = 3, FuncType = FunctionType.Scalar)]
	internal sealed class JetDateDiff : SqliteFunction
	{
		public override object Invoke(object[] args)
		{
			if (Convert.IsDBNull(args[1]) || Convert.IsDBNull(args[2]) || args[1] == null || args[2] == null)
				return DBNull.Value;
			DateTime from = JetSql.ParseDate(Convert.ToString(args[1], CultureInfo.InvariantCulture));
			DateTime to = JetSql.ParseDate(Convert.ToString(args[2], CultureInfo.InvariantCulture));
			switch (Convert.ToString(args[0], CultureInfo.InvariantCulture).ToLowerInvariant())
			{
				case "yyyy":
					return to.Year - from.Year;
				case "m":
					return (to.Year - from.Year) * 12 + to.Month - from.Month;
				case "d":
				case "y":
					return Units(from, to, TimeSpan.TicksPerDay);
				case "h":
					return Units(from, to, TimeSpan.TicksPerHour);
				case "n":
					return Units(from, to, TimeSpan.TicksPerMinute);
				case "s":
					return Units(from, to, TimeSpan.TicksPerSecond);
				default:
					throw new ArgumentException("DateDiff interval not supported: " + args[0]);
			}
		}

		static long Units(DateTime from, DateTime to, long ticksPerUnit)
		{
			return to.Ticks / ticksPerUnit - from.Ticks / ticksPerUnit;
		}
	}
}
