using System;
using System.Collections;
using System.Data.OleDb;

namespace ValviNix.BBS.Data.Admin
{
	/// <summary>
	/// IP 库（表 ValviNixIPAddress：BeginIPNum、EndIPNum 为 IP 段起止的数值，a.b.c.d 记为 a*2^24+b*2^16+c*2^8+d）。
	/// 调用方已对文字做 CheckStr。
	/// </summary>
	public class ValviNixIPAddress:BaseData
	{
		/// <summary>
		/// IP 的数值，不是 a.b.c.d 形式时为 -1
		/// </summary>
		private static double IPNum(string ip)
		{
			string[] parts = (ip == null ? "" : ip.Trim()).Split('.');
			if (parts.Length != 4) return -1;
			double num = 0;
			foreach (string part in parts)
			{
				byte b;
				if (!byte.TryParse(part, out b)) return -1;
				num = num * 256 + b;
			}
			return num;
		}

		private static Components.ValviNixIPAddress Read(OleDbDataReader dr)
		{
			Components.ValviNixIPAddress ip = new Components.ValviNixIPAddress();
			ip.BeginIP = Convert.ToString(dr[0]);
			ip.EndIP = Convert.ToString(dr[1]);
			ip.Country = Convert.ToString(dr[2]);
			ip.City = Convert.ToString(dr[3]);
			ip.BeginIPNum = Convert.ToDouble(dr[4]);
			ip.EndIPNum = Convert.ToDouble(dr[5]);
			return ip;
		}

		/// <summary>
		/// 起止 IP 与给定的相同的 IP 段，不存在时为 null
		/// </summary>
		public Components.ValviNixIPAddress ValviNixGetIP(string beginIP, string endIP)
		{
			Components.ValviNixIPAddress ip = null;
			OleDbDataReader dr = ExecuteReader(new OleDbParameter[] { MakeInParam("@BeginIP", AdminLog.Plain(beginIP)), MakeInParam("@EndIP", AdminLog.Plain(endIP)) },
				"Select BeginIP,EndIP,Country,City,BeginIPNum,EndIPNum From ValviNixIPAddress Where BeginIP=@BeginIP And EndIP=@EndIP");
			if (dr.Read()) ip = Read(dr);
			dr.Close();
			return ip;
		}

		private OleDbParameter[] Params(Components.ValviNixIPAddress ip)
		{
			return new OleDbParameter[] { MakeInParam("@BeginIPNum", IPNum(AdminLog.Plain(ip.BeginIP))), MakeInParam("@EndIPNum", IPNum(AdminLog.Plain(ip.EndIP))),
				MakeInParam("@BeginIP", AdminLog.Plain(ip.BeginIP).Trim()), MakeInParam("@EndIP", AdminLog.Plain(ip.EndIP).Trim()), MakeInParam("@Country", ip.Country), MakeInParam("@City", ip.City),
				MakeInParam("@OldBeginIP", AdminLog.Plain(ip.OldBeginIP)), MakeInParam("@OldEndIP", AdminLog.Plain(ip.OldEndIP)) };
		}

		/// <summary>
		/// 添加 IP 段：成功返回 0，与已有的段重叠返回 1，IP 不正确返回 2
		/// </summary>
		public int ValviNixAddIP(Components.ValviNixIPAddress ip)
		{
			OleDbParameter[] p = Params(ip);
			if ((double)p[0].Value < 0 || (double)p[1].Value < (double)p[0].Value) return 2;
			if (Convert.ToInt32(ExecuteScalar(new OleDbParameter[] { MakeInParam("@EndIPNum", p[1].Value), MakeInParam("@BeginIPNum", p[0].Value) },
				"Select Count(*) From ValviNixIPAddress Where BeginIPNum<=@EndIPNum And EndIPNum>=@BeginIPNum")) > 0) return 1;
			ExecuteNonQuery(new OleDbParameter[] { p[0], p[1], p[2], p[3], p[4], p[5] },
				"Insert Into ValviNixIPAddress (BeginIPNum,EndIPNum,BeginIP,EndIP,Country,City) Values (@BeginIPNum,@EndIPNum,@BeginIP,@EndIP,@Country,@City)");
			AdminLog.Write("添加IP段" + ip.BeginIP + "-" + ip.EndIP + "成功。");
			return 0;
		}

