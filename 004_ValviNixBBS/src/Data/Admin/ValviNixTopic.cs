/*
 * Runs administrative bulk changes on the board's data by building SQL strings and passing them to
 * the BaseData helpers ExecuteReader, ExecuteScalar, ExecuteNonQuery and DataSet. Post rows are
 * spread over several post tables whose names come from Globals.Globals.IHDLabBBS.ValviNixList().
 * Most operations run the same update or delete on each of those tables and then on ValviNixTopic,
 * ValviNixBest and ValviNixUpFile. Every public method except PostData_Move_TopEnd ends by
 * fetching the current user and writing a ValviNixLog entry with that user's name, the page name
 * and the IP. Move_Post_User skips the log when it returns false.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.Config;
using ValviNix.BBS.Components;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Controls.Admin;

namespace ValviNix.BBS.Data.Admin
{
	/// <summary>
	/// Inherits the SQL helpers from BaseData and declares no fields, so each call works only
	/// through the database and the global post-table list.
	/// </summary>
	public class ValviNixTopic:BaseData
	{

		#region 操作

		/// <summary>
		/// Merges oldForumID and the forums below it in the same class into newForumID. The target
		/// is refused with ChildForum when it lies inside the old forum's subtree. Otherwise the
		/// method lowers ancestor child counts, repoints rows in every post table and in the topic,
		/// best and upload tables, and sums the merged statistics. It then deletes the merged forum
		/// rows, adds the sums to the target and its ancestors, and reloads the forum caches. The
		/// log entry is written for both outcomes.
		/// </summary>
		public ForumStatus ValviNix_ForumUnion(int newForumID,int oldForumID)
		{
			ForumStatus sts=ForumStatus.Success;
			string sSQL=null;
			System.Collections.ArrayList list=Globals.Globals.IHDLabBBS.ValviNixList();
			int forumID=0;
			int parentID=0;
			int classParentID=0;
			int forumOrders=0;
			int classOrders=0;
			int forumChild=0;
			int forumDepth=0;
			string parentStr="";
			// When oldForumID has no row, every local below keeps its zero or empty starting
			// value.
			sSQL="Select ForumID,ClassParentID,ParentID,ParentStr,ForumDepth,ClassOrders,ForumOrders,ForumChild From ValviNixForum Where ForumID="+oldForumID;
			IDataReader dr=ExecuteReader(sSQL,false);
			if(dr.Read())
			{
				forumID=dr.GetInt32(0);
				classParentID=dr.GetInt32(1);
				parentID=dr.GetInt32(2);
				parentStr=dr.GetString(3);
				forumDepth=dr.GetInt32(4);
				classOrders=dr.GetInt32(5);
				forumOrders=dr.GetInt32(6);
				forumChild=dr.GetInt32(7);
			}
			dr.Close();
			//检查目标论坛的上级论坛树。
			object obj;
			// For a top-level forum the check only asks whether the target shares the old forum's
			// ClassOrders, so any forum in the same class counts as below it.
			if(parentID==0)
			{
				sSQL="Select ForumID From ValviNixForum Where ForumID="+newForumID+" And ClassOrders="+classOrders;
			}
			else
			{
				// A descendant's ParentStr is the old forum's ParentStr followed by "|" and its own
				// ID, alone or followed by "|", so a match means the target sits below the old forum.
				sSQL="Select ForumID From ValviNixForum Where ForumID="+newForumID+" And (ParentStr='"+parentStr+"|"+forumID+"' Or ParentStr Like '"+parentStr+"|"+forumID+"|%')";
			}
			obj=ExecuteScalar(sSQL);
			// Any non-empty scalar means the target row matched the subtree test, and the merge
			// block below is skipped.
			if(obj!=null && obj.ToString()!="") sts=ForumStatus.ChildForum;
			obj=null;
			//现在要开始合并内容了
			if(sts==ForumStatus.Success)
			{
				int topicNum=0;
				string forumIDStr="";
				//首先将所有要合并的论坛ID找出来。
				sSQL="Select ForumID From ValviNixForum Where ClassOrders="+classOrders+" And (ParentStr='"+parentStr+"|"+forumID+"' Or ParentStr Like '"+parentStr+"|"+forumID+"|%')";
				dr=ExecuteReader(sSQL,false);
				while(dr.Read())
				{
					// Builds a comma list with topicNum as a plain counter. Example: descendants 7
					// and 9 with old forum 5 give "7,9", and then "7,9,5" once the old forum is
					// appended.
					if(topicNum==0) forumIDStr=dr.GetInt32(0).ToString();
					else forumIDStr+=","+dr.GetInt32(0).ToString();
					topicNum++;
				}
				dr.Close();
				//将自己跟在后面。
				if(topicNum>0) forumIDStr+=","+oldForumID.ToString();
				else forumIDStr=oldForumID.ToString();
				//现在要更新上级论坛中统计数目的内容了
				if(forumDepth>0)
				{
					// The direct parent loses forumChild+1, which is the old forum plus its
					// recorded children. Example: forumChild 2 takes 3 off the count.
					sSQL="Update ValviNixForum Set ForumChild=ForumChild-"+(forumChild+1)+" Where ForumID="+parentID;
					ExecuteNonQuery(sSQL);
					topicNum=0;
					// After the direct parent, the loop climbs forumDepth more levels by reading
					// ParentID each time. Example: at depth 1 under root forum P, P is lowered
					// first, then the loop reads P's ParentID 0 and issues the update for
					// ForumID=0.
					while(topicNum<forumDepth)
					{
						sSQL="Select ParentID From ValviNixForum Where ForumID="+parentID;
						obj=ExecuteScalar(sSQL);
						// The (int) cast needs a boxed Int32. An empty, null or non-integer scalar
						// sets parentID to 0 instead.
						if(obj==null || obj.ToString()=="" || ValviNix.Config.Config.ValviNixIsInteger(obj.ToString())==false) parentID=0;
						else parentID=(int)obj;
						sSQL="Update ValviNixForum Set ForumChild=ForumChild-"+(forumChild+1)+" Where ForumID="+parentID;
						ExecuteNonQuery(sSQL);
						topicNum++;
					}
				}
				//更改各个论坛数据表
				Components.ValviNixList dataList=null;
				foreach(object objin in list)
				{
					dataList=(Components.ValviNixList)objin;
					// Both statements reuse the same forumIDStr list, so it must be complete,
					// including the old forum itself, before this loop runs.
					sSQL="Update "+dataList.ValviNixName+" Set ForumID="+newForumID+" Where ForumID In ("+forumIDStr+")";
					ExecuteNonQuery(sSQL);
					sSQL="Update "+dataList.ValviNixName+" Set IsLocked="+newForumID+" Where ForumID=555 And IsLocked In ("+forumIDStr+")";
					ExecuteNonQuery(sSQL);
				}
				dataList=null;
				//主题表
				sSQL="Update ValviNixTopic Set ForumID="+newForumID+" Where ForumID In ("+forumIDStr+")";
				ExecuteNonQuery(sSQL);
				sSQL="Update ValviNixTopic Set IsLocked="+newForumID+" Where ForumID=555 And IsLocked In ("+forumIDStr+")";
				ExecuteNonQuery(sSQL);
				//精华表
				sSQL="Update ValviNixBest Set ForumID="+newForumID+" Where ForumID In ("+forumIDStr+")";
				ExecuteNonQuery(sSQL);
				//文件表
				sSQL="Update ValviNixUpFile Set ForumID="+newForumID+" Where ForumID In("+forumIDStr+")";
				ExecuteNonQuery(sSQL);
				//现在计算统计数据。
				int totalPost=0;
				int totalTopic=0;
				int todayPost=0;
				// The sums are read before the delete below, because the delete removes the rows
				// they come from. Each SUM is NULL when no row matches, which the IsDBNull checks
				// turn into 0.
				sSQL="Select Sum(TotalPost),Sum(TotalTopic),Sum(TodayPost) From ValviNixForum Where ForumID In ("+forumIDStr+")";
				dr=ExecuteReader(sSQL,false);
				if(dr.Read())
				{
					if(dr.IsDBNull(0)) totalPost=0;
					else totalPost=dr.GetInt32(0);
					if(dr.IsDBNull(1)) totalTopic=0;
					else totalTopic=dr.GetInt32(1);
					if(dr.IsDBNull(2)) todayPost=0;
					else todayPost=dr.GetInt32(2);
				}
				dr.Close();
				//删除原论坛及其下级（它们的帖子已经并入目标论坛）
				sSQL="Delete From ValviNixForum Where ForumID In ("+forumIDStr+")";
				ExecuteNonQuery(sSQL);

				//将统计的结果送给上级论坛。
				sSQL="Select ParentStr From ValviNixForum Where ForumID="+newForumID;
				// The (string) cast needs the target row to exist. A ParentStr of "0" marks a root
				// forum. Otherwise the first two characters are dropped and the target ID is
				// appended. Example: "0|3|8" for target 12 becomes "3|8|12", and then "3,8,12"
				// after the replace.
				parentStr=(string)ExecuteScalar(sSQL);
				if(parentStr=="0") parentStr=newForumID.ToString();
				else parentStr=parentStr.Substring(2)+"|"+newForumID;
				parentStr=parentStr.Replace("|",",");
				sSQL="Update ValviNixForum Set TotalPost=TotalPost+"+totalPost+",TotalTopic=TotalTopic+"+totalTopic+",TodayPost=TodayPost+"+todayPost+" Where ForumID In ("+parentStr+")";
				ExecuteNonQuery(sSQL);
				// The caches are refreshed only after the tree and its counters have changed, so
				// later page loads see the merged forum list.
				ValviNix.BBS.Components.ForumContext.UpdateCache();
				Globals.Globals.IHDLabBBS.LoadAllForum();
				sts=ForumStatus.Success;
			}

			list=null;
			// The current user is needed only for the Author field of the log entry.
			ValviNixUsers users=new ValviNixUsers();
			Components.ValviNixUser user=users.GetUser;
			users=null;
			//记录日志
			ValviNixLog valvinixLog=new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog valvinixLogMe=new ValviNix.BBS.Components.ValviNixLog();
			valvinixLogMe.LogType=1;
			valvinixLogMe.PostID=0;
			valvinixLogMe.ForumID=0;
			valvinixLogMe.Oobject=ValviNix.Config.Config.CurrentPageName();
			valvinixLogMe.Author=user.UserName;
			valvinixLogMe.AuthorIP=ValviNix.Config.Config.UserTrueIP();
			valvinixLogMe.Content="合并版面数据成功";
			valvinixLog.InsertLog(valvinixLogMe);
			valvinixLogMe=null;
			valvinixLog=null;
			user=null;
			return sts;
		}

		/// <summary>
		/// Deletes rows older than date days from every post table, limited to one forum when
		/// forumID&gt;0. DateDiff('d',PublicTime,Now()) counts whole days, so date 30 keeps posts
		/// up to 30 days old and removes those 31 days or older. The topic and best deletes sit
		/// inside the loop and run once per post table; after the first pass they find no further
		/// matches.
		/// </summary>
		public void Post_DeleteN(int forumID,int date)
		{
			System.Collections.ArrayList list=Globals.Globals.IHDLabBBS.ValviNixList();
			Components.ValviNixList dataList=null;
			string sSQL="";
			string addSql="";
			// Here sSQL holds only an optional WHERE suffix, not a full statement.
			if(forumID>0) sSQL=" And ForumID="+forumID;
			foreach(object objin in list)
			{
				dataList=(Components.ValviNixList)objin;
				//回复
				addSql="Delete From "+dataList.ValviNixName+" Where Datediff('d',PublicTime,Now())>"+date+sSQL;
				ExecuteNonQuery(addSql);
				//主题
				addSql="Delete From ValviNixTopic Where DateDiff('d',PublicTime,Now())>"+date+sSQL;
				ExecuteNonQuery(addSql);
				//精华
				addSql="Delete From ValviNixBest Where DateDiff('d',PublicTime,Now())>"+date+sSQL;
				ExecuteNonQuery(addSql);
			}
			dataList=null;
			list=null;
			//记录日志
			ValviNixUsers users=new ValviNixUsers();
			Components.ValviNixUser user=users.GetUser;
			users=null;
			//记录日志
			ValviNixLog valvinixLog=new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog valvinixLogMe=new ValviNix.BBS.Components.ValviNixLog();
			valvinixLogMe.LogType=1;
			valvinixLogMe.PostID=0;
			valvinixLogMe.ForumID=0;
			valvinixLogMe.Oobject=ValviNix.Config.Config.CurrentPageName();
			valvinixLogMe.Author=user.UserName;
			valvinixLogMe.AuthorIP=ValviNix.Config.Config.UserTrueIP();
			valvinixLogMe.Content="删除"+date+"天前的帖子成功。";
			valvinixLog.InsertLog(valvinixLogMe);
			valvinixLogMe=null;
			valvinixLog=null;
			user=null;
		}


		/// <summary>
		/// Removes topics older than date days that have ReplyCount=0, together with their posts.
		/// Posts are deleted first, because each topic row names the post table that holds its
		/// posts, and that name is lost once the topic row is gone.
		/// </summary>
		public void Post_DeleteNoReply(int forumID,int date)
		{
			string sSQL="";
			string addSql="";
			if(forumID>0) sSQL=" And ForumID="+forumID;
			addSql="Select TopicID,PostTable From ValviNixTopic Where DateDiff('d',PublicTime,Now())>"+date+" And ReplyCount=0"+sSQL;
			// The matching topics are loaded into a DataSet first, so no reader stays open while
			// the delete statements run.
			DataSet ds=DataSet(addSql,"TempTopicList");
			DataRow dr=null;
			for(int i=0;i<ds.Tables["TempTopicList"].Rows.Count;i++)
			{
				dr=ds.Tables["TempTopicList"].Rows[i];
				//删除主题记录表中的记录
				addSql="Delete From "+dr[1].ToString()+" Where RootID="+dr[0].ToString();
				ExecuteNonQuery(addSql);
				//删除这个主题回复表中的记录
				addSql="Delete From "+dr[1].ToString()+" Where RootID="+dr[0].ToString();
				ExecuteNonQuery(addSql);
			}
			addSql="Delete From ValviNixTopic Where DateDiff('d',PublicTime,Now())>"+date+" And ReplyCount=0"+sSQL;
			ExecuteNonQuery(addSql);
			//记录日志
			ValviNixUsers users=new ValviNixUsers();
			Components.ValviNixUser user=users.GetUser;
			users=null;
			//记录日志
			ValviNixLog valvinixLog=new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog valvinixLogMe=new ValviNix.BBS.Components.ValviNixLog();
			valvinixLogMe.LogType=1;
			valvinixLogMe.PostID=0;
			valvinixLogMe.ForumID=0;
			valvinixLogMe.Oobject=ValviNix.Config.Config.CurrentPageName();
			valvinixLogMe.Author=user.UserName;
			valvinixLogMe.AuthorIP=ValviNix.Config.Config.UserTrueIP();
			valvinixLogMe.Content="删除"+date+"天前没有回复的帖子成功。";
			valvinixLog.InsertLog(valvinixLogMe);
			valvinixLogMe=null;
			valvinixLog=null;
			user=null;
		}

		/// <summary>
		/// Deletes every row written under userName from each post table, from ValviNixTopic and
		/// from ValviNixBest, limited to one forum when forumID&gt;0. The topic and best deletes
		/// repeat once per post table and match nothing after the first pass.
		/// </summary>
		public void Post_DeleteUserName(string userName,int forumID)
		{
			System.Collections.ArrayList list=Globals.Globals.IHDLabBBS.ValviNixList();
			Components.ValviNixList dataList=null;
			string sSQL="";
			string addSql="";
			// Doubling single quotes keeps a name such as O'Neil inside the SQL literal. A null
			// name is concatenated as an empty string, giving UserName=''. The log message uses
			// the raw name.
			string safeUserName=userName==null?null:userName.Replace("'","''");
			if(forumID>0) addSql=" And ForumID="+forumID;
			foreach(object objin in list)
			{
				dataList=(Components.ValviNixList)objin;
				//回复
				sSQL="Delete From "+dataList.ValviNixName+" Where UserName='"+safeUserName+"'"+addSql;
				ExecuteNonQuery(sSQL);
				//主题
				sSQL="Delete From ValviNixTopic Where UserName='"+safeUserName+"'"+addSql;
				ExecuteNonQuery(sSQL);
				//精华
				sSQL="Delete From ValviNixBest Where UserName='"+safeUserName+"'"+addSql;
				ExecuteNonQuery(sSQL);
			}
			dataList=null;
			list=null;
			//记录日志
			ValviNixUsers users=new ValviNixUsers();
			Components.ValviNixUser user=users.GetUser;
			users=null;
			//记录日志
			ValviNixLog valvinixLog=new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog valvinixLogMe=new ValviNix.BBS.Components.ValviNixLog();
			valvinixLogMe.LogType=1;
			valvinixLogMe.PostID=0;
			valvinixLogMe.ForumID=0;
			valvinixLogMe.Oobject=ValviNix.Config.Config.CurrentPageName();
			valvinixLogMe.Author=user.UserName;
			valvinixLogMe.AuthorIP=ValviNix.Config.Config.UserTrueIP();
			valvinixLogMe.Content="删除"+userName+"的所有帖子。";
			valvinixLog.InsertLog(valvinixLogMe);
			valvinixLogMe=null;
			valvinixLog=null;
			user=null;
		}

		/// <summary>
		/// Deletes users whose last login is more than date days ago, together with their data.
		/// Rows whose UserGroupID is 3 or lower are skipped. For each remaining user the order is:
		/// posts in every post table, uploads, the posts and best rows of the user's topics, the
		/// topics, the friends, and the user row last.
		/// </summary>
		public void User_Delete_Date(int date)
		{
			System.Collections.ArrayList list=Globals.Globals.IHDLabBBS.ValviNixList();
			Components.ValviNixList dataList=null;
			string sSQL="";
			string addSQL="";
			sSQL="Select UserID,UserGroupID From ValviNixUser Where Datediff('d',UserLastLogin,Now())>"+date;
			DataSet ds=DataSet(sSQL,"TempUserList");
			DataRow dr=null;
			for(int i=0;i<ds.Tables["TempUserList"].Rows.Count;i++)
			{
				dr=ds.Tables["TempUserList"].Rows[i];
				// The cast requires UserGroupID to come back as Int32. Only values above 3 enter
				// the delete block.
				if((int)dr[1]>3)
				{
					//删除各个表中的数据
					foreach(object objin in list)
					{
						dataList=(Components.ValviNixList)objin;
						addSQL="Delete From "+dataList.ValviNixName+" Where UserID="+dr[0];
						ExecuteNonQuery(addSQL);
					}
					//删除文件
					addSQL="Delete From ValviNixUpFile Where UserID="+dr[0];
					ExecuteNonQuery(addSQL);
					//找到该用户的主题，删除回复，附件也要删除，认为已经没有用处。
					addSQL="Select TopicID,PostTable From ValviNixTopic Where UserID="+dr[0];
					DataSet ds1=DataSet(addSQL,"ChildTempTopicList");
					DataRow dr1=null;
					for(int j=0;j<ds1.Tables["ChildTempTopicList"].Rows.Count;j++)
					{
						dr1=ds1.Tables["ChildTempTopicList"].Rows[j];
						//删除主题记录表中的记录
						addSQL="Delete From "+dr1[1].ToString()+" Where RootID="+dr1[0].ToString();
						ExecuteNonQuery(addSQL);
						//从精华表中删除
						addSQL="Delete From ValviNixBest Where RootID="+dr1[0];
						ExecuteNonQuery(addSQL);
					}
					dr1=null;
					ds1.Clear();
					ds1.Dispose();
					ds1=null;
					//删除主题内容
					addSQL="Delete From ValviNixTopic Where UserID="+dr[0];
					ExecuteNonQuery(addSQL);
					//删除好友
					addSQL="Delete From ValviNixFriend Where UserID="+dr[0];
					ExecuteNonQuery(addSQL);
					//最后，删除用户信息。
					addSQL="Delete From ValviNixUser Where UserID="+dr[0];
					ExecuteNonQuery(addSQL);
				}
			}
			dr=null;
			ds.Clear();
			ds.Dispose();
			ds=null;
			dataList=null;
			list=null;
			//记录日志
			ValviNixUsers users=new ValviNixUsers();
			Components.ValviNixUser user=users.GetUser;
			users=null;
			//记录日志
			ValviNixLog valvinixLog=new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog valvinixLogMe=new ValviNix.BBS.Components.ValviNixLog();
			valvinixLogMe.LogType=1;
			valvinixLogMe.PostID=0;
			valvinixLogMe.ForumID=0;
			valvinixLogMe.Oobject=ValviNix.Config.Config.CurrentPageName();
			valvinixLogMe.Author=user.UserName;
			valvinixLogMe.AuthorIP=ValviNix.Config.Config.UserTrueIP();
			valvinixLogMe.Content="删除"+date+"天内没有登陆的用户。";
			valvinixLog.InsertLog(valvinixLogMe);
			valvinixLogMe=null;
			valvinixLog=null;
			user=null;
		}

		/// <summary>
		/// Moves rows older than date days from oldForumID to newForumID in every post table and in
		/// the topic, upload and best tables. Uploads are aged by UpLoadTime, all others by
		/// PublicTime. No ValviNixForum counter is changed here.
		/// </summary>
		public void Post_Move_Date(int date,int oldForumID,int newForumID)
		{
			System.Collections.ArrayList list=Globals.Globals.IHDLabBBS.ValviNixList();
			Components.ValviNixList dataList=null;
			string sSQL="";
			//更换各个论坛数据表
			foreach(object objin in list)
			{
				dataList=(Components.ValviNixList)objin;
				//回复
				sSQL="Update "+dataList.ValviNixName+" Set ForumID="+newForumID+" Where ForumID="+oldForumID+" And DateDiff('d',PublicTime,Now())>"+date;
				ExecuteNonQuery(sSQL);
			}
			//主题
			sSQL="Update ValviNixTopic Set ForumID="+newForumID+" Where ForumID="+oldForumID+" And DateDiff('d',PublicTime,Now())>"+date;
			ExecuteNonQuery(sSQL);
			//文件
			sSQL="Update ValviNixUpFile Set ForumID="+newForumID+" Where ForumID="+oldForumID+" And DateDiff('d',UpLoadTime,Now())>"+date;
			ExecuteNonQuery(sSQL);
			//精华
			sSQL="Update ValviNixBest Set ForumID="+newForumID+" Where ForumID="+oldForumID+" And DateDiff('d',PublicTime,Now())>"+date;
			ExecuteNonQuery(sSQL);
			dataList=null;
			list=null;
			//记录日志
			ValviNixUsers users=new ValviNixUsers();
			Components.ValviNixUser user=users.GetUser;
			users=null;
			//记录日志
			ValviNixLog valvinixLog=new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog valvinixLogMe=new ValviNix.BBS.Components.ValviNixLog();
			valvinixLogMe.LogType=1;
			valvinixLogMe.PostID=0;
			valvinixLogMe.ForumID=0;
			valvinixLogMe.Oobject=ValviNix.Config.Config.CurrentPageName();
			valvinixLogMe.Author=user.UserName;
			valvinixLogMe.AuthorIP=ValviNix.Config.Config.UserTrueIP();
			valvinixLogMe.Content="移动"+date+"天前的帖子数据成功。";
			valvinixLog.InsertLog(valvinixLogMe);
			valvinixLogMe=null;
			valvinixLog=null;
			user=null;
		}

		/// <summary>
		/// Moves all rows of one user from oldForumID to newForumID across the same tables as
		/// Post_Move_Date. It returns false, with nothing changed and nothing logged, when the name
		/// gives no integer UserID, and true after the move.
		/// </summary>
		public bool Move_Post_User(string userName,int oldForumID,int newForumID)
		{
			System.Collections.ArrayList list=Globals.Globals.IHDLabBBS.ValviNixList();
			Components.ValviNixList dataList=null;
			string sSQL="";
			sSQL="Select UserID From ValviNixUser Where UserName='"+(userName==null?null:userName.Replace("'","''"))+"'";
			object userID=ExecuteScalar(sSQL);
			// ValviNixIsInteger is checked before the (int) cast on the next branch. A missing
			// user gives a null scalar.
			if(userID==null || userID.ToString()=="" || ValviNix.Config.Config.ValviNixIsInteger(userID.ToString())==false)
			{
				list=null;
				return false;
			}
			else
			{
				int UserID=(int)userID;
				userID=null;
				//更换各个论坛数据表
				foreach(object objin in list)
				{
					dataList=(Components.ValviNixList)objin;
					//回复
					sSQL="Update "+dataList.ValviNixName+" Set ForumID="+newForumID+" Where ForumID="+oldForumID+" And UserID="+UserID;
					ExecuteNonQuery(sSQL);
				}
				//主题
				sSQL="Update ValviNixTopic Set ForumID="+newForumID+" Where ForumID="+oldForumID+" And UserID="+UserID;
				ExecuteNonQuery(sSQL);
				//文件
				sSQL="Update ValviNixUpFile Set ForumID="+newForumID+" Where ForumID="+oldForumID+" And UserID="+UserID;
				ExecuteNonQuery(sSQL);
				//精华
				sSQL="Update ValviNixBest Set ForumID="+newForumID+" Where ForumID="+oldForumID+" And UserID="+UserID;
				ExecuteNonQuery(sSQL);
				dataList=null;
				list=null;
				//记录日志
				ValviNixUsers users=new ValviNixUsers();
				Components.ValviNixUser user=users.GetUser;
				users=null;
				//记录日志
				ValviNixLog valvinixLog=new ValviNixLog();
				ValviNix.BBS.Components.ValviNixLog valvinixLogMe=new ValviNix.BBS.Components.ValviNixLog();
				valvinixLogMe.LogType=1;
				valvinixLogMe.PostID=0;
				valvinixLogMe.ForumID=0;
				valvinixLogMe.Oobject=ValviNix.Config.Config.CurrentPageName();
				valvinixLogMe.Author=user.UserName;
				valvinixLogMe.AuthorIP=ValviNix.Config.Config.UserTrueIP();
				valvinixLogMe.Content="移动"+userName+"的帖子数据成功。";
				valvinixLog.InsertLog(valvinixLogMe);
				valvinixLogMe=null;
				valvinixLog=null;
				user=null;
				return true;
			}
		}

		/// <summary>
		/// Moves all posts of up to moveNum topics from moveOutTable to moveInTable.
		/// DataMoveMode.topperent takes the lowest TopicIDs and any other mode the highest. Each
		/// post is inserted into the target table without its PostID, so the target assigns a new
		/// one. After that, the topic's rows are deleted from the source table, its PostTable is
		/// switched, and progress is pushed to the BarID and TitleID bar.
		/// </summary>
		public void PostData_Move_TopEnd(string moveOutTable,string moveInTable,int moveNum,DataMoveMode mode,string BarID,string TitleID)
		{
			// Both table names are checked against the configured post tables, because they are
			// concatenated straight into the SQL below.
			if(!IsPostTable(moveOutTable)) throw new ArgumentException("Unknown post table.","moveOutTable");
			if(!IsPostTable(moveInTable)) throw new ArgumentException("Unknown post table.","moveInTable");
			string sSQL="Select Top "+moveNum+" TopicID From ValviNixTopic Where PostTable='"+(moveOutTable==null?null:moveOutTable.Replace("'","''"))+"' Order By TopicID ";
			if(mode==DataMoveMode.topperent) sSQL+="Asc";
			else sSQL+="Desc";
			DataSet ds=DataSet(sSQL,"AdminTempTopicList");
			DataRow topicRow=null;
			int count;
			int topicIndex;
			int pages;
			int page;
			DataSet postData;
			DataRow postRow=null;
			int postIndex;
			int postid;
			for(topicIndex=0;topicIndex<ds.Tables["AdminTempTopicList"].Rows.Count;topicIndex++)
			{
				topicRow=ds.Tables["AdminTempTopicList"].Rows[topicIndex];
				sSQL="Select Count(*) From "+moveOutTable+" Where RootID="+topicRow[0];
				// Posts are copied in pages of 20. Example: count 45 gives 45/20+1 = 3 pages,
				// count 40 gives 2, and count 0 gives 0, so the page loop is skipped.
				count=(int)ExecuteScalar(sSQL);
				pages=1;
				if(count%20==0) pages=count/20;
				else pages=count/20+1;
				for(page=1;page<=pages;page++)
				{
					sSQL="Select PostID,RootID,ParentID,ForumID,UserName,UserID,Topic,Content,PublicTime,Length,Orders,Layer,AuthorIP,Expression,IsSign,IsEmail,PostBuyUser,IsBest,IsLocked,IsUpLoad,UBBCodes From "+moveOutTable+" Where RootID="+topicRow[0]+" Order By PostID Asc";
					// This reads the given page of 20 rows from the query ordered by PostID, so the copy
					// keeps the original posting order.
					postData=DataSet(sSQL,"AdminTempPostList",page,20);
					postRow=null;
					for(postIndex=0;postIndex<postData.Tables["AdminTempPostList"].Rows.Count;postIndex++)
					{
						postRow=postData.Tables["AdminTempPostList"].Rows[postIndex];
						sSQL="Insert Into "+moveInTable;
						sSQL+=" (RootID,ParentID,ForumID,UserName,UserID,Topic,Content,PublicTime,Length,Orders,Layer,AuthorIP,Expression,IsSign,IsEmail,PostBuyUser,IsBest,IsLocked,IsUpLoad,UBBCodes) ";
						sSQL+="Values";
						// Text columns are escaped with Replace or CheckStr before quoting,
						// PublicTime is quoted as read, and the numeric and flag columns are
						// inserted as their raw values.
						sSQL+=" ("+postRow[1]+","+postRow[2]+","+postRow[3]+",'"+postRow[4].ToString().Replace("'","''")+"',"+postRow[5]+",'"+ValviNix.Config.Config.CheckStr(postRow[6].ToString())+"','"+ValviNix.Config.Config.CheckStr(postRow[7].ToString())+"','"+postRow[8]+"',"+postRow[9]+","+postRow[10]+","+postRow[11]+",'"+ValviNix.Config.Config.CheckStr(postRow[12].ToString())+"','"+ValviNix.Config.Config.CheckStr(postRow[13].ToString())+"',"+postRow[14]+","+postRow[15]+",'"+postRow[16].ToString().Replace("'","''")+"',"+postRow[17]+","+postRow[18]+","+postRow[19]+",'"+postRow[20].ToString().Replace("'","''")+"')";
						ExecuteNonQuery(sSQL);
						// When a post is marked as best, its ValviNixBest row is moved to the new
						// PostID. The new PostID is found as the highest PostID under the same
						// RootID, which holds only because the row was inserted just before.
						if((byte)postRow[17]==1)
						{
							sSQL="Select Max(PostID) From "+moveInTable+" Where RootID="+topicRow[0];
							postid=(int)ExecuteScalar(sSQL);
							sSQL="Update ValviNixBest Set PostID="+postid+" Where PostID="+postRow[0]+" And RootID="+topicRow[0];
							ExecuteNonQuery(sSQL);
						}
					}
					postData.Clear();
					postData.Dispose();
					postData=null;
				}
				//主题处理
				sSQL="Delete From "+moveOutTable+" Where RootID="+topicRow[0];
				ExecuteNonQuery(sSQL);
				sSQL="Update ValviNixTopic Set PostTable='"+(moveInTable==null?null:moveInTable.Replace("'","''"))+"' Where TopicID="+topicRow[0];
				ExecuteNonQuery(sSQL);
				// Progress is reported as topicIndex+1 out of the topic count after each topic,
				// and the call after the loop reports the count out of itself as completion.
				ValviNix_Flush.MoveBar(BarID,TitleID,topicIndex+1,ds.Tables["AdminTempTopicList"].Rows.Count,"正在移动ID为("+topicRow[0]+")的主题数据","");
			}
			ValviNix_Flush.MoveBar(BarID,TitleID,ds.Tables["AdminTempTopicList"].Rows.Count,ds.Tables["AdminTempTopicList"].Rows.Count,"所有操作已经成功完成","");
			ds.Clear();
			ds.Dispose();
			ds=null;
		}

		/// <summary>
		/// Accepts a name only if it matches, ignoring case, one of the table names in the global
		/// post-table list. Null never matches.
		/// </summary>
		private static bool IsPostTable(string tableName)
		{
			if(tableName==null) return false;
			foreach(object objin in Globals.Globals.IHDLabBBS.ValviNixList())
			{
				if(string.Compare(((Components.ValviNixList)objin).ValviNixName,tableName,true)==0) return true;
			}
			return false;
		}

		#endregion

		#region 构造函数

		/// <summary>
		/// Sets up nothing, since every method works only through BaseData and the database.
		/// </summary>
		public ValviNixTopic()
		{
		}
		
		#endregion
	}
}
