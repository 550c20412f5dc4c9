/*
 * Reads and writes the forum's data through the BaseData helpers: ExecuteReader, ExecuteNonQuery,
 * ExecuteScalar, and DataSet for paged rows. The tables it touches include users, groups, topics,
 * per-topic post tables, votes, online visitors, favorites and notices. Shared settings such as
 * board info, forums, skins, group settings, links and notices are loaded once and kept in
 * ValviNixCache under fixed keys. The write paths that change those settings remove the keys, so
 * the next read reloads from the table. Posting runs SaveTopic or ValviNixSaveReply, then
 * InsertPost, then UpdatePostCount, which moves the topic, forum, board and author counters
 * together. Most methods add one to Globals.SQLQuery, and SQL is built either with EscapeSqlQuote
 * and QuoteTableName or with OleDb parameters from MakeInParam.
 */
namespace ValviNix.BBS.Data
{
	using System;
	using System.Data;
	using System.Data.OleDb;
	using System.Data.SqlClient;
	using System.Collections;
	using System.Text;
	using System.Web;
	using System.Security.Cryptography;

	using ValviNix.Config;
	using ValviNix.BBS.Globals;
	using ValviNix.BBS.Enum;
	using ValviNix.UBB;
	using ValviNix.BBS.Components;
	using ValviNix.ValviNixCache;
	///	<summary>
	///	论坛系统核心类
	///	</summary>
	public partial class ValviNixBBS:BaseData,IHDLabBBS
	{

		///	<summary>
		///	执行用户安全登录
		///	</summary>
		public	LoginStatus ValviNixLogin(ValviNixUser user,int LoginType)
		{
			// Derives the cookie path from the request path. For example, "/bbs/admin/Login.aspx"
			// splits into "", "bbs", "admin", "Login.aspx". The loop runs from index 1 to
			// Length-2, so it skips the leading empty item and the file name, and it drops
			// "admin", giving "/bbs/". A login made from an upload or admin page therefore still
			// gets the forum root as its cookie path.
			string requestPath=System.Web.HttpContext.Current.Request.ServerVariables["PATH_INFO"];
			string[] pathSegments=requestPath.Split('/');
			string BBSVirtualPath="/";
			for(int I=1;I < pathSegments.Length-1;I++)
			{
				if(pathSegments[I]!="upload" && pathSegments[I]!="admin")
				{
					BBSVirtualPath +=pathSegments[I]+"/";
				}
			}
			// The stored path is written only when it differs, so most logins skip this update.
			// The cached "GetDefaultInfo" entry is removed and added again with the new value, so
			// later reads of Globals.ValviNixBBSInfo see the same path as the table.
			if(Globals.ValviNixBBSInfo.BBS_Cookies!=BBSVirtualPath)
			{
				Globals.SQLQuery++;
				// The update has no Where clause, so every row of ValviNixBBSInfo gets the path;
				// GetDefaultInfo reads only the first row returned.
				this.ExecuteNonQuery("Update [ValviNixBBSInfo] Set BBS_Cookies = '"+EscapeSqlQuote(BBSVirtualPath)+"'");
				ValviNixBBSInfo tempValviNixBBSInfo=Globals.ValviNixBBSInfo;
				ValviNix.ValviNixCache.ValviNixCache.RemoveObject("GetDefaultInfo");
				tempValviNixBBSInfo.BBS_Cookies=BBSVirtualPath;
				ValviNix.ValviNixCache.ValviNixCache.AddCache(tempValviNixBBSInfo,1,7,"GetDefaultInfo");
				tempValviNixBBSInfo=null;
			}		
			Globals.SQLQuery++;
			// UserID doubles as the login outcome until the switch at the end: -3 not found, -2
			// locked, -1 wrong password, and a database ID on success. It starts at -3, so a
			// missing row needs no extra assignment.
			int UserID=-3;
			string UserGrade="";
			int UserPostNum=0;
			int UserGroupID=0;
			string UserGradePic="";
			DateTime UserLastLogin=System.DateTime.Now;
			// The name is embedded with its quotes doubled, so a user name such as O'Brien becomes
			// O''Brien inside the literal.
			String sSQL="Select UserID,UserPassword,UserIsLocked,UserGrade,UserPostNum,UserGroupID,UserLastLogin From ValviNixUser Where UserName='"+EscapeSqlQuote(user.UserName)+"'";
			IDataReader sReader=this.ExecuteReader(sSQL);
			if(sReader.Read())
			{
				// The lock flag is tested before the password, so a locked account reports
				// UserIsLocked even when the password is also wrong.
				if(sReader.GetByte(2)>0)//检查用户是否被锁定
				{
					UserID=-2;
				}
				else if(sReader.GetString(1)!=user.UserPassword)
				{
					UserID=-1;
				}
				else
				{
					// Grade, post count, group and last login are read only on success; on the
					// failure paths they keep their initial values and the grade block below is
					// skipped.
					UserID=sReader.GetInt32(0);
					UserGrade=sReader.GetString(3);
					UserPostNum=sReader.GetInt32(4);
					UserGroupID=sReader.GetInt32(5);
					UserLastLogin=sReader.GetDateTime(6);
				}
			}
			else
			{
				UserID=-3;
			}
			// The reader is closed before sReader is reused for the next query, and every step of
			// the grade resolution below follows the same open, read, close pattern.
			sReader.Close();

			if (UserID>0)
			{

				#region 积分等级处理
				// Grade resolution follows from the stored grade name. _isHave records whether
				// that grade row still exists, and _LeastPost holds its post threshold. A
				// threshold of -1 marks a grade that is not earned by posts, and the searches
				// below exclude such rows with "Not LeastPost=-1". The three branches cover a
				// grade that is missing, a threshold grade, and a fixed grade.
				bool _isHave=false;
				int _LeastPost=-1;
				sSQL="Select LeastPost,IsDefault,ParentID From ValviNixUserGroups Where UserGradeName='"+EscapeSqlQuote(UserGrade)+"'";
				sReader=this.ExecuteReader(sSQL);
				if(sReader.Read())
				{
					_isHave=true;
					_LeastPost=sReader.GetInt32(0);//当前的等级			
					if(sReader.GetByte(1)==0 && sReader.GetInt32(2)>0)//不是默认用户组，并且存在上级用户组，以上级用户组则积分等级为准
					{
						// Example: a grade row with IsDefault 0 and ParentID 5 makes UserGroupID
						// 5, so the search in the threshold branch looks among group 5's children.
						UserGroupID=sReader.GetInt32(2);
					}
				}
				sReader.Close();
				//如果找不到当前等级，改用上级等级尽量低的默认等级,或者以上级等级最高的等级继续查找
				if(!_isHave)//当前等级被修改或删除，以相应上级等级或之下级等级最近似的积分等级为准
				{
					// Picks the highest threshold the user's post count reaches, among the group
					// itself and its children. With UserPostNum 120 and thresholds 0, 100 and 500,
					// the row with 100 wins. A default row supplies its own ID as the group; any
					// other row supplies its ParentID.
					sSQL="Select Top 1 UserGroupID,UserGradeName,UserGradePic,IsDefault,ParentID From ValviNixUserGroups Where (UserGroupID="+UserGroupID+" Or ParentID="+UserGroupID+") And LeastPost<="+UserPostNum+" And Not LeastPost=-1 order by LeastPost desc";			
					sReader=this.ExecuteReader(sSQL);
					if(sReader.Read())
					{
						_isHave=true;
						UserGrade=sReader.GetString(1);
						UserGradePic=sReader.GetString(2);
						if(sReader.GetByte(3)==1)
						{
							UserGroupID=sReader.GetInt32(0);
						}
						else
						{
							UserGroupID=sReader.GetInt32(4);
						}
					}
					sReader.Close();

					//上级等级最高等级也小于当前等级积分值，取上级默认等级
					if(!_isHave)
					{				
						// Falls back to the group's own fixed grade row (LeastPost -1). This runs
						// when no threshold grade in or under the group is low enough.
						sSQL="Select Top 1 UserGroupID,UserGradeName,UserGradePic,IsDefault,ParentID From ValviNixUserGroups Where UserGroupID="+UserGroupID+" And LeastPost=-1 Order by UserGroupID Asc";

						sReader=this.ExecuteReader(sSQL);
						if(sReader.Read())
						{
							_isHave=true;
							UserGrade=sReader.GetString(1);
							UserGradePic=sReader.GetString(2);
							if(sReader.GetByte(3)==1)
							{
								UserGroupID=sReader.GetInt32(0);
							}
							else
							{
								UserGroupID=sReader.GetInt32(4);
							}
						}
						sReader.Close();

						if(!_isHave)//上级等级也被修改或删除或默认等级被历史性修改,则使用默认等级
						{					
							//取得默认等级图片地址
							sSQL="Select Top 1 UserGradePic From ValviNixUserGroups Where ParentID>0 And not LeastPost=-1 Order by LeastPost Asc";
							sReader=this.ExecuteReader(sSQL);
							if(sReader.Read())
							{
								UserGradePic=sReader.GetString(0);
							}
							sReader.Close();
							//取得默认等级名称
							sSQL="Select UserGradeName From ValviNixUserGroups Where UserGroupID="+UserGroupID;
							sReader=this.ExecuteReader(sSQL);
							if(sReader.Read())
							{
								UserGrade=sReader.GetString(0);
							}
							sReader.Close();
						}
					}
				}
				else if(_LeastPost>-1)//自定义等级修改或删除及位置调整
				{
					// The grade still exists and is earned by posts, so it is chosen again among
					// the children of UserGroupID, which may have been replaced by the parent
					// above. A user whose post count has since passed a higher threshold moves up
					// at this login. Ties on LeastPost go to the smaller UserGroupID.
					sSQL="Select Top 1 UserGroupID,UserGradeName,UserGradePic,IsDefault,ParentID From ValviNixUserGroups Where ParentID="+UserGroupID+" And LeastPost<="+UserPostNum+" And Not LeastPost=-1 order by LeastPost desc,UserGroupID Asc";
			
					sReader=this.ExecuteReader(sSQL);
					if(sReader.Read())
					{
						_isHave=true;
						UserGrade=sReader.GetString(1);
						UserGradePic=sReader.GetString(2);
						if(sReader.GetByte(3)==1)
						{
							UserGroupID=sReader.GetInt32(0);
						}
						else
						{
							UserGroupID=sReader.GetInt32(4);
						}
					}
					sReader.Close();
					// No child threshold fits, so the same last-resort lookup as in the
					// missing-grade branch supplies the picture and the name.
					if(!_isHave)//等级都修改或删除或默认等级被历史性修改,只能使用默认等级了
					{					
						//取得默认等级图片地址
						sSQL="Select Top 1 UserGradePic From ValviNixUserGroups Where ParentID>0 And not LeastPost=-1 Order by LeastPost Asc";
						sReader=this.ExecuteReader(sSQL);
						if(sReader.Read())
						{
							UserGradePic=sReader.GetString(0);
						}
						sReader.Close();
						//取得默认等级名称
						sSQL="Select UserGradeName From ValviNixUserGroups Where UserGroupID="+UserGroupID;
						sReader=this.ExecuteReader(sSQL);
						if(sReader.Read())
						{
							UserGrade=sReader.GetString(0);
						}
						sReader.Close();
					}
				}
				else
				{
					// Any grade whose LeastPost is -1 or lower is a fixed grade, so it is reloaded
					// from the group row itself without looking at the post count.
					sSQL="Select Top 1 UserGroupID,UserGradeName,UserGradePic,IsDefault,ParentID From ValviNixUserGroups Where UserGroupID="+UserGroupID;
					sReader=this.ExecuteReader(sSQL);
					if(sReader.Read())
					{
						_isHave=true;
						UserGrade=sReader.GetString(1);
						UserGradePic=sReader.GetString(2);
						if(sReader.GetByte(3)==1)
						{
							UserGroupID=sReader.GetInt32(0);
						}
						else
						{
							UserGroupID=sReader.GetInt32(4);
						}
					}
					sReader.Close();
				}
				#endregion


				//更新用户表
				if(LoginType==1)
				{
					TimeSpan sTimeSpan = new TimeSpan();
					// Example: a previous login 30 hours ago gives TotalDays 1.25. That takes the
					// else branch and grants the rewards, while a login within the last 24 hours
					// only updates count, time, IP and grade.
					sTimeSpan=System.DateTime.Now-UserLastLogin;
					if(sTimeSpan.TotalDays<1)//取消签到后，一次登陆时长到没有超过一天将不计积分
					{
						sSQL="Update ValviNixUser Set UserHidden="+user.UserHidden
							+",UserLoginNum=UserLoginNum+1"
							+",UserLastLogin=Now()"
							+",UserLastIP='"+EscapeSqlQuote(ValviNix.Config.Config.UserTrueIP())+"'"
							+",UserGrade='"+EscapeSqlQuote(UserGrade)+"'"
							+",UserGradePic='"+EscapeSqlQuote(UserGradePic)+"'"
							+" Where UserID="+UserID;					
					}
					else
					{
						// The rewards are items 1, 7 and 13 of BBS_UserSetting, six apart like the
						// money, experience and CP groups used in UpdatePostCount. int.Parse
						// throws if any of them is not an integer.
						sSQL="Update ValviNixUser Set UserHidden="+user.UserHidden
							+",UserLoginNum=UserLoginNum+1"
							+",UserMoney=UserMoney+"+int.Parse(Globals.ValviNixBBSInfo.BBS_UserSetting[1])
							+",UserExperience=UserExperience+"+int.Parse(Globals.ValviNixBBSInfo.BBS_UserSetting[7])
							+",UserCP=UserCP+"+int.Parse(Globals.ValviNixBBSInfo.BBS_UserSetting[13])
							+",UserLastLogin=Now()"
							+",UserLastIP='"+EscapeSqlQuote(ValviNix.Config.Config.UserTrueIP())+"'"
							+",UserGrade='"+EscapeSqlQuote(UserGrade)+"'"
							+",UserGradePic='"+EscapeSqlQuote(UserGradePic)+"'"
							+" Where UserID="+UserID;
					}
					this.ExecuteNonQuery(sSQL);
				}

			}

			// Translates the UserID code into the returned status; any positive ID falls to
			// default.
			switch(UserID)
			{
				case -1:
					return LoginStatus.PasswordError;
				case -2:
					return LoginStatus.UserIsLocked;
				case -3:
					return LoginStatus.UserIsNotFound;
				default:
					// The caller's object gets the ID. It is then swapped for the full record from
					// ValviNixGetUser, which carries over UserCookies, before the cookies are
					// written. Setting user to null clears only the local copy, so the caller's
					// object keeps just the ID set here.
					user.UserID=UserID;
					user=this.ValviNixGetUser(user);//返回客户端的用户信息

					Components.ValviNixUsers.WriteUserCookies(user);
					user=null;

					return LoginStatus.Success;
			}

		}

