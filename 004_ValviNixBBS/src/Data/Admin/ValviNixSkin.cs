/*
 * Manages skin rows and the table's column layout for the admin pages. It can list a skin's page
 * slots, clone the default skin, edit CSS and template fields, rename, delete an unused skin, set
 * the board default, and add a page column. Each change removes the "LoadAllSkin" and
 * "DropDownSkin" cache entries so later reads rebuild them. Most changes also log the acting user,
 * page and IP. Skin_Default further clears "GetDefaultInfo" and may refresh forum caches through
 * ForumContext. CreateNewPage runs CheckPageName and IsColumnName before it issues ALTER TABLE,
 * and afterwards ValviNixSkinMode reports the new column as a page.
 */
using System;
using System.Data;
using System.Data.OleDb;
using ValviNix.BBS.Components;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.ValviNixCache;
using ValviNix.Config;

namespace ValviNix.BBS.Data.Admin
{
	/// <summary>
	/// Admin data access for ValviNixSkin, where each row is a template set. Columns after the
	/// fixed ones are page slots, added at runtime by CreateNewPage.
	/// </summary>
	public class ValviNixSkin:BaseData
	{


		#region ValviNixSkinMode(int skinID)
		/// <summary>
		/// Turns the column layout of one skin row into a two-column table. Each column at index 8
		/// or above becomes a row holding that column's name. For example, a skin table with 11
		/// columns gives three rows. If no row matches skinID, the table is empty.
		/// </summary>
		public DataTable ValviNixSkinMode(int skinID)
		{
			DataTable dt=new DataTable();
			DataRow dr=null;
			DataColumn dc=null;
			dc=new DataColumn();
			dc.DataType=System.Type.GetType("System.Int32");
			dc.ColumnName="SkinID";
			dt.Columns.Add(dc);
			dc=new DataColumn();
			dc.DataType=System.Type.GetType("System.String");
			dc.ColumnName="PageName";
			dt.Columns.Add(dc);
			dc=null;
			string sqlStr="Select * From ValviNixSkin Where SkinID="+skinID;
			IDataReader reader=ExecuteReader(sqlStr,false);
			while(reader.Read())
			{
				for(int i=0;i<reader.FieldCount;++i)
				{
					if(i>7)
					{
						dr=dt.NewRow();
						dr["SkinID"]=reader.GetInt32(0);
						dr["PageName"]=reader.GetName(i);
						dt.Rows.Add(dr);
					}
				}
			}
			reader.Close();
			dr=null;
			return dt;
		}
		#endregion

		#region Skin_Add(string skinName)
		/// <summary>
		/// Clones the board's current default skin. Columns from index 2 on are copied by name and
		/// read with GetString, so they are treated as text, and the first two columns are left out
		/// of the insert. If the default skin row is missing, the insert carries only SkinName. No
		/// path returns false.
		/// </summary>
		public bool Skin_Add(string skinName)
		{
			string sqlStr="Select * From ValviNixSkin Where SkinID="+Globals.Globals.ValviNixBBSInfo.SkinID;
			string fields="SkinName";
			string valueNames="'"+SqlText(skinName)+"'";
			IDataReader dr=ExecuteReader(sqlStr,false);
			if(dr.Read())
			{
				for(int i=2;i<dr.FieldCount;i++)
				{
					fields=fields+","+dr.GetName(i);
					valueNames=valueNames+",'"+SqlText(dr.GetString(i))+"'";
				}
			}
			dr.Close();
			sqlStr="Insert Into ValviNixSkin ("+fields+") Values ("+valueNames+")";
			ExecuteNonQuery(sqlStr);
			Components.ValviNixUsers user_BLL=new Components.ValviNixUsers();
			Components.ValviNixUser user=user_BLL.GetUser;
			user_BLL=null;
			ValviNixLog log_BLL=new ValviNixLog();
			Components.ValviNixLog log=new ValviNix.BBS.Components.ValviNixLog();
			log.LogType=1;
			log.PostID=0;
			log.ForumID=0;
			log.Oobject=ValviNix.Config.Config.CurrentPageName();
			log.Author=user.UserName;
			log.AuthorIP=ValviNix.Config.Config.UserTrueIP();
			log.Content="添加["+skinName+"]模板成功。";
			log_BLL.InsertLog(log);
			log=null;
			log_BLL=null;
			user=null;
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("LoadAllSkin");
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("DropDownSkin");
			return true;

		}
		#endregion

			
		#region Skin_EditCss(int skinID,string style)
		/// <summary>
		/// Rejects CSS that has fewer '|'-separated styles than the highest StyleID in use. That
		/// highest value covers forums on this skin and, when this is the board default, the
		/// board's own StyleID. For example, forums using StyleID 4 with three segments give false,
		/// and nothing is written or logged.
		/// </summary>
		public bool Skin_EditCss(int skinID,string style)
		{
			string sqlStr="Select Max(StyleID) From ValviNixForum Where SkinID="+skinID;
			object obj=ExecuteScalar(sqlStr);
			// Starts at 1, which is the value kept when no forum uses this skin. Because Split
			// always yields at least one segment, a single-style CSS then passes.
			int maxStyleID=1;
			if(obj==null||obj.ToString()==""){maxStyleID=1;}
			else{maxStyleID=int.Parse(obj.ToString());}
			obj=null;

			if(Globals.Globals.ValviNixBBSInfo.SkinID==skinID&&Globals.Globals.ValviNixBBSInfo.StyleID>maxStyleID)
			{maxStyleID=Globals.Globals.ValviNixBBSInfo.StyleID;}
			
			string styleTemp=style;
			// The count is the number of '|' segments. For example, "a|b|c" gives 3,
			// which accepts a maximum StyleID of 3.
			int styleTempCount=styleTemp.Split(new char[]{'|'}).Length;
			if(maxStyleID>styleTempCount)
			{
				return false;
			}
			else
			{
				sqlStr="Update ValviNixSkin Set SkinCSS='"+SqlText(style)+"' Where SkinID="+skinID;
				ExecuteNonQuery(sqlStr);
				Components.ValviNixUsers user_BLL=new Components.ValviNixUsers();
				Components.ValviNixUser user=user_BLL.GetUser;
				user_BLL=null;
				ValviNixLog log_BLL=new ValviNixLog();
				Components.ValviNixLog log=new ValviNix.BBS.Components.ValviNixLog();
				log.LogType=1;
				log.PostID=0;
				log.ForumID=0;
				log.Oobject=ValviNix.Config.Config.CurrentPageName();
				log.Author=user.UserName;
				log.AuthorIP=ValviNix.Config.Config.UserTrueIP();
				log.Content="编辑ID号为"+skinID.ToString()+"的模板Css成功。";
				log_BLL.InsertLog(log);
				log=null;
				log_BLL=null;
				user=null;
				ValviNix.ValviNixCache.ValviNixCache.RemoveObject("LoadAllSkin");
				ValviNix.ValviNixCache.ValviNixCache.RemoveObject("DropDownSkin");
				return true;
			}
		}
		#endregion

