/*
 * Adds, renames and deletes rows in ValviNixUserClass, reads one back by ID, and serves the full
 * list from a cache. Each write removes the "DropDownUserClass" cache entry and at once calls
 * Globals.Globals.IHDLabBBS.DropDownUserClass() so the list is rebuilt. It then logs the action
 * under the current user's name. DropDownUserClass queries the table only when that cache entry is
 * empty.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Collections;
using ValviNix.BBS.Components;
using ValviNix.ValviNixCache;
using ValviNix.Config;
using ValviNix.BBS.Globals;
namespace ValviNix.BBS.Data.Admin
{
	/// <summary>
	/// 实现HDLabUserClass 的摘要说明.
	/// </summary>
	public class ValviNixUserClass:BaseData
	{
		/// <summary>
		/// 添加门派
		///<para></para>
		///<para>所属版本：4.0</para>
		/// </summary>
		public bool UserClass_Add(ValviNix.BBS.Components.ValviNixUserClass userClass)
		{
			string sqlQuery="Insert Into ValviNixUserClass (UserClassName) Values ('"+SqlText(userClass.UserClassName)+"')";
			this.ExecuteNonQuery(sqlQuery);

			// The entry must be removed before DropDownUserClass is called. In the other order,
			// the call would find the old list still cached and skip the rebuild.
			ValviNixCache.ValviNixCache.RemoveObject("DropDownUserClass");
			Globals.Globals.IHDLabBBS.DropDownUserClass();

			ValviNixUsers users=new ValviNixUsers();
			ValviNix.BBS.Components.ValviNixUser currentUser=users.GetUser;
			users=null;
			ValviNixLog log=new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog modelLog=new ValviNix.BBS.Components.ValviNixLog();
			modelLog.LogType=1;
			modelLog.PostID=0;
			modelLog.ForumID=0;
			modelLog.Oobject=Config.Config.CurrentPageName();
			// currentUser is the logged-in admin read from ValviNixUsers. If it is null, this line
			// throws after the insert has already been committed.
			modelLog.Author=currentUser.UserName;
			modelLog.AuthorIP=Config.Config.UserTrueIP();
			modelLog.Content="添加论坛门派"+userClass.UserClassName+"成功。";
			log.InsertLog(modelLog);
			modelLog=null;
			log=null;
			currentUser=null;
			return true;
		}

		/// <summary>
		/// 编辑门派
		///<para></para>
		///<para>所属版本：4.0</para>
		/// </summary>
		public bool UserClass_Edit(ValviNix.BBS.Components.ValviNixUserClass userClass)
		{
			// Only the name changes; UserClassID stays the key, and the cached list is refreshed
			// in the same way as after an add.
			string sqlQuery="Update ValviNixUserClass Set UserClassName='"+SqlText(userClass.UserClassName)+"' Where UserClassID="+userClass.UserClassID;
			this.ExecuteNonQuery(sqlQuery);

			ValviNixCache.ValviNixCache.RemoveObject("DropDownUserClass");
			Globals.Globals.IHDLabBBS.DropDownUserClass();

			ValviNixUsers users=new ValviNixUsers();
			ValviNix.BBS.Components.ValviNixUser currentUser=users.GetUser;
			users=null;
			ValviNixLog log=new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog modelLog=new ValviNix.BBS.Components.ValviNixLog();
			modelLog.LogType=1;
			modelLog.PostID=0;
			modelLog.ForumID=0;
			modelLog.Oobject=Config.Config.CurrentPageName();
			modelLog.Author=currentUser.UserName;
			modelLog.AuthorIP=Config.Config.UserTrueIP();
			modelLog.Content="编辑论坛门派"+userClass.UserClassName+"成功。";
			log.InsertLog(modelLog);
			modelLog=null;
			log=null;
			currentUser=null;
			return true;
		}

		/// <summary>
		/// 删除门派
		///<para></para>
		///<para>所属版本：4.0</para>
		/// </summary>
		public bool UserClass_Del(int userClassID)
		{
			string sqlQuery="Delete From ValviNixUserClass Where UserClassID="+userClassID;
			this.ExecuteNonQuery(sqlQuery);

			ValviNixCache.ValviNixCache.RemoveObject("DropDownUserClass");
			Globals.Globals.IHDLabBBS.DropDownUserClass();

			ValviNixUsers users=new ValviNixUsers();
			ValviNix.BBS.Components.ValviNixUser currentUser=users.GetUser;
			users=null;
			ValviNixLog log=new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog modelLog=new ValviNix.BBS.Components.ValviNixLog();
			modelLog.LogType=1;
			modelLog.PostID=0;
			modelLog.ForumID=0;
			modelLog.Oobject=Config.Config.CurrentPageName();
			modelLog.Author=currentUser.UserName;
			modelLog.AuthorIP=Config.Config.UserTrueIP();
			// The row is already deleted, so the log text names the class by its ID.
			modelLog.Content="删除ID为"+userClassID.ToString()+"的论坛门派成功。";
			log.InsertLog(modelLog);
			modelLog=null;
			log=null;
			currentUser=null;
			return true;
		}

		/// <summary>
		/// 取得门派信息
		///<para></para>
		///<para>所属版本：4.0</para>
		/// </summary>
		public ValviNix.BBS.Components.ValviNixUserClass GetUserClass(int userClassID)
		{
			ValviNix.BBS.Components.ValviNixUserClass userClass=null;
			string sqlQuery="Select UserClassID,UserClassName From ValviNixUserClass Where UserClassID="+userClassID;
			IDataReader dr=this.ExecuteReader(sqlQuery,false);
			if(dr.Read())
			{
				userClass=new ValviNix.BBS.Components.ValviNixUserClass();
				userClass.UserClassID=dr.GetInt32(0);
				userClass.UserClassName=dr.GetString(1);
			}
			dr.Close();
			// null is returned when no row has that ID.
			return userClass;
		}

		/// <summary>
		/// 列表论坛门派
		///<para></para>
		///<para>所属版本：4.0</para>
		/// </summary>
		public ArrayList DropDownUserClass()
		{
			if(ValviNixCache.ValviNixCache.ObjectIsNull("DropDownUserClass"))
            {
				// The query counter rises only on a cache miss, when the table is actually read.
				Globals.Globals.SQLQuery++;

				ValviNix.BBS.Components.ValviNixUserClass userClass=null;
				ArrayList arrayList=new ArrayList();
				string sqlQuery="Select UserClassID,UserClassName From ValviNixUserClass Order By UserClassID Asc";
				IDataReader dr=this.ExecuteReader(sqlQuery);
				while(dr.Read())
				{
					userClass=new ValviNix.BBS.Components.ValviNixUserClass();
					userClass.UserClassID=dr.GetInt32(0);
					userClass.UserClassName=dr.GetString(1);
					arrayList.Add(userClass);
				}
				dr.Close();
				userClass=null;

				ValviNixCache.ValviNixCache.AddCache(arrayList,1,7,"DropDownUserClass");
				arrayList=null;
			}

			// Both paths return what the cache holds rather than the local list, so a fresh load
			// and a cache hit return the same entry.
			return (ArrayList)ValviNixCache.ValviNixCache.ReadObject("DropDownUserClass",ValviNixCache.ReadObjectType.NoReload);
		}

		/// <summary>
		/// 转义SQL字符串中的单引号
		/// </summary>
		private static string SqlText(string value)
		{
			if(value==null)
			{   return null;  }
			// This works the same way as the quote-doubling helper in the member data class: "a'b"
			// becomes "a''b", and null stays null.
			return value.Replace("'","''");
		}
	}
}
