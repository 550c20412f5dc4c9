/*
 * Writes user-group and user-grade rows of the forum database and keeps the cached group data in
 * step with them. Most methods build SQL text, pass string values through SafeSql, and run it
 * through the BaseData helpers ExecuteNonQuery, ExecuteScalar and ExecuteReader; DeleteGroup uses
 * OleDb parameters instead. Groups are rows with ParentID 0, as AddUserGroup writes them, and
 * grades are rows whose ParentID holds their group's UserGroupID. Per-forum overrides live in
 * ValviNixSpecil, with SpecilType 1 for a group and 0 for a user, and each forum's CustomSetting
 * comma list records which group IDs, or 0 for users, have one. After a write, the methods drop
 * the "UserGroupCollection" cache entry, and many also reload group or forum data through
 * Globals.Globals.IHDLabBBS so that later reads see the change.
 */
using System;
using System.Data;
using System.Data.OleDb;
using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;
using ValviNix.Config;
using ValviNix.ValviNixCache;

namespace ValviNix.BBS.Data.Admin
{
	public class ValviNixUserGroup : BaseData
	{
		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal; for example,
		/// it's becomes it''s. A null input returns null, and C# concatenation then inserts it as
		/// an empty string.
		/// </summary>
		private static string SafeSql(string value)
		{
			if(value==null)
				return null;
			return value.Replace("'","''");
		}
		public bool EditUserGroup(int UserGroupID,string UserGroupSetting,string UserGroupPic,string UserGroupName)
		{
			// Only the string values pass through SafeSql; UserGroupID is an int, so it goes into
			// the text as digits.
			string SqlStrUserGroup="Update ValviNixUserGroups Set UserGroupName='"+SafeSql(UserGroupName)+"',UserGroupSetting='"+SafeSql(UserGroupSetting)+"',UserGroupPic='"+SafeSql(UserGroupPic)+"' Where UserGroupID="+UserGroupID;
			ExecuteNonQuery(SqlStrUserGroup);
			// The cache entry is removed before UserGroupSetting() reloads, so the reload cannot
			// pick up the stale collection.
			ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
			Globals.Globals.IHDLabBBS.UserGroupSetting();
			return true;
		}
		public bool ForumUserGroupSetting(int userGroupID,int forumID,string userGroupSetting,bool isCustom)
		{
			string SqlStr="";
			// When isCustom is true, the setting is stored only in a group override row for this
			// forum, and the group's own UserGroupSetting stays unchanged. When it is false, the
			// override is removed and the setting is written to the group row instead.
			if(isCustom)
			{
				// Group overrides share the ValviNixSpecil table with user overrides; the UserID
				// column holds the group ID, and SpecilType=1 separates them from per-user rows.
				SqlStr="Select SpecilID From ValviNixSpecil Where UserID="+userGroupID+" And ForumID="+forumID+" And SpecilType=1";
				object objSpecilID=ExecuteScalar(SqlStr);
				// A null or empty result means no override exists yet, so one is inserted;
				// otherwise the existing row, found by its SpecilID, is updated.
				if(objSpecilID==null || objSpecilID.ToString()=="")
				{
					objSpecilID=null;
					SqlStr="Insert Into ValviNixSpecil (UserID,ForumID,Specil_Setting,SpecilType) Values ("+userGroupID+","+forumID+",'"+SafeSql(userGroupSetting)+"',1)";
					ExecuteNonQuery(SqlStr);
					SqlStr="Select CustomSetting From ValviNixForum Where ForumID="+forumID;
					objSpecilID=ExecuteScalar(SqlStr);
					if(objSpecilID!=null)
					{
						if(objSpecilID.ToString()!="")
						{
							string customSetting=objSpecilID.ToString();
							// Padding both sides with commas makes the match whole-entry only.
							// With CustomSetting "3,11" and group 1, the search is for ",1," in
							// ",3,11,", which fails, so CustomSetting becomes "1,3,11". Without
							// the padding, "1" would falsely match inside "11".
							if((","+customSetting+",").IndexOf(","+userGroupID.ToString()+",")==-1)
							{
								customSetting=userGroupID+","+customSetting;
								SqlStr="Update ValviNixForum Set CustomSetting='"+SafeSql(customSetting)+"' Where ForumID="+forumID;
								ExecuteNonQuery(SqlStr);
								// Caches are refreshed only when CustomSetting actually changes.
								// If the group is already listed, only the override row was
								// written.
								ForumContext.UpdateCache();
								ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
								Globals.Globals.IHDLabBBS.LoadAllForum();
							}
						}
						else
						{
							// A forum whose CustomSetting is empty or null starts its list with
							// just this group's ID.
							string customSetting1=userGroupID.ToString();
							SqlStr="Update ValviNixForum Set CustomSetting='"+customSetting1+"' Where ForumID="+forumID;
							ExecuteNonQuery(SqlStr);
							ForumContext.UpdateCache();
							ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
							Globals.Globals.IHDLabBBS.LoadAllForum();
						}
					}
					else
					{
						string customSetting1=userGroupID.ToString();
						SqlStr="Update ValviNixForum Set CustomSetting='"+customSetting1+"' Where ForumID="+forumID;
						ExecuteNonQuery(SqlStr);
						ForumContext.UpdateCache();
						ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
						Globals.Globals.IHDLabBBS.LoadAllForum();
					}
					objSpecilID=null;
				}
				else
				{
					// objSpecilID still holds the value read from ExecuteScalar, so its ToString()
					// is the SpecilID of the override row being updated.
					SqlStr="Update ValviNixSpecil Set Specil_Setting='"+SafeSql(userGroupSetting)+"' Where SpecilID="+objSpecilID.ToString();
					ExecuteNonQuery(SqlStr);
					SqlStr="Select CustomSetting From ValviNixForum Where ForumID="+forumID;
					objSpecilID=ExecuteScalar(SqlStr);
					if(objSpecilID!=null)
					{
						if(objSpecilID.ToString()!="")
						{
							string customSetting=objSpecilID.ToString();
							if((","+customSetting+",").IndexOf(","+userGroupID.ToString()+",")==-1)
							{
								customSetting=userGroupID+","+customSetting;
								SqlStr="Update ValviNixForum Set CustomSetting='"+SafeSql(customSetting)+"' Where ForumID="+forumID;
								ExecuteNonQuery(SqlStr);
								ForumContext.UpdateCache();
								ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
								Globals.Globals.IHDLabBBS.LoadAllForum();
							}
						}
						else
						{
							string customSetting1=userGroupID.ToString();
							SqlStr="Update ValviNixForum Set CustomSetting='"+customSetting1+"' Where ForumID="+forumID;
							ExecuteNonQuery(SqlStr);
							ForumContext.UpdateCache();
							ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
							Globals.Globals.IHDLabBBS.LoadAllForum();
						}
					}
					else
					{
						string customSetting1=userGroupID.ToString();
						SqlStr="Update ValviNixForum Set CustomSetting='"+customSetting1+"' Where ForumID="+forumID;
						ExecuteNonQuery(SqlStr);
						ForumContext.UpdateCache();
						ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
						Globals.Globals.IHDLabBBS.LoadAllForum();
					}
					objSpecilID=null;
				}
			}
			else
			{
				// Deletes any group override for this forum first. The CustomSetting list is then
				// trimmed to match.
				SqlStr="Delete From ValviNixSpecil Where UserID="+userGroupID+" And ForumID="+forumID+" And SpecilType=1";
				ExecuteNonQuery(SqlStr);
				SqlStr="Select CustomSetting From ValviNixForum Where ForumID="+forumID;
				object obj=ExecuteScalar(SqlStr);
				if(obj!=null && obj.ToString()!="")
				{
					string customSetting=obj.ToString();
					if((","+customSetting+",").IndexOf(","+userGroupID.ToString()+",")>-1)
					{
						// Rebuilds the list without this group's ID. For example, "5,3,7" with
						// group 3 splits into 5, 3 and 7, and the loop keeps 5 and 7 to give
						// "5,7". If the only entry is removed, the result is an empty string.
						string[] temp_arr=customSetting.Split(',');
						customSetting="";
						for(int i=0;i<temp_arr.Length;i++)
						{
							if(temp_arr[i]!=userGroupID.ToString())
							{
								if(customSetting=="")
									customSetting=temp_arr[i];
								else
									customSetting=customSetting+","+temp_arr[i];
							}
						}
						temp_arr=null;
						SqlStr="Update ValviNixForum Set CustomSetting='"+SafeSql(customSetting)+"' Where ForumID="+forumID;
						ExecuteNonQuery(SqlStr);
						ForumContext.UpdateCache();
						ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
						Globals.Globals.IHDLabBBS.LoadAllForum();
					}
				}
				obj=null;

				// Runs in the non-custom case whether or not an override existed, so the given
				// setting becomes the group's general setting.
				SqlStr="Update ValviNixUserGroups Set UserGroupSetting='"+SafeSql(userGroupSetting)+"' Where UserGroupID="+userGroupID;
				ExecuteNonQuery(SqlStr);
				ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
				ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
				Globals.Globals.IHDLabBBS.UserGroupSetting();
			}
			return true;
		}
		public void Grade_Add(ValviNixUserGrade userGrade)
		{
			string SqlStr="";
			string strUserGroupName="";
			string strUserGroupSetting="";
			string strUserGroupPic="";
			// Copies the parent group's name, setting and picture into the new grade. If no row
			// matches ParentID, the three strings stay empty and the insert still runs.
			SqlStr="Select UserGroupName,UserGroupSetting,UserGroupPic From ValviNixUserGroups Where UserGroupID="+userGrade.ParentID;
			IDataReader dr=ExecuteReader(SqlStr);
			if(dr.Read())
			{
				strUserGroupName=dr.GetString(0);
				strUserGroupSetting=dr.GetString(1);
				strUserGroupPic=dr.GetString(2);
			}
			dr.Close();
			// A grade row has IsDefault 0 and starts hidden with IsShow 0. Its LeastPost and
			// ParentID come from userGrade.
			SqlStr="Insert Into ValviNixUserGroups (UserGroupName,UserGradeName,UserGroupSetting,UserGradePic,IsDefault,LeastPost,ParentID,UserGroupPic,IsShow) Values ('"+SafeSql(strUserGroupName)+"','"+SafeSql(userGrade.UserGradeName)+"','"+SafeSql(strUserGroupSetting)+"','"+SafeSql(userGrade.UserGradePic)+"',0,"+userGrade.LeastPost+","+userGrade.ParentID+",'"+SafeSql(strUserGroupPic)+"',0)";
			ExecuteNonQuery(SqlStr);
			ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
			ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
			Globals.Globals.IHDLabBBS.UserGroupSetting();

			ValviNixUsers valvinixUsers=new ValviNixUsers();
			// Reads the current user only to fill in the log author after the insert. This logging
			// is separate from the grade write and runs after the caches are refreshed.
			Components.ValviNixUser valvinixUser=valvinixUsers.GetUser;
			valvinixUsers=null;

			ValviNixLog valvinixLog=new ValviNixLog();
			ValviNix.BBS.Components.ValviNixLog log=new ValviNix.BBS.Components.ValviNixLog();
			log.LogType=1;
			log.PostID=0;
			log.ForumID=0;
			log.Oobject=Config.Config.CurrentPageName();
			log.Author=valvinixUser.UserName;
			log.AuthorIP=Config.Config.UserTrueIP();
			log.Content="添加用户等级"+userGrade.UserGradeName+"成功。";
			valvinixLog.InsertLog(log);

			log=null;
			valvinixLog=null;
			valvinixUser=null;
		}
		public System.Collections.ArrayList Grade_List()
		{
			ValviNixUserGrade userGrade=null;

			System.Collections.ArrayList al=new System.Collections.ArrayList();
			// Sorting by ParentID puts the groups (ParentID 0) ahead of the grades, and grades of
			// the same group come out together in UserGroupID order.
			string SqlStr="Select UserGroupID,UserGradeName,UserGradePic,LeastPost,ParentID,UserGroupName,UserGroupPic,IsShow From ValviNixUserGroups Order By ParentID,UserGroupID,LeastPost Desc";
			IDataReader dr=ExecuteReader(SqlStr);
			while(dr.Read())
			{
				userGrade=new ValviNixUserGrade();
				userGrade.UserGroupID=dr.GetInt32(0);
				userGrade.UserGradeName=dr.GetString(1);
				userGrade.UserGradePic=dr.GetString(2);
				userGrade.LeastPost=dr.GetInt32(3);
				userGrade.ParentID=dr.GetInt32(4);
				userGrade.UserGroupName=dr.GetString(5);
				userGrade.UserGroupPic=dr.GetString(6);
				// IsShow is read as a byte, so the column must hold a byte-sized value. Grade_Add
				// and Grade_Press only write 0 or 1.
				userGrade.IsShow=dr.GetByte(7);
				al.Add(userGrade);
			}
			dr.Close();
			userGrade=null;
			return al;
		}
		public bool Grade_Press(int UserGroupID,string UserGroupSetting,bool isCustom,string userGradeName,int parentID)
		{
			string SqlStr="";
			// isCustom true makes the grade visible and moves every user whose UserGrade text
			// equals userGradeName into the grade's own UserGroupID. false hides it and moves
			// those users back to parentID. Users are matched by grade name, not by ID.
			if(isCustom)
			{
				SqlStr="Update ValviNixUserGroups Set IsShow=1,UserGroupSetting='"+SafeSql(UserGroupSetting)+"' Where UserGroupID="+UserGroupID;
				ExecuteNonQuery(SqlStr);
				SqlStr="Update ValviNixUser Set UserGroupID="+UserGroupID+" Where UserGrade='"+SafeSql(userGradeName)+"'";
				ExecuteNonQuery(SqlStr);
			}
			else
			{
				SqlStr="Update ValviNixUserGroups Set IsShow=0,UserGroupSetting='"+SafeSql(UserGroupSetting)+"' Where UserGroupID="+UserGroupID;
				ExecuteNonQuery(SqlStr);
				SqlStr="Update ValviNixUser Set UserGroupID="+parentID+" Where UserGrade='"+SafeSql(userGradeName)+"'";
				ExecuteNonQuery(SqlStr);
			}
			// Only the cache entry is dropped here; unlike Grade_Save, this method does not call
			// UserGroupSetting() to reload.
			ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
			return true;
		}
		/// <summary>
		/// The arrays are parallel to userGroupID. The group rows come first and post no LeastPost
		/// or ParentID, so they update only name and picture. The grade rows after them also set
		/// LeastPost and ParentID, taken from leastPost and parentID at index i-groups. A
		/// non-numeric entry makes int.Parse throw and stops the loop, leaving the earlier rows
		/// already written.
		/// </summary>
		public void Grade_Save(string[] userGroupID,string[] userGradeName,string[] leastPost,string[] userGradePic,string[] parentID)
		{
			string SqlStr="";
			// The number of group rows is the difference in array lengths. For example, 6 IDs and
			// 4 leastPost entries give groups=2: indexes 0 and 1 update name and picture, and
			// index 2 takes leastPost[0] and parentID[0].
			int groups=userGroupID.Length-leastPost.Length;
			for(int i=0;i<userGroupID.Length;i++)
			{
				if(i<groups)
				{
					// userGroupID entries are parsed with int.Parse rather than quoted, so only
					// numbers reach the SQL text.
					SqlStr="Update ValviNixUserGroups Set UserGradeName='"+SafeSql(userGradeName[i])+"',UserGradePic='"+SafeSql(userGradePic[i])+"' Where UserGroupID="+int.Parse(userGroupID[i]);
				}
				else
				{
					SqlStr="Update ValviNixUserGroups Set UserGradeName='"+SafeSql(userGradeName[i])+"',UserGradePic='"+SafeSql(userGradePic[i])+"',LeastPost="+int.Parse(leastPost[i-groups])+",ParentID="+int.Parse(parentID[i-groups])+" Where UserGroupID="+int.Parse(userGroupID[i]);
				}
				ExecuteNonQuery(SqlStr);
			}
			ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
			ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
			Globals.Globals.IHDLabBBS.UserGroupSetting();
		}
		/// <summary>
		/// Per-user counterpart of ForumUserGroupSetting. The override row uses SpecilType=0 with
		/// the user's ID. The forum's CustomSetting list gets the single entry 0, which marks that
		/// user overrides exist, rather than the user's ID.
		/// </summary>
		public bool UserCustomSetting(int userID,int forumID,string userGroupSetting,bool isCustom)
		{
			string SqlStr="";
			if(isCustom)
			{
				SqlStr="Select SpecilID From ValviNixSpecil Where UserID="+userID+" And ForumID="+forumID+" And SpecilType=0";
				object objSpecilID=ExecuteScalar(SqlStr);
				if(objSpecilID==null || objSpecilID.ToString()=="")
				{
					objSpecilID=null;
					SqlStr="Insert Into ValviNixSpecil (UserID,ForumID,Specil_Setting,SpecilType) Values ("+userID+","+forumID+",'"+SafeSql(userGroupSetting)+"',0)";
					ExecuteNonQuery(SqlStr);
					SqlStr="Select CustomSetting From ValviNixForum Where ForumID="+forumID;
					objSpecilID=ExecuteScalar(SqlStr);
					if(objSpecilID!=null)
					{
						if(objSpecilID.ToString()!="")
						{
							string customSetting=objSpecilID.ToString();
							// The same comma padding as in ForumUserGroupSetting: ",0," matches a
							// whole 0 entry but not, for example, 10 or 20.
							if((","+customSetting+",").IndexOf(",0,")==-1)
							{
								customSetting="0,"+customSetting;
								SqlStr="Update ValviNixForum Set CustomSetting='"+SafeSql(customSetting)+"' Where ForumID="+forumID;
								ExecuteNonQuery(SqlStr);
								ForumContext.UpdateCache();
								ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
								Globals.Globals.IHDLabBBS.LoadAllForum();
							}
						}
						else
						{
							// An empty or missing list becomes just "0".
							string customSetting1="0";
							SqlStr="Update ValviNixForum Set CustomSetting='"+customSetting1+"' Where ForumID="+forumID;
							ExecuteNonQuery(SqlStr);
							ForumContext.UpdateCache();
							ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
							Globals.Globals.IHDLabBBS.LoadAllForum();
						}
					}
					else
					{
						string customSetting1="0";
						SqlStr="Update ValviNixForum Set CustomSetting='"+customSetting1+"' Where ForumID="+forumID;
						ExecuteNonQuery(SqlStr);
						ForumContext.UpdateCache();
						ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
						Globals.Globals.IHDLabBBS.LoadAllForum();
					}
					objSpecilID=null;
				}
				else
				{
					// The existing SpecilType=0 row for this user and forum keeps its SpecilID,
					// and only its setting text is replaced.
					SqlStr="Update ValviNixSpecil Set Specil_Setting='"+SafeSql(userGroupSetting)+"' Where SpecilID="+objSpecilID.ToString();
					ExecuteNonQuery(SqlStr);
					SqlStr="Select CustomSetting From ValviNixForum Where ForumID="+forumID;
					objSpecilID=ExecuteScalar(SqlStr);
					if(objSpecilID!=null)
					{
						if(objSpecilID.ToString()!="")
						{
							string customSetting=objSpecilID.ToString();
							if((","+customSetting+",").IndexOf(",0,")==-1)
							{
								customSetting="0,"+customSetting;
								SqlStr="Update ValviNixForum Set CustomSetting='"+SafeSql(customSetting)+"' Where ForumID="+forumID;
								ExecuteNonQuery(SqlStr);
								ForumContext.UpdateCache();
								ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
								Globals.Globals.IHDLabBBS.LoadAllForum();
							}
						}
						else
						{
							string customSetting1="0";
							SqlStr="Update ValviNixForum Set CustomSetting='"+customSetting1+"' Where ForumID="+forumID;
							ExecuteNonQuery(SqlStr);
							ForumContext.UpdateCache();
							ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
							Globals.Globals.IHDLabBBS.LoadAllForum();
						}
					}
					else
					{
						string customSetting1="0";
						SqlStr="Update ValviNixForum Set CustomSetting='"+customSetting1+"' Where ForumID="+forumID;
						ExecuteNonQuery(SqlStr);
						ForumContext.UpdateCache();
						ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
						Globals.Globals.IHDLabBBS.LoadAllForum();
					}
					objSpecilID=null;
				}
			}
			else
			{
				// When isCustom is false, this user's override for the forum is removed. Unlike
				// the group version, this branch never writes userGroupSetting anywhere.
				SqlStr="Delete From ValviNixSpecil Where UserID="+userID+" And ForumID="+forumID+" And SpecilType=0";
				ExecuteNonQuery(SqlStr);
				SqlStr="Select CustomSetting From ValviNixForum Where ForumID="+forumID;
				object obj=ExecuteScalar(SqlStr);
				if(obj!=null && obj.ToString()!="")
				{
					string customSetting=obj.ToString();
					// The list is rewritten only when it contains a whole 0 entry; otherwise
					// CustomSetting and the caches are left as they are.
					if((","+customSetting+",").IndexOf(",0,")>-1)
					{
						string[] temp_arr=customSetting.Split('|');
						customSetting="";
						for(int i=0;i<temp_arr.Length;i++)
						{
							if(temp_arr[i]!="0")
							{
								if(customSetting=="")
									customSetting=temp_arr[i];
								else
									customSetting=customSetting+","+temp_arr[i];
							}
						}
						temp_arr=null;
						SqlStr="Update ValviNixForum Set CustomSetting='"+SafeSql(customSetting)+"' Where ForumID="+forumID;
						ExecuteNonQuery(SqlStr);
						ForumContext.UpdateCache();
						ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
						Globals.Globals.IHDLabBBS.LoadAllForum();
					}
				}
				obj=null;
			}
			return true;
		}
		public bool AddUserGroup(string UserGroupSetting,string UserGroupPic,string UserGroupName)
		{
			// A new top-level group uses its own name as its grade name and starts visible and
			// marked default. It has picture "level0.gif", LeastPost -1 and ParentID 0, which is
			// what puts it among the groups in Grade_List ordering.
			string SqlStrUserGroup="Insert Into ValviNixUserGroups (UserGroupName,UserGradeName,UserGroupSetting,UserGradePic,IsDefault,LeastPost,ParentID,UserGroupPic,IsShow) Values ('"+SafeSql(UserGroupName)+"','"+SafeSql(UserGroupName)+"','"+SafeSql(UserGroupSetting)+"','level0.gif',1,-1,0,'"+SafeSql(UserGroupPic)+"',1)";
			ExecuteNonQuery(SqlStrUserGroup);
			// Only the cache entry is dropped here. UserGroupSetting() is not called, unlike in
			// EditUserGroup.
			ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
			return true;
		}
		public bool CheckGroupNameVoid(string userGroupName)
		{
			// Returns true when no group has this exact name, so a caller can treat true as "name
			// is free".
			string SqlStr="Select UserGroupID From ValviNixUserGroups Where UserGroupName='"+SafeSql(userGroupName)+"'";
			int result=0;
			try
			{
				// If the scalar cannot be cast to int, for example when it is null, the cast
				// throws. The catch then sets 0, so the name is reported as free.
				result=(int)ExecuteScalar(SqlStr);
			}
			catch
			{
				result=0;
			}
			if(result==0)
				return true;
			else
				return false;
		}
		/// <summary>
		/// Deletes a group with its grades and its per-forum overrides. Its members, in the group
		/// or in one of its grades, go back to the registered users (group 4) under that group's
		/// name, grade and picture.
		/// </summary>
		public void DeleteGroup(int userGroupID)
		{
			// Reads the fourth entry of the loaded group collection (index 3) for the name and
			// picture that moved users receive. The update itself hard-codes UserGroupID=4, and
			// the two must name the same group.
			BaseUserGroup registered=(BaseUserGroup)Globals.Globals.IHDLabBBS.ValviNixUserGroups()[3];
			OleDbParameter[] param={MakeInParam("@UserGroup",registered.UserGroupName),MakeInParam("@UserGrade",registered.UserGroupName),
				MakeInParam("@UserGradePic",registered.UserGradePic),MakeInParam("@UserGroupID",userGroupID),MakeInParam("@ParentID",userGroupID)};
			// Users must be moved before the groups are deleted. The subquery reads
			// ValviNixUserGroups, so after the delete it would match nothing and the members would
			// keep a missing group ID.
			ExecuteNonQuery(param,"Update ValviNixUser Set UserGroupID=4,UserGroup=@UserGroup,UserGrade=@UserGrade,UserGradePic=@UserGradePic Where UserGroupID In (Select UserGroupID From ValviNixUserGroups Where UserGroupID=@UserGroupID Or ParentID=@ParentID)");
			// One statement removes the group row and every grade whose ParentID points to it.
			ExecuteNonQuery(new OleDbParameter[]{MakeInParam("@UserGroupID",userGroupID),MakeInParam("@ParentID",userGroupID)},"Delete From ValviNixUserGroups Where UserGroupID=@UserGroupID Or ParentID=@ParentID");
			// Only group overrides, SpecilType 1, are deleted. Their UserID column holds the group
			// ID, so user overrides with SpecilType 0 are untouched.
			ExecuteNonQuery(new OleDbParameter[]{MakeInParam("@UserID",userGroupID)},"Delete From ValviNixSpecil Where UserID=@UserID And SpecilType=1");
			ValviNixCache.ValviNixCache.RemoveObject("UserGroupCollection");
			Globals.Globals.IHDLabBBS.UserGroupSetting();
		}
		public ValviNixUserGroup()
		{
		}
	}
}