		#region Skin_Default(int skinID)
		/// <summary>
		/// Resets StyleID to 1 alongside the skin, since a style number from the old skin may not
		/// exist in the new one. "GetDefaultInfo" is removed right after the board update. When
		/// allForums is true, every forum row is overwritten and ForumContext refreshes the forum
		/// cache.
		/// </summary>
		public bool Skin_Default(int skinID,bool allForums)
		{
			string sqlStr="Update ValviNixBBSInfo Set SkinID="+skinID+",StyleID="+1;
			ExecuteNonQuery(sqlStr);
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("GetDefaultInfo");

			if(allForums)
			{
				sqlStr="Update ValviNixForum Set SkinID="+skinID+",StyleID="+1;
				ExecuteNonQuery(sqlStr);
				ForumContext.UpdateCache();
			}
			Components.ValviNixUsers user_BLL=new Components.ValviNixUsers();
			Components.ValviNixUser user=user_BLL.GetUser;
			user_BLL=null;
			ValviNixLog log_BLL=new ValviNixLog();
			Components.ValviNixLog log=new ValviNix.BBS.Components.ValviNixLog();
			log.LogType=1;
			log.PostID=0;
			log.ForumID=0;
			log.Oobject=ValviNix.Config.Config.CurrentPageName();
			log.Author=user.UserName;
			log.AuthorIP=ValviNix.Config.Config.UserTrueIP();
			log.Content="成功设置论坛默认模板为"+skinID.ToString()+"。";
			log_BLL.InsertLog(log);
			log=null;
			log_BLL=null;
			user=null;
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("LoadAllSkin");
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("DropDownSkin");
			return true;
		}
		#endregion

		#region Skin_ReName(int skinID,string skinName)
		/// <summary>
		/// Renames the skin and logs the new name. It returns true whether or not a row matched.
		/// </summary>
		public bool Skin_ReName(int skinID,string skinName)
		{
			string sqlStr="Update ValviNixSkin Set SkinName='"+SqlText(skinName)+"' Where SkinID="+skinID.ToString();
			ExecuteNonQuery(sqlStr);
			Components.ValviNixUsers user_BLL=new Components.ValviNixUsers();
			Components.ValviNixUser user=user_BLL.GetUser;
			user_BLL=null;
			ValviNixLog log_BLL=new ValviNixLog();
			Components.ValviNixLog log=new ValviNix.BBS.Components.ValviNixLog();
			log.LogType=1;
			log.PostID=0;
			log.ForumID=0;
			log.Oobject=ValviNix.Config.Config.CurrentPageName();
			log.Author=user.UserName;
			log.AuthorIP=ValviNix.Config.Config.UserTrueIP();
			log.Content="重命名["+skinName+"]成功。";
			log_BLL.InsertLog(log);
			log=null;
			log_BLL=null;
			user=null;
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("LoadAllSkin");
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("DropDownSkin");
			return true;
		}
		#endregion