		///	<summary>
		///	加载所有链接
		///	</summary>
		public string LoadAllLink()
		{
			// The links are built once and kept in the cache as one string. Changes to the
			// ValviNixLink table show only after the "ValviNixLinkCollection" entry is cleared.
			if (ValviNix.ValviNixCache.ValviNixCache.ObjectIsNull("ValviNixLinkCollection"))
			{	
				Globals.SQLQuery++;
				int I=0;
				StringBuilder sb=new StringBuilder();
				// Rows with the smaller IsLogo value come first, then rows are in LinkID order.
				string sSQL="Select LinkName,LinkReadme,LinkUrl,LogoUrl,IsLogo From ValviNixLink Order By IsLogo,LinkID";
				IDataReader LinkList=this.ExecuteReader(sSQL);
				while(LinkList.Read())
				{					
					if (I==0)
					{
						for (int x=0;x < LinkList.FieldCount;x++)
						{
							if (x==0)
							{
								// Appending a DBNull field adds nothing, because DBNull's string
								// form is empty, so a null column still keeps its separator slot.
								sb.Append(LinkList[x]);
							}
							else
							{
								sb.Append("$?&!@");
								sb.Append(LinkList[x]);
							}
						}
					}
					else
					{
						sb.Append("!@#%|");
						for (int x=0;x < LinkList.FieldCount;x++)
						{
							if (x==0)
							{
								sb.Append(LinkList[x]);
							}
							else
							{
								sb.Append("$?&!@");
								sb.Append(LinkList[x]);
							}
						}
					}
					I+=1;
				}
				LinkList.Close();

				// An empty table caches an empty string, which is returned without querying again
				// until the entry is removed.
				ValviNix.ValviNixCache.ValviNixCache.AddCache(sb.ToString(),1,7,"ValviNixLinkCollection");
				sb=null;

			}
			return (string)ValviNix.ValviNixCache.ValviNixCache.ReadObject("ValviNixLinkCollection",ValviNix.ValviNixCache.ReadObjectType.NoReload);

		}

		///	<summary>
		///	获取所有图章
		///	</summary>
		public ArrayList ValviNixList()
		{			
			// Unlike the other cached readers, this counter is raised on every call, even when the
			// list comes from the cache.
			Globals.SQLQuery++;
			if (ValviNix.ValviNixCache.ValviNixCache.ObjectIsNull("ValviNixListCollection"))
			{
				ArrayList arrList=new ArrayList();
				ValviNixList TempList=null;
				string sSQL="Select ListID,ValviNixName,ValviNixReadme,PostCount,IsDefault From ValviNixList Order By ListID Asc";
				IDataReader listReader=this.ExecuteReader(sSQL);
				while (listReader.Read())
				{
					TempList=new ValviNixList();
					TempList.ListID=listReader.GetInt32(0);
					TempList.ValviNixName=listReader.GetString(1);
					TempList.ValviNixReadme=listReader.GetString(2);
					TempList.PostCount=listReader.GetInt32(3);
					// The ArrayList is cached as built, in ListID order.
					TempList.IsDefault=listReader.GetByte(4);
					arrList.Add(TempList);
				}
				listReader.Close();

				ValviNix.ValviNixCache.ValviNixCache.AddCache(arrList,1,7,"ValviNixListCollection");
				TempList=null;
				arrList=null;

			}
			return (ArrayList)ValviNix.ValviNixCache.ValviNixCache.ReadObject("ValviNixListCollection",ValviNix.ValviNixCache.ReadObjectType.NoReload);
		}//方法END 	

		///	<summary>
		///	获取指定版区的主题列表
		///	</summary>
		///	<returns>ValviNixTopicCollection</returns>
		public ValviNixTopicCollection ValviNixTopicLists(int ForumID,int CurrentPage,int PageSize,byte TopicMode)
		{
			Globals.SQLQuery++;
			ValviNixTopicCollection TopicCollections=new ValviNixTopicCollection();
			ValviNix.BBS.Components.ValviNixTopicList TopicCollection=null;

			// The current forum supplies AreaTopList for the pinned rows and Forum_Setting for the
			// new-post icon further down.
			ForumContext _ForumContext=new ForumContext();			
			ValviNix.BBS.Components.ValviNixForum ValviNixBBS_Forum=_ForumContext.ValviNixForum;
			_ForumContext=null;
			
			//读取公告及置顶主题
			string sSQL="";
			// Pinned topics appear only on page 1. They combine the board-wide TopTopicList with
			// the forum's AreaTopList, both comma-separated topic IDs.
			if(Globals.ValviNixBBSInfo.TopTopicList!="" || ValviNixBBS_Forum.AreaTopList!="")
			{
				if(CurrentPage==1)
				{
					sSQL=Globals.ValviNixBBSInfo.TopTopicList;
					if(sSQL=="")
						sSQL=ValviNixBBS_Forum.AreaTopList;
					else if(ValviNixBBS_Forum.AreaTopList=="")                         
						sSQL=Globals.ValviNixBBSInfo.TopTopicList;
					else
						sSQL=Globals.ValviNixBBSInfo.TopTopicList+","+ValviNixBBS_Forum.AreaTopList;
					if(sSQL!="")
					{
						// Tidies the joined list. For example, "12,15," plus "," plus "20" gives
						// "12,15,,20", which becomes "12,15,20". One leading comma and one
						// trailing comma are then trimmed.
						sSQL=sSQL.Replace(",,",",");
						if(sSQL.IndexOf(",")==0) sSQL=sSQL.Substring(1);
						if(sSQL!="" && sSQL.LastIndexOf(",")==(sSQL.Length-1)) sSQL=sSQL.Substring(0,sSQL.Length-1);

					}//容错处理end

					if(sSQL!="")
					{
						sSQL="Select TopicID,Title,ForumID,ReplyCount,UserName,UserID,PublicTime,ReadCount,Expression,VoteCount"+
							",LastPostInfo,LastPostTime,TopicType,TopicScore,MarkUser,IsTop,IsLocked,IsBest,IsVote,IsReading,ReadUser"+
							" From [ValviNixTopic] Where TopicID In ("+sSQL+") Order By IsTop Desc,LastPostTime Desc";
					
						IDataReader TopicList=this.ExecuteReader(sSQL);	
						while(TopicList.Read())			
						{
							TopicCollection=new ValviNix.BBS.Components.ValviNixTopicList();
							TopicCollection.TopicID=TopicList.GetInt32(0);
							TopicCollection.Title=ValviNix.Config.Config.ValviNixTopicType(TopicList.GetString(1),TopicList.GetByte(12));
							
							TopicCollection.ForumID=TopicList.GetInt32(2);
							TopicCollection.ReplyCount=TopicList.GetInt32(3);
							TopicCollection.UserName=TopicList.GetString(4);
							TopicCollection.UserID=TopicList.GetInt32(5);
							TopicCollection.PublicTime=TopicList.GetDateTime(6);
							TopicCollection.ReadCount=TopicList.GetInt32(7);
							TopicCollection.Expression=TopicList.GetString(8);
							TopicCollection.VoteCount=TopicList.GetInt32(9);
							// LastPostInfo is '$'-separated. A null or empty value gets an 8-item
							// placeholder with the current time, the same length that
							// UpdatePostCount's format yields after Split.
							if(TopicList.IsDBNull(10) || TopicList.GetString(10)=="")
								TopicCollection.LastPostInfo=new String [8]{"ValviNixBBS","0","0","系统自动修复功能","0","0",DateTime.Now.ToString(),""};//maybe some before system error data
							else
								TopicCollection.LastPostInfo=TopicList.GetString(10).Split(new char[]{'$'});

							TopicCollection.LastPostTime=TopicList.GetDateTime(11);
							TopicCollection.TopicType=TopicList.GetByte(12);
							TopicCollection.TopicScore=TopicList.GetByte(13);
							TopicCollection.MarkUser=TopicList.GetInt32(14);
							
							TopicCollection.IsTop=TopicList.GetByte(15);
							TopicCollection.IsLocked=TopicList.GetInt32(16);
							TopicCollection.IsBest=TopicList.GetByte(17);
							TopicCollection.IsVote=TopicList.GetByte(18);
							TopicCollection.IsReading=TopicList.GetByte(19);
							if(!TopicList.IsDBNull(20)) TopicCollection.ReadUser=TopicList.GetString(20);
							TopicCollections.Add(TopicCollection);
						}
						TopicList.Close();
					}
				}
			}
			//置顶主题END

			sSQL="";
			string TopicsCount="";
			// TopicMode above 0 limits both the page and the count to that mode, while 0 lists
			// every mode. Both queries exclude IsTop rows, so pinned topics shown above are not
			// repeated in the paged list.
			if (TopicMode > 0)
			{
				sSQL="Select TopicID,Title,ForumID,ReplyCount,UserName,UserID,PublicTime,ReadCount,Expression,VoteCount"+
					",LastPostInfo,LastPostTime,TopicType,TopicScore,MarkUser,IsTop,IsLocked,IsBest,IsVote,IsReading,ReadUser"+
					" From [ValviNixTopic] Where ForumID="+ForumID+" And IsTop=0 And TopicMode="+TopicMode+" Order By LastPostTime Desc";
				TopicsCount="Select Count(*) From [ValviNixTopic] Where ForumID="+ForumID+" And IsTop=0 And TopicMode="+TopicMode;
			}
			else
			{
				sSQL="Select TopicID,Title,ForumID,ReplyCount,UserName,UserID,PublicTime,ReadCount,Expression,VoteCount"+
					",LastPostInfo,LastPostTime,TopicType,TopicScore,MarkUser,IsTop,IsLocked,IsBest,IsVote,IsReading,ReadUser"+
					" From [ValviNixTopic] Where ForumID="+ForumID+" And IsTop=0 Order By LastPostTime Desc";
				TopicsCount="Select Count(*) From [ValviNixTopic] Where ForumID="+ForumID+" And IsTop=0";
			}

			// The page for CurrentPage and PageSize is filled into the table named TempTopicList,
			// which the loop reads by that name.
			DataSet TopicData=this.DataSet(sSQL,"TempTopicList",CurrentPage,PageSize);	
			DataRow theRow=null; 
			for(int I=0;I < TopicData.Tables["TempTopicList"].Rows.Count;I++)
			{			
				theRow=TopicData.Tables["TempTopicList"].Rows[I];
				TopicCollection=new ValviNix.BBS.Components.ValviNixTopicList();
				// The direct casts need non-null columns of exactly these types; for example, a
				// DBNull in a byte column throws InvalidCastException.
				TopicCollection.TopicID=(int)theRow[0];
				TopicCollection.Title=ValviNix.Config.Config.ValviNixTopicType((string)theRow[1],(byte)theRow[12]);					
				TopicCollection.ForumID=(int)theRow[2];
				TopicCollection.ReplyCount=(int)theRow[3];
				TopicCollection.UserName=(string)theRow[4];
				TopicCollection.UserID=(int)theRow[5];
				TopicCollection.PublicTime=(DateTime)theRow[6];
				TopicCollection.ReadCount=(int)theRow[7];
				TopicCollection.Expression=(string)theRow[8];
				TopicCollection.VoteCount=(int)theRow[9];
				if(theRow[10]==System.DBNull.Value || theRow[10].ToString()=="") TopicCollection.LastPostInfo=new String [8]{"ValviNixBBS","0","0","系统自动修复功能","0","0",DateTime.Now.ToString(),""};//maybe some before system error data
				else TopicCollection.LastPostInfo=theRow[10].ToString().Split(new char []{'$'});
				
				TopicCollection.LastPostTime=(DateTime)theRow[11];
				TopicCollection.TopicType=(byte)theRow[12];
				TopicCollection.TopicScore=(byte)theRow[13];
				TopicCollection.MarkUser=(int)theRow[14];
				
				TopicCollection.IsTop=(byte)theRow[15];
				TopicCollection.IsLocked=(int)theRow[16];
				TopicCollection.IsBest=(byte)theRow[17];
				TopicCollection.IsVote=(byte)theRow[18];
				TopicCollection.IsReading=(byte)theRow[19];
				if(!theRow.IsNull(20)) TopicCollection.ReadUser=theRow[20].ToString();

				TimeSpan sTimeSpan = new TimeSpan();
				sTimeSpan=System.DateTime.Now-TopicCollection.PublicTime;
				// Marks recent topics with an image. Forum_Setting[50] names the icon and [49] the
				// minute limit; for example, with [49] "60" a topic 45 minutes old gets the icon.
				// Convert.ToInt32 rounds the minutes to the nearest whole number. The limit is
				// parsed only when an icon name is set, because of the short-circuit &&.
				if(ValviNixBBS_Forum.Forum_Setting[50].Trim()!="" && Convert.ToInt32(sTimeSpan.TotalMinutes)<int.Parse(ValviNixBBS_Forum.Forum_Setting[49]))
					TopicCollection.TopicNewIco="<img src=\""+ValviNix.BBS.Globals.ValviNixSkin.GetImages()+ValviNixBBS_Forum.Forum_Setting[50]+"\" border=\"0\" align=\"absmiddle\" title=\""+ValviNixBBS_Forum.Forum_Setting[49]+"分钟内的帖子\">";
				TopicCollections.Add(TopicCollection);
			}
			// TopicCount counts only non-pinned topics, so paging ignores the pinned rows added to
			// page 1.
			TopicCollections.TopicCount=(int)ExecuteScalar(TopicsCount);
			TopicCollection=null;
			ValviNixBBS_Forum=null;
			return TopicCollections;
		}//方法END
				
