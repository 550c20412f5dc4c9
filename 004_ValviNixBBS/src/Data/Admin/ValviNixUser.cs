/*
 * Runs the admin-side member queries: it looks up one member's name or avatar, lists members page
 * by page under a numbered search mode, loads and saves a full member record, moves members into a
 * group, and removes members' posts or whole accounts. Every statement is a concatenated SQL
 * string run through the BaseData helpers ExecuteScalar, ExecuteReader, ExecuteNonQuery and
 * DataSet. Text values pass through SqlText first, and comma-separated ID lists pass through
 * SqlIDList. Renames and deletions walk the post tables named in
 * Globals.Globals.IHDLabBBS.ValviNixList(), plus the topic and best tables. User_Edit reads the
 * stored name before its update and ends by writing an admin log entry.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Collections;
using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;
using ValviNix.Config;
using ValviNix.ValviNixCache;
namespace ValviNix.BBS.Data.Admin
{
	/// <summary>
	/// 实现HDLabUser 的摘要说明.
	/// </summary>
	public class ValviNixUser:BaseData
	{
		/// <summary>
		/// 取用户名
		///<para></para>
		///<para>所属版本：4.0</para>
		/// </summary>
		/// <param name="userID">用户ID</param>
		public string ValviNixGetUserNameByID(int userID)
		{
			// userID is an int, so the SQL text always holds a plain number. If no row matches,
			// User_Edit gets an empty old name and treats any new name as a change.
			string sqlQuery="Select UserName From ValviNixUser Where UserID="+userID;
			object obj=this.ExecuteScalar(sqlQuery);
			// A NULL column arrives as DBNull, and DBNull's ToString() is an empty string, so it
			// returns String.Empty the same way a missing row does.
			if(obj==null || obj.ToString()=="")
			{   return String.Empty;  }
			else
			{	return (string)obj;   }
		}

		/// <summary>
		/// 取用户头像
		///<para></para>
		///<para>所属版本：4.0</para>
		/// </summary>
		/// <param name="userID">用户ID</param>
		public string CheckUserFace(int userID)
		{
			string sqlQuery="Select UserFace From ValviNixUser Where UserID="+userID;
			object obj=this.ExecuteScalar(sqlQuery);
			if(obj==null || obj.ToString()=="")
			{   return String.Empty;  }
			else
			{	return obj.ToString().ToLower();  }
		}

		/// <summary>
		/// 根据搜索条件取用户列表
		///<para></para>
		///<para>所属版本：4.0</para>
		/// </summary>
		public ValviNixCollection User_List(UserSearch userSearch)
		{
			// sqlQuery lists the rows and sqlNumber counts them. Every filtered branch appends the
			// same WHERE text to both, so Counts describes the same set that is paged.
			string sqlQuery="";
			string sqlNumber="Select Count(*) From ValviNixUser U Inner Join ValviNixUserGroups G On U.UserGroupID=G.UserGroupID";
			
			//操作类型判断
			switch(userSearch.SearchType)
			{
				// Type 10 adds an inner join on ValviNixSpecil with SpecilType=0, so only members
				// that have such a row are listed. It also replaces both queries outright instead
				// of extending them.
				case 10:
					sqlQuery="Select U.Userid,U.UserName,U.UserEmail,U.UserLastLogin,U.UserLastIP,U.UserPostNum,U.UserGroupID From ValviNixUser U Inner Join ValviNixUserGroups G On U.UserGroupID=G.UserGroupID Inner Join ValviNixSpecil S On U.UserID=S.UserID And S.SpecilType=0 Order By U.UserID Desc";
					sqlNumber="Select Count(*) From ValviNixUser U Inner Join ValviNixUserGroups G On U.UserGroupID=G.UserGroupID Inner Join ValviNixSpecil S On U.UserID=S.UserID And S.SpecilType=0";
					break;
				// Only types 0, 2 and 3 put a Top on the query: type 0 takes MaxList rows and
				// types 2 and 3 take 100. The inner switch has no case 0, so type 0 falls to its
				// default, which applies every search filter and orders by UserID descending.
				default:
					//最新入会用户
					if(userSearch.SearchType==0)
					{   sqlQuery="Select Top "+userSearch.MaxList;  }
						//发贴最多或最少用户
					else if(userSearch.SearchType==2 || userSearch.SearchType==3)
					{   sqlQuery="Select Top 100";  }
					else
					{   sqlQuery="Select";  }

					// The loop that fills the collection reads these seven columns by position 0
					// to 6, so their order must not change.
					sqlQuery+=" U.Userid,U.UserName,U.UserEmail,U.UserLastLogin,U.UserLastIP,U.UserPostNum,U.UserGroupID From ValviNixUser U Inner Join ValviNixUserGroups G On U.UserGroupID=G.UserGroupID";

					//最新入会用户
					switch(userSearch.SearchType)
					{
						case 1:
							sqlQuery+="  Order By U.UserID Desc";
							break;
							//发贴最多
						case 2:
							sqlQuery+="  Order By U.UserPostNum Desc";
							break;
							//发贴最少
						case 3:
							sqlQuery+="  Order By U.UserPostNum Asc";
							break;
							//今日
						case 4:
							// This keeps members whose DateDiff hour count since their last login
							// is below 25. Case 5 applies the same test to the registration time.
							sqlQuery+=" Where DateDiff('h',U.UserLastLogin,Now())<25 Order By U.UserLastLogin Desc";
							sqlNumber+=" Where DateDiff('h',U.UserLastLogin,Now())<25";
							break;
							//今日增加
						case 5:
							sqlQuery+=" Where DateDiff('h',U.UserRegTime,Now())<25 Order By U.UserRegTime Desc";
							sqlNumber+=" Where DateDiff('h',U.UserRegTime,Now())<25";
							break;
							//禁言用户
						case 6:
							sqlQuery+=" Where U.UserGroupID=5 Order By U.UserID Desc";
							sqlNumber+=" Where U.UserGroupID=5";
							break;
							//论坛管理员和版主
						case 7:
							sqlQuery+=" Where U.UserGroupID<4 Order By U.UserID Desc";
							sqlNumber+=" Where U.UserGroupID<4";
							break;
							//后台管理员
						case 8:
							sqlQuery+=" Where U.UserIsLocked=2 Order By U.UserID Desc";
							sqlNumber+=" Where U.UserIsLocked=2";
							break;
							//前台管理员
						case 9:
							sqlQuery+=" Where U.UserIsLocked=1 Order By U.UserID Desc";
							sqlNumber+=" Where U.UserIsLocked=1";
							break;
						// Unlike the default branch, this filters on UserGroupID even when the
						// value is 0 or negative.
						case 11:
							sqlQuery+=" Where U.UserGroupID="+userSearch.UserGroupID+" Order By U.UserID Desc";
							sqlNumber+=" Where U.UserGroupID="+userSearch.UserGroupID;
							break;
						default:
							// Each criterion starts the clause while sqlWhere is empty and
							// otherwise adds " And ", so all criteria combine with AND. A text
							// criterion is skipped when it equals "", and a numeric one when it is
							// not above 0.
							string sqlWhere="";

							//用户名
							if(userSearch.UserName!="")
							{
								// ChkUserName 1 asks for an exact match. Any other value uses a
								// LIKE substring search, so "tom" also matches "Tommy".
								if(userSearch.ChkUserName==1)
								{   sqlWhere+=" U.UserName='"+SqlText(userSearch.UserName)+"'";  }
								else
								{   sqlWhere+=" U.UserName Like '%"+SqlText(userSearch.UserName)+"%'";  }
							}
							//用户组
							if(userSearch.UserGroupID>0)
							{
								if(sqlWhere=="")
								{   sqlWhere=" U.UserGroupID="+userSearch.UserGroupID;  }
								else
								{   sqlWhere+=" And U.UserGroupID="+userSearch.UserGroupID;  }
							}
							//等级名字
							if(userSearch.UserGradeName!="")
							{
								if(sqlWhere=="")
								{   sqlWhere=" U.UserGrade='"+SqlText(userSearch.UserGradeName)+"'";  }
								else
								{   sqlWhere+=" And U.UserGrade='"+SqlText(userSearch.UserGradeName)+"'";  }
							}
							//电子邮箱
							if(userSearch.UserEmail!="")
							{
								if(sqlWhere=="")
								{   sqlWhere=" U.UserEmail Like '%"+SqlText(userSearch.UserEmail)+"%'";  }
								else
								{   sqlWhere+=" And U.UserEmail Like '%"+SqlText(userSearch.UserEmail)+"%'";  }
							}
							//即时通信软件
							if(userSearch.UserIM!="")
							{
								if(sqlWhere=="")
								{   sqlWhere=" U.UserIM Like '%"+SqlText(userSearch.UserIM)+"%'";  }
								else
								{   sqlWhere+=" And U.UserIM Like '%"+SqlText(userSearch.UserIM)+"%'";  }
							}
							//最后IP
							if(userSearch.UserLastIP!="")
							{
								if(sqlWhere=="")
								{   sqlWhere=" U.UserLastIP Like '%"+SqlText(userSearch.UserLastIP)+"%'";  }
								else
								{   sqlWhere+=" And U.UserLastIP Like '%"+SqlText(userSearch.UserLastIP)+"%'";  }
							}
							//头衔
							if(userSearch.UserTitle!="")
							{
								if(sqlWhere=="")
								{   sqlWhere=" U.UserTitle Like '%"+SqlText(userSearch.UserTitle)+"%'";  }
								else
								{   sqlWhere+=" And U.UserTitle Like '%"+SqlText(userSearch.UserTitle)+"%'";  }
							}
							//个性签名
							if(userSearch.UserSign!="")
							{
								if(sqlWhere=="")
								{   sqlWhere=" U.UserSign Like '%"+SqlText(userSearch.UserSign)+"%'";  }
								else
								{   sqlWhere+=" And U.UserSign Like '%"+SqlText(userSearch.UserSign)+"%'";  }
							}
							//其他信息
							if(userSearch.UserReal!="")
							{
								// The UserReal search value is matched against the UserInfo
								// column.
								if(sqlWhere=="")
								{   sqlWhere=" U.UserInfo Like '%"+SqlText(userSearch.UserReal)+"%'";  }
								else
								{   sqlWhere+=" And U.UserInfo Like '%"+SqlText(userSearch.UserReal)+"%'";  }
							}
							//登录次数
							if(userSearch.LoginSearch>0)
							{
								//大于
								if(userSearch.LoginNum==1)
								{
									// LoginNum 1 picks greater-than and any other value picks
									// less-than. Both are strict, so LoginSearch 5 with LoginNum 1
									// keeps members with 6 or more logins and drops those with
									// exactly 5.
									if(sqlWhere=="")
									{   sqlWhere=" U.UserLoginNum>"+userSearch.LoginSearch;  }
									else
									{   sqlWhere+=" And U.UserLoginNum>"+userSearch.LoginSearch;  }
								}//小于
								else
								{
									if(sqlWhere=="")
									{   sqlWhere=" U.UserLoginNum<"+userSearch.LoginSearch;  }
									else
									{   sqlWhere+=" And U.UserLoginNum<"+userSearch.LoginSearch;  }
								}
							}
							//未登录天数
							if(userSearch.NotLoginSearch>0)
							{
								//大于
								if(userSearch.NotLoginNum==1)
								{
									// NotLoginSearch is compared with the DateDiff day count since
									// the last login, and RegSearch below with the day count since
									// registration.
									if(sqlWhere=="")
									{   sqlWhere=" DateDiff('d',U.UserLastLogin,Now())>"+userSearch.NotLoginSearch;  }
									else
									{   sqlWhere+=" And DateDiff('d',U.UserLastLogin,Now())>"+userSearch.NotLoginSearch;  }
								}//小于
								else
								{
									if(sqlWhere=="")
									{   sqlWhere=" DateDiff('d',U.UserLastLogin,Now())<"+userSearch.NotLoginSearch;  }
									else
									{   sqlWhere+=" And DateDiff('d',U.UserLastLogin,Now())<"+userSearch.NotLoginSearch;  }
								}
							}
							//注册天数
							if(userSearch.RegSearch>0)
							{
								//大于
								if(userSearch.RegNum==1)
								{
									if(sqlWhere=="")
									{   sqlWhere=" DateDiff('d',U.UserRegTime,Now())>"+userSearch.RegSearch;  }
									else
									{   sqlWhere+=" And DateDiff('d',U.UserRegTime,Now())>"+userSearch.RegSearch;  }
								}//小于
								else
								{
									if(sqlWhere=="")
									{   sqlWhere=" DateDiff('d',U.UserRegTime,Now())<"+userSearch.RegSearch;  }
									else
									{   sqlWhere+=" And DateDiff('d',U.UserRegTime,Now())<"+userSearch.RegSearch;  }
								}
							}
							//发贴数量
							if(userSearch.PostSearch>0)
							{
								//大于
								if(userSearch.PostNum==1)
								{
									if(sqlWhere=="")
									{   sqlWhere=" U.UserPostNum>"+userSearch.PostSearch;  }
									else
									{   sqlWhere+=" And U.UserPostNum>"+userSearch.PostSearch;  }
								}//小于
								else
								{
									if(sqlWhere=="")
									{   sqlWhere=" U.UserPostNum<"+userSearch.PostSearch;  }
									else
									{   sqlWhere+=" And U.UserPostNum<"+userSearch.PostSearch;  }
								}
							}
							// Order By is added only to the listing query; the count query gets
							// the WHERE clause alone.
							if(sqlWhere!="")
							{
								sqlQuery+=" Where "+sqlWhere;
								sqlNumber+=" Where "+sqlWhere;
							}
							sqlQuery+="  Order By U.UserID Desc";
							break;
					}
					break;
			}
			ValviNixCollection collection=new ValviNixCollection();
			ValviNix.BBS.Components.ValviNixUser user=null;
			
			DataRow dr=null;
			// The page number and page size go to the BaseData DataSet helper, and its result
			// table is read back under the same name, "TempUserList".
			DataSet ds=DataSet(sqlQuery,"TempUserList",userSearch.CurrentPage,userSearch.PageSize);
			for(int i=0;i<ds.Tables["TempUserList"].Rows.Count;i++)
			{
				dr=ds.Tables["TempUserList"].Rows[i];
				user=new ValviNix.BBS.Components.ValviNixUser();
				// Only email (2) and last IP (4) are null-checked. A NULL in any other column
				// makes its direct cast throw InvalidCastException.
				user.UserID=(int)dr[0];
				user.UserName=(string)dr[1];
				if(!dr.IsNull(2))
				{   user.UserEmail=(string)dr[2];   }
				user.UserLastLogin=(DateTime)dr[3];
				if(!dr.IsNull(4))
				{   user.UserLastIP=(string)dr[4];  }
				user.UserPostNum=(int)dr[5];
				user.UserGroupID=(int)dr[6];
				collection.Add(user);
			}
			user=null;
			object obj=this.ExecuteScalar(sqlNumber);
			// Counts comes from the count query and is then capped. With type 0, MaxList 20 and
			// 350 matching rows, Counts is 20. With type 2 or 3 it becomes 80 for 80 rows and 100
			// for 500 rows. Every other type keeps the raw count, and a missing or non-integer
			// count gives 0.
			if(obj==null || obj.ToString()=="" || !Config.Config.ValviNixIsInteger(obj.ToString()))
			{   collection.Counts=0;   }
			else if(userSearch.SearchType==0 && (int)obj>userSearch.MaxList)
			{   collection.Counts=userSearch.MaxList;   }
				//发贴最多或最少用户
			else if(userSearch.SearchType==2 || userSearch.SearchType==3)
			{
				if((int)obj>100)
				{   collection.Counts=100;   }
				else
				{   collection.Counts=(int)obj;   }
			}
			else
			{   collection.Counts=(int)obj;   }
			obj=null;
			return collection;
		}
		
		/// <summary>
		/// 取得ID用户信息
		///<para></para>
		///<para>所属版本：4.0</para>
		/// </summary>
		public ValviNix.BBS.Components.ValviNixUser GetUser(int userID)
		{
			ValviNix.BBS.Components.ValviNixUser user=null;

			// The field reads below use these positions 0 to 41. UserID is filled from the
			// argument rather than from column 0.
			string sqlQuery="Select UserID,UserName,UserPassword,UserEmail,UserSex,UserQuestion,UserAnswer,UserRegTime,UserLastLogin,UserLoginNum,UserLastIP,UserIsLocked,UserFace,FaceWidth,FaceHeight,UserBirthday,UserGroup,UserGroupID,UserGradePic,UserGrade,UserIM,UserSign,UserTitle,UserClassName,UserTopicNum,UserPostNum,UserBestTopic,UserDelTopic,UserMoney,UserExperience,UserPower,UserCP,UserPhoto,UserFriendGroup,UserInfo,UserSetting,UserHidden,UserSmsList,UserToday,UserIsVIP,UserVIPOver,UserViews From ValviNixUser Where UserID="+userID;
			IDataReader dr=this.ExecuteReader(sqlQuery);
			// If no row matches, nothing is read and null is returned after the reader is closed.
			if(dr.Read())
			{
				user=new ValviNix.BBS.Components.ValviNixUser();
				user.UserID=userID;
				user.UserName=dr.GetString(1);
				user.UserPassword=dr.GetString(2);
				user.UserEmail=dr.GetString(3);
				user.UserSex=dr.GetByte(4);
				user.UserQuestion=dr.GetString(5);
				user.UserAnswer=dr.GetString(6);
				user.UserRegTime=dr.GetDateTime(7);
				user.UserLastLogin=dr.GetDateTime(8);
				user.UserLoginNum=dr.GetInt32(9);
				if(!dr.IsDBNull(10))
				{   user.UserLastIP=dr.GetString(10);   }
				user.UserIsLocked=dr.GetByte(11);
				user.UserFace=dr.GetString(12);
				user.FaceWidth=dr.GetByte(13);
				user.FaceHeight=dr.GetByte(14);
				if(!dr.IsDBNull(15))
				{   user.UserBirthday=dr.GetString(15);   }
				user.UserGroup=dr.GetString(16);
				user.UserGroupID=dr.GetInt32(17);
				user.UserGradePic=dr.GetString(18);
				user.UserGrade=dr.GetString(19);
				if(!dr.IsDBNull(20))
				{   user.UserIM=dr.GetString(20).Split('|');   }
				if(!dr.IsDBNull(21))
				{   user.UserSign=dr.GetString(21);   }
				if(!dr.IsDBNull(22))
				{   user.UserTitle=dr.GetString(22);   }
				if(!dr.IsDBNull(23))
				{   user.UserClassName=dr.GetString(23);   }
				user.UserTopicNum=dr.GetInt32(24);
				user.UserPostNum=dr.GetInt32(25);
				user.UserBestTopic=dr.GetInt32(26);
				user.UserDelTopic=dr.GetInt32(27);
				user.UserMoney=dr.GetInt32(28);
				user.UserExperience=dr.GetInt32(29);
				user.UserPower=dr.GetInt32(30);
				user.UserCP=dr.GetInt32(31);
				if(!dr.IsDBNull(32))
				{   user.UserPhoto=dr.GetString(32);   }
				user.UserFriendGroup=dr.GetString(33);
				user.UserInfo=dr.GetString(34).Split('|');
				user.UserSetting=dr.GetString(35).Split('|');
				user.UserHidden=dr.GetByte(36);
				user.UserSmsList=dr.GetString(37).Split('|');
				user.UserToday=dr.GetString(38).Split('|');
				user.UserIsVIP=dr.GetByte(39);
				user.UserVIPOver=dr.GetDateTime(40);
				if(!dr.IsDBNull(41))
				{   user.UserViews=dr.GetString(41);   }
			}
			dr.Close();
			return user;
		}

		/// <summary>
		/// 编辑用户信息
		///<para></para>
		///<para>所属版本：4.0</para>
		/// </summary>
		public void User_Edit(ValviNix.BBS.Components.ValviNixUser user)
		{
			//如果修改后的用户名和修改前的用户名不一致，则更改主题表和帖子表中的用户名
			//得到无更改的用户名
			string oldName=this.ValviNixGetUserNameByID(user.UserID);

			// The old name was read before this update. Reading it afterwards would return the new
			// name, and the propagation below would never run.
			string sqlQuery="Update ValviNixUser Set UserName='"+SqlText(user.UserName)+"',UserPassword='"+SqlText(user.UserPassword)+"',UserEmail='"+SqlText(user.UserEmail)+"',UserSex="+user.UserSex+",UserQuestion='"+SqlText(user.UserQuestion)+"',UserAnswer='"+SqlText(user.UserAnswer)+"'";
			// The DateTime values go in through their default ToString(), so the SQL text carries
			// dates in the current culture's format.
			sqlQuery+=",UserRegTime='"+user.UserRegTime+"',UserLastLogin='"+user.UserLastLogin+"',UserLoginNum="+user.UserLoginNum+",UserLastIP='"+SqlText(user.UserLastIP)+"'";
			sqlQuery+=",UserIsLocked="+user.UserIsLocked+",UserFace='"+SqlText(user.UserFace)+"',FaceWidth="+user.FaceWidth+",FaceHeight="+user.FaceHeight+",UserBirthday='"+SqlText(user.UserBirthday)+"'";
			// string.Join throws ArgumentNullException if any of the array fields is null, and
			// then the update is never run.
			sqlQuery+=",UserGroup='"+SqlText(user.UserGroup)+"',UserGroupID="+user.UserGroupID+",UserGradePic='"+SqlText(user.UserGradePic)+"',UserGrade='"+SqlText(user.UserGrade)+"',UserIM='"+SqlText(string.Join("|",user.UserIM))+"'";
			sqlQuery+=",UserSign='"+SqlText(user.UserSign)+"',UserTitle='"+SqlText(user.UserTitle)+"',UserClassName='"+SqlText(user.UserClassName)+"',UserTopicNum="+user.UserTopicNum+",UserPostNum="+user.UserPostNum;
			sqlQuery+=",UserBestTopic="+user.UserBestTopic+",UserDelTopic="+user.UserDelTopic+",UserMoney="+user.UserMoney+",UserExperience="+user.UserExperience+",UserPower="+user.UserPower;
			sqlQuery+=",UserCP="+user.UserCP+",UserPhoto='"+SqlText(user.UserPhoto)+"',UserFriendGroup='"+SqlText(user.UserFriendGroup)+"',UserInfo='"+SqlText(string.Join("|",user.UserInfo))+"',UserSetting='"+SqlText(string.Join("|",user.UserSetting))+"'";
			sqlQuery+=",UserHidden="+user.UserHidden+",UserSmsList='"+SqlText(string.Join("|",user.UserSmsList))+"',UserIsVIP="+user.UserIsVIP+",UserVIPOver='"+user.UserVIPOver+"' Where UserID="+user.UserID;
			this.ExecuteNonQuery(sqlQuery);

			//判断用户名哪一个是更改后的
			if(oldName.ToLower()!=user.UserName.ToLower())
			{
				//更换主题中的用户名
				sqlQuery="Update ValviNixTopic Set UserName='"+SqlText(user.UserName)+"' Where UserID="+user.UserID;
				// The name comparison ignores case, so changing "Tom" to "tom" updates only the
				// member row and leaves the topic, post and best tables unchanged.
				this.ExecuteNonQuery(sqlQuery);

				//更换帖子中的用户名
				ArrayList arrayList=Globals.Globals.IHDLabBBS.ValviNixList();
				Components.ValviNixList forum=null;
				foreach(object obj in arrayList)
				{
					forum=(Components.ValviNixList)obj;
					// Each entry's ValviNixName is used directly as a table name, so every post
					// table in that list gets the new name for this UserID.
					sqlQuery="Update "+forum.ValviNixName+" Set UserName='"+SqlText(user.UserName)+"' Where UserID="+user.UserID;
					this.ExecuteNonQuery(sqlQuery);
				}
				sqlQuery="Update ValviNixBest Set UserName='"+SqlText(user.UserName)+"' Where UserID="+user.UserID;
				this.ExecuteNonQuery(sqlQuery);
			}

			// The log Author is the currently logged-in user from ValviNixUsers.GetUser, not the
			// member being edited. The entry is written only after all the updates above have run.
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
			modelLog.Content="编辑用户"+user.UserName+"的信息成功。";
			log.InsertLog(modelLog);
			modelLog=null;
			log=null;
			currentUser=null;
		}

		/// <summary>
		/// 转移到指定会员组
		///<para></para>
		///<para>所属版本：4.0</para>
		/// </summary>
		/// <param name="userID">用户ID</param>
		/// <param name="userGroupID">会员组ID</param>
		public bool User_Move(string userID,int userGroupID)
		{
			// SqlIDList keeps only digits and commas, so "12, 15;x7" becomes "12,157".
			userID=SqlIDList(userID);
			string sqlQuery="";
			string userGroup="";
			string userGrade="";
			string userGradePic="";

			// Only the first row is read. If the group ID matches no row, the three name fields
			// stay empty, yet the members still get the new UserGroupID.
			sqlQuery="Select UserGroupName,UserGradeName,UserGradePic From ValviNixUserGroups Where UserGroupID="+userGroupID+" Order By LeastPost Asc";
			IDataReader dr=this.ExecuteReader(sqlQuery,false);
			if(dr.Read())
			{
				userGroup=dr.GetString(0);
				userGrade=dr.GetString(1);
				userGradePic=dr.GetString(2);
			}
			dr.Close();
			sqlQuery="Update ValviNixUser Set UserGroupID="+userGroupID+",UserGroup='"+SqlText(userGroup)+"',UserGrade='"+SqlText(userGrade)+"',UserGradePic='"+SqlText(userGradePic)+"' Where UserID In ("+userID+")";
			this.ExecuteNonQuery(sqlQuery);
			// The result is true whatever number of rows the update changed.
			return true;
		}

		/// <summary>
		/// 删除用户所有帖子不删除发贴记录
		///<para></para>
		///<para>所属版本：4.0</para>
		/// </summary>
		/// <param name="userID">用户ID</param>
		public bool User_DeletePost(string userID)
		{
			// Posts are not deleted. In each post table and in the topic table, the member's rows
			// are moved to ForumID 555, while rows in the best table are deleted.
			userID=SqlIDList(userID);
			ArrayList arrayList=Globals.Globals.IHDLabBBS.ValviNixList();
			Components.ValviNixList forum=null;
			string sqlQuery="";
			int number=0;
			object obj;
			foreach(object arrayobj in arrayList)
			{
				forum=(Components.ValviNixList)arrayobj;
				//得到发贴数量
				sqlQuery="Select Count(*) From "+forum.ValviNixName+" Where UserID In ("+userID+")";
				obj=this.ExecuteScalar(sqlQuery);
				if(obj==null || obj.ToString()=="" || !Config.Config.ValviNixIsInteger(obj.ToString()))
				{   number=number;  }
				else
				{   number+=(int)obj;  }
				obj=null;

				//更改帖子的讨论区ID
				sqlQuery="Update "+forum.ValviNixName+" Set IsLocked=ForumID,ForumID=555,IsBest=0 Where UserID In ("+userID+")";
				// The right-hand ForumID in the SET list is the pre-update value, so IsLocked
				// keeps the original forum ID (for example 3) while ForumID becomes 555. IsBest is
				// reset to 0.
				this.ExecuteNonQuery(sqlQuery);
			}
			//删除精华表中用户的帖子
			sqlQuery="Delete From ValviNixBest Where UserID In ("+userID+")";
			this.ExecuteNonQuery(sqlQuery);

			//得到发贴数量
			sqlQuery="Select Count(*) From ValviNixTopic Where UserID In ("+userID+")";
			obj=this.ExecuteScalar(sqlQuery);
			int topicNumber=0;
			if(obj==null || obj.ToString()=="" || !Config.Config.ValviNixIsInteger(obj.ToString()))
			{   topicNumber=0;  }
			else
			{   topicNumber=(int)obj;  }
			obj=null;

			//更改用户所有发贴到回收站
			sqlQuery="Update ValviNixTopic Set IsLocked=ForumID,ForumID=555,IsBest=0 Where UserID In ("+userID+")";
			// The topic rows are moved the same way as the posts, with the original forum kept in
			// IsLocked.
			this.ExecuteNonQuery(sqlQuery);

			forum=null;
			arrayList=null;
			return true;
		}

		/// <summary>
		/// 删除用户所有发贴记录和帖子并不可恢复
		///<para></para>
		///<para>所属版本：4.0</para>
		/// </summary>
		/// <param name="userID">用户ID</param>
		public bool User_DeleteAll(string userID)
		{
			// Rows go in this order: each post table, then best, topic, uploaded-file list and
			// finally the member row. Each is a separate statement, so a failure partway leaves
			// the earlier deletions in place.
			userID=SqlIDList(userID);
			ArrayList arrayList=Globals.Globals.IHDLabBBS.ValviNixList();
			Components.ValviNixList forum=null;
			string sqlQuery="";
			foreach(object arrayobj in arrayList)
			{
				forum=(Components.ValviNixList)arrayobj;
				//删除用户帖子
				sqlQuery="Delete From  "+forum.ValviNixName+" Where UserID In ("+userID+")";
				this.ExecuteNonQuery(sqlQuery);
			}

			//删除用户在精华内帖子
			sqlQuery="Delete From ValviNixBest Where UserID In ("+userID+")";
			this.ExecuteNonQuery(sqlQuery);
	
			//删除用户所有发贴记录
			sqlQuery="Delete From ValviNixTopic Where UserID In ("+userID+")";
			this.ExecuteNonQuery(sqlQuery);

			//删除用户上传文件列表
			sqlQuery="Delete From ValviNixUpFile Where UserID In ("+userID+")";
			this.ExecuteNonQuery(sqlQuery);

			//删除用户
			sqlQuery="Delete From ValviNixUser Where UserID In ("+userID+")";
			this.ExecuteNonQuery(sqlQuery);

			forum=null;
			arrayList=null;
			return true;
		}

		/// <summary>
		/// 转义SQL字符串中的单引号
		/// </summary>
		private static string SqlText(string value)
		{
			// Single quotes are doubled so the value stays inside its quoted SQL literal:
			// "O'Brien" becomes "O''Brien". A null value is returned as null, which concatenates
			// as an empty value between the quotes.
			if(value==null)
			{   return null;  }
			return value.Replace("'","''");
		}

		/// <summary>
		/// 只保留用户ID列表中的数字和逗号
		/// </summary>
		private static string SqlIDList(string value)
		{
			if(value==null)
			{   return null;  }
			System.Text.StringBuilder builder=new System.Text.StringBuilder();
			foreach(char c in value)
			{
				// Spaces and other separators are removed without splitting numbers, which is why
				// adjacent digit runs can merge into one ID.
				if((c>='0' && c<='9') || c==',')
				{   builder.Append(c);  }
			}
			return builder.ToString();
		}
	}
}
