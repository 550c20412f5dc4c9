/*
 * Recomputes stored board statistics from the database and writes them back. It covers site-wide
 * totals, per-forum counters and last-post strings, per-topic last-post strings, rendered UBB text
 * for posts, and per-user post counts, grades and points. It also rebuilds the recommended-topic
 * ID lists. Post totals are summed over every post table returned by
 * Globals.Globals.IHDLabBBS.ValviNixList(), while today's counts and forum last-post lookups read
 * only DefaultTable. Update_Post, Update_UBB, Update_CountUserPost and Update_UserMoney page
 * through their rows twenty at a time, and the admin methods report progress through
 * ValviNix_Flush.MoveBar using BarID and TitleID. Several methods then drop or reload cached data
 * so pages pick up the new values.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using ValviNix.ValviNixCache;
using ValviNix.BBS.Components;
using ValviNix.BBS.Controls.Admin;
using ValviNix.UBB;
using ValviNix.BBS.Globals;

namespace ValviNix.BBS.Data.Admin {
	/// <summary>
	/// 更新缓存值(统计总数)
	/// </summary>
	public class ValviNixUpdate : BaseData {
		#region 统计总数
		/// <summary>
		/// Gathers every total first, then writes them all in one UPDATE of ValviNixBBSInfo. That
		/// statement has no WHERE clause, so every row of that table receives the values. The
		/// GetDefaultInfo cache entry is then removed and refilled. The returned info holds the
		/// freshly counted values.
		/// </summary>
		public Components.ValviNixBBSInfo ValviNix_UpdateAll() {
			ArrayList ValviNixLists=Globals.Globals.IHDLabBBS.ValviNixList();
			
			Components.ValviNixBBSInfo info=new Components.ValviNixBBSInfo();
			info.TopicCount=AllTopicCount();
			info.PostCount=AllPostCount(ValviNixLists);
			info.TodayCount=AllTodayPost();
			info.UserCount=UserCount();
			info.LastUser=LastUser();
			info.TopTopicList=TopTopicList();

			// LastUser has its single quotes doubled because it sits inside a quoted SQL literal.
			// TopTopicList is built only from integers joined by commas, so it is inserted as is.
			string sql="Update ValviNixBBSInfo Set TopicCount="+info.TopicCount+",PostCount="+info.PostCount+",TodayCount="+info.TodayCount+",UserCount="+info.UserCount+",LastUser='"+info.LastUser.Replace("'","''")+"',TopTopicList='"+info.TopTopicList+"'";
			ExecuteNonQuery(sql);

			//清除缓存，并重建缓存
			ValviNixCache.ValviNixCache.RemoveObject("GetDefaultInfo");
			// Runs after the cache entry is removed, so the next read is rebuilt from the row just
			// updated rather than taken from the old cached copy.
			Globals.Globals.IHDLabBBS.GetDefaultInfo();
			return info;
		}

		#region 统计主题数
		/// <summary>
		/// Counts every row of ValviNixTopic. A null, empty or non-integer scalar yields 0. The
		/// other counting helpers below repeat this same guard, followed by an unboxing cast to
		/// int.
		/// </summary>
		private int AllTopicCount() {
			string strExec="Select Count(*) From ValviNixTopic";
			object obj=ExecuteScalar(strExec);
			if (obj==null || obj.ToString()=="" || !Config.Config.ValviNixIsInteger(obj.ToString())) {
				obj=null;
				return 0;
			}else
				return (int)obj;
		}
		#endregion

		#region 统计今日帖数
		private int AllTodayPost() {
			// Uses Access-style DateDiff('d',PublicTime,Now())=0, so only posts on today's
			// calendar date count, not the last 24 hours. Rows with ForumID 555 are excluded, as
			// in AllPostCount.
			string strExec="Select Count(*) From "+Globals.Globals.ValviNixBBSInfo.DefaultTable+" Where Not (ForumID=555) And DateDiff('d',PublicTime,Now())=0";
			object obj=ExecuteScalar(strExec);
			if (obj==null || obj.ToString()=="" || !Config.Config.ValviNixIsInteger(obj.ToString())) {
				obj=null;
				return 0;
			}else
				return (int)obj;
		}
		#endregion

		#region 统计会员数
		private int UserCount() {
			string strExec="Select Count(*) From ValviNixUser";
			object obj=ExecuteScalar(strExec);
			if (obj==null || obj.ToString()=="" || !Config.Config.ValviNixIsInteger(obj.ToString())) {
				obj=null;
				return 0;
			}else
				return (int)obj;
		}
		#endregion

		#region 查询最新注册的用户名
		/// <summary>
		/// Treats the user with the highest UserID as the newest registration. An empty table or an
		/// empty or DBNull name yields String.Empty, so the Replace call in ValviNix_UpdateAll
		/// never receives null.
		/// </summary>
		private string LastUser() {
			string strExec="Select Top 1 UserName From ValviNixUser Order By UserID Desc";
			object obj=ExecuteScalar(strExec);
			if (obj==null || obj.ToString()=="") {
				obj=null;
				return String.Empty;
			}else
				return (string)obj;
		}
		#endregion

		#region 统计总帖数
		/// <summary>
		/// Sums Count(PostID) over each post table in the list, skipping rows with ForumID 555. A
		/// table whose count is unusable adds nothing instead of aborting the total. For example,
		/// tables counting 120 and 35 posts return 155.
		/// </summary>
		private int AllPostCount(ArrayList ValviNixLists) {
			int AllPost=0;
			object obj=null;
			string strExec="";
			Components.ValviNixList hlist=null;			
			foreach(object ValviNixName in ValviNixLists) {
				// Each list element must be a ValviNixList; any other type throws
				// InvalidCastException here.
				hlist=(Components.ValviNixList)ValviNixName;
				strExec="Select Count(PostID) From "+hlist.ValviNixName+" Where Not (ForumID=555)";
				obj=ExecuteScalar(strExec);
				if (obj!=null && obj.ToString()!="" && Config.Config.ValviNixIsInteger(obj.ToString())) AllPost+=(int)obj;
				obj=null;
			}
			obj=null;hlist=null;

			return AllPost;
		}
		#endregion

		#region 推荐主题ID列表
		/// <summary>
		/// Joins the TopicIDs of IsTop=3 topics with commas, in whatever order the reader returns
		/// them, since there is no ORDER BY. For example, IDs 7 and 12 give "7,12". No matching
		/// rows leave an empty string.
		/// </summary>
		private string TopTopicList() {
			string TopTopicList="";
			string strExec="Select TopicID From ValviNixTopic Where IsTop=3";
			IDataReader dr=ExecuteReader(strExec);
			while (dr.Read()) {
				if (TopTopicList=="") 
					TopTopicList=dr.GetInt32(0).ToString();
				else
					TopTopicList=TopTopicList+","+dr.GetInt32(0);
			}
			dr.Close();
			return TopTopicList;
		}
		#endregion
		#endregion

		#region 更新论坛版面信息
		/// <summary>
		/// A positive forumID recalculates only that forum; zero or a negative value walks every
		/// forum by ascending ForumID. For each forum it counts posts across all post tables,
		/// topics, and today's posts in DefaultTable, and builds the last-post string. It then
		/// overwrites TotalPost, TotalTopic, TodayPost and LastPostInfo. Both branches refresh the
		/// forum caches and then write one operation log entry.
		/// </summary>
		public void Update_Forum(int forumID,string BarID,string TitleID) {
			ArrayList ValviNixLists=Globals.Globals.IHDLabBBS.ValviNixList();
			
			if (forumID>0) {
				#region 统计特定版面的帖子数，并更新论坛信息
				int TotalPost=CountPost(forumID,ValviNixLists);
				int TotalTopic=CountTopic(forumID);
				int TodayPost=CountToday(forumID);
				string LastPostInfo=ForumLastPostInfo(forumID);
				
				// LastPostInfo goes into the literal unchanged because ForumLastPostInfo has
				// already doubled the single quotes in the user name.
				string strExec="Update ValviNixForum Set TotalPost="+TotalPost+",TotalTopic="+TotalTopic+",TodayPost="+TodayPost+",LastPostInfo='"+LastPostInfo+"' Where ForumID="+forumID;
				ExecuteNonQuery(strExec);

				//清除缓存，并重建缓存
				ForumContext.UpdateCache();
				// The forum caches are refreshed only after the UPDATE, so the reloaded forum data
				// carries the new counters.
				Globals.Globals.IHDLabBBS.LoadAllForum();

				// A single-forum update reports 1 of 1 at once, filling the bar.
				ValviNix_Flush.MoveBar(BarID,TitleID,1,1,"所有操作已经成功完成","所有操作已经成功完成");
				#endregion
			}else{
				#region 遍历所有版面并分别更新其帖子数
				string strExec="Select ForumID,ForumName From ValviNixForum Order By ForumID Asc";
				// Loads ForumID (column 0) and ForumName (column 1) into a DataSet. Each ID is
				// unboxed with (int), so ForumID must come back as a 32-bit integer.
				DataSet ds=DataSet(strExec,"AdminTempForumList");
				
				DataRow dr=null;
				//循环所有的版面，并分别进行帖子数计算
				for (int i=0;i<ds.Tables["AdminTempForumList"].Rows.Count;i++) {
					dr=ds.Tables["AdminTempForumList"].Rows[i];
					int TotalPost=CountPost((int)dr[0],ValviNixLists);
					int TotalTopic=CountTopic((int)dr[0]);
					int TodayPost=CountToday((int)dr[0]);
					string LastPostInfo=ForumLastPostInfo((int)dr[0]);
				
					strExec="Update ValviNixForum Set TotalPost="+TotalPost+",TotalTopic="+TotalTopic+",TodayPost="+TodayPost+",LastPostInfo='"+LastPostInfo+"' Where ForumID="+dr[0];
					ExecuteNonQuery(strExec);

					// Progress is i+1 of the row count, so after the third of ten forums the bar
					// shows 3/10 with that forum's name.
					ValviNix_Flush.MoveBar(BarID,TitleID,i+1,ds.Tables["AdminTempForumList"].Rows.Count,"正在更新版面["+dr[1]+"]","正在更新版面["+dr[1]+"]");
				}
				ValviNix_Flush.MoveBar(BarID,TitleID,ds.Tables["AdminTempForumList"].Rows.Count,ds.Tables["AdminTempForumList"].Rows.Count,"所有操作已经成功完成","所有操作已经成功完成");

				//清除缓存，并重建缓存
				ForumContext.UpdateCache();
				// Caches are refreshed once, after every forum has been written, rather than once
				// per forum.
				Globals.Globals.IHDLabBBS.LoadAllForum();
				#endregion
			}

			#region 写入操作记录
			// The current user comes from ValviNixUsers.GetUser, and its UserName becomes the log
			// author; a null user here would throw at user.UserName.
			ValviNixUsers users=new ValviNixUsers();
			Components.ValviNixUser user=users.GetUser;
			users=null;
			
			ValviNixLog log=new ValviNixLog();
			Components.ValviNixLog model=new ValviNix.BBS.Components.ValviNixLog();
			// PostID and ForumID stay 0 in both branches. Only the page name, author, IP and fixed
			// content text describe the action.
			model.LogType=1;
			model.PostID=0;
			model.ForumID=0;
			model.Oobject=Config.Config.CurrentPageName();
			model.Author=user.UserName;
			model.AuthorIP=Config.Config.UserTrueIP();
			model.Content="更新论坛分版面信息成功。";
			log.InsertLog(model);
			model=null;log=null;
			user=null;
			#endregion
			
			#region
			//清理内存
			ValviNixLists=null;
			#endregion
		}

		#region 统计特定版面的主题数
		private int CountTopic(int forumID) {
			string strExec="Select Count(*) From ValviNixTopic Where ForumID="+forumID;
			object obj=ExecuteScalar(strExec);
			if (obj==null || obj.ToString()=="" || !Config.Config.ValviNixIsInteger(obj.ToString())) {
				obj=null;
				return 0;
			}else
				return (int)obj;
		}
		#endregion

		#region 统计特定版面的帖子数
		/// <summary>
		/// Unlike AllPostCount, this uses Count(*) and excludes no ForumID, adding each post
		/// table's rows for the given forum. For example, 4 rows in one table and 6 in another give
		/// 10.
		/// </summary>
		private int CountPost(int forumID,ArrayList ValviNixLists) {
			int Post=0;
			Components.ValviNixList hlist=null;
			foreach(object ValviNixName in ValviNixLists) {
				hlist=(Components.ValviNixList)ValviNixName;
				string strExec="Select Count(*) From "+hlist.ValviNixName+" Where ForumID="+forumID;
				object obj=ExecuteScalar(strExec);
				if (obj==null || obj.ToString()=="" || !Config.Config.ValviNixIsInteger(obj.ToString())) Post+=0;
																														  else Post+=(int)obj;
				obj=null;
			}
			hlist=null;
			// Setting the parameter to null clears only this method's copy of the reference. The
			// caller's list stays usable for the next forum.
			ValviNixLists=null;

			return Post;
		}
		#endregion

		#region 统计特定版面今天发表的帖子数
		private int CountToday(int forumID) {
			// Reads only DefaultTable and counts rows whose PublicTime falls on today's calendar
			// date for this forum.
			string strExec="Select Count(*) From "+Globals.Globals.ValviNixBBSInfo.DefaultTable+" Where DateDiff('d',PublicTime,Now())=0 And ForumID="+forumID;
			object obj=ExecuteScalar(strExec);
			if (obj==null || obj.ToString()=="" || !Config.Config.ValviNixIsInteger(obj.ToString())) {
				obj=null;
				return 0;
			}else
				return (int)obj;
		}
		#endregion
		
		#region 查询特定版面的最后发表文章的完整信息
		/// <summary>
		/// Builds a $-delimited string from the forum's newest post (highest PostID) in
		/// DefaultTable. The fields are user name, user ID, forum ID, title, root ID, post ID and
		/// post time, each followed by $. For example, user name abc with ID 5 posting post 88
		/// under root 80 in forum 3 with title Hi gives "abc$5$3$Hi$80$88$&lt;time&gt;$". Both
		/// branches overwrite the initial value.
		/// </summary>
		private string ForumLastPostInfo(int forumID) {
			string LastPostInfo="$0$0$$0$0$2004-7-4 20:31:00$";
			string strExec="Select Top 1 PostID,RootID,UserName,UserID,Topic,Content,PublicTime From "+Globals.Globals.ValviNixBBSInfo.DefaultTable+" Where ForumID="+forumID+" Order By PostID Desc";
			IDataReader dr=ExecuteReader(strExec);
			if (dr.Read()) {
				string str="";
				// When Topic is null or empty, the title falls back to the content cut by
				// ValviNixCutStr with a limit of 20. Every $ is stripped so the text cannot add
				// extra field separators.
				if (dr.IsDBNull(4) || dr.GetString(4)=="") str=Config.Config.CheckStr(Config.Config.ValviNixCutStr(dr.GetString(5),20)).Replace("$","");
				else str=Config.Config.CheckStr(Config.Config.ValviNixCutStr(dr.GetString(4),20)).Replace("$","");
				// Only the user name has its quotes doubled, because callers embed the whole
				// string in a quoted SQL literal.
				LastPostInfo=dr.GetString(2).Replace("'","''")+"$"+dr.GetInt32(3).ToString()+"$"+forumID.ToString()+"$"+str+"$";
				LastPostInfo=LastPostInfo+dr.GetInt32(1)+"$"+dr.GetInt32(0)+"$"+dr.GetDateTime(6).ToString()+"$";
			}else{
				// With no posts, the string keeps the same seven-field layout. It has an empty
				// name and title, zeros for the IDs, this forum's ID and the current time.
				LastPostInfo="$0$"+forumID+"$$0$0$"+DateTime.Now.ToString()+"$";
			}
			dr.Close();
			return LastPostInfo;
		}
		#endregion
		#endregion

		#region 更新主题最后发表信息
		/// <summary>
		/// Rewrites each topic's LastPostInfo from its newest reply, looked up in the post table
		/// named by that topic's PostTable column. It covers all topics, or only TopicIDs from
		/// beginID to endID inclusive. The layout matches ForumLastPostInfo, except that the forum
		/// ID is read from the post row.
		/// </summary>
		public void Update_Post(int beginID,int endID,bool all,string BarID,string TitleID) {
			string strExec="";string strSql="";string strCount="";
			if (all) {
				strExec="Select TopicID,PostTable,Title,ForumID From ValviNixTopic Order By TopicID Asc";
				strCount="Select Count(*) From ValviNixTopic";
			}else{
				strExec="Select TopicID,PostTable,Title,ForumID From ValviNixTopic Where TopicID>="+beginID+" And TopicID<="+endID+" Order By TopicID Asc";
				strCount="Select Count(*) From ValviNixTopic Where TopicID>="+beginID+" And TopicID<="+endID;
			}
			int countRecord=0;
			object obj=ExecuteScalar(strCount);
			if (obj==null || obj.ToString()=="" || !Config.Config.ValviNixIsInteger(obj.ToString())) countRecord=0;
															else countRecord=(int)obj;
			int pageCount=1;
			// This is ceiling division into pages of 20. For example, 45 topics give 45/20+1 = 3
			// pages and 40 give 2. A count of 0 gives 0 pages, so the loop never runs.
			if (countRecord%20==0) pageCount=countRecord/20;
			else
				pageCount=countRecord/20+1;

			for (int j=1;j<=pageCount;j++) {
				// Asks the DataSet helper for page j of the same ordered query, with 20 rows per
				// page.
				DataSet ds=DataSet(strExec,"AdminTempTopicList",j,20);
				DataRow dr=null;
				for (int i=0;i<ds.Tables["AdminTempTopicList"].Rows.Count;i++) {
					dr=ds.Tables["AdminTempTopicList"].Rows[i];
					string LastPostInfo="$0$0$$0$0$2004-7-4 20:31:00$";
					// Replies belong to the topic when RootID equals its TopicID. They are ordered
					// newest first by PostID, and only the top row is read.
					strSql="Select Top 1 PostID,RootID,UserName,UserID,Topic,Content,PublicTime,ForumID From "+dr[1]+" Where RootID="+dr[0]+" Order By PostID Desc";
					IDataReader lastPostReader=ExecuteReader(strSql,false);
					if (lastPostReader.Read()) {
						string lastTitle="";
						if (lastPostReader.IsDBNull(4) || lastPostReader.GetString(4)=="") lastTitle=Config.Config.CheckStr(Config.Config.ValviNixCutStr(lastPostReader.GetString(5),20)).Replace("$","");
						else lastTitle=Config.Config.CheckStr(Config.Config.ValviNixCutStr(lastPostReader.GetString(4),20)).Replace("$","");
						LastPostInfo=lastPostReader.GetString(2).Replace("'","''")+"$"+lastPostReader.GetInt32(3).ToString()+"$"+lastPostReader.GetInt32(7).ToString()+"$"+lastTitle+"$";
						LastPostInfo=LastPostInfo+lastPostReader.GetInt32(1)+"$"+lastPostReader.GetInt32(0)+"$"+lastPostReader.GetDateTime(6).ToString()+"$";
					}else{
						// With no replies, the forum ID comes from the topic row (column 3) and
						// the time is the current time.
						LastPostInfo="$0$"+dr[3]+"$$0$0$"+DateTime.Now.ToString()+"$";
					}
					lastPostReader.Close();

					strSql="Update ValviNixTopic Set LastPostInfo='"+LastPostInfo+"' Where TopicID="+dr[0];
					ExecuteNonQuery(strSql);
					
					// The position is (j-1)*20+i+1, so the 5th row on page 3 reports 45 of
					// countRecord. Double quotes are removed from the title shown in the message.
					ValviNix_Flush.MoveBar(BarID,TitleID,(j-1)*20+i+1,countRecord,"正在更新主题["+dr[2].ToString().Replace("\"","")+"]","正在更新主题["+dr[2].ToString().Replace("\"","")+"]");
				}
				// Each page's DataSet is cleared and disposed before the next page is fetched.
				ds.Clear();ds.Dispose();
				ds=null;dr=null;
			}
			ValviNix_Flush.MoveBar(BarID,TitleID,countRecord,countRecord,"所有操作已经成功完成","所有操作已经成功完成");
		}
		#endregion

		#region 自动解析UBB
		/// <summary>
		/// Re-renders stored post Content into the UBBCodes column with IncUBB.UBBInc. It covers
		/// every post of each selected topic, in the topic's own post table. Topics are paged 20 at
		/// a time and each topic's posts 10 at a time, both in ascending ID order. Progress moves
		/// once per topic, not once per post.
		/// </summary>
		public void Update_UBB(int beginID,int endID,bool all,string BarID,string TitleID) {
			string strExec="";string strSql="";string strCount="";
			if (all) {
				strExec="Select TopicID,PostTable,Title From ValviNixTopic Order By TopicID Asc";
				strCount="Select Count(*) From ValviNixTopic";
			}else{
				strExec="Select TopicID,PostTable,Title From ValviNixTopic Where TopicID>="+beginID+" And TopicID<="+endID+" Order By TopicID Asc";
				strCount="Select Count(*) From ValviNixTopic Where TopicID>="+beginID+" And TopicID<="+endID;
			}
			int countRecord=0;
			object obj=ExecuteScalar(strCount);
			if (obj==null || obj.ToString()=="" || !Config.Config.ValviNixIsInteger(obj.ToString())) countRecord=0;
															else countRecord=(int)obj;
			int pageCount=1;
			if (countRecord%20==0) pageCount=countRecord/20;
			else
				pageCount=countRecord/20+1;

			for (int j=1;j<=pageCount;j++) {
				DataSet ds=DataSet(strExec,"AdminTempTopicList",j,20);
				DataRow dr=null;
				for (int i=0;i<ds.Tables["AdminTempTopicList"].Rows.Count;i++) {
					dr=ds.Tables["AdminTempTopicList"].Rows[i];

					strSql="Select Count(*) From "+dr[1]+" Where RootID="+dr[0];
					// The reply count is unboxed with no guard, then split into pages of 10. For
					// example, 23 posts give 3 pages, and 0 posts give 0 pages, so that topic's
					// posts are skipped.
					int countPost=(int)ExecuteScalar(strSql);
					int pageTotal=1;
					if (countPost%10==0) pageTotal=countPost/10;
					else
						pageTotal=countPost/10+1;
					for (int k=1;k<=pageTotal;k++) {
						strSql="Select PostID,Content From "+dr[1]+" Where RootID="+dr[0]+" Order By PostID Asc";
						DataSet pds=DataSet(strSql,"AdminTempPostList",k,10);
						DataRow pdr=null;
						for (int m=0;m<pds.Tables["AdminTempPostList"].Rows.Count;m++) {
							pdr=pds.Tables["AdminTempPostList"].Rows[m];
							IncUBB ubb=new IncUBB();
							// The rendered text has its single quotes doubled before it is
							// embedded in the UPDATE. A new IncUBB is created for each post.
							strSql="Update "+dr[1]+" Set UBBCodes='"+ubb.UBBInc(pdr[1].ToString()).Replace("'","''")+"' Where PostID="+pdr[0];
							ExecuteNonQuery(strSql);
							ubb=null;
						}
						pds.Clear();
						pds.Dispose();
						pds=null;pdr=null;
					}

					ValviNix_Flush.MoveBar(BarID,TitleID,(j-1)*20+i+1,countRecord,"正在更新主题["+dr[2].ToString().Replace("\"","")+"]","正在更新主题["+dr[2].ToString().Replace("\"","")+"]");
				}
				ds.Clear();ds.Dispose();
				ds=null;dr=null;
			}
			ValviNix_Flush.MoveBar(BarID,TitleID,countRecord,countRecord,"所有操作已经成功完成","所有操作已经成功完成");
		}
		#endregion

		#region 更新会员发表文章统计信息
		/// <summary>
		/// For each selected user, counts the topics they started in ValviNixTopic and the rows
		/// across every post table. These are stored as UserTopicNum and UserPostNum. For example,
		/// 2 topics and 5 plus 3 rows in two post tables give 2 and 8. Users are paged 20 at a time
		/// by ascending UserID, limited to beginID..endID when all is false.
		/// </summary>
		public void Update_CountUserPost(int beginID,int endID,bool all,string BarID,string TitleID) {
			ArrayList ValviNixLists=Globals.Globals.IHDLabBBS.ValviNixList();
			string strExec="";string strSql="";string strCount="";
			if (all) {
				strExec="Select UserID,UserName From ValviNixUser Order By UserID Asc";
				strCount="Select Count(*) From ValviNixUser";
			}else{
				strExec="Select UserID,UserName From ValviNixUser Where UserID>="+beginID+" And UserID<="+endID+" Order By UserID Asc";
				strCount="Select Count(*) From ValviNixUser Where UserID>="+beginID+" And UserID<="+endID;
			}
			int countRecord=0;
			object obj=ExecuteScalar(strCount);
			if (obj==null || obj.ToString()=="" || !Config.Config.ValviNixIsInteger(obj.ToString())) countRecord=0;
															else countRecord=(int)obj;
			int pageCount=1;
			if (countRecord%20==0) pageCount=countRecord/20;
			else
				pageCount=countRecord/20+1;

			for (int j=1;j<=pageCount;j++) {
				DataSet ds=DataSet(strExec,"AdminTempUserList",j,20);
				DataRow dr=null;
				for (int i=0;i<ds.Tables["AdminTempUserList"].Rows.Count;i++) {
					dr=ds.Tables["AdminTempUserList"].Rows[i];

					strSql="Select Count(*) From ValviNixTopic Where UserID="+dr[0];
					obj=ExecuteScalar(strSql);
					int count1=0;
					if (obj==null || obj.ToString()=="" || !Config.Config.ValviNixIsInteger(obj.ToString())) count1=0;
																	else count1=(int)obj;
					obj=null;
					int count2=0;
					Components.ValviNixList hlist=null;
					foreach (object ValviNixName in ValviNixLists) {
						hlist=(Components.ValviNixList)ValviNixName;
						strSql="Select Count(*) From "+hlist.ValviNixName+" Where UserID="+dr[0];
						obj=ExecuteScalar(strSql);
						// An unusable count leaves count2 unchanged rather than resetting it.
						if (obj==null || obj.ToString()=="" || !Config.Config.ValviNixIsInteger(obj.ToString())) count2=count2;
																						else count2=count2+(int)obj;
						obj=null;
					}
					hlist=null;

					strSql="Update ValviNixUser Set UserTopicNum="+count1+",UserPostNum="+count2+" Where UserID="+dr[0];
					ExecuteNonQuery(strSql);
					ValviNix_Flush.MoveBar(BarID,TitleID,(j-1)*20+i+1,countRecord,"正在更新用户["+dr[1]+"]","正在更新用户["+dr[1]+"]");
				}
				ds.Clear();ds.Dispose();
				ds=null;dr=null;
			}
			ValviNix_Flush.MoveBar(BarID,TitleID,countRecord,countRecord,"所有操作已经成功完成","所有操作已经成功完成");
			ValviNixLists=null;
		}
		#endregion

		#region 更新用户等级
		/// <summary>
		/// Sets the group name, grade name and grade picture for users in group 4 or any group
		/// whose ParentID is 4. Each user is matched to a band of UserPostNum defined by LeastPost
		/// in ValviNixUserGroups. The count checks only users with UserGroupID 4. When none are in
		/// range, nothing is changed and the bar is filled at 400/400 with an end-of-records
		/// message.
		/// </summary>
		public void Update_UserGrade(int beginID,int endID,bool all,string BarID,string TitleID) {
			string strExec="";
			string strCount="";

			if (all) strCount="Select Count(*) From ValviNixUser Where UserGroupID=4";
			else
				strCount="Select Count(*) From ValviNixUser Where UserGroupID=4 And UserID>="+beginID+" And UserID<="+endID;
			int countRecord=0;
			object obj=ExecuteScalar(strCount);
			if (obj==null || obj.ToString()=="" || !Config.Config.ValviNixIsInteger(obj.ToString())) countRecord=0;
															else countRecord=(int)obj;

			if (countRecord>0) {
				string theForums="";
				strExec="Select UserGroupID From ValviNixUserGroups Where ParentID=4";
				OleDbDataReader dr=ExecuteReader(strExec);
				while (dr.Read()) {
					if (theForums=="") theForums=dr.GetInt32(0).ToString();
									else theForums=theForums+","+dr.GetInt32(0).ToString();
				}
				dr.Close();
				// Builds an IN list of the child group IDs followed by 4. For example, children 5
				// and 6 give "5,6,4"; with no children the list is just "4".
				if (theForums=="") theForums="4";
				else theForums=theForums+",4";

				// Groups are walked from the highest LeastPost down. limitPost starts at
				// int.MaxValue and then takes the previous group's LeastPost, so each group gets
				// users with LeastPost <= posts < the previous LeastPost. For example, LeastPost
				// values 500, 100 and 0 give the bands [500, max), [100, 500) and [0, 100).
				int limitPost=int.MaxValue;
				strExec="Select UserGroupID,UserGroupName,UserGradeName,UserGradePic,LeastPost From ValviNixUserGroups Where ParentID=4 Order By LeastPost Desc";
				DataSet ds=DataSet(strExec,"AdminTempUserGradeList");
				DataRow dr2=null;
				for (int i=0;i<ds.Tables["AdminTempUserGradeList"].Rows.Count;i++) {
					dr2=ds.Tables["AdminTempUserGradeList"].Rows[i];
					if (all) {
						// These updates change only the UserGroup, UserGrade and UserGradePic text
						// columns, not UserGroupID, so the IN filter matches the same users on
						// every pass. A user below the smallest LeastPost matches no band and
						// keeps their current values.
						strExec="Update ValviNixUser Set UserGroup='"+dr2[1].ToString().Replace("'","''")+"',UserGrade='"+dr2[2].ToString().Replace("'","''")+"',UserGradePic='"+dr2[3].ToString().Replace("'","''")+"' Where UserGroupID In ("+theForums+") And (UserPostNum<"+limitPost+" And UserPostNum>="+dr2[4]+")";
					}else{
						strExec="Update ValviNixUser Set UserGroup='"+dr2[1].ToString().Replace("'","''")+"',UserGrade='"+dr2[2].ToString().Replace("'","''")+"',UserGradePic='"+dr2[3].ToString().Replace("'","''")+"' Where UserGroupID In ("+theForums+") And (UserPostNum<"+limitPost+" And UserPostNum>="+dr2[4]+") And (UserID>="+beginID+" And UserID<="+endID+")";
					}
					// This must run after the statement is built and before the next group.
					// Updated earlier, it would make this group's band empty, since it would
					// require posts < LeastPost and >= LeastPost at once.
					limitPost=(int)dr2[4];
					ExecuteNonQuery(strExec);
					// Progress is reported as i starting at 0, so the first group shows 0 of n;
					// the call after the loop fills the bar.
					ValviNix_Flush.MoveBar(BarID,TitleID,i,ds.Tables["AdminTempUserGradeList"].Rows.Count,"正在更新用户等级["+dr2[2]+"]","正在更新用户等级["+dr2[2]+"]");
				}
				ValviNix_Flush.MoveBar(BarID,TitleID,ds.Tables["AdminTempUserGradeList"].Rows.Count,ds.Tables["AdminTempUserGradeList"].Rows.Count,"所有操作已经成功完成","所有操作已经成功完成");
			}else{
				ValviNix_Flush.MoveBar(BarID,TitleID,400,400,"已经到记录的最尾端，请结束更新！","已经到记录的最尾端，请结束更新！");
			}
		}
		#endregion

		#region 更新用户积分信息
		/// <summary>
		/// Recalculates UserMoney, UserExperience and UserCP for users with UserGroupID above 1.
		/// Each value is base + perLogin*logins + perTopic*topics +
		/// perReply*(UserPostNum-UserTopicNum), with coefficients from BBS_UserSetting. Indices 0-3
		/// serve money, 6-9 experience and 12-15 CP. For example, settings 10,1,2,1 with 5 logins,
		/// 3 topics and 8 posts give 10+5+6+5 = 26. The stored counts are used as they are, such as
		/// those written by Update_CountUserPost.
		/// </summary>
		public void Update_UserMoney(int beginID,int endID,bool all,string BarID,string TitleID) {
			string strExec="";string strSql="";string strCount="";
			if (all) {
				strExec="Select UserID,UserName,UserTopicNum,UserPostNum,UserLoginNum From ValviNixUser Where UserGroupID>1 Order By UserID Asc";
				strCount="Select Count(*) From ValviNixUser Where UserGroupID>1";
			}else{
				strExec="Select UserID,UserName,UserTopicNum,UserPostNum,UserLoginNum From ValviNixUser Where UserGroupID>1 And UserID>="+beginID+" And UserID<="+endID+" Order By UserID Asc";
				strCount="Select Count(*) From ValviNixUser Where UserGroupID>1 And UserID>="+beginID+" And UserID<="+endID;
			}
			int countRecord=0;
			object obj=ExecuteScalar(strCount);
			if (obj==null || obj.ToString()=="" || !Config.Config.ValviNixIsInteger(obj.ToString())) countRecord=0;
															else countRecord=(int)obj;
			int pageCount=1;
			if (countRecord%20==0) pageCount=countRecord/20;
			else
				pageCount=countRecord/20+1;

			for (int j=1;j<=pageCount;j++) {
				DataSet ds=DataSet(strExec,"AdminTempUserList",j,20);
				DataRow dr=null;
				for (int i=0;i<ds.Tables["AdminTempUserList"].Rows.Count;i++) {
					dr=ds.Tables["AdminTempUserList"].Rows[i];
					
					// int.Parse throws if a setting entry is not an integer, and each row cell is
					// unboxed as a 32-bit int.
					int UserMoney=int.Parse(Globals.Globals.ValviNixBBSInfo.BBS_UserSetting[0])+int.Parse(Globals.Globals.ValviNixBBSInfo.BBS_UserSetting[1])*((int)dr[4])+int.Parse(Globals.Globals.ValviNixBBSInfo.BBS_UserSetting[2])*((int)dr[2])+int.Parse(Globals.Globals.ValviNixBBSInfo.BBS_UserSetting[3])*(((int)dr[3])-((int)dr[2]));
					int UserExperience=int.Parse(Globals.Globals.ValviNixBBSInfo.BBS_UserSetting[6])+int.Parse(Globals.Globals.ValviNixBBSInfo.BBS_UserSetting[7])*((int)dr[4])+int.Parse(Globals.Globals.ValviNixBBSInfo.BBS_UserSetting[8])*((int)dr[2])+int.Parse(Globals.Globals.ValviNixBBSInfo.BBS_UserSetting[9])*(((int)dr[3])-((int)dr[2]));
					int UserCP=int.Parse(Globals.Globals.ValviNixBBSInfo.BBS_UserSetting[12])+int.Parse(Globals.Globals.ValviNixBBSInfo.BBS_UserSetting[13])*((int)dr[4])+int.Parse(Globals.Globals.ValviNixBBSInfo.BBS_UserSetting[14])*((int)dr[2])+int.Parse(Globals.Globals.ValviNixBBSInfo.BBS_UserSetting[15])*(((int)dr[3])-((int)dr[2]));
					strSql="Update ValviNixUser Set UserMoney="+UserMoney+",UserExperience="+UserExperience+",UserCP="+UserCP+" Where UserID="+dr[0];
					ExecuteNonQuery(strSql);
					
					ValviNix_Flush.MoveBar(BarID,TitleID,(j-1)*20+i+1,countRecord,"正在更新用户["+dr[1]+"]","正在更新用户["+dr[1]+"]");
				}
				ds.Clear();ds.Dispose();
				ds=null;dr=null;
			}
			ValviNix_Flush.MoveBar(BarID,TitleID,countRecord,countRecord,"所有操作已经成功完成","所有操作已经成功完成");
		}
		#endregion

		#region 更新推荐文章的信息
		/// <summary>
		/// Rebuilds AreaTopList, the topics with IsTop 1 or 2, for one forum, or for all forums
		/// when forumID is not positive. It then always rebuilds the site-wide TopTopicList from
		/// IsTop=3 topics ordered by TopicID. Unlike ValviNix_UpdateAll, this only removes the
		/// GetDefaultInfo cache entry and does not reload it. A log entry is written at the end.
		/// </summary>
		public void UpdateTopTopic(int forumID,string BarID,string TitleID) {
			ArrayList ValviNixLists=Globals.Globals.IHDLabBBS.ValviNixList();
			string strExec="";
			IDataReader dr=null;

			#region 版面推荐
			if (forumID>0) {
				string AreaTopList="";
				strExec="Select TopicID From ValviNixTopic Where (IsTop=1 Or IsTop=2) And ForumID="+forumID;
				dr=ExecuteReader(strExec);
				while (dr.Read()) {
					if (AreaTopList=="") 
						AreaTopList=dr.GetInt32(0).ToString();
					else
						AreaTopList=AreaTopList+","+dr.GetInt32(0);
				}
				dr.Close();
				// When the forum has no such topics, an empty string is written, clearing its
				// list.
				strExec="Update ValviNixForum Set AreaTopList='"+AreaTopList+"' Where ForumID="+forumID;
				ExecuteNonQuery(strExec);

				//清除缓存，并重建缓存
				ForumContext.UpdateCache();

				ValviNix_Flush.MoveBar(BarID,TitleID,1,1,"所有操作已经成功完成","所有操作已经成功完成");
			}else{
				strExec="Select ForumID,ForumName From ValviNixForum Order By ForumID Asc";
				DataSet ds=DataSet(strExec,"AdminTempForumList");
				
				DataRow forumRow=null;
				
				for (int i=0;i<ds.Tables["AdminTempForumList"].Rows.Count;i++) {
					forumRow=ds.Tables["AdminTempForumList"].Rows[i];
					string AreaTopList="";
					strExec="Select TopicID From ValviNixTopic Where (IsTop=1 Or IsTop=2) And ForumID="+forumRow[0];
					// Each reader is closed before the UPDATE runs and before the next forum's
					// reader opens.
					dr=ExecuteReader(strExec);
					while (dr.Read()) {
						if (AreaTopList=="") 
							AreaTopList=dr.GetInt32(0).ToString();
						else
							AreaTopList=AreaTopList+","+dr.GetInt32(0);
					}
					dr.Close();
					strExec="Update ValviNixForum Set AreaTopList='"+AreaTopList+"' Where ForumID="+forumRow[0];
					ExecuteNonQuery(strExec);

					ValviNix_Flush.MoveBar(BarID,TitleID,i+1,ds.Tables["AdminTempForumList"].Rows.Count,"正在更新版面["+forumRow[1]+"]","正在更新版面["+forumRow[1]+"]");
				}
				// The bar is filled only after every forum has been written, and the forum cache
				// is refreshed once afterwards.
				ValviNix_Flush.MoveBar(BarID,TitleID,ds.Tables["AdminTempForumList"].Rows.Count,ds.Tables["AdminTempForumList"].Rows.Count,"所有操作已经成功完成","所有操作已经成功完成");

				//清除缓存，并重建缓存
				ForumContext.UpdateCache();
			}
			#endregion

			#region 全局推荐
			string GlobalTopList="";
			strExec="Select TopicID From ValviNixTopic Where IsTop=3 Order By TopicID Asc";
			dr=ExecuteReader(strExec,false);
			while (dr.Read()) {
					if (GlobalTopList=="") 
					GlobalTopList=dr.GetInt32(0).ToString();
				else
					GlobalTopList=GlobalTopList+","+dr.GetInt32(0);
			}
			dr.Close();
			// There is no WHERE clause, so every ValviNixBBSInfo row receives the list, as in
			// ValviNix_UpdateAll.
			strExec="Update ValviNixBBSInfo Set TopTopicList='"+GlobalTopList+"'";
			ExecuteNonQuery(strExec);

			//清除缓存
			ValviNixCache.ValviNixCache.RemoveObject("GetDefaultInfo");
			#endregion

			#region 写入操作记录
			// The log entry uses the same fields and content text as the one in Update_Forum.
			ValviNixUsers users=new ValviNixUsers();
			Components.ValviNixUser user=users.GetUser;
			users=null;
			
			ValviNixLog log=new ValviNixLog();
			Components.ValviNixLog model=new ValviNix.BBS.Components.ValviNixLog();
			model.LogType=1;
			model.PostID=0;
			model.ForumID=0;
			model.Oobject=Config.Config.CurrentPageName();
			model.Author=user.UserName;
			model.AuthorIP=Config.Config.UserTrueIP();
			model.Content="更新论坛分版面信息成功。";
			log.InsertLog(model);
			model=null;log=null;
			user=null;
			#endregion
			
			#region
			//清理内存
			ValviNixLists=null;
			#endregion
		}
		#endregion
	}
}