		///	<summary>
		///	获取指定主题的帖子列表 注：本类接收原坐标系的收索数据集，执行分页，映射进新坐标系数据集
		///	</summary>
		///	<returns>ValviNixTopicCollection</returns>
		public ValviNixTopicCollection ValviNixPostLists(int ForumID,int TopicID,int PostID,int CurrentPage,int PageSize,string PostTable,byte SkinType)
		{
			// One UBB renderer is reused for every post. Its per-post fields are set inside the
			// loop before each render.
			ValviNix.UBB.ValviNixUBB UBB=new ValviNix.UBB.ValviNixUBB();
			UBB.ForumID=ForumID;
			Globals.SQLQuery++;
			ValviNix.BBS.Components.ValviNixTopicCollection PostCollections=new ValviNix.BBS.Components.ValviNixTopicCollection();
			ValviNix.BBS.Components.ValviNixPost PostCollection=null;
			// The first post is rendered with TableBody2 and the colour flips after each post, so
			// the posts alternate TableBody2, TableBody1, TableBody2 and so on.
			string aBgColor="TableBody2";
			// The table name comes from the caller, so it is bracket-quoted before it is
			// concatenated.
			string PostTableName=QuoteTableName(PostTable);

			// The read count rises on every call, for any page or single-post view, before the
			// posts are read.
			string sSQL="Update ValviNixTopic Set ReadCount=ReadCount+1 Where TopicID="+TopicID;
			this.ExecuteNonQuery(sSQL);

			// SkinType 1 shows one post: with TopicID equal to PostID it is the root post, which
			// has ParentID 0. Any other PostID selects that post alone, and other skin types list
			// the whole topic by PostID.
			if(SkinType==1 && TopicID==PostID)
			{
				sSQL="Select H.PostID,H.RootID,H.ParentID,H.ForumID,H.UserName,H.UserID,H.Topic,H.Content,H.PublicTime,H.Length,H.Orders,H.Layer,H.AuthorIP,H.Expression,H.IsSign,H.PostBuyUser,H.IsBest,H.IsLocked,H.UBBCodes"+
					",U.UserEmail,U.UserSex,U.UserRegTime,U.UserLastLogin,U.UserLoginNum,U.UserLastIP,U.UserIsLocked,U.UserFace,U.FaceWidth,U.FaceHeight,U.UserBirthday,U.UserGroup,U.UserGroupID,U.UserGradePic,U.UserGrade,U.UserIM,U.UserSign,U.UserTitle,U.UserClassName"+
					",U.UserTopicNum,U.UserPostNum,U.UserBestTopic,U.UserDelTopic,U.UserMoney,U.UserExperience,U.UserPower,U.UserCP,U.UserHidden"+
					" From "+PostTableName+" H Inner Join ValviNixUser U On U.UserID=H.UserID Where H.ForumID="+ForumID+" And H.ParentID=0 And H.RootID="+TopicID;					
			}
			else if(SkinType==1)
			{
				sSQL="Select H.PostID,H.RootID,H.ParentID,H.ForumID,H.UserName,H.UserID,H.Topic,H.Content,H.PublicTime,H.Length,H.Orders,H.Layer,H.AuthorIP,H.Expression,H.IsSign,H.PostBuyUser,H.IsBest,H.IsLocked,H.UBBCodes"+
					",U.UserEmail,U.UserSex,U.UserRegTime,U.UserLastLogin,U.UserLoginNum,U.UserLastIP,U.UserIsLocked,U.UserFace,U.FaceWidth,U.FaceHeight,U.UserBirthday,U.UserGroup,U.UserGroupID,U.UserGradePic,U.UserGrade,U.UserIM,U.UserSign,U.UserTitle,U.UserClassName"+
					",U.UserTopicNum,U.UserPostNum,U.UserBestTopic,U.UserDelTopic,U.UserMoney,U.UserExperience,U.UserPower,U.UserCP,U.UserHidden"+
					" From "+PostTableName+" H Inner Join ValviNixUser U On U.UserID=H.UserID Where H.ForumID="+ForumID+" And H.PostID="+PostID;					
			}
			else
			{
				sSQL="Select H.PostID,H.RootID,H.ParentID,H.ForumID,H.UserName,H.UserID,H.Topic,H.Content,H.PublicTime,H.Length,H.Orders,H.Layer,H.AuthorIP,H.Expression,H.IsSign,H.PostBuyUser,H.IsBest,H.IsLocked,H.UBBCodes"+
					",U.UserEmail,U.UserSex,U.UserRegTime,U.UserLastLogin,U.UserLoginNum,U.UserLastIP,U.UserIsLocked,U.UserFace,U.FaceWidth,U.FaceHeight,U.UserBirthday,U.UserGroup,U.UserGroupID,U.UserGradePic,U.UserGrade,U.UserIM,U.UserSign,U.UserTitle,U.UserClassName"+
					",U.UserTopicNum,U.UserPostNum,U.UserBestTopic,U.UserDelTopic,U.UserMoney,U.UserExperience,U.UserPower,U.UserCP,U.UserHidden"+
					" From "+PostTableName+" H Inner Join ValviNixUser U On U.UserID=H.UserID Where H.ForumID="+ForumID+" And H.RootID="+TopicID+" Order By H.PostID Asc";
			}			
			DataSet PostData=this.DataSet(sSQL,"TempPostList",CurrentPage,PageSize);	
			DataRow theRow=null;
			for(int I=0;I < PostData.Tables["TempPostList"].Rows.Count;I++)
			{
				UBB.aBgColor=aBgColor;if(aBgColor=="TableBody1") aBgColor="TableBody2"; else aBgColor="TableBody1";
				theRow=PostData.Tables["TempPostList"].Rows[I];
				PostCollection=new ValviNix.BBS.Components.ValviNixPost();
				PostCollection.PostID=(int)theRow[0];
				PostCollection.RootID=(int)theRow[1];
				PostCollection.ParentID=(int)theRow[2];
				PostCollection.ForumID=(int)theRow[3];
				PostCollection.UserName=(string)theRow[4];
				PostCollection.UserID=(int)theRow[5];
				PostCollection.Topic=(string)theRow[6];
				PostCollection.PublicTime=(DateTime)theRow[8];
				PostCollection.Length=(int)theRow[9];
				PostCollection.Orders=(int)theRow[10];
				PostCollection.Layer=(int)theRow[11];
				PostCollection.AuthorIP=(string)theRow[12];
				PostCollection.Expression=(string)theRow[13];
				PostCollection.IsSign=(byte)theRow[14];
				if(!theRow.IsNull(15)) PostCollection.PostBuyUser=(string)theRow[15];
				PostCollection.IsBest=(byte)theRow[16];
				PostCollection.IsLocked=(int)theRow[17];
				// An empty UBBCodes marks older data, rendered with different flags. Newer posts
				// first hand the renderer their codes, table and topic.
				if(theRow.IsNull(18) || theRow[18].ToString()=="")
				{
					PostCollection.Content=UBB.ValviNix_UbbCode((string)theRow[7],1,1);//旧数据兼容处理
				}
				else
				{//最新版本数据文章解析
					PostCollection.UBBCodes=(string)theRow[18];
					UBB.UBBCodes=PostCollection.UBBCodes;
					UBB.PostTable=PostTable;
					UBB.TopicID=TopicID;
					PostCollection.Content=UBB.ValviNix_UbbCode((string)theRow[7],1,0);
				}
				PostCollection.UserEmail=(string)theRow[19];
				PostCollection.UserSex=(byte)theRow[20];
				PostCollection.UserRegTime=(DateTime)theRow[21];
				PostCollection.UserLastLogin=(DateTime)theRow[22];
				PostCollection.UserLoginNum=(int)theRow[23];
				PostCollection.UserLastIP=(string)theRow[24];
				PostCollection.UserIsLocked=(byte)theRow[25];
				PostCollection.UserFace=(string)theRow[26];
				PostCollection.FaceWidth=(byte)theRow[27];
				PostCollection.FaceHeight=(byte)theRow[28];
				if(!theRow.IsNull(29)) PostCollection.UserBirthday=(string)theRow[29];
				PostCollection.UserGroup=(string)theRow[30];
				PostCollection.UserGroupID=(int)theRow[31];
				PostCollection.UserGradePic=(string)theRow[32];
				PostCollection.UserGrade=(string)theRow[33];
				// UserIM is '|'-separated, the same way NewUser joins it.
				if(!theRow.IsNull(34)) PostCollection.UserIM=theRow[34].ToString().Split(new char [1]{'|'});
				if(!theRow.IsNull(35))
				{
					PostCollection.UserSign=(string)theRow[35];
					// Signatures that are empty or a single space are left unrendered.
					if(PostCollection.UserSign!="" && PostCollection.UserSign!=" ") PostCollection.UserSign=UBB.ValviNix_SignUbbCode(PostCollection.UserSign);
				}
				if(!theRow.IsNull(36)) PostCollection.UserTitle=(string)theRow[36];
				if(!theRow.IsNull(37)) PostCollection.UserClassName=(string)theRow[37];
				PostCollection.UserTopicNum=(int)theRow[38];
				PostCollection.UserPostNum=(int)theRow[39];
				PostCollection.UserBestTopic=(int)theRow[40];
				PostCollection.UserDelTopic=(int)theRow[41];
				PostCollection.UserMoney=(int)theRow[42];
				PostCollection.UserExperience=(int)theRow[43];
				PostCollection.UserPower=(int)theRow[44];
				PostCollection.UserCP=(int)theRow[45];
				PostCollection.UserHidden=(byte)theRow[46];
				PostCollections.Add(PostCollection);
			}
			// The DataSet is no longer needed once every row has been copied into PostCollections.
			theRow=null;PostData.Clear();PostData.Dispose();PostData=null;
			PostCollection=null;UBB=null;
			// Single-post views report a count of 1, while the threaded view counts every post of
			// the topic for paging.
			if(SkinType==1)
			{
				PostCollections.TopicCount=1;
			}
			else
			{
				sSQL="Select Count(*) From "+PostTableName+" Where ForumID="+ForumID+" And RootID="+TopicID;					
				PostCollections.TopicCount=(int)ExecuteScalar(sSQL);
			}
			return PostCollections;
		}//方法END		

		#region 论坛信息、版面、皮肤（缓存）

		///	<summary>
		///	读取论坛基本信息（缓存键 GetDefaultInfo）
		///	</summary>
		public ValviNixBBSInfo GetDefaultInfo()
		{
			// On a cache miss, the first row of ValviNixBBSInfo is read and cached. When the table
			// is empty, an info object with default fields is still cached.
			ValviNixBBSInfo info=(ValviNixBBSInfo)ValviNix.ValviNixCache.ValviNixCache.ReadObject("GetDefaultInfo",ValviNix.ValviNixCache.ReadObjectType.NoReload);
			if(info==null)
			{
				Globals.SQLQuery++;
				info=new ValviNixBBSInfo();
				string sSQL="Select BBS_Setting,BBS_Ads,BBS_UserSetting,BBS_BadWords,BBS_LockIP,BBS_Cookies,SkinID,StyleID,DefaultTable,TopicCount,PostCount,TodayCount,UserCount"+
					",LastUser,TopTopicList,LastPostInfo,MaxOnline,MaxOnlineDate,MaxPostCount,MaxPostCountDate From [ValviNixBBSInfo]";
				IDataReader sReader=this.ExecuteReader(sSQL);
				if(sReader.Read())
				{
					// Convert.ToString turns DBNull into "", so the Split calls below yield one
					// empty item instead of throwing.
					info.BBS_Setting=Convert.ToString(sReader[0]);
					// BBS_Ads and LastPostInfo are split on '$' and BBS_UserSetting on ','.
					// ValviNixLogin and UpdatePostCount index into BBS_UserSetting, and
					// ValviNixUpdateOneDay writes item 6 of LastPostInfo.
					info.BBS_Ads=Convert.ToString(sReader[1]).Split('$');
					info.BBS_UserSetting=Convert.ToString(sReader[2]).Split(',');
					info.BBS_BadWords=Convert.ToString(sReader[3]);
					info.BBS_LockIP=Convert.ToString(sReader[4]);
					info.BBS_Cookies=Convert.ToString(sReader[5]);
					info.SkinID=sReader.GetInt32(6);
					info.StyleID=sReader.GetInt32(7);
					info.DefaultTable=Convert.ToString(sReader[8]);
					info.TopicCount=sReader.GetInt32(9);
					info.PostCount=sReader.GetInt32(10);
					info.TodayCount=sReader.GetInt32(11);
					info.UserCount=sReader.GetInt32(12);
					info.LastUser=Convert.ToString(sReader[13]);
					info.TopTopicList=Convert.ToString(sReader[14]);
					info.LastPostInfo=Convert.ToString(sReader[15]).Split('$');
					info.MaxOnline=sReader.GetInt32(16);
					if(!sReader.IsDBNull(17)) info.MaxOnlineDate=sReader.GetDateTime(17);
					info.MaxPostCount=sReader.GetInt32(18);
					if(!sReader.IsDBNull(19)) info.MaxPostCountDate=sReader.GetDateTime(19);
				}
				sReader.Close();
				ValviNix.ValviNixCache.ValviNixCache.AddCache(info,1,7,"GetDefaultInfo");
			}
			return info;
		}

