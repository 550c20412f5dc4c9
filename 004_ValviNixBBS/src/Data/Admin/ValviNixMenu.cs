/*
 * Runs the admin menu operations against the ValviNixMenu table: add, edit, delete, single-row
 * read, several list queries and two lookups. Menu_Add computes ClassOrders and MenuOrders from
 * existing rows before it inserts. Each write then fetches the current user through
 * ValviNixUsers.GetUser and stores a type-1 log row carrying the page name and client IP from
 * Config. DropDownMenu is the only reader of the shared cache. It fills the cache entry when it is
 * empty, and the write methods remove that entry. Text values pass through SqlText before they are
 * placed into quoted SQL literals.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using ValviNix.BBS.Components;
using ValviNix.ValviNixCache;
using ValviNix.Config;

namespace ValviNix.BBS.Data.Admin
{
	/// <summary>
	/// Admin data access for the ValviNixMenu table. Every write is followed by a log entry, and
	/// top-level changes also clear the cached "ValviNix_MenuList".
	/// </summary>
	public class ValviNixMenu:BaseData
	{
		#region Menu_Add(ValviNixMenu valvinixMenu)
		/// <summary>
		/// Sets ClassOrders to one more than a source value. For a child, the source is the
		/// parent's ClassOrders, so a parent at 3 gives 4. For a top-level menu, the source is the
		/// table maximum, so a maximum of 5 gives 6. A child's MenuOrders becomes one past the
		/// largest among its siblings, and a top-level menu keeps the MenuOrders it was given. Both
		/// values are written back onto the caller's object. Setting menu to null at the end only
		/// clears the local reference. No path returns false.
		/// </summary>
		public bool Menu_Add(Components.ValviNixMenu menu)
		{
			string sqlStr="";
			if(menu.ParentID>0)
			{
				sqlStr="Select ClassOrders From ValviNixMenu Where MenuID="+menu.ParentID.ToString();
			}
			else
			{
				sqlStr="Select Max(ClassOrders) From ValviNixMenu";
			}
			OleDbDataReader dr=ExecuteReader(sqlStr);
			// Max over an empty table yields one row holding DBNull, which is read as 0.
			// A ParentID with no match yields no row, and the incoming ClassOrders is kept.
			if (dr.Read())
			{
				menu.ClassOrders=dr.IsDBNull(0)?0:dr.GetInt32(0);
			}
			dr.Close();
			// A source value of 0 and a missing value both give 1. For example, an empty table or
			// a parent whose ClassOrders is 0 both lead to ClassOrders 1.
			if(menu.ClassOrders==0){menu.ClassOrders=1;}
			else{menu.ClassOrders+=1;}
			if(menu.ParentID>0)
			{
				sqlStr="Select Max(MenuOrders) From ValviNixMenu Where ParentID="+menu.ParentID.ToString();
				object obj=ExecuteScalar(sqlStr);
				// DBNull converts to an empty string, so a parent with no children falls into the
				// first branch and its first child gets MenuOrders 1.
				if(obj==null||obj.ToString()==""){menu.MenuOrders=1;}
				else{menu.MenuOrders=(int)obj+1;}
				obj=null;
			}
			sqlStr="Insert Into ValviNixMenu ";
			sqlStr+=" (ParentID,MenuName,MenuUrl,ClassOrders,MenuOrders,MenuKey,IsShow,ShowMode,MenuSetting) ";
			sqlStr+=" Values ";
			sqlStr+="("+menu.ParentID+",'"+SqlText(menu.MenuName)+"','"+SqlText(menu.MenuUrl)+"',"+menu.ClassOrders+","+menu.MenuOrders+",";
			sqlStr+=menu.MenuKey+","+menu.IsShow+","+menu.ShowMode+",'"+SqlText(menu.MenuSetting)+"')";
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
			log.Content="添加论坛菜单"+menu.MenuName+"成功";
			log_BLL.InsertLog(log);
			log=null;
			log_BLL=null;
			user=null;
			// The check runs after the insert and log, and only for top-level rows, because
			// DropDownMenu caches only ParentID=0 rows.
			if(menu.ParentID==0)
			{
				//移除二级导航栏菜单
				ValviNix.ValviNixCache.ValviNixCache.RemoveObject("ValviNix_MenuList");
			}
			menu=null;
			return true;
		}
		#endregion


		#region Menu_Edit(ValviNixMenu valvinixMenu)
		/// <summary>
		/// Rewrites every editable column but leaves ClassOrders and MenuOrders untouched, so a row
		/// moved to another parent keeps its old ordering values. The cache check reads the
		/// ParentID being saved, not the one stored before.
		/// </summary>
		public void Menu_Edit(Components.ValviNixMenu valvinixMenu)
		{
			string sqlStr="Update ValviNixMenu Set ParentID="+valvinixMenu.ParentID+",MenuName='"+SqlText(valvinixMenu.MenuName)+"',MenuUrl='"+SqlText(valvinixMenu.MenuUrl)+"',";
			sqlStr+="MenuKey="+valvinixMenu.MenuKey+",IsShow="+valvinixMenu.IsShow+",ShowMode="+valvinixMenu.ShowMode+",MenuSetting='"+SqlText(valvinixMenu.MenuSetting)+"' Where MenuID="+valvinixMenu.MenuID;
			ExecuteNonQuery(sqlStr);
			Components.ValviNixUsers user_BLL=new Components.ValviNixUsers();
			Components.ValviNixUser user=user_BLL.GetUser;
			user_BLL=null;
			ValviNixLog log_BLL=new ValviNixLog();
			Components.ValviNixLog log=new Components.ValviNixLog();
			log.LogType=1;
			log.PostID=0;
			log.ForumID=0;
			log.Oobject=ValviNix.Config.Config.CurrentPageName();
			log.Author=user.UserName;
			log.AuthorIP=ValviNix.Config.Config.UserTrueIP();
			log.Content="编辑论坛菜单"+valvinixMenu.MenuName+"成功";
			log_BLL.InsertLog(log);
			log=null;
			log_BLL=null;
			user=null;
			if(valvinixMenu.ParentID==0)
			{
				//移除二级导航栏菜单
				ValviNix.ValviNixCache.ValviNixCache.RemoveObject("ValviNix_MenuList");
			}
			valvinixMenu=null;

		}
		#endregion

		#region DropDownMenu()
		/// <summary>
		/// Reads from the database only when the cache entry is absent. It builds BaseMenu items
		/// holding just the ID and name of visible top-level menus, in ClassOrders order. The
		/// result is always returned from the cache, so a fresh build and a cache hit go through
		/// the same ReadObject path.
		/// </summary>
		public ArrayList DropDownMenu()
		{
			if(ValviNix.ValviNixCache.ValviNixCache.ObjectIsNull("ValviNix_MenuList"))
			{
				string SqlStr="Select MenuID,MenuName From ValviNixMenu Where ParentID=0 And IsShow=1 Order By ClassOrders";
				BaseMenu menu=null;
				ArrayList arrayList=new ArrayList();
				OleDbDataReader dr=ExecuteReader(SqlStr,false);
				while (dr.Read()) 
				{
					menu=new BaseMenu();menu.MenuID=dr.GetInt32(0);menu.MenuName=dr.GetString(1);
					arrayList.Add(menu);
				}
				dr.Close();
				ValviNix.ValviNixCache.ValviNixCache.AddCache(arrayList,1,CacheType.Object,"ValviNix_MenuList");
				arrayList=null;
				menu=null;
			}
			return (ArrayList)ValviNix.ValviNixCache.ValviNixCache.ReadObject("ValviNix_MenuList",ReadObjectType.NoReload);
		}
		#endregion


		#region MenuList()
		/// <summary>
		/// Returns all rows, hidden ones included. The ordering groups each top-level menu's
		/// ClassOrders block before MenuOrders within it.
		/// </summary>
		public ValviNixDataSet MenuList()
		{
			string SqlStr="Select MenuID,ParentID,MenuName,MenuUrl,ClassOrders,MenuOrders,MenuKey,IsShow,ShowMode,MenuSetting From ValviNixMenu Order By ClassOrders,MenuOrders";
			return ValviNixDataSet(SqlStr,"TempMenuList");
		}
		#endregion


		#region MenuList(int CurrentPage,int PageSize)
		/// <summary>
		/// Counts is filled by a separate Count(*) over the whole table so the caller can size the
		/// pager. Convert.ChangeType accepts whatever numeric type the scalar comes back as.
		/// </summary>
		public ValviNixDataSet MenuList(int CurrentPage,int PageSize)
		{
			string SqlStr="Select MenuID,ParentID,MenuName,MenuUrl,ClassOrders,MenuOrders,MenuKey,IsShow,ShowMode,MenuSetting From ValviNixMenu Order By ClassOrders,MenuOrders";
			ValviNixDataSet ds=ValviNixDataSet(SqlStr,"TempMenuList",CurrentPage,PageSize);
			SqlStr="Select Count(*) From ValviNixMenu";
            ds.Counts = (int)Convert.ChangeType(ExecuteScalar(SqlStr), typeof(int));
			return ds;
		}
		#endregion

		#region MenuList(int CurrentPage,int PageSize,int ParentID)
		/// <summary>
		/// Unlike MenuList(ParentID), this version includes rows whose IsShow is not 1. Its Counts
		/// uses the same ParentID filter as the page query.
		/// </summary>
		public ValviNixDataSet MenuList(int CurrentPage,int PageSize,int ParentID)
		{
			string SqlStr="Select MenuID,ParentID,MenuName,MenuUrl,ClassOrders,MenuOrders,MenuKey,IsShow,ShowMode,MenuSetting From ValviNixMenu Where ParentID="+ParentID+" Order By ClassOrders,MenuOrders";
			ValviNixDataSet ds=ValviNixDataSet(SqlStr,"TempMenuList",CurrentPage,PageSize);
			SqlStr="Select Count(*) From ValviNixMenu Where ParentID="+ParentID;
            ds.Counts = (int)Convert.ChangeType(ExecuteScalar(SqlStr), typeof(int));
			return ds;
		}
		#endregion


		#region MenuList(int ParentID)
		/// <summary>
		/// Only visible rows under the given parent are returned, unpaged. Passing 0 gives the
		/// visible top-level menus with every column.
		/// </summary>
		public ValviNixDataSet MenuList(int ParentID)
		{
			string SqlStr="Select MenuID,ParentID,MenuName,MenuUrl,ClassOrders,MenuOrders,MenuKey,IsShow,ShowMode,MenuSetting From ValviNixMenu Where ParentID="+ParentID+" And IsShow=1 Order By ClassOrders,MenuOrders";
			return ValviNixDataSet(SqlStr,"TempMenuList");
		}
		#endregion


		#region MaxMenuKey()
		/// <summary>
		/// Returns 0 on an empty table, because Max then yields DBNull, which converts to an empty
		/// string.
		/// </summary>
		public int MaxMenuKey()
		{
			string SqlStr="Select Max(MenuKey) From ValviNixMenu";
			object obj=ExecuteScalar(SqlStr);
			if(obj==null||obj.ToString()==""){obj=null;return 0;}
			else {return (int)obj;}
		}
		#endregion

		#region CheckMenuUrl(string menuUrl)
		/// <summary>
		/// Returns -1 when no row has this exact URL, which keeps it distinct from any stored
		/// MenuKey of 0 or more. If several rows share the URL, the single scalar result decides.
		/// </summary>
		public int CheckMenuUrl(string menuUrl)
		{
			string SqlStr="Select MenuKey From ValviNixMenu Where MenuUrl='"+SqlText(menuUrl)+"'";
			object obj=ExecuteScalar(SqlStr);
			if(obj==null||obj.ToString()==""){obj=null;return -1;}
			else {return (int)obj;}
		}
		#endregion

		#region GetValviNixMenu(int menuID)
		/// <summary>
		/// Returns null when the ID matches no row. MenuUrl and MenuSetting are the only columns
		/// checked for DBNull, and IsShow and ShowMode are read as bytes.
		/// </summary>
		public Components.ValviNixMenu GetValviNixMenu(int menuID)
		{
            Components.ValviNixMenu valvinixMenu = null;
			string SqlStr="Select MenuID,ParentID,MenuName,MenuUrl,ClassOrders,MenuOrders,MenuKey,IsShow,ShowMode,MenuSetting From ValviNixMenu Where MenuID="+menuID;
			IDataReader dr=ExecuteReader(SqlStr);
			if(dr.Read())
			{
                valvinixMenu = new Components.ValviNixMenu();
				valvinixMenu.MenuID=dr.GetInt32(0);
				valvinixMenu.ParentID=dr.GetInt32(1);
				valvinixMenu.MenuName=dr.GetString(2);
				if(!dr.IsDBNull(3))valvinixMenu.MenuUrl=dr.GetString(3);
				valvinixMenu.ClassOrders=dr.GetInt32(4);
				valvinixMenu.MenuOrders=dr.GetInt32(5);
				valvinixMenu.MenuKey=dr.GetInt32(6);
				valvinixMenu.IsShow=dr.GetByte(7);
				valvinixMenu.ShowMode=dr.GetByte(8);
				if(!dr.IsDBNull(9))valvinixMenu.MenuSetting=dr.GetString(9);
			}
			dr.Close();
			return valvinixMenu;
		}
		#endregion


		#region Menu_Delete(int menuID)
		/// <summary>
		/// Reads the parent and name before deleting, because both are gone afterwards: the name
		/// feeds the log text and the parent decides the cache removal. An empty name is treated as
		/// "not found", and the method returns without deleting or logging.
		/// </summary>
		public void Menu_Delete(int menuID)
		{
			string SqlStr="Select ParentID,MenuName From ValviNixMenu Where MenuID="+menuID;
			int menuParentID=0;
			string menuName="";
			IDataReader dr=ExecuteReader(SqlStr,false);
			if(dr.Read())
			{
				menuParentID=dr.GetInt32(0);
				menuName=dr.GetString(1);
			}
			dr.Close();
			if(menuName=="")return;
			SqlStr="Delete From ValviNixMenu Where MenuID="+menuID;
			ExecuteNonQuery(SqlStr);

            Components.ValviNixUsers user_BLL = new Components.ValviNixUsers();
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
			log.Content="删除论坛菜单"+menuName+"成功";
			log_BLL.InsertLog(log);
			log=null;
			log_BLL=null;
			user=null;
			if(menuParentID==0)
			{
				//移除二级导航栏菜单
				ValviNix.ValviNixCache.ValviNixCache.RemoveObject("ValviNix_MenuList");
			}
		}
		#endregion

		#region SqlText(string text)
		/// <summary>
		/// Doubles each single quote so the text stays inside one quoted literal. For example, it's
		/// becomes it''s. Null becomes an empty string.
		/// </summary>
		private static string SqlText(string text)
		{
			if(text==null)return "";
			return text.Replace("'","''");
		}
		#endregion
	}
}
