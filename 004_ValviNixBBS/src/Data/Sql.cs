/*
 * Splits a script into statements at semicolons outside single quotes, skips -- comment lines,
 * runs each nonblank statement through ExecuteNonQuery, then writes the admin log; the file and
 * stream methods only read text into ExecuteSql.
 */
using System.IO;
using System.Text;

namespace ValviNix.BBS.Data
{
	/// <summary>
	/// 后台执行 SQL 脚本：语句以分号分隔（引号内的分号除外），以 -- 开头的行为注释
	/// </summary>
	public class Sql:BaseData
	{
		public void ExecuteSql(string script)
		{
			StringBuilder sql = new StringBuilder();
			bool quoted = false;
			foreach (string line in script.Replace("\r\n", "\n").Split('\n'))
			{
				// A -- line met while a quote is still open is kept as part of the literal.
				if (!quoted && line.TrimStart().StartsWith("--")) continue;
				foreach (char c in line)
				{
					if (c == '\'') quoted = !quoted;
					if (c == ';' && !quoted)
					{
						Run(sql);
						continue;
					}
					sql.Append(c);
				}
				sql.Append('\n');
			}
			Run(sql);
			Admin.AdminLog.Write("运行Sql脚本成功。");
		}

		public void ExecuteSqlInFile(string path)
		{
			ExecuteSql(File.ReadAllText(path));
		}

		public void ExecuteSqlFromLocal(Stream stream)
		{
			ExecuteSql(new StreamReader(stream).ReadToEnd());
		}

		private void Run(StringBuilder sql)
		{
			if (sql.ToString().Trim() != "") ExecuteNonQuery(sql.ToString());
			sql.Length = 0;
		}
	}
}