		///	<summary>
		///	读取全部版面，按分类及版面顺序排列（缓存键 LoadAllForum，由 ForumContext.UpdateCache 清除）
		///	</summary>
		public ValviNixForumCollection LoadAllForum()
		{
			ValviNixForumCollection forums=(ValviNixForumCollection)ValviNix.ValviNixCache.ValviNixCache.ReadObject("LoadAllForum",ValviNix.ValviNixCache.ReadObjectType.NoReload);
			if(forums==null)
			{
				Globals.SQLQuery++;
				forums=new ValviNixForumCollection();
				ValviNixForum forum=null;
				// Forums are ordered by class order, then forum order, then ID, and that order is
				// cached.
				string sSQL="Select ForumID,ForumName,ForumReadme,ClassParentID,ParentID,ParentStr,ForumDepth,ForumOrders,ForumChild,ForumMaster,ForumUsers,ForumPic,AreaTopList"+
					",SkinID,StyleID,TodayPost,TotalPost,TotalTopic,LastDate,Forum_Setting,Forum_UserSetting,ForumAds From ValviNixForum Order By ClassOrders,ForumOrders,ForumID";
				IDataReader sReader=this.ExecuteReader(sSQL);
				while(sReader.Read())
				{
					forum=new ValviNixForum();
					forum.ForumID=sReader.GetInt32(0);
					forum.ForumName=Convert.ToString(sReader[1]);
					forum.ForumReadme=Convert.ToString(sReader[2]);
					forum.ClassParentID=sReader.GetInt32(3);
					forum.ParentID=sReader.GetInt32(4);
					forum.ParentStr=Convert.ToString(sReader[5]);
					forum.ForumDepth=sReader.GetInt32(6);
					forum.ForumOrders=sReader.GetInt32(7);
					forum.ForumChild=sReader.GetInt32(8);
					forum.ForumMaster=Convert.ToString(sReader[9]);
					forum.ForumUsers=Convert.ToString(sReader[10]);
					forum.ForumPic=Convert.ToString(sReader[11]);
					forum.AreaTopList=Convert.ToString(sReader[12]);
					forum.SkinID=sReader.GetInt32(13);
					forum.StyleID=sReader.GetInt32(14);
					forum.TodayPost=sReader.GetInt32(15);
					forum.TotalPost=sReader.GetInt32(16);
					forum.TotalTopic=sReader.GetInt32(17);
					if(!sReader.IsDBNull(18)) forum.LastDate=sReader.GetDateTime(18);
					// Both settings are comma-split arrays read by index elsewhere. Items 49 and
					// 50 set the new-post icon, and UpdatePostCount uses Forum_UserSetting only
					// when it has at least 18 items.
					forum.Forum_Setting=Convert.ToString(sReader[19]).Split(',');
					forum.Forum_UserSetting=Convert.ToString(sReader[20]).Split(',');
					forum.ForumAds=Convert.ToString(sReader[21]).Split('$');
					// 版主名以 '|' 分隔，每个名字链接到其资料页
					foreach(string master in forum.ForumMaster.Split('|'))
						if(master.Trim()!="")
							forum.ShowForumMaster+="<a href=\"ValviNixShowUser.aspx?UserName="+HttpUtility.UrlEncode(master.Trim())+"\" target=\"_blank\">"+HttpUtility.HtmlEncode(master.Trim())+"</a> ";
					// ShowForumPic stays unset for forums without a picture.
					if(forum.ForumPic!="")
						forum.ShowForumPic="<img src=\""+HttpUtility.HtmlAttributeEncode(forum.ForumPic)+"\" border=\"0\">";
					forums.Add(forum);
				}
				sReader.Close();
				forum=null;
				ValviNix.ValviNixCache.ValviNixCache.AddCache(forums,1,7,"LoadAllForum");
			}
			return forums;
		}

		///	<summary>
		///	读取全部皮肤：SkinID 对应该行（键为小写列名，另有 hdlabjs 同 valvinixjs）（缓存键 LoadAllSkin）
		///	</summary>
		public ValviNixSkinCollection LoadAllSkin()
		{
			ValviNixSkinCollection skins=(ValviNixSkinCollection)ValviNix.ValviNixCache.ValviNixCache.ReadObject("LoadAllSkin",ValviNix.ValviNixCache.ReadObjectType.NoReload);
			if(skins==null)
			{
				Globals.SQLQuery++;
				skins=new ValviNixSkinCollection();
				IDataReader sReader=this.ExecuteReader("Select * From ValviNixSkin Order By SkinID");
				while(sReader.Read())
				{
					// Each skin row becomes a case-insensitive Hashtable keyed by lower-case
					// column names. The first column is stored as an int and is also the
					// collection key; every other column is stored as a string, with DBNull as "".
					Hashtable skin=new Hashtable(StringComparer.OrdinalIgnoreCase);
					for(int I=0;I < sReader.FieldCount;I++)
						skin[sReader.GetName(I).ToLower()]=(I==0)?(object)sReader.GetInt32(0):Convert.ToString(sReader[I]);
					// "hdlabjs" is copied from "valvinixjs", so lookups under either key return
					// the same value.
					skin["hdlabjs"]=skin["valvinixjs"];
					skins[sReader.GetInt32(0)]=skin;
				}
				sReader.Close();
				ValviNix.ValviNixCache.ValviNixCache.AddCache(skins,1,7,"LoadAllSkin");
			}
			return skins;
		}

		///	<summary>
		///	皮肤下拉列表：每项为 {SkinID,SkinName,风格名称以'|'连接}（缓存键 DropDownSkin）
		///	</summary>
		public ArrayList DropDownSkin()
		{
			ArrayList skins=(ArrayList)ValviNix.ValviNixCache.ValviNixCache.ReadObject("DropDownSkin",ValviNix.ValviNixCache.ReadObjectType.NoReload);
			if(skins==null)
			{
				Globals.SQLQuery++;
				skins=new ArrayList();
				IDataReader sReader=this.ExecuteReader("Select SkinID,SkinName,SkinCSS From ValviNixSkin Order By SkinID");
				while(sReader.Read())
				{
					// SkinCSS 为 "风格名@图片目录@Css|..."，只取风格名；名字写进脚本的单引号字符串，故去掉引号和反斜杠
					string[] styles=Convert.ToString(sReader[2]).Split('|');
					for(int I=0;I < styles.Length;I++)
						styles[I]=styles[I].Split('@')[0].Replace("'","").Replace("\\","");
					skins.Add(new string[3]{sReader.GetInt32(0).ToString(),Convert.ToString(sReader[1]),String.Join("|",styles)});
				}
				sReader.Close();
				ValviNix.ValviNixCache.ValviNixCache.AddCache(skins,1,7,"DropDownSkin");
			}
			return skins;
		}

		#endregion

		#region 用户及会员组

		///	<summary>
		///	读取登录用户的完整资料，保留登录时选择的 Cookie 期限
		///	</summary>
		public ValviNixUser ValviNixGetUser(ValviNixUser user)
		{
			Globals.SQLQuery++;
			// A null result from GetUser is passed through, and only a found user gets the
			// caller's UserCookies.
			ValviNixUser fullUser=new Admin.ValviNixUser().GetUser(user.UserID);
			if(fullUser!=null)
				fullUser.UserCookies=user.UserCookies;
			return fullUser;
		}

		///	<summary>
		///	读取用户资料，不存在时为 null
		///	</summary>
		public ValviNixUser ValviNixUserModify(int userID)
		{
			Globals.SQLQuery++;
			return new Admin.ValviNixUser().GetUser(userID);
		}

		///	<summary>
		///	全部会员组的权限设置：UserGroupID 对应 UserGroupSetting 字符串（缓存键 UserGroupCollection）
		///	</summary>
		public Hashtable UserGroupSetting()
		{
			Hashtable groups=(Hashtable)ValviNix.ValviNixCache.ValviNixCache.ReadObject("UserGroupCollection",ValviNix.ValviNixCache.ReadObjectType.NoReload);
			if(groups==null)
			{
				Globals.SQLQuery++;
				groups=new Hashtable();
				IDataReader sReader=this.ExecuteReader("Select UserGroupID,UserGroupSetting From ValviNixUserGroups");
				while(sReader.Read())
					groups[sReader.GetInt32(0)]=Convert.ToString(sReader[1]);
				sReader.Close();
				ValviNix.ValviNixCache.ValviNixCache.AddCache(groups,1,7,"UserGroupCollection");
			}
			return groups;
		}

		///	<summary>
		///	显示的会员组（IsShow=1），按 UserGroupID 排列，系统组 1..7 在前。不缓存：调用者会改写列表项
		///	</summary>
		public ArrayList ValviNixUserGroups()
		{
			Globals.SQLQuery++;
			ArrayList groups=new ArrayList();
			BaseUserGroup group=null;
			IDataReader sReader=this.ExecuteReader("Select UserGroupID,UserGroupName,UserGroupPic,UserGradePic From ValviNixUserGroups Where IsShow=1 Order By UserGroupID");
			while(sReader.Read())
			{
				group=new BaseUserGroup();
				group.UserGroupID=sReader.GetInt32(0);
				group.UserGroupName=Convert.ToString(sReader[1]);
				group.UserGroupPic=Convert.ToString(sReader[2]);
				group.UserGradePic=Convert.ToString(sReader[3]);
				groups.Add(group);
			}
			sReader.Close();
			return groups;
		}

		///	<summary>
		///	用户（SpecilType.User）或会员组（SpecilType.Group）在版面上的特殊权限，没有时为 ""
		///	</summary>
		public string GetUserSpecil(int UserID,int ForumID,SpecilType SpecilType)
		{
			Globals.SQLQuery++;
			// The SpecilType enum is sent as a one-character byte. OleDb binds parameters by
			// position, so this order must match UserID, ForumID and SpecilType in the SQL.
			OleDbParameter[] param={
									   MakeInParam("@UserID",OleDbType.Integer,4,UserID),
									   MakeInParam("@ForumID",OleDbType.Integer,4,ForumID),
									   MakeInParam("@SpecilType",OleDbType.Char,1,(byte)SpecilType)
								   };
			return Convert.ToString(ExecuteScalar(param,"Select Specil_Setting From ValviNixSpecil Where UserID=@UserID And ForumID=@ForumID And SpecilType=@SpecilType",false));
		}

		///	<summary>
		///	注册新用户，返回新的 UserID
		///	</summary>
		public int NewUser(ValviNixUser user)
		{
			Globals.SQLQuery++;
			// OleDb binds parameters by position, not by name, so this array must stay in the same
			// order as the @ placeholders in the Values list below. Columns given as literals
			// there, such as UserLoginNum 0 or UserSign '', take no parameter.
			OleDbParameter[] param={
									   MakeInParam("@UserName",OleDbType.VarChar,50,user.UserName),
									   MakeInParam("@UserPassword",OleDbType.VarChar,50,user.UserPassword),
									   MakeInParam("@UserEmail",OleDbType.VarChar,255,user.UserEmail),
									   MakeInParam("@UserSex",OleDbType.Char,1,user.UserSex),
									   MakeInParam("@UserQuestion",OleDbType.VarChar,50,user.UserQuestion),
									   MakeInParam("@UserAnswer",OleDbType.VarChar,50,user.UserAnswer),
									   MakeInParam("@UserLastIP",OleDbType.VarChar,50,user.UserLastIP),
									   MakeInParam("@UserIsLocked",OleDbType.Char,1,user.UserIsLocked),
									   MakeInParam("@UserFace",OleDbType.VarChar,255,user.UserFace),
									   MakeInParam("@FaceWidth",OleDbType.Char,1,user.FaceWidth),
									   MakeInParam("@FaceHeight",OleDbType.Char,1,user.FaceHeight),
									   MakeInParam("@UserBirthday",OleDbType.VarChar,50,user.UserBirthday),
									   MakeInParam("@UserGroup",OleDbType.VarChar,50,user.UserGroup),
									   MakeInParam("@UserGroupID",OleDbType.Integer,4,user.UserGroupID),
									   MakeInParam("@UserGradePic",OleDbType.VarChar,50,user.UserGradePic),
									   MakeInParam("@UserGrade",OleDbType.VarChar,50,user.UserGrade),
									   MakeInParam("@UserIM",OleDbType.LongVarChar,10000,String.Join("|",user.UserIM)),
									   MakeInParam("@UserClassName",OleDbType.VarChar,50,user.UserClassName),
									   MakeInParam("@UserMoney",OleDbType.Integer,4,user.UserMoney),
									   MakeInParam("@UserExperience",OleDbType.Integer,4,user.UserExperience),
									   MakeInParam("@UserCP",OleDbType.Integer,4,user.UserCP),
									   MakeInParam("@UserFriendGroup",OleDbType.VarChar,255,user.UserFriendGroup),
									   // 资料 15 项、设置 3 项、短信 "未读数|最新短信ID|用户名"、今日 "0|0|0"
									   MakeInParam("@UserInfo",OleDbType.LongVarChar,10000,String.Join("|",user.UserInfo==null?new string[15]:user.UserInfo)),
									   MakeInParam("@UserSetting",OleDbType.VarChar,255,user.UserSetting==null?"1|1|1":String.Join("|",user.UserSetting)),
									   MakeInParam("@UserSmsList",OleDbType.VarChar,255,"0|0|"+user.UserName)
								   };
			ExecuteNonQuery(param,"Insert Into ValviNixUser (UserName,UserPassword,UserEmail,UserSex,UserQuestion,UserAnswer,UserRegTime,UserLastLogin,UserLoginNum,UserLastIP,UserIsLocked"+
				",UserFace,FaceWidth,FaceHeight,UserBirthday,UserGroup,UserGroupID,UserGradePic,UserGrade,UserIM,UserSign,UserTitle,UserClassName,UserTopicNum,UserPostNum,UserBestTopic"+
				",UserDelTopic,UserMoney,UserExperience,UserPower,UserCP,UserPhoto,UserFriendGroup,UserInfo,UserSetting,UserHidden,UserSmsList,UserToday,UserIsVIP,UserVIPOver,UserViews)"+
				" Values (@UserName,@UserPassword,@UserEmail,@UserSex,@UserQuestion,@UserAnswer,Now(),Now(),0,@UserLastIP,@UserIsLocked"+
				",@UserFace,@FaceWidth,@FaceHeight,@UserBirthday,@UserGroup,@UserGroupID,@UserGradePic,@UserGrade,@UserIM,'','',@UserClassName,0,0,0"+
				",0,@UserMoney,@UserExperience,0,@UserCP,'',@UserFriendGroup,@UserInfo,@UserSetting,0,@UserSmsList,'0|0|0',0,Now(),'')",false);
			// The new ID is read back by user name, so this relies on names being unique, as
			// CheckUserVoid checks before registration.
			int UserID=(int)ExecuteScalar(MakeInParam("@UserName",OleDbType.VarChar,50,user.UserName),"Select UserID From ValviNixUser Where UserName=@UserName",false);
			// Removing GetDefaultInfo makes the next read see the new UserCount and LastUser.
			this.ExecuteNonQuery(MakeInParam("@UserName",OleDbType.VarChar,50,user.UserName),"Update [ValviNixBBSInfo] Set UserCount=UserCount+1,LastUser=@UserName",false);
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("GetDefaultInfo");
			return UserID;
		}