		#region Skin_Del(int skinID)
		/// <summary>
		/// Deletes only when no forum row references the skin. A count that is empty or not an
		/// integer is treated as zero. Otherwise it returns false without deleting or logging.
		/// </summary>
		public bool Skin_Del(int skinID)
		{
			string sqlStr="Select Count(*) From ValviNixForum Where SkinID="+skinID;
			object obj=ExecuteScalar(sqlStr);
			if(obj==null||obj.ToString()==""||!(Config.Config.ValviNixIsInteger(obj.ToString()))||int.Parse(obj.ToString())==0)
			{
				obj=null;
				sqlStr="Delete From ValviNixSkin Where SkinID="+skinID;
				ExecuteNonQuery(sqlStr);
				Components.ValviNixUsers user_BLL=new Components.ValviNixUsers();
				Components.ValviNixUser user=user_BLL.GetUser;
				user_BLL=null;
				ValviNixLog log_BLL=new ValviNixLog();
				Components.ValviNixLog log = new Components.ValviNixLog();
				log.LogType=1;
				log.PostID=0;
				log.ForumID=0;
				log.Oobject=ValviNix.Config.Config.CurrentPageName();
				log.Author=user.UserName;
				log.AuthorIP=ValviNix.Config.Config.UserTrueIP();
				log.Content="删除["+skinID.ToString()+"]号论坛模板。";
				log_BLL.InsertLog(log);
				log=null;
				log_BLL=null;
				user=null;
				ValviNix.ValviNixCache.ValviNixCache.RemoveObject("LoadAllSkin");
				ValviNix.ValviNixCache.ValviNixCache.RemoveObject("DropDownSkin");
				return true;
			}
			else
			{
				obj=null;
				return false;
			}
		}
		#endregion

		#region CreateNewPage(string pageName,string pageSkinName)
		/// <summary>
		/// A true result means the column exists, not that it was just created. An existing name
		/// returns true with no change. A name that fails IsColumnName returns false. Otherwise it
		/// adds a varchar(100) column and fills it with pageSkinName on every skin row.
		/// </summary>
		public bool CreateNewPage(string pageName,string pageSkinName)
		{
			bool isExist=false;
			isExist=CheckPageName(pageName);
			if(!isExist)
			{
				if(!IsColumnName(pageName))return false;
				string sqlStr="ALTER TABLE ValviNixSkin ADD "+pageName+" varchar(100)";
				ExecuteNonQuery(sqlStr);
				sqlStr="Update ValviNixSkin Set "+pageName+"='"+SqlText(pageSkinName)+"'";
				ExecuteNonQuery(sqlStr);
				isExist=true;
				ValviNix.ValviNixCache.ValviNixCache.RemoveObject("LoadAllSkin");
				ValviNix.ValviNixCache.ValviNixCache.RemoveObject("DropDownSkin");
			}
			return isExist;
		}
		#endregion


		#region CheckPageName(string pageName)
		/// <summary>
		/// Compares case-insensitively against the table's column names, which the reader exposes
		/// through FieldCount and GetName without reading a row. An empty name returns false
		/// without a query.
		/// </summary>
		public bool CheckPageName(string pageName)
		{
			bool isExist=false;
			if(pageName!="")
			{
				pageName=pageName.ToLower();
				string sqlStr="Select Top 1 * From ValviNixSkin";
				OleDbDataReader dr=ExecuteReader(sqlStr,false);
				for(int i=0;i<dr.FieldCount;i++)
				{
					if(dr.GetName(i).ToLower()==pageName)
					{
						isExist=true;
						break;
					}
				}
				dr.Close();
			}
			return isExist;
		}
		#endregion



		#region EditBaseInfo(ValviNixSkinInfo valvinixSkin)
		/// <summary>
		/// Updates the five template text fields of one skin and clears the skin caches. Unlike the
		/// other writers here, it adds no log entry.
		/// </summary>
		public void EditBaseInfo(Components.ValviNixSkin valvinixSkin)
		{
			string sqlStr="Update ValviNixSkin Set Template='"+SqlText(valvinixSkin.Template)+"',ChildTemplate='"+SqlText(valvinixSkin.ChildTemplate)+"',";
			sqlStr+="AdminTemplate='"+SqlText(valvinixSkin.AdminTemplate)+"',AdminChildTemplate='"+SqlText(valvinixSkin.AdminChildTemplate)+"',ValviNixJs='"+SqlText(valvinixSkin.ValviNixJs)+"'";
			sqlStr+=" Where SkinID="+valvinixSkin.SkinID;
			ExecuteNonQuery(sqlStr);			
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("LoadAllSkin");
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("DropDownSkin");
		}
		#endregion

		#region SqlText(string text)
		private static string SqlText(string text)
		{
			if(text==null)return "";
			return text.Replace("'","''");
		}
		#endregion

		#region IsColumnName(string name)
		/// <summary>
		/// Accepts only letters, digits and underscores. Because char.IsLetterOrDigit is
		/// Unicode-aware, non-Latin letters pass. Null or empty names fail.
		/// </summary>
		private static bool IsColumnName(string name)
		{
			if(name==null||name=="")return false;
			for(int i=0;i<name.Length;i++)
			{
				if(!char.IsLetterOrDigit(name[i])&&name[i]!='_')return false;
			}
			return true;
		}
		#endregion
	}
}