		/// <summary>
		/// 修改起止为 OldBeginIP、OldEndIP 的 IP 段，返回修改的段数（IP 不正确时为 0）
		/// </summary>
		public int ValviNixEditIP(Components.ValviNixIPAddress ip)
		{
			OleDbParameter[] p = Params(ip);
			if ((double)p[0].Value < 0 || (double)p[1].Value < (double)p[0].Value) return 0;
			int count = Convert.ToInt32(ExecuteScalar(new OleDbParameter[] { MakeInParam("@OldBeginIP", p[6].Value), MakeInParam("@OldEndIP", p[7].Value) },
				"Select Count(*) From ValviNixIPAddress Where BeginIP=@OldBeginIP And EndIP=@OldEndIP"));
			if (count == 0) return 0;
			ExecuteNonQuery(p, "Update ValviNixIPAddress Set BeginIPNum=@BeginIPNum,EndIPNum=@EndIPNum,BeginIP=@BeginIP,EndIP=@EndIP,Country=@Country,City=@City Where BeginIP=@OldBeginIP And EndIP=@OldEndIP");
			AdminLog.Write("编辑IP段" + ip.BeginIP + "-" + ip.EndIP + "成功。");
			return count;
		}

		public void ValviNixDelIP(double beginIPNum, double endIPNum)
		{
			ExecuteNonQuery(new OleDbParameter[] { MakeInParam("@BeginIPNum", beginIPNum), MakeInParam("@EndIPNum", endIPNum) },
				"Delete From ValviNixIPAddress Where BeginIPNum=@BeginIPNum And EndIPNum=@EndIPNum");
			AdminLog.Write("删除IP段成功。");
		}

		/// <summary>
		/// 查找 IP 段（Components.ValviNixIPAddress）：searchIP 为完整 IP 时找包含它的段，否则按起止 IP 模糊查找；
		/// country、city 模糊查找，空串表示不限。Counts 为全部结果数。
		/// </summary>
		public Components.ValviNixCollection ValviNixSearchIP(string searchIP, string country, string city, int currentPage, int pageSize)
		{
			ArrayList param = new ArrayList();
			string where = "";
			searchIP = AdminLog.Plain(searchIP).Trim();
			if (searchIP != "")
			{
				double num = IPNum(searchIP);
				if (num >= 0)
				{
					where += " And BeginIPNum<=@IPNum And EndIPNum>=@IPNum2";
					param.Add(MakeInParam("@IPNum", num));
					param.Add(MakeInParam("@IPNum2", num));
				}
				else
				{
					where += " And (BeginIP Like @IP Or EndIP Like @IP2)";
					param.Add(MakeInParam("@IP", "%" + searchIP + "%"));
					param.Add(MakeInParam("@IP2", "%" + searchIP + "%"));
				}
			}
			if (AdminLog.Plain(country).Trim() != "")
			{
				where += " And Country Like @Country";
				param.Add(MakeInParam("@Country", "%" + AdminLog.Plain(country).Trim() + "%"));
			}
			if (AdminLog.Plain(city).Trim() != "")
			{
				where += " And City Like @City";
				param.Add(MakeInParam("@City", "%" + AdminLog.Plain(city).Trim() + "%"));
			}

			Components.ValviNixCollection list = new Components.ValviNixCollection();
			int first = (currentPage < 1 ? 0 : currentPage - 1) * pageSize, row = 0;
			OleDbDataReader dr = ExecuteReader((OleDbParameter[])param.ToArray(typeof(OleDbParameter)),
				"Select BeginIP,EndIP,Country,City,BeginIPNum,EndIPNum From ValviNixIPAddress" + (where == "" ? "" : " Where " + where.Substring(5)) + " Order By BeginIPNum");
			while (dr.Read())
			{
				if (row >= first && row < first + pageSize) list.Add(Read(dr));
				row++;
			}
			dr.Close();
			list.Counts = row;
			return list;
		}
	}
}