		///	<summary>
		///	用户名（CheckUserMode.Both 时用户名或 Email）已被注册时为 true
		///	</summary>
		public bool CheckUserVoid(string UserName,string UserEmail,CheckUserMode userMode)
		{
			Globals.SQLQuery++;
			OleDbParameter[] param={
									   MakeInParam("@UserName",OleDbType.VarChar,50,UserName),
									   MakeInParam("@UserEmail",OleDbType.VarChar,255,UserEmail)
								   };
			string sSQL="Select Count(*) From ValviNixUser Where UserName=@UserName";
			// With CheckUserMode.Both the email is also matched, so either an existing name or an
			// existing email counts as taken.
			if(userMode==CheckUserMode.Both)
				sSQL+=" Or UserEmail=@UserEmail";
			return (int)ExecuteScalar(param,sSQL,false)>0;
		}

		///	<summary>
		///	发送（IsSend=1）或保存（IsSend=0）一条短消息。发出的短消息刷新收件人的未读摘要 UserSmsList；
		///	每次调用都刷新，所以 smsMode 不影响结果
		///	</summary>
		public void SendSms(ValviNixSms valvinixSms,SmsMode smsMode)
		{
			Globals.SQLQuery++;
			OleDbParameter[] param={
									   MakeInParam("@Author",OleDbType.VarChar,50,valvinixSms.Author),
									   MakeInParam("@Incept",OleDbType.VarChar,50,valvinixSms.Incept),
									   MakeInParam("@SmsTitle",OleDbType.VarChar,255,valvinixSms.SmsTitle),
									   MakeInParam("@SmsContent",OleDbType.LongVarChar,10000,valvinixSms.SmsContent),
									   MakeInParam("@IsRead",OleDbType.Char,1,valvinixSms.IsRead),
									   MakeInParam("@IsSend",OleDbType.Char,1,valvinixSms.IsSend),
									   MakeInParam("@IsDel",OleDbType.Char,1,valvinixSms.IsDel)
								   };
			// The message row is written for both sent and saved messages; only a sent message
			// changes the recipient below.
			ExecuteNonQuery(param,"Insert Into ValviNixSms (Author,Incept,SmsTitle,SmsContent,SendTime,IsRead,IsSend,IsDel) Values (@Author,@Incept,@SmsTitle,@SmsContent,Now(),@IsRead,@IsSend,@IsDel)",false);
			if(valvinixSms.IsSend==1)
			{
				Admin.ValviNixSms adminSms=new Admin.ValviNixSms();
				// The recipient's summary is rebuilt from the SMS admin counts at this moment, so
				// it includes the message just inserted.
				string userSmsList=adminSms.CountUserSms(valvinixSms.Incept).ToString()+"|"+adminSms.NewSmsID(valvinixSms.Incept).ToString()+"|"+valvinixSms.Author;
				adminSms=null;
				OleDbParameter[] param2={
											MakeInParam("@UserSmsList",OleDbType.VarChar,255,userSmsList),
											MakeInParam("@UserName",OleDbType.VarChar,50,valvinixSms.Incept)
										};
				ExecuteNonQuery(param2,"Update ValviNixUser Set UserSmsList=@UserSmsList Where UserName=@UserName",false);
				// The recipient's cached user entry is refreshed so the new summary is seen.
				Components.ValviNixUsers.UpdateCacheUser(valvinixSms.Incept,CacheUserMode.Add);
			}
		}

		#endregion

		#region 在线用户

		///	<summary>
		///	记录当前访问者的在线状态：删除超时（[37,1] 分钟）的记录，以本会话或本用户的新记录替换旧记录
		///	</summary>
		public void UserActiveOnline(ValviNixOnline valvinixOnline)
		{
			Globals.SQLQuery++;
			string sessionID=HttpContext.Current.Session.SessionID;
			// DateDiff with 'n' measures minutes. For example, with a setting of 20, any row whose
			// LastTime is over 20 minutes old is removed before this visitor is recorded.
			this.ExecuteNonQuery(MakeInParam("@Minutes",OleDbType.Integer,4,int.Parse(Globals.ValviNixBBSInfo[37,1])),"Delete From ValviNixOnline Where DateDiff('n',LastTime,Now())>@Minutes",false);

			// 同一会话（游客登录后）或同一用户（另一会话）的旧记录合为一条，来访时间和来源沿用旧记录
			string sWhere=" Where SessionID=@SessionID Or (UserID>0 And UserID=@UserID)";
			// A guest's UserID is not above 0, so guests match only by session. A member matches
			// by session or by user ID across sessions.
			bool isNew=true;
			DateTime comeTime=DateTime.Now;
			string realFrom="";
			// Ordering by ComeTime makes the earliest matching row supply the arrival time and
			// origin kept for the merged record.
			IDataReader sReader=this.ExecuteReader(OnlineKeys(sessionID,valvinixOnline.UserID),"Select Top 1 ComeTime,RealFrom From ValviNixOnline"+sWhere+" Order By ComeTime");
			if(sReader.Read())
			{
				isNew=false;
				comeTime=sReader.GetDateTime(0);
				realFrom=Convert.ToString(sReader[1]);
			}
			sReader.Close();
			if(!isNew)
				this.ExecuteNonQuery(OnlineKeys(sessionID,valvinixOnline.UserID),"Delete From ValviNixOnline"+sWhere,false);
			else if(Globals.ValviNixBBSInfo[40,1]=="1")
				realFrom=new ValviNixIPAddress().ShowUserFrom(valvinixOnline.UserIP);

			// The parameter order follows the Values list; LastTime is Now() in the SQL and takes
			// no parameter.
			OleDbParameter[] param={
									   MakeInParam("@SessionID",OleDbType.VarChar,50,sessionID),
									   MakeInParam("@UserID",OleDbType.Integer,4,valvinixOnline.UserID),
									   MakeInParam("@UserName",OleDbType.VarChar,50,valvinixOnline.UserName),
									   MakeInParam("@UserGroup",OleDbType.VarChar,50,valvinixOnline.UserGroup),
									   MakeInParam("@UserGroupPic",OleDbType.VarChar,255,valvinixOnline.UserGroupPic),
									   MakeInParam("@UserIP",OleDbType.VarChar,50,valvinixOnline.UserIP),
									   MakeInParam("@RealFrom",OleDbType.VarChar,255,realFrom),
									   MakeInParam("@UserStats",OleDbType.VarChar,255,valvinixOnline.UserStats),
									   MakeInParam("@Browser",OleDbType.VarChar,255,valvinixOnline.Browser),
									   MakeInParam("@ForumID",OleDbType.Integer,4,valvinixOnline.ForumID),
									   MakeInParam("@ComeTime",OleDbType.Date,8,comeTime),
									   MakeInParam("@UserHidden",OleDbType.Char,1,valvinixOnline.UserHidden)
								   };
			ExecuteNonQuery(param,"Insert Into ValviNixOnline (SessionID,UserID,UserName,UserGroup,UserGroupPic,UserIP,RealFrom,UserStats,Browser,ForumID,ComeTime,LastTime,UserHidden)"+
				" Values (@SessionID,@UserID,@UserName,@UserGroup,@UserGroupPic,@UserIP,@RealFrom,@UserStats,@Browser,@ForumID,@ComeTime,Now(),@UserHidden)",false);

			// 新来的访问者可能刷新最高在线纪录
			if(isNew)
			{
				// The count includes the row just inserted. A new maximum is stored with its time,
				// and the cache entry is dropped so the new MaxOnline is read next time.
				int allOnline=(int)ExecuteScalar("Select Count(*) From ValviNixOnline");
				if(allOnline > Globals.ValviNixBBSInfo.MaxOnline)
				{
					this.ExecuteNonQuery(MakeInParam("@MaxOnline",OleDbType.Integer,4,allOnline),"Update [ValviNixBBSInfo] Set MaxOnline=@MaxOnline,MaxOnlineDate=Now()",false);
					ValviNix.ValviNixCache.ValviNixCache.RemoveObject("GetDefaultInfo");
				}
			}
		}

		/// <summary>
		/// Builds the session and user parameters in the order the shared Where clause uses them.
		/// It is called anew for each query because each command gets its own parameter objects.
		/// </summary>
		private OleDbParameter[] OnlineKeys(string sessionID,int userID)
		{
			OleDbParameter[] param={
									   MakeInParam("@SessionID",OleDbType.VarChar,50,sessionID),
									   MakeInParam("@UserID",OleDbType.Integer,4,userID)
								   };
			return param;
		}

		///	<summary>
		///	在线人数：全部、会员、游客，forumID 大于 0 时另计该版面的会员和游客（只用到 OnlineAction.Count）
		///	</summary>
		public ValviNixOnlineCollection Online(OnlineAction onlineAction,int Num,int forumID)
		{
			Globals.SQLQuery++;
			ValviNixOnlineCollection online=new ValviNixOnlineCollection();
			IDataReader sReader=this.ExecuteReader("Select UserID,ForumID From ValviNixOnline");
			while(sReader.Read())
			{
				// A UserID above 0 counts as a member, anything else as a guest; forum counts are
				// added only for rows in the given forum.
				bool isUser=sReader.GetInt32(0)>0;
				online.AllOnline++;
				if(isUser) online.UserOnline++; else online.GuestOnline++;
				if(forumID>0 && sReader.GetInt32(1)==forumID)
				{
					if(isUser) online.ForumUserOnline++; else online.ForumGuestOnline++;
				}
			}
			sReader.Close();
			return online;
		}

		///	<summary>
		///	在线列表脚本的数据：OnlineStr 每行以 '|' 分隔，各项以 ',' 分隔，依次为 UserID,UserName,UserGroupPic,UserHidden，
		///	之后是页面 Selectlist 中打开的项（UserIP,RealFrom,UserStats,ComeTime,LastTime,Browser），各项已 HTML 编码；隐身会员只给出 UserGroupPic 和 UserHidden，UserID 为 0
		///	</summary>
		public ValviNixShowOnline ValviNixShowOnline(int forumID,int currentPage,int pageSize)
		{
			Globals.SQLQuery++;
			ValviNixShowOnline showOnline=new ValviNixShowOnline();
			string sWhere=(forumID>0)?" Where ForumID="+forumID:"";
			// The first four columns are fixed, so positions 0 to 3 are always UserID, UserName,
			// UserGroupPic and UserHidden. Optional columns are appended in this order after them.
			string sColumns="UserID,UserName,UserGroupPic,UserHidden";
			if(Globals.ValviNixBBSInfo[39,1]=="1") sColumns+=",UserIP";
			if(Globals.ValviNixBBSInfo[40,1]=="1") sColumns+=",RealFrom";
			if(Globals.ValviNixBBSInfo[41,1]=="1") sColumns+=",UserStats";
			if(Globals.ValviNixBBSInfo[42,1]=="1") sColumns+=",ComeTime,LastTime";
			if(Globals.ValviNixBBSInfo[43,1]=="1") sColumns+=",Browser";
			DataSet OnlineData=this.DataSet("Select "+sColumns+" From ValviNixOnline"+sWhere+" Order By UserID Desc,LastTime Desc","TempOnlineList",currentPage,pageSize);
			StringBuilder sb=new StringBuilder();
			DataRow theRow=null;
			for(int I=0;I < OnlineData.Tables["TempOnlineList"].Rows.Count;I++)
			{
				theRow=OnlineData.Tables["TempOnlineList"].Rows[I];
				// Position 3 is UserHidden, compared with the numeric value of
				// HiddenAction.Hidden.
				bool hidden=Convert.ToInt32(theRow[3])==(int)HiddenAction.Hidden;
				if(I>0) sb.Append("|");
				for(int x=0;x < theRow.ItemArray.Length;x++)
				{
					if(x>0) sb.Append(",");
					// A hidden member keeps every comma but writes only positions 2 and 3, plus
					// "0" at position 0. The row still has the same number of fields, with the
					// name and optional columns empty.
					if(!hidden || x==2 || x==3)
						sb.Append(HttpUtility.HtmlEncode(Convert.ToString(theRow[x])).Replace(",","&#44;").Replace("|","&#124;").Replace("\\","&#92;").Replace("\r","").Replace("\n",""));
					else if(x==0)
						sb.Append("0");
				}
			}
			showOnline.OnlineStr=sb.ToString();
			// The count covers every matching row, not just this page.
			showOnline.OnlineCount=(int)ExecuteScalar("Select Count(*) From ValviNixOnline"+sWhere);
			theRow=null;OnlineData.Dispose();sb=null;
			return showOnline;
		}

