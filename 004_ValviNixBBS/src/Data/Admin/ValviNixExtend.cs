/*
 * Reads and writes rows of the ValviNixExtend table through the ExecuteReader, ExecuteScalar and
 * ExecuteNonQuery helpers of BaseData. Rows form two levels: entries with ParentID 0 head a group
 * identified by ClassOrders, and children share their parent's ClassOrders while ExtendOrders
 * orders them inside that group. Extend_Add works out both order values before inserting, while
 * Extend_Edit changes only parent, name and URL and leaves stored orders as they are. Class_Orders
 * and Extend_Orders rewrite those values from form arrays, and every writing method then inserts a
 * log entry of type 1 with the current user name, page and IP.
 */
namespace ValviNix.BBS.Data.Admin
{
	using System;
	using System.Data;
	using ValviNix.BBS.Data;
	using ValviNix.BBS.Components;
	using System.Data.OleDb;
	using System.Web;
	using ValviNix.Config;

	public class ValviNixExtend:BaseData
	{
		public ValviNixExtend()
		{
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. O'Neil
		/// becomes O''Neil; null becomes an empty string.
		/// </summary>
		private static string SqlText(string value)
		{
			return value==null ? "" : value.Replace("'","''");
		}

		# region	添加/编辑扩展插件

		/// <summary>
		/// 添加扩展插件
		/// </summary>
		/// <param name="valvinixExtend">Class ValviNix.BBS.Components.ValviNixExtend</param>
		public void Extend_Add(ValviNix.BBS.Components.ValviNixExtend valvinixExtend)
		{
			string sqlStr="";
			// A child reads its parent's ClassOrders, while a top-level entry reads the highest
			// value in the table, e.g. 3 when groups 1 to 3 exist.
			if(valvinixExtend.ParentID>0){
				sqlStr="Select ClassOrders From ValviNixExtend Where ExtendID="+valvinixExtend.ParentID;
			}else{
				sqlStr="Select Max(ClassOrders) From ValviNixExtend";
			}
 
			OleDbDataReader objDataReader = ExecuteReader(sqlStr);
			// If no row comes back or the value is NULL (empty table, missing parent), ClassOrders
			// keeps whatever the caller set.
			if(objDataReader.Read()){
				if(!objDataReader.IsDBNull(0)) valvinixExtend.ClassOrders = ((int)objDataReader.GetInt32(0));					
			}
			objDataReader.Close();
									
			// A result of zero starts the ordering at 1. A top-level entry is moved one past the
			// highest value; a child keeps its parent's, as Class_Orders and Extend_Orders expect.
			if(valvinixExtend.ClassOrders==0){
				valvinixExtend.ClassOrders = 1;
			}else if(valvinixExtend.ParentID==0){
				valvinixExtend.ClassOrders += 1;
			}

			// Only children get a computed ExtendOrders; a top-level entry is inserted with the
			// ExtendOrders the caller supplied.
			if(valvinixExtend.ParentID>0){
				sqlStr="Select Max(ExtendOrders) From ValviNixExtend Where ParentID="+valvinixExtend.ParentID;	
				object objOrders = ExecuteScalar(sqlStr);
				// With no siblings Max yields DBNull, whose ToString is empty, so the first child
				// gets 1; otherwise it is one past the highest, e.g. 4 after 3.
				if(objOrders==null || objOrders.ToString()==""){
					valvinixExtend.ExtendOrders = 1;
				}else{
					valvinixExtend.ExtendOrders = ((int)objOrders)+1;
				}
				objOrders=null;
			}
			
			sqlStr = "Insert Into ValviNixExtend ";
			sqlStr+= " (ParentID,ExtendName,ExtendUrl,ClassOrders,ExtendOrders) ";
			sqlStr+= " Values ";
			sqlStr+= "("+valvinixExtend.ParentID+",'"+SqlText(valvinixExtend.ExtendName)+"',";
			sqlStr+= "'"+SqlText(valvinixExtend.ExtendUrl)+"',"+valvinixExtend.ClassOrders;
			sqlStr+= ","+valvinixExtend.ExtendOrders+")";
			ExecuteNonQuery(sqlStr);

			//记录系统日志
			ValviNix.BBS.Components.ValviNixUsers u = new ValviNix.BBS.Components.ValviNixUsers();
			ValviNix.BBS.Components.ValviNixUser user = u.GetUser;
			u=null;
			ValviNixLog l= new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog log= new ValviNix.BBS.Components.ValviNixLog();
			log.LogType = 1;
			log.PostID = 0;
			log.ForumID = 0;
			log.Oobject = Config.CurrentPageName();
			log.Author = user.UserName;
			log.AuthorIP = Config.UserTrueIP();
			log.Content = "添加论坛扩展插件["+valvinixExtend.ExtendName+"]成功";

			l.InsertLog(log);
			log=null;
			l=null;			
			user=null;
			valvinixExtend=null;
		}

		/// <summary>
		/// 编辑扩展插件
		/// </summary>
		/// <param name="valvinixExtend">Class ValviNix.BBS.Components.ValviNixExtend</param>
		public void Extend_Edit(ValviNix.BBS.Components.ValviNixExtend valvinixExtend)
		{
			// ParentID may change here, but ClassOrders is not updated, so a row moved to another
			// parent keeps its old group value until Class_Orders is run.
			string sqlStr = "Update ValviNixExtend Set ParentID="+valvinixExtend.ParentID+",";
			sqlStr+= "ExtendName='"+SqlText(valvinixExtend.ExtendName)+"',";
			sqlStr+= "ExtendUrl='"+SqlText(valvinixExtend.ExtendUrl)+"' Where ExtendID="+valvinixExtend.ExtendID;
			ExecuteNonQuery(sqlStr);

			//记录系统日志
			ValviNix.BBS.Components.ValviNixUsers u = new ValviNix.BBS.Components.ValviNixUsers();
			ValviNix.BBS.Components.ValviNixUser user = u.GetUser;
			u=null;
			ValviNixLog l= new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog log= new ValviNix.BBS.Components.ValviNixLog();
			log.LogType = 1;
			log.PostID = 0;
			log.ForumID = 0;
			log.Oobject = Config.CurrentPageName();
			log.Author = user.UserName;
			log.AuthorIP = Config.UserTrueIP();
			log.Content = "编辑论坛功能扩展插件["+valvinixExtend.ExtendName+"]成功";

			l.InsertLog(log);
			log=null;
			l=null;
			user=null;
			valvinixExtend=null;
		}

		#endregion

		#region	排序菜单

		/// <summary>
		/// 设置一级分类排序
		/// </summary>
		/// <param name="classOrders">new string[]{}</param>
		/// <param name="parentID">new string[]{}</param>
		public void Class_Orders(string[] classOrders,string[] parentID)
		{
			string sqlStr="";
			// classOrders and parentID are parallel arrays read by the same index, so parentID
			// needs at least as many items; a pair where either value fails to parse is skipped.
			for(int i=0;i<classOrders.Length;i++){
				int orders,parent;
				if(!int.TryParse(classOrders[i],out orders) || !int.TryParse(parentID[i],out parent)) continue;
				// Setting the value on both the head row and rows whose ParentID matches keeps a
				// group together, e.g. ("5","12") moves row 12 and all its children to 5.
				sqlStr="Update ValviNixExtend Set ClassOrders="+orders+" Where ParentID="+parent+" Or ExtendID="+parent;
				ExecuteNonQuery(sqlStr);
			}
			//记录系统日志
			ValviNix.BBS.Components.ValviNixUsers u = new ValviNix.BBS.Components.ValviNixUsers();
			ValviNix.BBS.Components.ValviNixUser user = u.GetUser;
			u=null;
			ValviNixLog l= new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog log= new ValviNix.BBS.Components.ValviNixLog();
			log.LogType = 1;
			log.PostID = 0;
			log.ForumID = 0;
			log.Oobject = Config.CurrentPageName();
			log.Author = user.UserName;
			log.AuthorIP = Config.UserTrueIP();
			log.Content = "设置论坛功能扩展插件一级分类成功。";

			l.InsertLog(log);
			log=null;
			l=null;
			user=null;
		}

		/// <summary>
		/// 设置扩展插件二级排序
		/// </summary>
		/// <param name="classOrders">new string[]{}</param>
		/// <param name="extendID">new string[]{}</param>
		/// <param name="extendOrders">new string[]{}</param>
		public void Extend_Orders(int classOrders,string[] extendID,string[] extendOrders)
		{
			string sqlStr="";
			// extendID and extendOrders are parallel arrays; extendOrders needs at least as many
			// items, and unparsable pairs are skipped.
			for(int i=0;i<extendID.Length;i++){
				int orders,id;
				if(!int.TryParse(extendOrders[i],out orders) || !int.TryParse(extendID[i],out id)) continue;
				sqlStr="Update ValviNixExtend Set ExtendOrders="+orders;
				// The ClassOrders filter means an ID outside the given group is left unchanged.
				sqlStr+=" Where ExtendID="+id+" And ClassOrders="+classOrders;
				ExecuteNonQuery(sqlStr);
			}
			//记录系统日志
			ValviNix.BBS.Components.ValviNixUsers u = new ValviNix.BBS.Components.ValviNixUsers();
			ValviNix.BBS.Components.ValviNixUser user = u.GetUser;
			u=null;
			ValviNixLog l= new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog log= new ValviNix.BBS.Components.ValviNixLog();
			log.LogType = 1;
			log.PostID = 0;
			log.ForumID = 0;
			log.Oobject = Config.CurrentPageName();
			log.Author = user.UserName;
			log.AuthorIP = Config.UserTrueIP();
			log.Content = "设置论坛功能扩展插件二级分类成功。";

			l.InsertLog(log);
			log=null;
			l=null;
			user=null;
		}

		#endregion

		#region	获取单个类目

		/// <summary>
		/// 获取单个类目
		/// </summary>
		/// <param name="extendID">类目ID</param>
		/// <returns>Class ValviNix.BBS.Components.ValviNixExtend</returns>
		public ValviNix.BBS.Components.ValviNixExtend GetValviNixExtend(int extendID)
		{
			ValviNix.BBS.Components.ValviNixExtend valvinixExtend =null;
			// Columns are read by position below, so their order in this select list must match
			// the GetInt32/GetString indexes.
			string sqlStr = "Select ExtendID,ExtendName,ExtendUrl,ParentID,ClassOrders,ExtendOrders From ValviNixExtend ";
			sqlStr+="Where ExtendID="+extendID;
			OleDbDataReader objDataReader = ExecuteReader(sqlStr);
			if(objDataReader.Read()){
				valvinixExtend = new ValviNix.BBS.Components.ValviNixExtend();
				valvinixExtend.ExtendID = objDataReader.GetInt32(0);
				valvinixExtend.ExtendName = objDataReader.GetString(1);
				valvinixExtend.ExtendUrl = objDataReader.GetString(2);
				valvinixExtend.ParentID = objDataReader.GetInt32(3);
				valvinixExtend.ClassOrders = objDataReader.GetInt32(4);
				valvinixExtend.ExtendOrders = objDataReader.GetInt32(5);
			}
			objDataReader.Close();
			// Returns null when no row has that ExtendID.
			return valvinixExtend;				
		}

		#endregion
	}
}
