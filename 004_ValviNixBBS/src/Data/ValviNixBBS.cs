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
	using ValviNix.Globals;
	using ValviNix.BBS.Globals;
	using ValviNix.BBS.Enum;
	using ValviNix.BBS.Util;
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
			// Builds the forum's virtual root from the request path. The first segment is the
			// empty text before the leading slash and the last is the page name, so both are
			// skipped. "upload" and "admin" folders are dropped so pages in them give the same
			// root. For example, "/bbs/admin/index.aspx" gives "/bbs/".
			string TestVirtualPath=System.Web.HttpContext.Current.Request.ServerVariables["PATH_INFO"];
			string[] TempVirtualPath=TestVirtualPath.Split('/');
			string BBSVirtualPath="/";
			for(int I=1;I < TempVirtualPath.Length-1;I++)
			{
				if(TempVirtualPath[I]!="upload" && TempVirtualPath[I]!="admin")
				{
					BBSVirtualPath +=TempVirtualPath[I]+"/";
				}
			}
			// The stored path is written only when it differs, so most logins skip this update.
			// The cached "GetDefaultInfo" entry is removed and added again with the new value, so
			// later reads of Globals.ValviNixBBSInfo see the same path as the table.
			if(Globals.ValviNixBBSInfo.BBS_Cookies!=BBSVirtualPath)
			{
				Globals.SQLQuery++;
				this.ExecuteNonQuery("Update [ValviNixBBSInfo] Set BBS_Cookies = '"+EscapeSqlQuote(BBSVirtualPath)+"'");
				ValviNixBBSInfo tempValviNixBBSInfo=Globals.ValviNixBBSInfo;
				ValviNix.ValviNixCache.ValviNixCache.RemoveObject("GetDefaultInfo");
				tempValviNixBBSInfo.BBS_Cookies=BBSVirtualPath;
				ValviNix.ValviNixCache.ValviNixCache.AddCache(tempValviNixBBSInfo,1,(byte)7,"GetDefaultInfo");
				tempValviNixBBSInfo=null;
			}		
			Globals.SQLQuery++;
			string[] Globals_UserSetting=Globals.ValviNixBBSInfo.BBS_UserSetting;
			// UserID doubles as the result code: -3 not found, -2 locked, -1 wrong password, any
			// positive value a signed-in member. The switch at the end maps these codes to
			// LoginStatus, so any new code needs a case there.
			int UserID=-3;
			string UserGrade="";
			int UserPostNum=0;
			int UserGroupID=0;
			string UserGradePic="";
			DateTime UserLastLogin=System.DateTime.Now;
			String sSQL="Select UserID,UserPassword,UserIsLocked,UserGrade,UserPostNum,UserGroupID,UserLastLogin From ValviNixUser Where UserName='"+EscapeSqlQuote(user.UserName)+"'";
			IDataReader sReader=this.ExecuteReader(sSQL);
			if(sReader.Read())
			{
				// The lock flag is checked before the password, so a locked account reports
				// UserIsLocked even when the password given is wrong.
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
			sReader.Close();

			if (UserID>0)
			{

				#region 积分等级处理
				bool _isHave=false;
				int _LeastPost=-1;
				sSQL="Select LeastPost,IsDefault,ParentID From ValviNixUserGroups Where UserGradeName='"+EscapeSqlQuote(UserGrade)+"'";
				sReader=this.ExecuteReader(sSQL);
				if(sReader.Read())
				{
					_isHave=true;
					_LeastPost=sReader.GetInt32(0);//当前的等级			
					// A group that is not the default and has a parent takes its rank from the
					// parent group. UserGroupID is switched to that parent so the later lookups
					// search the parent's ranks.
					if(sReader.GetByte(1)==0 && sReader.GetInt32(2)>0)//不是默认用户组，并且存在上级用户组，以上级用户组则积分等级为准
					{
						UserGroupID=sReader.GetInt32(2);
					}
				}
				sReader.Close();
				//如果找不到当前等级，改用上级等级尽量低的默认等级,或者以上级等级最高的等级继续查找
				if(!_isHave)//当前等级被修改或删除，以相应上级等级或之下级等级最近似的积分等级为准
				{
					// The stored grade name no longer exists. Picks the highest rank at or below
					// the member's post count within the group or its children. Rows with
					// LeastPost -1 are not post-based, so they are left out. For example, with
					// ranks at 0, 100 and 500 and 320 posts, the 100 rank is chosen.
					sSQL="Select Top 1 UserGroupID,UserGradeName,UserGradePic,IsDefault,ParentID From ValviNixUserGroups Where (UserGroupID="+UserGroupID+" Or ParentID="+UserGroupID+") And LeastPost<="+UserPostNum+" And Not LeastPost=-1 order by LeastPost desc";			
					sReader=this.ExecuteReader(sSQL);
					if(sReader.Read())
					{
						_isHave=true;
						UserGrade=sReader.GetString(1);
						UserGradePic=sReader.GetString(2);
						// When the matched rank is a default group, its own ID becomes the
						// member's group. Otherwise its parent's ID does. The same rule is used in
						// every lookup below.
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
						// No post-based rank fits, so the group's own LeastPost -1 row is taken,
						// lowest UserGroupID first.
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

						// Last fallback: the picture of the lowest post-based rank that has a
						// parent, and the name of the current group. Either value stays as it was
						// if its query returns no row.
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
					// A grade with LeastPost -1 does not move with post count, so only the group's
					// own name and picture are reloaded.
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
					sTimeSpan=System.DateTime.Now-UserLastLogin;
					// The daily reward is given only when the last login was at least a full day
					// ago. For example, a member who last logged in 20 hours ago gets no points,
					// and one who logged in 25 hours ago does.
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
						// Settings entries 1, 7 and 13 hold the reward amounts for money,
						// experience and CP. int.Parse throws if an entry is empty or not a whole
						// number, and then the login fails before the update runs.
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

			switch(UserID)
			{
				case -1:
					return LoginStatus.PasswordError;
				case -2:
					return LoginStatus.UserIsLocked;
				case -3:
					return LoginStatus.UserIsNotFound;
				default:
					user.UserID=UserID;
					// The full member record is reloaded after the update, so the cookie holds the
					// newly set grade and picture.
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
				// Rows are sorted by IsLogo first, so text links and logo links come out in
				// separate runs, each in LinkID order.
				string sSQL="Select LinkName,LinkReadme,LinkUrl,LogoUrl,IsLogo From ValviNixLink Order By IsLogo,LinkID";
				IDataReader LinkList=this.ExecuteReader(sSQL);
				while(LinkList.Read())
				{					
					// Fields are joined with "$?&!@" and rows with "!@#%|". For example, two links
					// give "name$?&!@readme$?&!@url$?&!@logo$?&!@0!@#%|name2$?&!@...". An empty
					// table caches an empty string.
					if (I==0)
					{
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

				ValviNix.ValviNixCache.ValviNixCache.AddCache(sb.ToString(),1,(byte)7,"ValviNixLinkCollection");
				sb=null;

			}
			return (string)ValviNix.ValviNixCache.ValviNixCache.ReadObject("ValviNixLinkCollection",0);

		}

		///	<summary>
		///	获取所有图章
		///	</summary>
		public ArrayList ValviNixList()
		{			
			Globals.SQLQuery++;
			// SQLQuery is counted on every call, even when the stamp list comes from the cache.
			if (ValviNix.ValviNixCache.ValviNixCache.ObjectIsNull("ValviNixListCollection"))
			{
				ArrayList arrList=new ArrayList();
				ValviNixList TempList=null;
				string sSQL="Select ListID,ValviNixName,ValviNixReadme,PostCount,IsDefault From ValviNixList Order By ListID Asc";
				IDataReader LinkList=this.ExecuteReader(sSQL);
				while (LinkList.Read())
				{
					TempList=new ValviNixList();
					TempList.ListID=LinkList.GetInt32(0);
					TempList.ValviNixName=LinkList.GetString(1);
					TempList.ValviNixReadme=LinkList.GetString(2);
					TempList.PostCount=LinkList.GetInt32(3);
					TempList.IsDefault=LinkList.GetByte(4);
					arrList.Add(TempList);
				}
				LinkList.Close();

				ValviNix.ValviNixCache.ValviNixCache.AddCache(arrList,1,(byte)7,"ValviNixListCollection");
				TempList=null;
				arrList=null;

			}
			return (ArrayList)ValviNix.ValviNixCache.ValviNixCache.ReadObject("ValviNixListCollection",0);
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

			ForumContext _ForumContext=new ForumContext();			
			ValviNix.BBS.Components.ValviNixForum ValviNixBBS_Forum=_ForumContext.ValviNixForum;
			_ForumContext=null;
			
			//读取公告及置顶主题
			string sSQL="";
			if(Globals.ValviNixBBSInfo.TopTopicList!="" || ValviNixBBS_Forum.AreaTopList!="")
			{
				// Pinned and announcement topics appear only on the first page. Later pages hold
				// only unpinned topics, because the paged query below filters on IsTop=0.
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
						// Tidies the joined ID list before it goes into the IN clause. For
						// example, ",12,,15," becomes "12,15".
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
							// Topics with no last-post data get an 8-part placeholder, so code
							// that reads fields of LastPostInfo by index still finds them.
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
			// A TopicMode of 0 lists every mode. The count query uses the same filter as the list,
			// so the page total matches the listed topics and leaves out pinned ones.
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

			DataSet TopicData=this.DataSet(sSQL,"TempTopicList",CurrentPage,PageSize);	
			DataRow theRow=null; 
			for(int I=0;I < TopicData.Tables["TempTopicList"].Rows.Count;I++)
			{			
				theRow=TopicData.Tables["TempTopicList"].Rows[I];
				TopicCollection=new ValviNix.BBS.Components.ValviNixTopicList();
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
				// The new-topic icon is shown only when settings entry 50 names an image and the
				// topic is younger than entry 49 minutes. For example, with 49 set to "30", a
				// topic posted 10 minutes ago gets the icon.
				if(ValviNixBBS_Forum.Forum_Setting[50].Trim()!="" && Convert.ToInt32(sTimeSpan.TotalMinutes)<int.Parse(ValviNixBBS_Forum.Forum_Setting[49]))
					TopicCollection.TopicNewIco="<img src=\""+ValviNix.BBS.Globals.ValviNixSkin.GetImages()+ValviNixBBS_Forum.Forum_Setting[50]+"\" border=\"0\" align=\"absmiddle\" title=\""+ValviNixBBS_Forum.Forum_Setting[49]+"分钟内的帖子\">";
				TopicCollections.Add(TopicCollection);
			}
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
			ValviNix.UBB.ValviNixUBB UBB=new ValviNix.UBB.ValviNixUBB();
			Globals.SQLQuery++;
			ValviNix.BBS.Components.ValviNixTopicCollection PostCollections=new ValviNix.BBS.Components.ValviNixTopicCollection();
			ValviNix.BBS.Components.ValviNixPost PostCollection=null;
			string aBgColor="TableBody2";
			string PostTableName=QuoteTableName(PostTable);

			// Every call adds one to the topic's read count, including each page turn.
			string sSQL="Update ValviNixTopic Set ReadCount=ReadCount+1 Where TopicID="+TopicID;
			this.ExecuteNonQuery(sSQL);

			// SkinType 1 shows one post. When TopicID equals PostID, that post is the topic's root
			// post (ParentID 0). Otherwise it is the post with that PostID. Other skins list all
			// posts of the topic in PostID order, one page at a time.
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
				// The renderer gets the current colour before it is toggled, so the first row uses
				// TableBody2 and later rows alternate with TableBody1.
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
				// Posts with no stored UBBCodes are rendered in the older mode, with a last
				// argument of 1. Newer posts pass their codes, table and topic to the renderer
				// first.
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
				if(!theRow.IsNull(34)) PostCollection.UserIM=theRow[34].ToString().Split(new char [1]{'|'});
				if(!theRow.IsNull(35))
				{
					PostCollection.UserSign=(string)theRow[35];
					// A signature that is empty or a single space is kept as stored and not
					// rendered.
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
			theRow=null;PostData.Clear();PostData.Dispose();PostData=null;
			PostCollection=null;UBB=null;
			// SkinType 1 always shows a single post, so the count is fixed at 1 and no count query
			// is run.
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

		///	<summary>
		///	转义SQL字符串中的单引号
		///	</summary>
		private static string EscapeSqlQuote(string value)
		{
			// A null value becomes empty text. Single quotes are doubled so the value stays inside
			// its SQL literal. For example, "O'Neil" becomes "O''Neil".
			if(value==null) return "";
			return value.Replace("'","''");
		}

		///	<summary>
		///	将表名作为带方括号的标识符引用
		///	</summary>
		private static string QuoteTableName(string name)
		{
			// One pair of outer brackets is removed, and any ']' inside is doubled before the name
			// is wrapped again. For example, "[Post]" gives "[Post]" and "a]b" gives "[a]]b]". A
			// null name gives "[]".
			string tableName=(name==null)?"":name.Trim();
			if(tableName.Length>=2 && tableName.StartsWith("[") && tableName.EndsWith("]"))
				tableName=tableName.Substring(1,tableName.Length-2);
			return "["+tableName.Replace("]","]]")+"]";
		}

	}
}