		///	<summary>
		///	在线用户列表（一页），UserOnline 为全部记录数；隐身会员显示为 UserID 0
		///	</summary>
		public ValviNixOnlineCollection ValviNixOnlineList(int forumID,int currentPage,int pageSize)
		{
			Globals.SQLQuery++;
			ValviNixOnlineCollection onlineList=new ValviNixOnlineCollection();
			ValviNixOnline online=null;
			string sWhere=(forumID>0)?" Where ForumID="+forumID:"";
			DataSet OnlineData=this.DataSet("Select UserID,UserName,UserGroup,UserGroupPic,UserIP,UserStats,Browser,ComeTime,LastTime,ForumID,UserHidden From ValviNixOnline"+sWhere+" Order By UserID Desc,LastTime Desc","TempOnlineList",currentPage,pageSize);
			foreach(DataRow theRow in OnlineData.Tables["TempOnlineList"].Rows)
			{
				online=new ValviNixOnline();
				online.UserHidden=(byte)theRow[10];
				// A hidden member's ID and name are masked, but the IP, stats and browser are
				// still copied.
				online.UserID=(online.UserHidden==(int)HiddenAction.Hidden)?0:(int)theRow[0];
				online.UserName=(online.UserHidden==(int)HiddenAction.Hidden)?"隐身会员":Convert.ToString(theRow[1]);
				online.UserGroup=Convert.ToString(theRow[2]);
				online.UserGroupPic=Convert.ToString(theRow[3]);
				online.UserIP=Convert.ToString(theRow[4]);
				online.UserStats=Convert.ToString(theRow[5]);
				online.Browser=Convert.ToString(theRow[6]);
				online.ComeTime=(DateTime)theRow[7];
				online.LastTime=(DateTime)theRow[8];
				online.ForumID=(int)theRow[9];
				onlineList.Add(online);
			}
			// UserOnline carries the total number of matching records, not the page length.
			onlineList.UserOnline=(int)ExecuteScalar("Select Count(*) From ValviNixOnline"+sWhere);
			OnlineData.Dispose();online=null;
			return onlineList;
		}

		#endregion

		#region 主题、投票、帖子

		///	<summary>
		///	读取一个主题，不存在时为 null
		///	</summary>
		public ValviNixTopicList ValviNixTopic(int TopicID)
		{
			Globals.SQLQuery++;
			ValviNixTopicList topic=null;
			string sSQL="Select TopicID,Title,ForumID,ReplyCount,UserName,UserID,PublicTime,ReadCount,Expression,VoteCount"+
				",LastPostInfo,LastPostTime,TopicType,TopicScore,MarkUser,IsTop,IsLocked,IsBest,IsVote,IsReading,ReadUser,PostTable,VoteID"+
				" From [ValviNixTopic] Where TopicID=@TopicID";
			IDataReader sReader=this.ExecuteReader(MakeInParam("@TopicID",OleDbType.Integer,4,TopicID),sSQL,false);
			if(sReader.Read())
			{
				topic=new ValviNixTopicList();
				topic.TopicID=sReader.GetInt32(0);
				topic.Title=sReader.GetString(1);
				topic.ForumID=sReader.GetInt32(2);
				topic.ReplyCount=sReader.GetInt32(3);
				topic.UserName=sReader.GetString(4);
				topic.UserID=sReader.GetInt32(5);
				topic.PublicTime=sReader.GetDateTime(6);
				topic.ReadCount=sReader.GetInt32(7);
				topic.Expression=Convert.ToString(sReader[8]);
				topic.VoteCount=sReader.GetInt32(9);
				string lastPostInfo=Convert.ToString(sReader[10]);
				// Example: an empty value in forum 5 becomes "$0$5$$0$0$<now>$". That splits into
				// 8 items with an empty name and title, the same shape as UpdatePostCount's
				// format.
				if(lastPostInfo=="") lastPostInfo="$0$"+topic.ForumID+"$$0$0$"+DateTime.Now.ToString()+"$";
				topic.LastPostInfo=lastPostInfo.Split('$');
				topic.LastPostTime=sReader.GetDateTime(11);
				topic.TopicType=sReader.GetByte(12);
				topic.TopicScore=sReader.GetByte(13);
				topic.MarkUser=sReader.GetInt32(14);
				topic.IsTop=sReader.GetByte(15);
				topic.IsLocked=sReader.GetInt32(16);
				topic.IsBest=sReader.GetByte(17);
				topic.IsVote=sReader.GetByte(18);
				topic.IsReading=sReader.GetByte(19);
				topic.ReadUser=Convert.ToString(sReader[20]);
				topic.PostTable=Convert.ToString(sReader[21]);
				topic.VoteID=sReader.GetInt32(22);
			}
			sReader.Close();
			return topic;
		}

		///	<summary>
		///	读取投票，不存在时为 null
		///	</summary>
		public ValviNixVote ValviNixVote(int voteID)
		{
			Globals.SQLQuery++;
			ValviNixVote vote=null;
			string sSQL="Select VoteID,VoteContent,VoteCount,VoteType,TimeOut,VoterCount,PostCount,UserMoney,UserExperience,UserPower,UserCP From ValviNixVote Where VoteID=@VoteID";
			IDataReader sReader=this.ExecuteReader(MakeInParam("@VoteID",OleDbType.Integer,4,voteID),sSQL,false);
			if(sReader.Read())
			{
				vote=new ValviNixVote();
				vote.VoteID=sReader.GetInt32(0);
				vote.VoteContent=sReader.GetString(1);
				vote.VoteCount=sReader.GetString(2);
				vote.VoteType=sReader.GetByte(3);
				vote.TimeOut=sReader.GetDateTime(4);
				vote.VoterCount=sReader.GetInt32(5);
				vote.PostCount=sReader.GetInt32(6);
				vote.UserMoney=sReader.GetInt32(7);
				vote.UserExperience=sReader.GetInt32(8);
				vote.UserPower=sReader.GetInt32(9);
				vote.UserCP=sReader.GetInt32(10);
			}
			sReader.Close();
			return vote;
		}

		///	<summary>
		///	用户是否已经投过此票
		///	</summary>
		public bool ValviNixChkUserIsVote(int userID,int voteID)
		{
			Globals.SQLQuery++;
			OleDbParameter[] param={
									   MakeInParam("@VoteID",OleDbType.Integer,4,voteID),
									   MakeInParam("@UserID",OleDbType.Integer,4,userID)
								   };
			return (int)ExecuteScalar(param,"Select Count(*) From ValviNixVoter Where VoteID=@VoteID And UserID=@UserID",false)>0;
		}

		///	<summary>
		///	保存一次投票：主题锁定、未达到投票条件或已过期、重复投票时不保存。VoteOption 为逗号分隔的选项序号（从 1 起），单选只取第一项
		///	</summary>
		public SaveVote ValviNixSaveUserVote(ValviNixSaveVote valvinixSaveVote,ValviNixVote valvinixVote)
		{
			Globals.SQLQuery++;
			// A missing topic gives a null scalar and returns Error. The cast to int expects
			// IsLocked to be an integer column.
			object isLocked=ExecuteScalar(MakeInParam("@TopicID",OleDbType.Integer,4,valvinixSaveVote.TopicID),"Select IsLocked From ValviNixTopic Where TopicID=@TopicID",false);
			if(isLocked==null)
				return SaveVote.Error;
			if((int)isLocked==1)
				return SaveVote.IsLocked;
			// The voter must meet each minimum stored on the vote. An expired TimeOut is refused
			// the same way as a missing threshold.
			if(valvinixSaveVote.PostCount < valvinixVote.PostCount || valvinixSaveVote.UserMoney < valvinixVote.UserMoney || valvinixSaveVote.UserExperience < valvinixVote.UserExperience
				|| valvinixSaveVote.UserPower < valvinixVote.UserPower || valvinixSaveVote.UserCP < valvinixVote.UserCP || valvinixVote.TimeOut < DateTime.Now)
				return SaveVote.Forbid;
			if(ValviNixChkUserIsVote(valvinixSaveVote.UserID,valvinixSaveVote.VoteID))
				return SaveVote.IsVote;

			// Example: counts "3|0|5" with option "3,1,3" on a VoteType 1 vote. Option 3 gives
			// "3|0|6" and option 1 gives "4|0|6", while the repeated 3 is skipped, leaving
			// voteOption "3,1". Any other VoteType stops after the first valid option. An
			// unparsable or out-of-range option returns Error before anything is written.
			string[] voteCount=valvinixVote.VoteCount.Split('|');
			string voteOption="";
			foreach(string option in valvinixSaveVote.VoteOption.Split(','))
			{
				int item;
				if(!int.TryParse(option.Trim(),out item) || item < 1 || item > voteCount.Length)
					return SaveVote.Error;
				// Wrapping both strings in commas keeps option 1 from matching inside 11.
				if((","+voteOption+",").IndexOf(","+item+",")>-1)
					continue;
				voteCount[item-1]=(int.Parse(voteCount[item-1])+1).ToString();
				voteOption+=(voteOption=="")?item.ToString():","+item;
				if(valvinixVote.VoteType!=1)
					break;
			}
			OleDbParameter[] param={
									   MakeInParam("@VoteCount",OleDbType.VarChar,255,String.Join("|",voteCount)),
									   MakeInParam("@VoteID",OleDbType.Integer,4,valvinixSaveVote.VoteID)
								   };
			// VoterCount rises by one per voter, however many options were counted.
			ExecuteNonQuery(param,"Update ValviNixVote Set VoteCount=@VoteCount,VoterCount=VoterCount+1 Where VoteID=@VoteID",false);
			OleDbParameter[] param2={
										MakeInParam("@VoteID",OleDbType.Integer,4,valvinixSaveVote.VoteID),
										MakeInParam("@UserID",OleDbType.Integer,4,valvinixSaveVote.UserID),
										MakeInParam("@VoteOption",OleDbType.VarChar,255,voteOption)
									};
			ExecuteNonQuery(param2,"Insert Into ValviNixVoter (VoteID,UserID,VoteDate,VoteOption) Values (@VoteID,@UserID,Now(),@VoteOption)",false);
			// The topic's VoteCount also rises, keeping it in step with the vote's voter count.
			this.ExecuteNonQuery(MakeInParam("@TopicID",OleDbType.Integer,4,valvinixSaveVote.TopicID),"Update ValviNixTopic Set VoteCount=VoteCount+1 Where TopicID=@TopicID",false);
			return SaveVote.Success;
		}

		///	<summary>
		///	保存上传的附件，返回新的 FileID
		///	</summary>
		public int ValviNixUpLoadFile(ValviNixUpFile valvinixUpFile)
		{
			Globals.SQLQuery++;
			OleDbParameter[] param={
									   MakeInParam("@PostID",OleDbType.VarChar,255,valvinixUpFile.PostID),
									   MakeInParam("@ForumID",OleDbType.Integer,4,valvinixUpFile.ForumID),
									   MakeInParam("@UserID",OleDbType.Integer,4,valvinixUpFile.UserID),
									   MakeInParam("@UserName",OleDbType.VarChar,50,valvinixUpFile.UserName),
									   MakeInParam("@FileName",OleDbType.VarChar,255,valvinixUpFile.FileName),
									   MakeInParam("@FileType",OleDbType.Char,1,valvinixUpFile.FileType),
									   MakeInParam("@FileSize",OleDbType.Integer,4,valvinixUpFile.FileSize),
									   MakeInParam("@FileReadme",OleDbType.VarChar,255,valvinixUpFile.FileReadme),
									   MakeInParam("@FileFlag",OleDbType.Char,1,valvinixUpFile.FileFlag),
									   MakeInParam("@UpLoadTime",OleDbType.Date,8,valvinixUpFile.UpLoadTime),
									   MakeInParam("@ViewName",OleDbType.VarChar,255,valvinixUpFile.ViewName),
									   MakeInParam("@FileExt",OleDbType.VarChar,10,valvinixUpFile.FileExt)
								   };
			ExecuteNonQuery(param,"Insert Into ValviNixUpFile (PostID,ForumID,UserID,UserName,FileName,FileType,FileSize,FileReadme,DownCount,ViewCount,DownUser,FileFlag,UpLoadTime,ViewName,FileExt)"+
				" Values (@PostID,@ForumID,@UserID,@UserName,@FileName,@FileType,@FileSize,@FileReadme,0,0,'',@FileFlag,@UpLoadTime,@ViewName,@FileExt)",false);
			// The new ID is taken as the highest FileID owned by the same user. PostID is bound as
			// text.
			return (int)ExecuteScalar(MakeInParam("@UserID",OleDbType.Integer,4,valvinixUpFile.UserID),"Select Max(FileID) From ValviNixUpFile Where UserID=@UserID",false);
		}

		///	<summary>
		///	发表新主题
		///	</summary>
		public PostStatus ValviNixSavePost(ValviNixSavePost valvinixPost)
		{
			// A voteID of 0 marks an ordinary topic, so IsVote is stored as 0.
			return SaveTopic(valvinixPost,0);
		}

