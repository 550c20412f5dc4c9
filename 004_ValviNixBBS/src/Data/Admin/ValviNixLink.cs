using System;
using System.Collections;
using System.Data.OleDb;

namespace ValviNix.BBS.Data.Admin
{
	/// <summary>
	/// 友情链接管理（调用方已对文字做 CheckStr）
	/// </summary>
	public class ValviNixLink:BaseData
	{
		private const string Columns = "Select LinkID,LinkName,LinkReadme,LinkUrl,LogoUrl,IsLogo From ValviNixLink";

		private static Components.ValviNixLink Read(OleDbDataReader dr)
		{
			Components.ValviNixLink link = new Components.ValviNixLink();
			link.LinkID = dr.GetInt32(0);
			link.LinkName = Convert.ToString(dr[1]);
			link.LinkReadme = Convert.ToString(dr[2]);
			link.LinkUrl = Convert.ToString(dr[3]);
			link.LogoUrl = Convert.ToString(dr[4]);
			link.IsLogo = dr.GetByte(5);
			return link;
		}

		/// <summary>
		/// 全部友情链接（Components.ValviNixLink），文字链接在前
		/// </summary>
		public ArrayList Link_List()
		{
			ArrayList list = new ArrayList();
			OleDbDataReader dr = ExecuteReader(Columns + " Order By IsLogo,LinkID");
			while (dr.Read()) list.Add(Read(dr));
			dr.Close();
			return list;
		}

		/// <summary>
		/// 读取一个友情链接，不存在时为 null
		/// </summary>
		public Components.ValviNixLink GetValviNixLink(int linkID)
		{
			Components.ValviNixLink link = null;
			OleDbDataReader dr = ExecuteReader(MakeInParam("@LinkID", linkID), Columns + " Where LinkID=@LinkID", false);
			if (dr.Read()) link = Read(dr);
			dr.Close();
			return link;
		}

		private OleDbParameter[] Params(Components.ValviNixLink link)
		{
			return new OleDbParameter[] { MakeInParam("@LinkName", AdminLog.Plain(link.LinkName)), MakeInParam("@LinkReadme", AdminLog.Plain(link.LinkReadme)),
				MakeInParam("@LinkUrl", AdminLog.Plain(link.LinkUrl)), MakeInParam("@LogoUrl", AdminLog.Plain(link.LogoUrl)), MakeInParam("@IsLogo", link.IsLogo),
				MakeInParam("@LinkID", link.LinkID) };
		}

		public bool Link_Add(Components.ValviNixLink link)
		{
			OleDbParameter[] p = Params(link);
			ExecuteNonQuery(new OleDbParameter[] { p[0], p[1], p[2], p[3], p[4] },
				"Insert Into ValviNixLink (LinkName,LinkReadme,LinkUrl,LogoUrl,IsLogo) Values (@LinkName,@LinkReadme,@LinkUrl,@LogoUrl,@IsLogo)");
			Done("添加友情链接[" + AdminLog.Plain(link.LinkName) + "]成功。");
			return true;
		}

		public bool Link_Edit(Components.ValviNixLink link)
		{
			ExecuteNonQuery(Params(link), "Update ValviNixLink Set LinkName=@LinkName,LinkReadme=@LinkReadme,LinkUrl=@LinkUrl,LogoUrl=@LogoUrl,IsLogo=@IsLogo Where LinkID=@LinkID");
			Done("编辑友情链接[" + AdminLog.Plain(link.LinkName) + "]成功。");
			return true;
		}

		public void Delete(int linkID)
		{
			ExecuteNonQuery(MakeInParam("@LinkID", linkID), "Delete From ValviNixLink Where LinkID=@LinkID", false);
			Done("删除友情链接" + linkID + "成功。");
		}

		// 清除前台友情链接的缓存并记录日志
		private void Done(string content)
		{
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("ValviNixLinkCollection");
			AdminLog.Write(content);
		}
	}
}