		///	<summary>
		///	发表投票主题：先保存投票，主题记下 VoteID
		///	</summary>
		public PostStatus ValviNixSavePost(ValviNixSavePost valvinixPost,ValviNixVote valvinixVote)
		{
			Globals.SQLQuery++;
			OleDbParameter[] param={
									   MakeInParam("@VoteContent",OleDbType.LongVarChar,10000,valvinixVote.VoteContent),
									   MakeInParam("@VoteCount",OleDbType.VarChar,255,valvinixVote.VoteCount),
									   MakeInParam("@VoteType",OleDbType.Char,1,valvinixVote.VoteType),
									   MakeInParam("@TimeOut",OleDbType.Date,8,valvinixVote.TimeOut),
									   MakeInParam("@PostCount",OleDbType.Integer,4,valvinixVote.PostCount),
									   MakeInParam("@UserMoney",OleDbType.Integer,4,valvinixVote.UserMoney),
									   MakeInParam("@UserExperience",OleDbType.Integer,4,valvinixVote.UserExperience),
									   MakeInParam("@UserPower",OleDbType.Integer,4,valvinixVote.UserPower),
									   MakeInParam("@UserCP",OleDbType.Integer,4,valvinixVote.UserCP)
								   };
			ExecuteNonQuery(param,"Insert Into ValviNixVote (VoteContent,VoteCount,VoteType,TimeOut,VoterCount,PostCount,UserMoney,UserExperience,UserPower,UserCP)"+
				" Values (@VoteContent,@VoteCount,@VoteType,@TimeOut,0,@PostCount,@UserMoney,@UserExperience,@UserPower,@UserCP)",false);
			// The new vote's ID is read back as the highest VoteID in the table and passed on to
			// SaveTopic.
			return SaveTopic(valvinixPost,(int)ExecuteScalar("Select Max(VoteID) From ValviNixVote"));
		}

		///	<summary>
		///	保存主题及其首帖（Layer 1，ParentID 0），更新最后发表信息和各项统计
		///	</summary>
		private PostStatus SaveTopic(ValviNixSavePost valvinixPost,int voteID)
		{
			Globals.SQLQuery++;
			PostStatus status=new PostStatus();
			OleDbParameter[] param={
									   MakeInParam("@Title",OleDbType.VarChar,255,valvinixPost.Title),
									   MakeInParam("@ForumID",OleDbType.Integer,4,valvinixPost.ForumID),
									   MakeInParam("@UserName",OleDbType.VarChar,50,valvinixPost.UserName),
									   MakeInParam("@UserID",OleDbType.Integer,4,valvinixPost.UserID),
									   MakeInParam("@Expression",OleDbType.VarChar,50,valvinixPost.Expression??""),
									   MakeInParam("@TopicType",OleDbType.Char,1,valvinixPost.TopicType),
									   MakeInParam("@IsTop",OleDbType.Char,1,(byte)valvinixPost.IsTop),
									   MakeInParam("@IsLocked",OleDbType.Integer,4,valvinixPost.IsLocked),
									   MakeInParam("@IsVote",OleDbType.Char,1,(byte)(voteID>0?1:0)),
									   MakeInParam("@TopicMode",OleDbType.Char,1,valvinixPost.TopicMode),
									   MakeInParam("@PostTable",OleDbType.VarChar,50,valvinixPost.PostTable),
									   MakeInParam("@VoteID",OleDbType.Integer,4,voteID)
								   };
			// Counters and flags such as ReplyCount, ReadCount and IsBest start at 0. PublicTime
			// and LastPostTime are both set to Now().
			ExecuteNonQuery(param,"Insert Into ValviNixTopic (Title,ForumID,ReplyCount,UserName,UserID,PublicTime,ReadCount,Expression,VoteCount,LastPostTime,TopicType,TopicScore,MarkUser"+
				",IsTop,IsLocked,IsBest,IsVote,IsReading,TopicMode,PostTable,VoteID) Values (@Title,@ForumID,0,@UserName,@UserID,Now(),0,@Expression,0,Now(),@TopicType,0,0"+
				",@IsTop,@IsLocked,0,@IsVote,0,@TopicMode,@PostTable,@VoteID)",false);
			// The topic's ID is read back as the user's highest TopicID, and the root post is
			// written into the table named by valvinixPost.PostTable.
			status.TopicID=(int)ExecuteScalar(MakeInParam("@UserID",OleDbType.Integer,4,valvinixPost.UserID),"Select Max(TopicID) From ValviNixTopic Where UserID=@UserID",false);
			// The root post has ParentID 0, layer 1 and order 0. ValviNixPostLists finds it with
			// ParentID 0, and ValviNixEditPost treats ParentID 0 as the root.
			status.PostID=InsertPost(valvinixPost,QuoteTableName(valvinixPost.PostTable),status.TopicID,0,1,0);
			status.ReplyCount=1;
			// Only LastPostInfo needs setting here, because the insert already gave the topic
			// ReplyCount 0 and LastPostTime Now(). isTopic true adds one topic to the counters.
			UpdatePostCount(valvinixPost,status,"Update ValviNixTopic Set LastPostInfo=@LastPostInfo Where TopicID=@TopicID",true);
			status.Success=true;
			return status;
		}

		///	<summary>
		///	保存回复（普通回复和快速回复相同），写入主题所在的帖子表。ReplyCount 返回主题的帖子总数，供跳转到最后一页
		///	</summary>
		public PostStatus ValviNixSaveReply(ValviNixSavePost valvinixPost,PostMode postMode)
		{
			Globals.SQLQuery++;
			PostStatus status=new PostStatus();
			status.TopicID=valvinixPost.TopicID;
			object postTable=ExecuteScalar(MakeInParam("@TopicID",OleDbType.Integer,4,valvinixPost.TopicID),"Select PostTable From ValviNixTopic Where TopicID=@TopicID",false);
			// A topic that does not exist returns the status with Success still unset and no post
			// written.
			if(postTable==null)
				return status;
			string tableName=QuoteTableName(postTable.ToString());
			OleDbParameter[] param={
									   MakeInParam("@PostID",OleDbType.Integer,4,valvinixPost.ParentID),
									   MakeInParam("@RootID",OleDbType.Integer,4,valvinixPost.TopicID)
								   };
			// ParentID 等于 TopicID 表示回复首帖；其他时候是被回复帖子的 PostID，新帖的层次比它深一层
			object layer=(valvinixPost.ParentID==valvinixPost.TopicID)?null:ExecuteScalar(param,"Select Layer From "+tableName+" Where PostID=@PostID And RootID=@RootID",false);
			// orders is the number of posts already in the topic. For example, a root plus two
			// replies gives orders 3, so the new post gets Orders 3 and ReplyCount becomes 4. A
			// parent not found in the table also falls back to layer 2.
			int orders=(int)ExecuteScalar(MakeInParam("@RootID",OleDbType.Integer,4,valvinixPost.TopicID),"Select Count(*) From "+tableName+" Where RootID=@RootID",false);
			status.PostID=InsertPost(valvinixPost,tableName,valvinixPost.TopicID,valvinixPost.ParentID,(layer==null)?2:(int)layer+1,orders);
			status.ReplyCount=orders+1;
			// The topic's own ReplyCount rises by one and does not count the root, whereas
			// status.ReplyCount includes it.
			UpdatePostCount(valvinixPost,status,"Update ValviNixTopic Set ReplyCount=ReplyCount+1,LastPostInfo=@LastPostInfo,LastPostTime=Now() Where TopicID=@TopicID",false);
			status.Success=true;
			return status;
		}

		///	<summary>
		///	保存编辑过的帖子；编辑首帖且给出标题时同时修改主题标题
		///	</summary>
		public PostStatus ValviNixEditPost(ValviNixSavePost valvinixPost)
		{
			Globals.SQLQuery++;
			PostStatus status=new PostStatus();
			status.TopicID=valvinixPost.TopicID;
			status.PostID=valvinixPost.PostID;
			// The post's Topic column takes Title when one is given; otherwise it keeps Topic, the
			// same rule InsertPost uses.
			OleDbParameter[] param={
									   MakeInParam("@Topic",OleDbType.VarChar,255,(valvinixPost.Title=="")?valvinixPost.Topic:valvinixPost.Title),
									   MakeInParam("@Content",OleDbType.LongVarChar,10000,valvinixPost.Content),
									   MakeInParam("@Length",OleDbType.Integer,4,valvinixPost.Length),
									   MakeInParam("@Expression",OleDbType.VarChar,50,valvinixPost.Expression??""),
									   MakeInParam("@IsSign",OleDbType.Char,1,(byte)valvinixPost.IsSign),
									   MakeInParam("@IsEmail",OleDbType.Char,1,valvinixPost.IsEmail),
									   MakeInParam("@UBBCodes",OleDbType.VarChar,255,valvinixPost.UBBCodes),
									   MakeInParam("@PostID",OleDbType.Integer,4,valvinixPost.PostID)
								   };
			// IsUpLoad is set to 1 when files come with the edit; an edit without files leaves the
			// flag as it was.
			ExecuteNonQuery(param,"Update "+QuoteTableName(valvinixPost.PostTable)+" Set Topic=@Topic,Content=@Content,Length=@Length,Expression=@Expression,IsSign=@IsSign,IsEmail=@IsEmail,UBBCodes=@UBBCodes"+
				((valvinixPost.UpFiles!=null)?",IsUpLoad=1":"")+" Where PostID=@PostID",false);
			// ParentID 0 marks the root post, so only editing it with a title renames the topic
			// and changes its Expression.
			if(valvinixPost.ParentID==0 && valvinixPost.Title!="")
			{
				OleDbParameter[] param2={
											MakeInParam("@Title",OleDbType.VarChar,255,valvinixPost.Title),
											MakeInParam("@Expression",OleDbType.VarChar,50,valvinixPost.Expression??""),
											MakeInParam("@TopicID",OleDbType.Integer,4,valvinixPost.TopicID)
										};
				ExecuteNonQuery(param2,"Update ValviNixTopic Set Title=@Title,Expression=@Expression Where TopicID=@TopicID",false);
			}
			status.Success=true;
			return status;
		}

		///	<summary>
		///	帖子是否带有附件，或者是投票主题的首帖
		///	</summary>
		public bool CheckPostIsVoid(int topicID,int postID,string postTable)
		{
			Globals.SQLQuery++;
			OleDbParameter[] param={
									   MakeInParam("@PostID",OleDbType.Integer,4,postID),
									   MakeInParam("@RootID",OleDbType.Integer,4,topicID)
								   };
			bool isRoot=false;
			IDataReader sReader=this.ExecuteReader(param,"Select IsUpLoad,ParentID From "+QuoteTableName(postTable)+" Where PostID=@PostID And RootID=@RootID");
			if(sReader.Read())
			{
				// A post with uploads returns true at once; the reader is closed first so it is
				// not left open on the early return.
				if(sReader.GetByte(0)==1)
				{
					sReader.Close();
					return true;
				}
				isRoot=sReader.GetInt32(1)==0;
			}
			sReader.Close();
			// Without uploads, the result is true only for a root post whose topic has IsVote 1;
			// the byte converts to the string "1".
			return isRoot && Convert.ToString(ExecuteScalar(MakeInParam("@TopicID",OleDbType.Integer,4,topicID),"Select IsVote From ValviNixTopic Where TopicID=@TopicID",false))=="1";
		}

		///	<summary>
		///	在帖子表中插入一帖，返回它的 PostID；帖子的标题是它自己的 Title（回复时填写的标题），没有时用主题标题
		///	</summary>
		private int InsertPost(ValviNixSavePost valvinixPost,string tableName,int rootID,int parentID,int layer,int orders)
		{
			OleDbParameter[] param={
									   MakeInParam("@RootID",OleDbType.Integer,4,rootID),
									   MakeInParam("@ParentID",OleDbType.Integer,4,parentID),
									   MakeInParam("@ForumID",OleDbType.Integer,4,valvinixPost.ForumID),
									   MakeInParam("@UserName",OleDbType.VarChar,50,valvinixPost.UserName),
									   MakeInParam("@UserID",OleDbType.Integer,4,valvinixPost.UserID),
									   MakeInParam("@Topic",OleDbType.VarChar,255,(valvinixPost.Title=="")?valvinixPost.Topic:valvinixPost.Title),
									   MakeInParam("@Content",OleDbType.LongVarChar,10000,valvinixPost.Content),
									   MakeInParam("@Length",OleDbType.Integer,4,valvinixPost.Length),
									   MakeInParam("@Orders",OleDbType.Integer,4,orders),
									   MakeInParam("@Layer",OleDbType.Integer,4,layer),
									   MakeInParam("@AuthorIP",OleDbType.VarChar,50,valvinixPost.AuthorIP),
									   MakeInParam("@Expression",OleDbType.VarChar,50,valvinixPost.Expression??""),
									   MakeInParam("@IsSign",OleDbType.Char,1,(byte)valvinixPost.IsSign),
									   MakeInParam("@IsEmail",OleDbType.Char,1,valvinixPost.IsEmail),
									   MakeInParam("@IsLocked",OleDbType.Integer,4,valvinixPost.IsLocked),
									   MakeInParam("@IsUpLoad",OleDbType.Char,1,(byte)((valvinixPost.UpFiles!=null)?1:0)),
									   MakeInParam("@UBBCodes",OleDbType.VarChar,255,valvinixPost.UBBCodes)
								   };
			// IsBest starts at 0 and PublicTime is Now(). The placeholders follow the param
			// array's order.
			ExecuteNonQuery(param,"Insert Into "+tableName+" (RootID,ParentID,ForumID,UserName,UserID,Topic,Content,PublicTime,Length,Orders,Layer,AuthorIP,Expression,IsSign,IsEmail,IsBest,IsLocked,IsUpLoad,UBBCodes)"+
				" Values (@RootID,@ParentID,@ForumID,@UserName,@UserID,@Topic,@Content,Now(),@Length,@Orders,@Layer,@AuthorIP,@Expression,@IsSign,@IsEmail,0,@IsLocked,@IsUpLoad,@UBBCodes)",false);
			// The new PostID is read back as the highest PostID of the topic in that table.
			return (int)ExecuteScalar(MakeInParam("@RootID",OleDbType.Integer,4,rootID),"Select Max(PostID) From "+tableName+" Where RootID=@RootID",false);
		}

		///	<summary>
		///	写入主题的最后发表信息（topicSQL 用 @LastPostInfo、@TopicID），并更新版面、论坛和作者的帖数及积分（版面积分设置优先）。
		///	待审核的帖子（ForumID 666）不计数
		///	</summary>
		private void UpdatePostCount(ValviNixSavePost valvinixPost,PostStatus status,string topicSQL,bool isTopic)
		{
			// 格式：用户名$用户ID$版面ID$标题$主题ID$帖子ID$发表时间$
			string lastPostInfo=valvinixPost.UserName.Replace("$","")+"$"+valvinixPost.UserID+"$"+valvinixPost.ForumID+"$"+ValviNix.Config.Config.ValviNixCutStr(valvinixPost.Topic,20).Replace("$","")
				+"$"+status.TopicID+"$"+status.PostID+"$"+DateTime.Now.ToString()+"$";
			OleDbParameter[] param={
									   MakeInParam("@LastPostInfo",OleDbType.VarChar,255,lastPostInfo),
									   MakeInParam("@TopicID",OleDbType.Integer,4,status.TopicID)
								   };
			// The topic's last-post info is written even for forum 666; only the counters below
			// are skipped.
			ExecuteNonQuery(param,topicSQL,false);
			if(valvinixPost.ForumID==666)
				return;

			// topicAdd is spliced into the SQL as 1 for new topics and 0 for replies, so one
			// statement serves both.
			string topicAdd=isTopic?"1":"0";
			OleDbParameter[] param2={
										MakeInParam("@LastPostInfo",OleDbType.VarChar,255,lastPostInfo),
										MakeInParam("@ForumID",OleDbType.Integer,4,valvinixPost.ForumID)
									};
			ExecuteNonQuery(param2,"Update ValviNixForum Set TotalPost=TotalPost+1,TotalTopic=TotalTopic+"+topicAdd+",TodayPost=TodayPost+1,LastPostInfo=@LastPostInfo,LastDate=Now() Where ForumID=@ForumID",false);
			this.ExecuteNonQuery(MakeInParam("@LastPostInfo",OleDbType.VarChar,255,lastPostInfo),"Update [ValviNixBBSInfo] Set PostCount=PostCount+1,TopicCount=TopicCount+"+topicAdd+",TodayCount=TodayCount+1,LastPostInfo=@LastPostInfo",false);
			// Raises the daily record only when today's count now exceeds it.
			this.ExecuteNonQuery("Update [ValviNixBBSInfo] Set MaxPostCount=TodayCount,MaxPostCountDate=Now() Where TodayCount>MaxPostCount");

			// 积分设置每 6 项一组（金钱、经验、魅力），组内第 2 项为发主题、第 3 项为回复所得
			ValviNixForum forum=(Globals.ValviNixForumCollection==null)?null:(ValviNixForum)Globals.ValviNixForumCollection["ValviNixForum"+valvinixPost.ForumID];
			// The forum's own reward settings win only when all 18 items exist. For a topic, k is
			// 2 and indexes 2, 8 and 14 are read; for a reply, k is 3 and indexes 3, 9 and 15 are
			// read. int.Parse throws if a used item is not an integer.
			string[] userSetting=(forum!=null && forum.Forum_UserSetting.Length>=18)?forum.Forum_UserSetting:Globals.ValviNixBBSInfo.BBS_UserSetting;
			int k=isTopic?2:3;
			OleDbParameter[] param3={
										MakeInParam("@UserMoney",OleDbType.Integer,4,int.Parse(userSetting[k])),
										MakeInParam("@UserExperience",OleDbType.Integer,4,int.Parse(userSetting[k+6])),
										MakeInParam("@UserCP",OleDbType.Integer,4,int.Parse(userSetting[k+12])),
										MakeInParam("@UserID",OleDbType.Integer,4,valvinixPost.UserID)
									};
			ExecuteNonQuery(param3,"Update ValviNixUser Set UserPostNum=UserPostNum+1,UserTopicNum=UserTopicNum+"+topicAdd
				+",UserMoney=UserMoney+@UserMoney,UserExperience=UserExperience+@UserExperience,UserCP=UserCP+@UserCP Where UserID=@UserID",false);

			// Clears the forum and board caches and refreshes the author's cached entry, so the
			// new counts and rewards are read on the next request.
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("LoadAllForum");
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("GetDefaultInfo");
			Components.ValviNixUsers.UpdateCacheUser(valvinixPost.UserName,CacheUserMode.Add);
		}

		///	<summary>
		///	新的一天：今日帖数清零，论坛最后发表时间记为现在，使本日不再触发
		///	</summary>
		public void ValviNixUpdateOneDay()
		{
			Globals.SQLQuery++;
			// The cached array is cloned, so changing item 6, the time slot, does not touch the
			// array other requests read. The cache entry is then removed.
			string[] lastPostInfo=(string[])Globals.ValviNixBBSInfo.LastPostInfo.Clone();
			lastPostInfo[6]=DateTime.Now.ToString();
			this.ExecuteNonQuery(MakeInParam("@LastPostInfo",OleDbType.VarChar,255,String.Join("$",lastPostInfo)),"Update [ValviNixBBSInfo] Set TodayCount=0,LastPostInfo=@LastPostInfo",false);
			this.ExecuteNonQuery("Update ValviNixForum Set TodayPost=0");
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("GetDefaultInfo");
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("LoadAllForum");
		}

		#endregion

		#region 收藏、公告

		///	<summary>
		///	用户的收藏（一页），FavCount 为全部收藏数
		///	</summary>
		public ValviNixFavList ValviNixFavList(int userID,int currentPage,int pageSize)
		{
			Globals.SQLQuery++;
			ValviNixFavList favList=new ValviNixFavList();
			ValviNixFav fav=null;
			DataSet FavData=this.DataSet("Select FavID,UserID,UserName,Topic,PostUrl From ValviNixFav Where UserID="+userID+" Order By FavID Desc","TempFavList",currentPage,pageSize);
			foreach(DataRow theRow in FavData.Tables["TempFavList"].Rows)
			{
				fav=new ValviNixFav();
				fav.FavID=(int)theRow[0];
				fav.UserID=(int)theRow[1];
				fav.UserName=Convert.ToString(theRow[2]);
				fav.Topic=Convert.ToString(theRow[3]);
				fav.PostUrl=Convert.ToString(theRow[4]);
				favList.Add(fav);
			}
			// FavCount counts all of the user's favorites, not only this page.
			favList.FavCount=(int)ExecuteScalar(MakeInParam("@UserID",OleDbType.Integer,4,userID),"Select Count(*) From ValviNixFav Where UserID=@UserID",false);
			FavData.Dispose();fav=null;
			return favList;
		}

		///	<summary>
		///	加入收藏；同一地址已在收藏中时为 false
		///	</summary>
		public bool ValviNixAddFav(ValviNixFav valvinixFav)
		{
			Globals.SQLQuery++;
			OleDbParameter[] param={
									   MakeInParam("@UserID",OleDbType.Integer,4,valvinixFav.UserID),
									   MakeInParam("@PostUrl",OleDbType.VarChar,255,valvinixFav.PostUrl)
								   };
			// A favorite is a duplicate when the same user already has the same PostUrl; in that
			// case nothing is inserted.
			if((int)ExecuteScalar(param,"Select Count(*) From ValviNixFav Where UserID=@UserID And PostUrl=@PostUrl",false)>0)
				return false;
			OleDbParameter[] param2={
										MakeInParam("@UserID",OleDbType.Integer,4,valvinixFav.UserID),
										MakeInParam("@UserName",OleDbType.VarChar,50,valvinixFav.UserName),
										MakeInParam("@Topic",OleDbType.VarChar,255,valvinixFav.Topic),
										MakeInParam("@PostUrl",OleDbType.VarChar,255,valvinixFav.PostUrl)
									};
			ExecuteNonQuery(param2,"Insert Into ValviNixFav (UserID,UserName,Topic,PostUrl) Values (@UserID,@UserName,@Topic,@PostUrl)",false);
			return true;
		}

		///	<summary>
		///	删除收藏；不是该用户的收藏时为 false
		///	</summary>
		public bool DelValviNixFav(int favID,int userID)
		{
			Globals.SQLQuery++;
			OleDbParameter[] param={
									   MakeInParam("@FavID",OleDbType.Integer,4,favID),
									   MakeInParam("@UserID",OleDbType.Integer,4,userID)
								   };
			// The ownership check comes first, so a FavID belonging to another user returns false
			// and deletes nothing.
			if((int)ExecuteScalar(param,"Select Count(*) From ValviNixFav Where FavID=@FavID And UserID=@UserID",false)==0)
				return false;
			this.ExecuteNonQuery(MakeInParam("@FavID",OleDbType.Integer,4,favID),"Delete From ValviNixFav Where FavID=@FavID",false);
			return true;
		}

		///	<summary>
		///	全部公告，新的在前（缓存键 LoadAllNotice）
		///	</summary>
		public ArrayList LoadAllNotice()
		{
			ArrayList notices=(ArrayList)ValviNix.ValviNixCache.ValviNixCache.ReadObject("LoadAllNotice",ValviNix.ValviNixCache.ReadObjectType.NoReload);
			if(notices==null)
			{
				Globals.SQLQuery++;
				notices=new ArrayList();
				IDataReader sReader=this.ExecuteReader("Select NoticeID,ForumID,UserID,UserName,NTitle,NContent,PublicTime From ValviNixNotice Order By NoticeID Desc");
				while(sReader.Read())
					notices.Add(ReadNotice(sReader));
				sReader.Close();
				ValviNix.ValviNixCache.ValviNixCache.AddCache(notices,1,7,"LoadAllNotice");
			}
			return notices;
		}

		///	<summary>
		///	删除公告，noticeID 为逗号分隔的编号
		///	</summary>
		public bool DelValviNixNotice(string noticeID)
		{
			Globals.SQLQuery++;
			string safeNoticeID="";
			// Only integer items survive. For example, " 3, x,5" becomes "3,5", while null or a
			// list with no numbers returns false without running any SQL.
			foreach(string id in (noticeID==null?"":noticeID).Split(','))
			{
				int nID;
				if(int.TryParse(id.Trim(),out nID))
					safeNoticeID+=(safeNoticeID=="")?nID.ToString():","+nID;
			}
			if(safeNoticeID=="")
				return false;
			// Returns true once the statement runs, whether or not any of the IDs existed.
			this.ExecuteNonQuery("Delete From ValviNixNotice Where NoticeID In ("+safeNoticeID+")");
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("LoadAllNotice");
			return true;
		}

		///	<summary>
		///	发布公告
		///	</summary>
		public bool AddValviNixNotice(ValviNixNotice valvinixNotice)
		{
			Globals.SQLQuery++;
			OleDbParameter[] param={
									   MakeInParam("@ForumID",OleDbType.Integer,4,valvinixNotice.ForumID),
									   MakeInParam("@UserID",OleDbType.Integer,4,valvinixNotice.UserID),
									   MakeInParam("@UserName",OleDbType.VarChar,50,valvinixNotice.UserName),
									   MakeInParam("@NTitle",OleDbType.VarChar,255,valvinixNotice.NTitle),
									   MakeInParam("@NContent",OleDbType.LongVarChar,10000,valvinixNotice.NContent)
								   };
			ExecuteNonQuery(param,"Insert Into ValviNixNotice (ForumID,UserID,UserName,NTitle,NContent,PublicTime) Values (@ForumID,@UserID,@UserName,@NTitle,@NContent,Now())",false);
			ValviNix.ValviNixCache.ValviNixCache.RemoveObject("LoadAllNotice");
			return true;
		}

		///	<summary>
		///	读取一条公告，不存在时为 null
		///	</summary>
		public ValviNixNotice GetValviNixNotice(int noticeID)
		{
			Globals.SQLQuery++;
			ValviNixNotice notice=null;
			IDataReader sReader=this.ExecuteReader(MakeInParam("@NoticeID",OleDbType.Integer,4,noticeID),"Select NoticeID,ForumID,UserID,UserName,NTitle,NContent,PublicTime From ValviNixNotice Where NoticeID=@NoticeID",false);
			if(sReader.Read())
				notice=ReadNotice(sReader);
			sReader.Close();
			return notice;
		}

		/// <summary>
		/// Maps one row in the column order NoticeID, ForumID, UserID, UserName, NTitle, NContent,
		/// PublicTime, which is the order both callers select.
		/// </summary>
		private static ValviNixNotice ReadNotice(IDataReader sReader)
		{
			ValviNixNotice notice=new ValviNixNotice();
			notice.NoticeID=sReader.GetInt32(0);
			notice.ForumID=sReader.GetInt32(1);
			notice.UserID=sReader.GetInt32(2);
			notice.UserName=Convert.ToString(sReader[3]);
			notice.NTitle=Convert.ToString(sReader[4]);
			notice.NContent=Convert.ToString(sReader[5]);
			notice.PublicTime=sReader.GetDateTime(6);
			return notice;
		}

		#endregion

		///	<summary>
		///	转义SQL字符串中的单引号
		///	</summary>
		private static string EscapeSqlQuote(string value)
		{
			// Null becomes an empty string, and each single quote is doubled, so "it's" becomes
			// "it''s".
			if(value==null) return "";
			return value.Replace("'","''");
		}

		///	<summary>
		///	将表名作为带方括号的标识符引用
		///	</summary>
		private static string QuoteTableName(string name)
		{
			// One pair of outer brackets is removed first, so "[Post1]" is not wrapped twice. Any
			// inner "]" is then doubled; for example, "Post]x" becomes "[Post]]x]", and null
			// becomes "[]".
			string tableName=(name==null)?"":name.Trim();
			if(tableName.Length>=2 && tableName.StartsWith("[") && tableName.EndsWith("]"))
				tableName=tableName.Substring(1,tableName.Length-2);
			return "["+tableName.Replace("]","]]")+"]";
		}

	}
}
