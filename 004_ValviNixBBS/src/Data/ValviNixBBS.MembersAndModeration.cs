/*
 * Data access for a bulletin board over OleDb, covering member password recovery, profile saves,
 * private messages, friends, online state, the event log, topic and post moderation, the recycle
 * bin, pinning and moderator lists. Nearly every public method first raises the shared
 * Globals.SQLQuery counter. It then builds parameterised SQL with IntArg, TextArg and MemoArg and
 * runs it through RunSql, ScalarInt, ExecuteReader or DataSet. Afterwards it refreshes the caches
 * it touched: the user cache, ForumContext, LoadAllForum or a named ValviNixCache entry. Recycled
 * topics and posts are marked with ForumID 555, and the board they came from is kept in IsLocked
 * so they can be moved back. Post table names reach SQL text only after PostTableByName matches
 * them against ValviNixList.
 */
namespace ValviNix.BBS.Data {
  using System.Collections;
  using System.Data;
  using System.Data.OleDb;
  using ValviNix.BBS.Components;
  using ValviNix.BBS.Enum;
  using ValviNix.BBS.Globals;
  using System;
  using System.Web;

  public partial class ValviNixBBS : BaseData, IHDLabBBS {
    #region 用户取回密码
    /// <summary>
    /// One entry point serves every step of password recovery, chosen by mode. The read steps
    /// return a joined string, or "" when no user row is found. The update steps return "" and
    /// expect UserName to carry "name$value".
    /// </summary>
    public string ValviNixGetLostQuestion(string UserName, GetPassMode mode) {
      Globals.SQLQuery ++;
      string strSql = "";
      string sResult = "";
      IDataReader dr = null;
      switch (mode) {
        case GetPassMode.Step1:
          strSql = "Select UserQuestion,UserGroupID From ValviNixUser Where UserName=@UserName";
          dr = ExecuteReader(MakeInParam("@UserName", OleDbType.VarChar, 50, UserName), strSql, false);
          // Only the first matching row is read. The question and group come back joined by '|',
          // for example "Pet?|5".
          if (dr.Read()) 
            sResult = dr.GetString(0) + "|" + dr[1].ToString();
          dr.Close();
          break;
        case GetPassMode.Step2:
          strSql = "Select UserAnswer,UserLastLogin,UserToday From ValviNixUser Where UserName=@UserName";
          dr = ExecuteReader(MakeInParam("@UserName", OleDbType.VarChar, 50, UserName), strSql, false);
          if (dr.Read())
            sResult = dr.GetString(0) + "$" + dr.GetDateTime(1).ToString() + "$" + dr.GetString(2);
          dr.Close(); 
          break;
        case GetPassMode.Step3:
          strSql = "Select UserEmail From ValviNixUser Where UserName=@UserName";
          // The scalar is cast straight to string. The email column must therefore hold text, or
          // the query must return no value.
          sResult = (string)ExecuteScalar(MakeInParam("@UserName", OleDbType.VarChar, 50, UserName), strSql, false);
          break;
        case GetPassMode.ModifyPass:
          // UserName must be "name$newPassword". Without a '$', modify[1] throws
          // IndexOutOfRangeException. A name that itself contains '$' would be split at the wrong
          // place.
          string[] modify = UserName.Split('$');
          OleDbParameter[] paramModify =
					  {
						  MakeInParam("@UserPassword", OleDbType.VarChar, 50, modify[1]),
						  MakeInParam("@UserName", OleDbType.VarChar, 50, modify[0])
					  };
          strSql = "Update ValviNixUser Set UserPassword=@UserPassword Where UserName=@UserName";
          ExecuteNonQuery(paramModify, strSql, false);
          modify = null;
          paramModify = null;
          break;
        case GetPassMode.UpdateUser:
          // Same "name$value" layout as ModifyPass. Here the value is the whole UserToday string.
          string[] update = UserName.Split('$');
          OleDbParameter[] paramUpdate =
					  {
						  MakeInParam("@UserToday", OleDbType.VarChar, 255, update[1]),
						  MakeInParam("@UserName", OleDbType.VarChar, 50, update[0])
					  };
          strSql ="Update ValviNixUser Set UserToday=@UserToday Where UserName=@UserName";
          ExecuteNonQuery(paramUpdate, strSql, false);
          update = null;
          paramUpdate = null;
          break;
        case GetPassMode.UpdateUserLastLogin:
          string[] updateLast = UserName.Split('$');
          OleDbParameter[] paramUpdateLast =
					  {
						  MakeInParam("@UserToday", OleDbType.VarChar, 255, updateLast[1]),
						  MakeInParam("@UserName", OleDbType.VarChar, 50, updateLast[0])
					  };
          // Unlike UpdateUser, this also stamps UserLastLogin with the database clock through
          // Now().
          strSql = "Update ValviNixUser Set UserToday=@UserToday,UserLastLogin=Now() Where UserName=@UserName";
          ExecuteNonQuery(paramUpdateLast, strSql, false);
          updateLast = null;
          paramUpdateLast = null;
          break;
      }
      return sResult;
    }
    #endregion

    #region 用户密码更新
    /// <summary>
    /// The password is replaced only when the name and security answer match a row whose
    /// UserGroupID is 4 or more. Groups 1 to 3, the staff ranks (see UpdateUserState), get false
    /// and cannot reset their password this way. Example: the answer matches and the group is 5, so
    /// the password is updated and the method returns true. With group 2 it returns false and
    /// nothing changes.
    /// </summary>
    public bool ValviNixActivePass(string UserName, string UserPassword, string UserAnswer) {
      Globals.SQLQuery ++;
      String strSql = "Select UserGroupID From ValviNixUser Where UserName=@UserName And UserAnswer=@UserAnswer";
      OleDbParameter[] param =
					{
						MakeInParam("@UserName", OleDbType.VarChar, 50, UserName),
						MakeInParam("@UserAnswer", OleDbType.VarChar, 50, UserAnswer)
					};
      object obj = ExecuteScalar(param, strSql, false);
      // A missing row gives null. A NULL column gives DBNull, whose ToString() is "", so both
      // cases end here as a failed check.
      if (obj == null || obj.ToString() == "") 
        return false;
      else {
        // The unboxing cast needs UserGroupID to come back as a 32-bit integer. Any other numeric
        // type throws InvalidCastException.
        int iResult = (int)obj;
        if (iResult < 4)
          return false;
        else {
          // The answer is repeated in the WHERE clause, so the update can only touch the row that
          // passed the check above.
          strSql = "Update ValviNixUser Set UserPassword=@UserPassword Where UserName=@UserName And UserAnswer=@UserAnswer";
          OleDbParameter[] param2 =
					{
						MakeInParam("@UserPassword", OleDbType.VarChar, 50, UserPassword),
						MakeInParam("@UserName", OleDbType.VarChar, 50, UserName),
						MakeInParam("@UserAnswer", OleDbType.VarChar, 50, UserAnswer)
					};
          param = param2;
          ExecuteNonQuery(param, strSql, false);
          return true;
        }
      }
    }
    #endregion

    #region 用户管理
    /// <summary>
    /// With IsAdmin the whole row is rewritten, including name, group, counters, lock and VIP
    /// fields. Otherwise only the profile fields a member may change are written. The result is
    /// true whenever no exception is thrown. Array properties are stored joined with '|';
    /// ValviNixTopList, for example, splits UserIM back on '|'.
    /// </summary>
    public bool ValviNixSaveUserModify(ValviNixUser user, bool IsAdmin) {
      Globals.SQLQuery ++;
      String strSql ="";
      if (IsAdmin) {
        OleDbParameter[] param = null;
        // The parameter array below lists one entry per placeholder in the same order as this
        // text. OleDbCommand binds text-command parameters by position, not by name.
        strSql = "Update ValviNixUser Set UserName=@UserName,UserPassword=@UserPassword,UserEmail=@UserEmail,UserSex=@UserSex,UserQuestion=@UserQuestion,UserAnswer=@UserAnswer";
        strSql += ",UserRegTime=@UserRegTime,UserLastLogin=@UserLastLogin,UserLoginNum=@UserLoginNum,UserLastIP=@UserLastIP,UserIsLocked=@UserIsLocked,UserFace=@UserFace";
        strSql += ",FaceWidth=@FaceWidth,FaceHeight=@FaceHeight,UserBirthday=@UserBirthday,UserGroup=@UserGroup,UserGroupID=@UserGroupID,UserGradePic=@UserGradePic,UserGrade=@UserGrade";
        strSql += ",UserIM=@UserIM,UserSign=@UserSign,UserTitle=@UserTitle,UserClassName=@UserClassName,UserTopicNum=@UserTopicNum,UserPostNum=@UserPostNum,UserBestTopic=@UserBestTopic";
        strSql += ",UserDelTopic=@UserDelTopic,UserMoney=@UserMoney,UserExperience=@UserExperience,UserPower=@UserPower,UserCP=@UserCP,UserPhoto=@UserPhoto,UserFriendGroup=@UserFriendGroup";
        strSql += ",UserInfo=@UserInfo,UserSetting=@UserSetting,UserHidden=@UserHidden,UserSmsList=@UserSmsList,UserToday=@UserToday,UserIsVIP=@UserIsVIP,UserVIPOver=@UserVIPOver";
        strSql += ",UserViews=@UserViews Where UserID=@UserID";
        OleDbParameter[] param2 = {
														 MakeInParam("@UserName", OleDbType.VarChar, 50, user.UserName),
														 MakeInParam("@UserPassword", OleDbType.VarChar, 50, user.UserPassword),
														 MakeInParam("@UserEmail", OleDbType.VarChar, 255, user.UserEmail),
														 MakeInParam("@UserSex", OleDbType.Char, 1, user.UserSex),
														 MakeInParam("@UserQuestion", OleDbType.VarChar, 50, user.UserQuestion),
														 MakeInParam("@UserAnswer", OleDbType.VarChar, 50, user.UserAnswer),
														 MakeInParam("@UserRegTime", OleDbType.Date, 8, user.UserRegTime),
														 MakeInParam("@UserLastLogin", OleDbType.Date, 8, user.UserLastLogin),
														 MakeInParam("@UserLoginNum", OleDbType.Integer, 4, user.UserLoginNum),
														 MakeInParam("@UserLastIP", OleDbType.VarChar, 50, user.UserLastIP),
														 MakeInParam("@UserIsLocked", OleDbType.Char, 1, user.UserIsLocked),
														 MakeInParam("@UserFace", OleDbType.VarChar, 255, user.UserFace),
														 MakeInParam("@FaceWidth", OleDbType.Char, 1, user.FaceWidth),
														 MakeInParam("@FaceHeight", OleDbType.Char, 1, user.FaceHeight),
														 MakeInParam("@UserBirthday", OleDbType.VarChar, 50, user.UserBirthday),
														 MakeInParam("@UserGroup", OleDbType.VarChar, 50, user.UserGroup),
														 MakeInParam("@UserGroupID", OleDbType.Integer, 4, user.UserGroupID),
														 MakeInParam("@UserGradePic", OleDbType.VarChar, 50, user.UserGradePic),
														 MakeInParam("@UserGrade", OleDbType.VarChar, 50, user.UserGrade),
														 MakeInParam("@UserIM", OleDbType.LongVarChar, 10000, String.Join("|", user.UserIM)),
														 MakeInParam("@UserSign", OleDbType.VarChar, 255, user.UserSign),
														 MakeInParam("@UserTitle", OleDbType.VarChar, 50, user.UserTitle),
														 MakeInParam("@UserClassName", OleDbType.VarChar, 50, user.UserClassName),
														 MakeInParam("@UserTopicNum", OleDbType.Integer, 4, user.UserTopicNum),
														 MakeInParam("@UserPostNum", OleDbType.Integer, 4, user.UserPostNum),
														 MakeInParam("@UserBestTopic", OleDbType.Integer, 4, user.UserBestTopic),
														 MakeInParam("@UserDelTopic", OleDbType.Integer, 4, user.UserDelTopic),
														 MakeInParam("@UserMoney", OleDbType.Integer, 4, user.UserMoney),
														 MakeInParam("@UserExperience", OleDbType.Integer, 4, user.UserExperience),
														 MakeInParam("@UserPower", OleDbType.Integer, 4, user.UserPower),
														 MakeInParam("@UserCP", OleDbType.Integer, 4, user.UserCP),
														 MakeInParam("@UserPhoto", OleDbType.VarChar, 255, user.UserPhoto),
														 MakeInParam("@UserFriendGroup", OleDbType.VarChar, 255, user.UserFriendGroup),
														 MakeInParam("@UserInfo", OleDbType.LongVarChar, 10000, String.Join("|", user.UserInfo)),
														 MakeInParam("@UserSetting", OleDbType.VarChar, 255, String.Join("|", user.UserSetting)),
														 MakeInParam("@UserHidden", OleDbType.Char, 1, user.UserHidden),
														 MakeInParam("@UserSmsList", OleDbType.VarChar, 30, String.Join("|", user.UserSmsList)),
														 MakeInParam("@UserToday", OleDbType.VarChar, 255, String.Join("|", user.UserToday)),
														 MakeInParam("@UserIsVIP", OleDbType.Char, 1, user.UserIsVIP),
														 MakeInParam("@UserVIPOver", OleDbType.Date, 8, user.UserVIPOver),
														 MakeInParam("@UserViews", OleDbType.VarChar, 255, user.UserViews),
														 MakeInParam("@UserID", OleDbType.Integer, 4, user.UserID)
														 };
        param = param2;
        ExecuteNonQuery(param, strSql, false);
        param = null;
      }
      else {
        // The member branch leaves out UserName, group, grade, counters, lock, today, message list
        // and VIP columns, so a member's save cannot change them.
        strSql = "Update ValviNixUser Set UserPassword=@UserPassword,UserEmail=@UserEmail,UserSex=@UserSex,UserQuestion=@UserQuestion,UserAnswer=@UserAnswer,UserFace=@UserFace,FaceWidth=@FaceWidth,FaceHeight=@FaceHeight,UserBirthday=@UserBirthday";
        strSql += ",UserIM=@UserIM,UserSign=@UserSign,UserTitle=@UserTitle,UserClassName=@UserClassName,UserPhoto=@UserPhoto,UserInfo=@UserInfo,UserSetting=@UserSetting Where UserID=@UserID";
        OleDbParameter[] paramUser = {
														 MakeInParam("@UserPassword", OleDbType.VarChar, 50, user.UserPassword),
														 MakeInParam("@UserEmail", OleDbType.VarChar, 255, user.UserEmail),
														 MakeInParam("@UserSex", OleDbType.Char, 1, user.UserSex),
														 MakeInParam("@UserQuestion", OleDbType.VarChar, 50, user.UserQuestion),
														 MakeInParam("@UserAnswer", OleDbType.VarChar, 50, user.UserAnswer),
														 MakeInParam("@UserFace", OleDbType.VarChar, 255, user.UserFace),
														 MakeInParam("@FaceWidth", OleDbType.Char, 1, user.FaceWidth),
														 MakeInParam("@FaceHeight", OleDbType.Char, 1, user.FaceHeight),
														 MakeInParam("@UserBirthday", OleDbType.VarChar, 50, user.UserBirthday),
														 MakeInParam("@UserIM", OleDbType.LongVarChar, 10000, String.Join("|", user.UserIM)),
														 MakeInParam("@UserSign", OleDbType.VarChar, 255, user.UserSign),
														 MakeInParam("@UserTitle", OleDbType.VarChar, 50, user.UserTitle),
														 MakeInParam("@UserClassName", OleDbType.VarChar, 50, user.UserClassName),
														 MakeInParam("@UserPhoto", OleDbType.VarChar, 255, user.UserPhoto),
														 MakeInParam("@UserInfo", OleDbType.LongVarChar, 10000, String.Join("|", user.UserInfo)),
														 MakeInParam("@UserSetting", OleDbType.VarChar, 255, String.Join("|", user.UserSetting)),
														 MakeInParam("@UserID", OleDbType.Integer, 4, user.UserID)
														 };
        ExecuteNonQuery(paramUser, strSql, false);
      }    
      // The cache is refreshed under user.UserName. In the admin branch that is the name just
      // written, which may differ from the old one.
      Components.ValviNixUsers.UpdateCacheUser(user.UserName, CacheUserMode.Add);
      return true;
    }
    #endregion

    #region 用户删除短信
    /// <summary>
    /// SmsID is a comma list. Recycle mode deletes the messages for good; every other mode flags
    /// them with IsDel=1, which moves them to the recycle folder. Either way only rows where
    /// UserName is author or recipient are touched. The user's UserSmsList is then rewritten and
    /// the method returns true.
    /// </summary>
    public bool ValviNixDelSms(string SmsID, ReadSmsMode mode, string UserName) {
      Globals.SQLQuery ++;
      string strSql = "";
      // A null list becomes "". Split then yields one empty item, which TryParse rejects like any
      // non-number. Example: "12, x,7" becomes "12,7".
      string[] smsIDs = (SmsID == null ? "" : SmsID).Split(',');
      string safeSmsID = "";
      for (int i=0;i<smsIDs.Length;i++) {
        int id;
        if (int.TryParse(smsIDs[i].Trim(), out id))
          safeSmsID += (safeSmsID == "" ? "" : ",") + id.ToString();
      }
      // With no usable id the list becomes "0", so the In (...) clause is never empty; an empty In
      // () would not be valid SQL.
      if (safeSmsID == "")
        safeSmsID = "0";
      if (mode == ReadSmsMode.Recycle) 
        strSql = "Delete From ValviNixSms Where SmsID In (" + safeSmsID + ") And (Author=@UserName Or Incept=@UserName)";
      else 
        strSql = "Update ValviNixSms Set IsDel=1 Where SmsID In (" + safeSmsID + ") And (Author=@UserName Or Incept=@UserName)"; 
      ExecuteNonQuery(MakeInParam("@UserName", OleDbType.VarChar, 50, UserName), strSql, false);
      // The stored string is "count|newestID|name" (the format RefreshSmsList also writes), built
      // from two separate Admin.ValviNixSms instances.
      string userSmsList = new Admin.ValviNixSms().CountUserSms(UserName).ToString() + "|" + new Admin.ValviNixSms().NewSmsID(UserName).ToString() + "|" + UserName;
      OleDbParameter[] param = {
															 MakeInParam("@UserSmsList", OleDbType.VarChar, 30, userSmsList),
															 MakeInParam("@UserName", OleDbType.VarChar, 50, UserName)
													 };
      strSql="Update ValviNixUser Set UserSmsList=@UserSmsList Where UserName=@UserName";
      ExecuteNonQuery(param, strSql, false);
      Components.ValviNixUsers.UpdateCacheUser(UserName, CacheUserMode.Add);
      return true;
    }
    #endregion

    #region 短信管理
    /// <summary>
    /// Mode picks the folder. InBox is received messages (IsSend=1 to Incept). OutBox is the user's
    /// unsent messages (IsSend=0). IsSend is messages the user has sent. Recycle is flagged
    /// messages that were either the user's unsent ones or received ones. The page query has the
    /// name written into its text, since this DataSet call takes only SQL; the count query takes it
    /// as a parameter except in Recycle.
    /// </summary>
    public ValviNixSmsList ValviNixSmsList(ReadSmsMode mode, int CurrentPage, int PageSize, string UserName) {
      Globals.SQLQuery ++;
      ValviNixSmsList smsList = new ValviNixSmsList();
      ValviNixSms sms = null;
      string strSql = "";
      string strCount = "";
      // Single quotes are doubled so the name stays inside the quoted literal. For example O'Neil
      // becomes 'O''Neil'. A null name becomes "".
      string safeName = UserName == null ? "" : UserName.Replace("'", "''");
      switch (mode) {
        case ReadSmsMode.InBox:
          strSql = "Select SmsID,Author,Incept,SmsTitle,SmsContent,SendTime,IsRead,IsSend,IsDel From ValviNixSms Where Incept='" + safeName + "' And IsSend=1 And IsDel=0 Order By SmsID Desc";
          strCount = "Select Count(*) From ValviNixSms Where Incept=@UserName And IsSend=1 And IsDel=0";
          break;
        case ReadSmsMode.OutBox:
          strSql = "Select SmsID,Author,Incept,SmsTitle,SmsContent,SendTime,IsRead,IsSend,IsDel From ValviNixSms Where Author='" + safeName + "' And IsSend=0 And IsDel=0 Order By SmsID Desc";
          strCount = "Select Count(*) From ValviNixSms Where Author=@UserName And IsSend=0 And IsDel=0";
          break;
        case ReadSmsMode.IsSend:
          strSql = "Select SmsID,Author,Incept,SmsTitle,SmsContent,SendTime,IsRead,IsSend,IsDel From ValviNixSms Where Author='" + safeName + "' And IsSend=1 And IsDel=0 Order By SmsID Desc";
          strCount = "Select Count(*) From ValviNixSms Where Author=@UserName And IsSend=1 And IsDel=0";
          break;
        case ReadSmsMode.Recycle:
          strSql = "Select SmsID,Author,Incept,SmsTitle,SmsContent,SendTime,IsRead,IsSend,IsDel From ValviNixSms Where ((Author='" + safeName + "' And IsSend=0) Or (Incept='" + safeName + "' And IsSend=1)) And IsDel=1 Order By SmsID Desc";
          strCount = "Select Count(*) From ValviNixSms Where ((Author='" + safeName + "' And IsSend=0) Or (Incept='" + safeName + "' And IsSend=1)) And IsDel=1";
          break;
      }
      DataSet ds = DataSet(strSql, "TempSmsList", CurrentPage, PageSize); 
      DataRow row=null;
      // Rows are read from the "TempSmsList" table that DataSet was asked to fill for CurrentPage
      // and PageSize.
      for (int i=0;i<ds.Tables["TempSmsList"].Rows.Count;i++) {
        row = ds.Tables["TempSmsList"].Rows[i];
        sms = new ValviNixSms();
        // The direct casts expect an Int32 id, text columns, a date and byte flags. A NULL in any
        // of these columns throws InvalidCastException.
        sms.SmsID = (int)row[0];
        sms.Author = (string)row[1];
        sms.Incept = (string)row[2];
        sms.SmsTitle = (string)row[3];
        sms.SmsContent = (string)row[4];
        sms.SendTime = (DateTime)row[5];
        sms.IsRead = (byte)row[6];
        sms.IsSend = (byte)row[7];
        sms.IsDel = (byte)row[8];
        smsList.Add(sms);
      }    
      // SmsCount is the folder's total across all pages, not the number of rows in smsList, so a
      // pager can work out the page count from it.
      smsList.SmsCount = (int)ExecuteScalar(MakeInParam("@UserName", OleDbType.VarChar, 50, UserName), strCount, false); //总共消息数
      ds.Clear();
      ds.Dispose();
      ds = null;
      return smsList;
    }
    #endregion

    #region 用户清空收件箱
    /// <summary>
    /// The three live folders are emptied by flagging their messages IsDel=1. Recycle deletes for
    /// good every flagged message where the user is author or recipient. The user's UserSmsList is
    /// then recomputed as in ValviNixDelSms, and the result is true.
    /// </summary>
    public bool ValviNixClearSms(string UserName, ReadSmsMode mode) {
      Globals.SQLQuery ++;
      string strSql = "";
      switch (mode) {
        case ReadSmsMode.InBox:
          strSql = "Update ValviNixSms Set IsDel=1 Where Incept=@UserName And IsSend=1 And IsDel=0";
          break;
        case ReadSmsMode.OutBox:
          strSql = "Update ValviNixSms Set IsDel=1 Where Author=@UserName And IsSend=0 And IsDel=0";
          break;
        case ReadSmsMode.IsSend:
          strSql = "Update ValviNixSms Set IsDel=1 Where Author=@UserName And IsSend=1 And IsDel=0";
          break;
        case ReadSmsMode.Recycle:
          strSql = "Delete From ValviNixSms Where (Author=@UserName Or Incept=@UserName) And IsDel=1";
          break;
      }
      ExecuteNonQuery(MakeInParam("@UserName", OleDbType.VarChar, 50, UserName), strSql, false);
      string userSmsList = new Admin.ValviNixSms().CountUserSms(UserName).ToString() + "|" + new Admin.ValviNixSms().NewSmsID(UserName).ToString() + "|" + UserName;
      OleDbParameter[] param = {
															 MakeInParam("@UserSmsList", OleDbType.VarChar, 30, userSmsList),
															 MakeInParam("@UserName", OleDbType.VarChar, 50, UserName)
													 };
      strSql="Update ValviNixUser Set UserSmsList=@UserSmsList Where UserName=@UserName";
      ExecuteNonQuery(param, strSql, false);
      Components.ValviNixUsers.UpdateCacheUser(UserName, CacheUserMode.Add);
      return true;
    }
    #endregion

    #region 活动事件
    /// <summary>
    /// Events are the log rows with LogType above 1, newest first. forumID 0 means every board. The
    /// counter rises by 2 for the page query and the count query.
    /// </summary>
    public ValviNixLogs ValviNixEvent(int forumID,int currentPage,int pageSize) {
      Globals.SQLQuery += 2;
      ValviNixLogs logs = new ValviNixLogs();  
      ValviNixLog log = null;
      string strSql = "";
      string strCount = "";
      if (forumID == 0) {
        strSql = "Select LogID,ForumID,PostID,OObject,Author,AuthorIP,Content,PublicTime,LogType From ValviNixLog Where LogType>1 Order By PublicTime Desc";
        strCount = "Select Count(*) From ValviNixLog Where LogType>1";
      } else {
        // forumID is an int, so only its digits can reach the SQL text.
        strSql = "Select LogID,ForumID,PostID,OObject,Author,AuthorIP,Content,PublicTime,LogType From ValviNixLog Where LogType>1 And ForumID=" + forumID + " Order By PublicTime Desc";
        strCount = "Select Count(*) From ValviNixLog Where LogType>1 And ForumID=" + forumID;
      }
      DataRow row=null;
      // The rows come from the "TempEventList" table that DataSet fills for the requested page.
      DataSet ds = DataSet(strSql,"TempEventList",currentPage,pageSize); 
      for (int i=0;i<ds.Tables["TempEventList"].Rows.Count;i++) {
        row = ds.Tables["TempEventList"].Rows[i];
        log = new ValviNixLog();
        log.LogID = (int)row[0];
        log.ForumID = (int)row[1];
        log.PostID = (int)row[2];
        log.Oobject = (string)row[3];
        log.Author = (string)row[4];
        log.AuthorIP = (string)row[5];
        log.Content = (string)row[6];
        log.PublicTime = (DateTime)row[7];
        log.LogType = (byte)row[8];
        logs.Add(log);
      }
      // A null or empty scalar leaves LogCount at 0 instead of failing the cast below.
      object count=ExecuteScalar(strCount); //总共事件数
      if (count==null || count.ToString()=="") 
        logs.LogCount = 0;
      else 
        logs.LogCount=(int)count;
      count = null;
      ds.Clear();
      ds.Dispose();
      ds=null;
      return logs;
    }
    #endregion
  
    #region 查看投票
    /// <summary>
    /// VoteContent holds the option texts separated by '|'. Each voter's VoteOption holds 1-based
    /// option numbers separated by ','. Example: content "Red|Blue|Green" and a voter's "1,3" give
    /// "1.Red&lt;br&gt;3.Green". A number outside the option list throws IndexOutOfRangeException,
    /// and a non-number throws FormatException.
    /// </summary>
    public ValviNixVoters ValviNixViewVoters(int voteID) {
      Globals.SQLQuery++;
      ValviNixVoters voters = new ValviNixVoters();
      ValviNixVoter voter = null;
      string strSql = "Select VoteContent From ValviNixVote Where VoteID=@VoteID";
      // Convert.ToString turns a missing vote or NULL content into "", which splits into one empty
      // option.
      string[] voteContent = Convert.ToString(ExecuteScalar(MakeInParam("@VoteID", OleDbType.Integer, 4, voteID), strSql, false)).Split('|');
      strSql = "Select U.UserName,V.UserID,V.VoteDate,V.VoteOption From ValviNixVoter V Inner Join ValviNixUser U On V.UserID=U.UserID Where V.VoteID=@VoteID Order By VoterID";
      // The inner join drops votes whose UserID has no member row. The rows come in VoterID order.
      IDataReader idr = ExecuteReader(MakeInParam("@VoteID", OleDbType.Integer, 4, voteID), strSql, false);
      while (idr.Read()) {
        voter = new ValviNixVoter();
        voter.UserName = idr.GetString(0);
        voter.UserID = idr.GetInt32(1);
        voter.VoteDate = idr.GetDateTime(2);
        string[] voteOption = idr.GetString(3).Split(',');
        for (int i=0;i<voteOption.Length;i++)
          if (voter.VoteOption=="") 
            voter.VoteOption = voteOption[i] + "." + HttpUtility.HtmlEncode(voteContent[int.Parse(voteOption[i])-1]);
          else 
            voter.VoteOption += "<br>" + voteOption[i] + "." + HttpUtility.HtmlEncode(voteContent[int.Parse(voteOption[i])-1]);
        voters.Add(voter);
      }
      idr.Close();
      voter = null;
      return voters;
    }
    #endregion

    #region 用户排行榜
    /// <summary>
    /// orders chooses the list. 1, and any unknown value, is the top 20 by posts; 2 is the 20
    /// newest registrations; 3 is the top 20 by money; 4 is every member, newest id first; 5 is the
    /// staff groups (UserGroupID below 4), highest rank first. The members are returned in a
    /// ValviNixVoters collection.
    /// </summary>
    public ValviNixVoters ValviNixTopList(byte orders,int currentPage,int pageSize) {
      Globals.SQLQuery++;
      ValviNixVoters voters = new ValviNixVoters();
      ValviNixUserTopList topUser = null;
      string strSql = "";
      switch(orders) {
        case 1:
          strSql = "Select Top 20 UserID,UserName,UserEmail,UserSex,UserGroup,UserGroupID,UserGrade,UserGradePic,UserIM,UserRegTime,UserLastLogin,UserLastIP,UserTopicNum,UserPostNum,UserMoney,UserExperience,UserCP From ValviNixUser Order By UserPostNum Desc";
          break;
        case 2:
          strSql = "Select Top 20 UserID,UserName,UserEmail,UserSex,UserGroup,UserGroupID,UserGrade,UserGradePic,UserIM,UserRegTime,UserLastLogin,UserLastIP,UserTopicNum,UserPostNum,UserMoney,UserExperience,UserCP From ValviNixUser Order By UserRegTime Desc";
          break;
        case 3:
          strSql = "Select Top 20 UserID,UserName,UserEmail,UserSex,UserGroup,UserGroupID,UserGrade,UserGradePic,UserIM,UserRegTime,UserLastLogin,UserLastIP,UserTopicNum,UserPostNum,UserMoney,UserExperience,UserCP From ValviNixUser Order By UserMoney Desc";
          break;
        case 4:
          strSql = "Select UserID,UserName,UserEmail,UserSex,UserGroup,UserGroupID,UserGrade,UserGradePic,UserIM,UserRegTime,UserLastLogin,UserLastIP,UserTopicNum,UserPostNum,UserMoney,UserExperience,UserCP From ValviNixUser Order By UserID Desc";
          break;
        case 5:
          strSql = "Select UserID,UserName,UserEmail,UserSex,UserGroup,UserGroupID,UserGrade,UserGradePic,UserIM,UserRegTime,UserLastLogin,UserLastIP,UserTopicNum,UserPostNum,UserMoney,UserExperience,UserCP From ValviNixUser Where UserGroupID<4 Order By UserGroupID Asc";
          break;
        default:
          strSql = "Select Top 20 UserID,UserName,UserEmail,UserSex,UserGroup,UserGroupID,UserGrade,UserGradePic,UserIM,UserRegTime,UserLastLogin,UserLastIP,UserTopicNum,UserPostNum,UserMoney,UserExperience,UserCP From ValviNixUser Order By UserPostNum Desc";
          break;
      }
      // The rows come from the "TempUserList" table that DataSet fills for currentPage and
      // pageSize.
      DataSet ds = DataSet(strSql,"TempUserList",currentPage,pageSize); 
      DataRow row = null;
      for (int i=0;i<ds.Tables["TempUserList"].Rows.Count;i++) {
        row = ds.Tables["TempUserList"].Rows[i];
        topUser = new ValviNixUserTopList(); 
        topUser.UserID = (int)row[0];
        topUser.UserName = (string)row[1];
        topUser.UserEmail = (string)row[2];
        topUser.UserSex = (byte)row[3];
        topUser.UserGroup = (string)row[4];
        topUser.UserGroupID = (int)row[5];
        topUser.UserGrade = (string)row[6];
        topUser.UserGradePic = (string)row[7];
        // Convert.ToString turns a NULL UserIM into "", which splits into a single empty item.
        topUser.UserIM = Convert.ToString(row[8]).Split('|');
        topUser.UserRegTime = (DateTime)row[9];
        topUser.UserLastLogin = (DateTime)row[10];
        // UserLastIP may be NULL. In that case the property keeps its default.
        if (!row.IsNull(11))
          topUser.UserLastIP = (string)row[11];
        topUser.UserTopicNum = (int)row[12];
        topUser.UserPostNum = (int)row[13];
        topUser.UserMoney = (int)row[14];
        topUser.UserExperience = (int)row[15];
        topUser.UserCP = (int)row[16];
        voters.Add(topUser);
      }
      // Only the full lists (4 and 5) count every matching member, so paging can span them. The
      // top-20 lists report the rows read, capped at 20; for example 20 rows with a page size of
      // 25 give VoterCount 20.
      if (orders==4) {
        strSql = "Select Count(*) From ValviNixUser";
        voters.VoterCount = (int)ExecuteScalar(strSql);
      } else if (orders==5) {
        strSql = "Select Count(*) From ValviNixUser Where UserGroupID < 4";
        voters.VoterCount = (int)ExecuteScalar(strSql);
      } else if (voters.Count < 20) 
        voters.VoterCount = voters.Count;
      else 
        voters.VoterCount = 20;
      ds.Clear();
      ds.Dispose();
      ds = null;
      return voters;
    }
    #endregion

    #region 编辑公告
    /// <summary>
    /// Returns false without writing when no notice has the given NoticeID. Otherwise it rewrites
    /// the board, title and text.
    /// </summary>
    public bool EditValviNixNotice(ValviNixNotice valvinixNotice) {
      Globals.SQLQuery++;
      if (ScalarInt("Select Count(*) From ValviNixNotice Where NoticeID=@NoticeID", IntArg("@NoticeID", valvinixNotice.NoticeID)) == 0)
        return false;
      // The author and date stay those of the first publication.
      RunSql("Update ValviNixNotice Set ForumID=@ForumID,NTitle=@NTitle,NContent=@NContent Where NoticeID=@NoticeID",
        IntArg("@ForumID", valvinixNotice.ForumID), TextArg("@NTitle", valvinixNotice.NTitle),
        MemoArg("@NContent", valvinixNotice.NContent), IntArg("@NoticeID", valvinixNotice.NoticeID));
      // The cached "LoadAllNotice" object is removed so the next read of the notices loads the
      // edited row.
      ValviNix.ValviNixCache.ValviNixCache.RemoveObject("LoadAllNotice");
      return true;
    }
    #endregion

    #region 高级搜索
    public ValviNixTopicCollection ValviNixSearchList(ValviNixSearch valvinixSearch) {
      Globals.SQLQuery++;
      // ValviNixSearch carries no conditions, so the search gives the 100 newest topics outside the
      // recycle bin (555) and the approval queue (666).
      ValviNixTopicCollection topics = new ValviNixTopicCollection();
      IDataReader dr = ExecuteReader("Select Top 100 " + TopicSelectList + " From ValviNixTopic Where Not ForumID In (555,666) Order By LastPostTime Desc");
      while (dr.Read())
        topics.Add(TopicFromReader(dr));
      dr.Close();
      // The query is not paged, so the total is just the rows read, at most 100.
      topics.TopicCount = topics.Count;
      return topics;
    }
    #endregion

    #region 树型帖子列表
    /// <summary>
    /// Lists one page of a topic's posts from the named post table. An unknown table name returns
    /// an empty collection. Paging skips rows in the reader, so no paging SQL is needed. The
    /// counter rises by 2 for the page read and the count.
    /// </summary>
    public ValviNixTopicCollection ShowTreeList(int forumID, int topicID, int currentPage, int pageSize, string postTable, TreeMode treeMode) {
      Globals.SQLQuery += 2;
      ValviNixTopicCollection posts = new ValviNixTopicCollection();
      string table = PostTableByName(postTable);
      if (table == null)
        return posts;
      // The topic tree (Action=TopicList) lists the replies; the post tree also shows the root post.
      string strWhere = " From [" + table + "] Where RootID=@RootID And ForumID=@ForumID" + (treeMode == TreeMode.Topic ? " And ParentID>0" : "");
      IDataReader dr = ExecuteReader(new OleDbParameter[] { IntArg("@RootID", topicID), IntArg("@ForumID", forumID) },
        "Select PostID,RootID,ParentID,ForumID,UserName,UserID,Topic,Content,PublicTime,Length,Orders,Layer,Expression,IsBest,IsLocked" + strWhere + " Order By Orders,PostID");
      // Page 0 or below is read as page 1. Example: page 3 with size 10 skips rows 0 to 19, keeps
      // rows 20 to 29, and then the loop stops.
      int row = 0, first = Math.Max(currentPage - 1, 0) * pageSize;
      while (dr.Read() && row < first + pageSize) {
        if (row++ < first)
          continue;
        ValviNixPost post = new ValviNixPost();
        post.PostID = dr.GetInt32(0);
        post.RootID = dr.GetInt32(1);
        post.ParentID = dr.GetInt32(2);
        post.ForumID = dr.GetInt32(3);
        post.UserName = dr.GetString(4);
        post.UserID = dr.GetInt32(5);
        // A post without a title is listed by the start of its text. Content is left empty: the
        // control prefixes it with the indent for the post's Layer.
        // The titles are written into the page as HTML, so they are encoded here.
        if (dr.IsDBNull(6) || dr.GetString(6) == "")
          post.Topic = HttpUtility.HtmlEncode(ValviNix.Config.Config.ValviNixCutStr(dr.GetString(7), 20));
        else
          post.Topic = HttpUtility.HtmlEncode(dr.GetString(6));
        post.Content = "";
        post.PublicTime = dr.GetDateTime(8);
        post.Length = dr.GetInt32(9);
        post.Orders = dr.GetInt32(10);
        post.Layer = dr.GetInt32(11);
        // Indexer and ToString are used because Expression may be NULL, which gives "".
        post.Expression = dr[12].ToString();
        post.IsBest = dr.GetByte(13);
        post.IsLocked = dr.GetInt32(14);
        posts.Add(post);
      }
      dr.Close();
      // TopicCount uses the same filter as the page query, so it counts every page.
      posts.TopicCount = ScalarInt("Select Count(*)" + strWhere, IntArg("@RootID", topicID), IntArg("@ForumID", forumID));
      return posts;
    }
    #endregion

    #region 查看用户资料
    /// <summary>
    /// With ShowUserMode.UserName the id is looked up first. An unknown name gives 0, which is then
    /// passed to GetUser.
    /// </summary>
    public ValviNixUser ValviNixShowUser(int userID, string userName, ShowUserMode mode) {
      Globals.SQLQuery++;
      if (mode == ShowUserMode.UserName)
        userID = ScalarInt("Select UserID From ValviNixUser Where UserName=@UserName", TextArg("@UserName", userName));
      ValviNixUser user = new Admin.ValviNixUser().GetUser(userID);
      // The profile page reads the shown user's rank from these flags.
      if (user != null) {
        // Groups 1, 2 and 3 map to the three flags. Any other group leaves all three false.
        user.Master = user.UserGroupID == 1;
        user.SuperForumMaster = user.UserGroupID == 2;
        user.ForumMaster = user.UserGroupID == 3;
      }
      return user;
    }
    #endregion

    #region 版内管理
    /// <summary>
    /// Applies one moderation action, chosen by Mode, to a topic or one of its posts. The method
    /// returns false before any change when the topic is missing, its post table is unknown, or it
    /// is already in the recycle bin. Several cases also return false when the post or target board
    /// they need is missing. A mode with no case here, such as Punish, changes nothing in the
    /// switch and goes straight on to the reward step.
    /// </summary>
    public bool ValviNixPostings(ValviNixPostings valvinixPostings) {
      Globals.SQLQuery++;
      ValviNixTopicList topic = TopicState(valvinixPostings.TopicID);
      ValviNixSavePost post = valvinixPostings.ValviNixPost;
      if (topic == null || topic.PostTable == null || topic.ForumID == 555)
        return false;
      OleDbParameter topicArg = IntArg("@TopicID", topic.TopicID);
      switch (valvinixPostings.Mode) {
        case ManageMode.TopicMode:
          RunSql("Update ValviNixTopic Set TopicMode=@TopicMode Where TopicID=@TopicID", IntArg("@TopicMode", valvinixPostings.TopicMode), topicArg);
          break;
        case ManageMode.MoveTopic:
          // A target board of 0 or below is refused. Moving to the topic's own board skips the
          // move, but the title can still change.
          if (valvinixPostings.NewForumID <= 0)
            return false;
          if (valvinixPostings.NewForumID != topic.ForumID)
            MoveTopic(topic, valvinixPostings.NewForumID);
          // A new title replaces the old one; IsDispName adds the name of the moderator who moved it.
          string title = valvinixPostings.TopicTitle == "" ? topic.Title : valvinixPostings.TopicTitle;
          if (valvinixPostings.IsDispName == 1)
            title += "(" + valvinixPostings.UserName + "移动)";
          // No write happens when the title ends up unchanged.
          if (title != topic.Title)
            RunSql("Update ValviNixTopic Set Title=@Title Where TopicID=@TopicID", TextArg("@Title", title), topicArg);
          break;
        case ManageMode.Repair:
          RepairTopic(topic.TopicID, topic.ForumID, topic.PostTable);
          break;
        case ManageMode.LockTopic:
        case ManageMode.UnLockTopic:
          RunSql("Update ValviNixTopic Set IsLocked=@IsLocked Where TopicID=@TopicID", IntArg("@IsLocked", valvinixPostings.Mode == ManageMode.LockTopic ? 1 : 0), topicArg);
          break;
        case ManageMode.UpGrade:
          // Setting LastPostTime to now lifts the topic in lists ordered by LastPostTime Desc,
          // such as the search list.
          RunSql("Update ValviNixTopic Set LastPostTime=Now() Where TopicID=@TopicID", topicArg);
          break;
        case ManageMode.DelTopic:
          RecycleTopic(topic);
          break;
        case ManageMode.TopTopic:
          // IsZTop pins the topic on every board (3). Boards chosen in TopForumID get an area pin (2),
          // or a board pin (1) when only the topic's own board is chosen or area pins are not
          // allowed. Nothing chosen removes the pin.
          string forums = "";
          // SplitIDs drops anything that is not a whole number, so "3, x ,5" becomes "3,5".
          foreach (int id in SplitIDs(valvinixPostings.TopForumID))
            forums += (forums == "" ? "" : ",") + id;
          byte isTop = 0;
          // Example, with the topic on board 7 and no IsZTop: TopForumID "7,9" with CanQTopTopic
          // gives 2 on boards 7 and 9. "7" alone equals the own board and gives 1 on board 7. "9"
          // with only CanTopTopic also gives 1 on board 7. IsZTop without CanZTopTopic falls
          // through to the board tests.
          if (valvinixPostings.IsZTop && valvinixPostings.CanZTopTopic)
            isTop = 3;
          else if (forums != "" && valvinixPostings.CanQTopTopic && forums != topic.ForumID.ToString())
            isTop = 2;
          else if (forums != "" && (valvinixPostings.CanTopTopic || valvinixPostings.CanQTopTopic)) {
            isTop = 1;
            forums = topic.ForumID.ToString();
          }
          PinTopic(topic.TopicID, isTop, forums);
          break;
        case ManageMode.CopyPost:
          if (post == null || valvinixPostings.NewForumID <= 0)
            return false;
          // The post is copied, not moved. The original stays where it is.
          CopyPostToForum(post, valvinixPostings.NewForumID, topic.PostTable);
          break;
        case ManageMode.IsBest:
        case ManageMode.UnBest:
          if (post == null)
            return false;
          // MarkBest does nothing when the post already has the requested mark, so repeating the
          // action has no further effect.
          MarkBest(topic, post.PostID, (byte)(valvinixPostings.Mode == ManageMode.IsBest ? 1 : 0));
          break;
        case ManageMode.SingerLock:
        case ManageMode.NoSingerLock:
          if (post == null)
            return false;
          // Here IsLocked is the post's own lock flag. The RootID condition limits the change to
          // posts of this topic.
          RunSql("Update [" + topic.PostTable + "] Set IsLocked=@IsLocked Where PostID=@PostID And RootID=@RootID",
            IntArg("@IsLocked", valvinixPostings.Mode == ManageMode.SingerLock ? 1 : 0), IntArg("@PostID", post.PostID), IntArg("@RootID", topic.TopicID));
          break;
        case ManageMode.DelPost:
          // Only replies go to the recycle bin one by one; the root post goes with its topic.
          if (post == null || post.ParentID == 0)
            return false;
          // The post's board is saved in IsLocked, as RecycleTopic does, so RestoreRecycle can put
          // it back. "Not ForumID=555" keeps a second call from overwriting the saved board with
          // 555.
          RunSql("Update [" + topic.PostTable + "] Set IsLocked=ForumID,ForumID=555,IsBest=0 Where PostID=@PostID And RootID=@RootID And ParentID>0 And Not ForumID=555",
            IntArg("@PostID", post.PostID), IntArg("@RootID", topic.TopicID));
          RunSql("Delete From ValviNixBest Where PostID=@PostID And RootID=@RootID", IntArg("@PostID", post.PostID), IntArg("@RootID", topic.TopicID));
          // ReplyCount>0 keeps the count from going below zero.
          RunSql("Update ValviNixTopic Set ReplyCount=ReplyCount-1 Where TopicID=@TopicID And ReplyCount>0", topicArg);
          CountOnForum(topic.ForumID, 0, -1);
          RunSql("Update ValviNixUser Set UserDelTopic=UserDelTopic+1 Where UserID=@UserID", IntArg("@UserID", post.UserID));
          break;
        case ManageMode.NoSet:
          return false;
      }
      // The reward or penalty goes to the author of the post, or of the topic when no post is given.
      if (valvinixPostings.UserMoney != 0 || valvinixPostings.UserExperience != 0 || valvinixPostings.UserCP != 0) {
        // Punish subtracts the amounts and every other mode adds them. Example: UserMoney 10 under
        // Punish writes UserMoney-10.
        int sign = valvinixPostings.Mode == ManageMode.Punish ? -1 : 1;
        RunSql("Update ValviNixUser Set UserMoney=UserMoney+@UserMoney,UserExperience=UserExperience+@UserExperience,UserCP=UserCP+@UserCP Where UserID=@UserID",
          IntArg("@UserMoney", sign * valvinixPostings.UserMoney), IntArg("@UserExperience", sign * valvinixPostings.UserExperience),
          IntArg("@UserCP", sign * valvinixPostings.UserCP), IntArg("@UserID", post != null ? post.UserID : topic.UserID));
        Components.ValviNixUsers.UpdateCacheUser(post != null ? post.UserName : topic.UserName, CacheUserMode.Add);
      }
      return true;
    }
    #endregion

    #region 读取一条短消息
    /// <summary>
    /// Returns the message only when userName is its author or recipient, and null otherwise. With
    /// SmsMode.Update, the recipient's first read of a sent message is recorded.
    /// </summary>
    public ValviNixSms ValviNixSms(int smsID, string userName, SmsMode mode) {
      Globals.SQLQuery++;
      ValviNixSms sms = null;
      // The same name goes in twice, once for each placeholder, in the order they appear in the
      // text.
      IDataReader dr = ExecuteReader(new OleDbParameter[] { IntArg("@SmsID", smsID), TextArg("@Author", userName), TextArg("@Incept", userName) },
        "Select SmsID,Author,Incept,SmsTitle,SmsContent,SendTime,IsRead,IsSend,IsDel From ValviNixSms Where SmsID=@SmsID And (Author=@Author Or Incept=@Incept)");
      if (dr.Read()) {
        sms = new ValviNixSms();
        sms.SmsID = dr.GetInt32(0);
        sms.Author = dr.GetString(1);
        sms.Incept = dr.GetString(2);
        sms.SmsTitle = dr.GetString(3);
        sms.SmsContent = dr.GetString(4);
        sms.SendTime = dr.GetDateTime(5);
        sms.IsRead = dr.GetByte(6);
        sms.IsSend = dr.GetByte(7);
        sms.IsDel = dr.GetByte(8);
      }
      dr.Close();
      // Reading (Update) marks a received message as read and refreshes the reader's unread count.
      if (sms != null && mode == SmsMode.Update && sms.IsSend == 1 && sms.IsRead == 0 && string.Compare(sms.Incept, userName, true) == 0) {
        RunSql("Update ValviNixSms Set IsRead=1 Where SmsID=@SmsID", IntArg("@SmsID", smsID));
        sms.IsRead = 1;
        RefreshSmsList(sms.Incept);
      }
      return sms;
    }
    #endregion

    #region 编辑短消息
    /// <summary>
    /// Saves a message. An unsent draft of the same author and SmsID is overwritten; anything else
    /// becomes a new row with its own SmsID. SendTime is set from the database clock either way.
    /// </summary>
    public void EditSms(ValviNixSms valvinixSms, SmsMode smsMode) {
      Globals.SQLQuery++;
      OleDbParameter[] param = {
        TextArg("@Author", valvinixSms.Author), TextArg("@Incept", valvinixSms.Incept), TextArg("@SmsTitle", valvinixSms.SmsTitle),
        MemoArg("@SmsContent", valvinixSms.SmsContent), IntArg("@IsRead", valvinixSms.IsRead), IntArg("@IsSend", valvinixSms.IsSend),
        IntArg("@IsDel", valvinixSms.IsDel), IntArg("@SmsID", valvinixSms.SmsID)
      };
      // The draft is rewritten for the first recipient. Once it has been sent, each further recipient
      // gets a message of its own.
      if (ScalarInt("Select Count(*) From ValviNixSms Where SmsID=@SmsID And Author=@Author And IsSend=0", IntArg("@SmsID", valvinixSms.SmsID), TextArg("@Author", valvinixSms.Author)) > 0)
        RunSql("Update ValviNixSms Set Author=@Author,Incept=@Incept,SmsTitle=@SmsTitle,SmsContent=@SmsContent,SendTime=Now(),IsRead=@IsRead,IsSend=@IsSend,IsDel=@IsDel Where SmsID=@SmsID", param);
      else
        RunSql("Insert Into ValviNixSms (Author,Incept,SmsTitle,SmsContent,SendTime,IsRead,IsSend,IsDel) Values (@Author,@Incept,@SmsTitle,@SmsContent,Now(),@IsRead,@IsSend,@IsDel)", param);
      // The recipient's UserSmsList is refreshed when the message is sent, or in Update mode.
      if (valvinixSms.IsSend == 1 || smsMode == SmsMode.Update)
        RefreshSmsList(valvinixSms.Incept);
    }
    #endregion

    #region 好友
    /// <summary>
    /// Lists one page of a member's friends, newest first, optionally limited to one friend group.
    /// The left join keeps friends whose name has no member row; their UserIM is then NULL, which
    /// gives empty home page and QQ. The counter rises by 2 for the list and the count.
    /// </summary>
    public ValviNixCollection ValviNixFriendList(int userID, int currentPage, int pageSize, int fGroupID) {
      Globals.SQLQuery += 2;
      ValviNixCollection friends = new ValviNixCollection();
      // FGroupID 0 lists every group.
      string strWhere = " Where F.UserID=@UserID" + (fGroupID > 0 ? " And F.FGroupID=@FGroupID" : "");
      // FriendFilter supplies exactly the parameters strWhere names, in the same order.
      IDataReader dr = ExecuteReader(FriendFilter(userID, fGroupID),
        "Select F.FriendID,F.UserID,F.UserName,F.FriendName,F.FGroupID,F.PassedTime,U.UserIM From ValviNixFriend F Left Join ValviNixUser U On F.FriendName=U.UserName" + strWhere + " Order By F.FriendID Desc");
      // Same in-reader paging as ShowTreeList: page 0 or below is read as page 1.
      int row = 0, first = Math.Max(currentPage - 1, 0) * pageSize;
      while (dr.Read() && row < first + pageSize) {
        if (row++ < first)
          continue;
        ValviNixFriend friend = new ValviNixFriend();
        friend.FriendID = dr.GetInt32(0);
        friend.UserID = dr.GetInt32(1);
        friend.UserName = dr.GetString(2);
        friend.FriendName = dr.GetString(3);
        friend.FGroupID = dr.GetByte(4);
        friend.PassedTime = dr.GetDateTime(5);
        // The friend's own home page and QQ, items 0 and 1 of UserIM.
        string[] im = dr[6].ToString().Split('|');
        friend.HomePage = im[0];
        friend.QQ = im.Length > 1 ? im[1] : "";
        friends.Add(friend);
      }
      dr.Close();
      // The count needs no join, because strWhere uses only the F alias.
      friends.Counts = ScalarInt("Select Count(*) From ValviNixFriend F" + strWhere, FriendFilter(userID, fGroupID));
      return friends;
    }

    /// <summary>
    /// Returns false and inserts nothing when the member already has a friend of that name.
    /// </summary>
    public bool AddValviNixFriend(ValviNixFriend valvinixFriend) {
      Globals.SQLQuery++;
      if (ScalarInt("Select Count(*) From ValviNixFriend Where UserID=@UserID And FriendName=@FriendName",
        IntArg("@UserID", valvinixFriend.UserID), TextArg("@FriendName", valvinixFriend.FriendName)) > 0)
        return false;
      RunSql("Insert Into ValviNixFriend (UserID,UserName,FriendName,FGroupID,PassedTime) Values (@UserID,@UserName,@FriendName,@FGroupID,@PassedTime)",
        IntArg("@UserID", valvinixFriend.UserID), TextArg("@UserName", valvinixFriend.UserName), TextArg("@FriendName", valvinixFriend.FriendName),
        IntArg("@FGroupID", valvinixFriend.FGroupID), MakeInParam("@PassedTime", OleDbType.Date, 8, valvinixFriend.PassedTime));
      return true;
    }

    /// <summary>
    /// Each whole number in the comma list is deleted on its own. The UserID condition limits
    /// deletions to the member's own friends.
    /// </summary>
    public void DelValviNixFriend(string friendID, int userID) {
      Globals.SQLQuery++;
      foreach (int id in SplitIDs(friendID))
        RunSql("Delete From ValviNixFriend Where FriendID=@FriendID And UserID=@UserID", IntArg("@FriendID", id), IntArg("@UserID", userID));
    }

    public void ClearFriend(int userID) {
      Globals.SQLQuery++;
      RunSql("Delete From ValviNixFriend Where UserID=@UserID", IntArg("@UserID", userID));
    }

    /// <summary>
    /// Moves the listed friends of this member into friend group fGroupID. Ids that are not whole
    /// numbers are skipped.
    /// </summary>
    public void EditValviNixFriend(int userID, byte fGroupID, string friendID) {
      Globals.SQLQuery++;
      foreach (int id in SplitIDs(friendID))
        RunSql("Update ValviNixFriend Set FGroupID=@FGroupID Where FriendID=@FriendID And UserID=@UserID", IntArg("@FGroupID", fGroupID), IntArg("@FriendID", id), IntArg("@UserID", userID));
    }

    /// <summary>
    /// Stores the member's friend group names as given, then refreshes that member's cached row.
    /// </summary>
    public void EditUserFriendGroups(int userID, string userName, string userFriendGroups) {
      Globals.SQLQuery++;
      RunSql("Update ValviNixUser Set UserFriendGroup=@UserFriendGroup Where UserID=@UserID", TextArg("@UserFriendGroup", userFriendGroups), IntArg("@UserID", userID));
      Components.ValviNixUsers.UpdateCacheUser(userName, CacheUserMode.Add);
    }

    /// <summary>
    /// Builds the parameters for the optional group filter. A group of 0 or below adds no group
    /// parameter, matching the text strWhere builds.
    /// </summary>
    private OleDbParameter[] FriendFilter(int userID, int fGroupID) {
      if (fGroupID > 0)
        return new OleDbParameter[] { IntArg("@UserID", userID), IntArg("@FGroupID", fGroupID) };
      return new OleDbParameter[] { IntArg("@UserID", userID) };
    }
    #endregion

    #region 用户在线状态与今日记录
    public void UserLogout(int userID) {
      Globals.SQLQuery++;
      // Guests all have UserID 0, so only a member's rows are removed.
      if (userID > 0)
        RunSql("Delete From ValviNixOnline Where UserID=@UserID", IntArg("@UserID", userID));
    }

    /// <summary>
    /// Stores userToday as given. The format is the caller's to keep, for example the "0|0|0" that
    /// UpdateUserLastLogin writes.
    /// </summary>
    public void UpdateUserToday(int userID, string userToday) {
      Globals.SQLQuery++;
      RunSql("Update ValviNixUser Set UserToday=@UserToday Where UserID=@UserID", TextArg("@UserToday", userToday), IntArg("@UserID", userID));
    }

    public void UpdateUserLastLogin(int userID, bool isToday) {
      Globals.SQLQuery++;
      // The first visit of a new day counts as a login and starts the day's counters again.
      if (isToday)
        RunSql("Update ValviNixUser Set UserLastLogin=Now(),UserLoginNum=UserLoginNum+1,UserToday=@UserToday Where UserID=@UserID", TextArg("@UserToday", "0|0|0"), IntArg("@UserID", userID));
      else
        RunSql("Update ValviNixUser Set UserLastLogin=Now() Where UserID=@UserID", IntArg("@UserID", userID));
    }

    /// <summary>
    /// The flag is written to both the member row and their online rows, so the current presence
    /// changes at once and the setting stays for later visits. User ids of 0 or below are ignored.
    /// </summary>
    public void UserHiddenOnline(int userID, string userName, byte userHidden) {
      Globals.SQLQuery++;
      if (userID <= 0)
        return;
      RunSql("Update ValviNixUser Set UserHidden=@UserHidden Where UserID=@UserID", IntArg("@UserHidden", userHidden), IntArg("@UserID", userID));
      RunSql("Update ValviNixOnline Set UserHidden=@UserHidden Where UserID=@UserID", IntArg("@UserHidden", userHidden), IntArg("@UserID", userID));
      Components.ValviNixUsers.UpdateCacheUser(userName, CacheUserMode.Add);
    }

    /// <summary>
    /// Returns the member's most recent online row, or null when there is none. Hidden rows are
    /// included only with showHidden.
    /// </summary>
    public ValviNixOnline GetUserStats(int userID, bool showHidden) {
      Globals.SQLQuery++;
      ValviNixOnline online = null;
      IDataReader dr = ExecuteReader(IntArg("@UserID", userID),
        "Select Top 1 UserID,UserName,UserGroup,UserGroupPic,UserIP,UserStats,Browser,ForumID,ComeTime,LastTime,UserHidden From ValviNixOnline Where UserID=@UserID" + (showHidden ? "" : " And UserHidden=0") + " Order By LastTime Desc", false);
      if (dr.Read()) {
        online = new ValviNixOnline();
        online.UserID = dr.GetInt32(0);
        // Text columns go through the indexer and ToString, so a NULL comes back as "".
        online.UserName = dr[1].ToString();
        online.UserGroup = dr[2].ToString();
        online.UserGroupPic = dr[3].ToString();
        online.UserIP = dr[4].ToString();
        online.UserStats = dr[5].ToString();
        online.Browser = dr[6].ToString();
        online.ForumID = dr.GetInt32(7);
        if (!dr.IsDBNull(8)) online.ComeTime = dr.GetDateTime(8);
        if (!dr.IsDBNull(9)) online.LastTime = dr.GetDateTime(9);
        online.UserHidden = dr.GetByte(10);
      }
      dr.Close();
      return online;
    }
    #endregion

    #region 读取一条帖子
    /// <summary>
    /// Reads one post, or returns null when the table name is unknown or no post has that id.
    /// PostTable is set to the list's own spelling of the table name.
    /// </summary>
    public ValviNixSavePost ValviNixPost(string postTable, int postID) {
      Globals.SQLQuery++;
      string table = PostTableByName(postTable);
      if (table == null)
        return null;
      ValviNixSavePost post = null;
      IDataReader dr = ExecuteReader(IntArg("@PostID", postID),
        "Select PostID,RootID,ParentID,ForumID,UserName,UserID,Topic,Content,PublicTime,Length,Layer,AuthorIP,Expression,IsSign,IsEmail,IsLocked,IsBest,UBBCodes From [" + table + "] Where PostID=@PostID", false);
      if (dr.Read()) {
        post = new ValviNixSavePost();
        post.PostID = dr.GetInt32(0);
        // The post's RootID is exposed as TopicID.
        post.TopicID = dr.GetInt32(1);
        post.ParentID = dr.GetInt32(2);
        post.ForumID = dr.GetInt32(3);
        post.UserName = dr.GetString(4);
        post.UserID = dr.GetInt32(5);
        post.Title = dr[6].ToString();
        // Topic and Title get the same text, and a NULL title gives "".
        post.Topic = post.Title;
        post.Content = dr.GetString(7);
        post.PublicTime = dr.GetDateTime(8);
        post.Length = dr.GetInt32(9);
        post.Layer = dr.GetInt32(10);
        post.AuthorIP = dr[11].ToString();
        post.Expression = dr[12].ToString();
        post.IsSign = dr.GetByte(13);
        post.IsEmail = dr.GetByte(14);
        post.IsLocked = dr.GetInt32(15);
        post.IsBest = dr.GetByte(16);
        post.UBBCodes = dr[17].ToString();
        post.PostTable = table;
      }
      dr.Close();
      return post;
    }
    #endregion

    #region 用户级别、日志、统计
    /// <summary>
    /// Delegates to Admin.ValviNixUserClass, without raising the counter.
    /// </summary>
    public ArrayList DropDownUserClass() {
      return new Admin.ValviNixUserClass().DropDownUserClass();
    }

    public void Insert_Log(ValviNixLog log) {
      Globals.SQLQuery++;
      new Admin.ValviNixLog().InsertLog(log);
    }

    public int CountUserUpLoad(int userID) {
      Globals.SQLQuery++;
      return ScalarInt("Select Count(*) From ValviNixUpFile Where UserID=@UserID", IntArg("@UserID", userID));
    }

    /// <summary>
    /// Returns "" when no file has that id or its name is NULL. The download count rises only when
    /// a name is found.
    /// </summary>
    public string GetFileNameByID(int fileID) {
      Globals.SQLQuery++;
      object obj = ExecuteScalar(IntArg("@FileID", fileID), "Select FileName From ValviNixUpFile Where FileID=@FileID", false);
      if (obj == null || obj == DBNull.Value)
        return "";
      // The name is asked for to download the file, so the download is counted here.
      RunSql("Update ValviNixUpFile Set DownCount=DownCount+1 Where FileID=@FileID", IntArg("@FileID", fileID));
      return obj.ToString();
    }

    public int CountUserFromGroups(int userGroupID) {
      Globals.SQLQuery++;
      return ScalarInt("Select Count(*) From ValviNixUser Where UserGroupID=@UserGroupID", IntArg("@UserGroupID", userGroupID));
    }
    #endregion

    #region 回收站
    /// <summary>
    /// Lists one page of the recycle bin. Paging works by skipping reader rows as in ShowTreeList,
    /// and the counter rises by 2.
    /// </summary>
    public ValviNixTopicCollection ValviNix_Recycle(string tableName, int currentPage, int pageSize) {
      Globals.SQLQuery += 2;
      ValviNixTopicCollection topics = new ValviNixTopicCollection();
      string table = PostTableByName(tableName);
      int row = 0, first = Math.Max(currentPage - 1, 0) * pageSize;
      IDataReader dr = null;
      // A post table lists its deleted replies (a reply is shown with its PostID as TopicID); any
      // other name lists the deleted topics. Replies of a deleted topic come back with the topic.
      if (table == null) {
        dr = ExecuteReader("Select " + TopicSelectList + " From ValviNixTopic Where ForumID=555 Order By LastPostTime Desc");
        while (dr.Read() && row < first + pageSize)
          if (row++ >= first)
            topics.Add(TopicFromReader(dr));
        dr.Close();
        topics.TopicCount = ScalarInt("Select Count(*) From ValviNixTopic Where ForumID=555");
        return topics;
      }
      // The subquery leaves out replies whose topic is itself in the bin, so those replies are not
      // listed twice.
      string strWhere = " From [" + table + "] Where ForumID=555 And ParentID>0 And RootID Not In (Select TopicID From ValviNixTopic Where ForumID=555)";
      dr = ExecuteReader("Select PostID,RootID,UserName,UserID,Topic,Content,PublicTime,IsLocked" + strWhere + " Order By PostID Desc");
      while (dr.Read() && row < first + pageSize) {
        if (row++ < first)
          continue;
        ValviNixTopicList topic = new ValviNixTopicList();
        topic.TopicID = dr.GetInt32(0);
        // Untitled replies are listed by their first 20 characters of text.
        topic.Title = dr.IsDBNull(4) || dr.GetString(4) == "" ? ValviNix.Config.Config.ValviNixCutStr(dr.GetString(5), 20) : dr.GetString(4);
        topic.ForumID = 555;
        topic.UserName = dr.GetString(2);
        topic.UserID = dr.GetInt32(3);
        topic.PublicTime = dr.GetDateTime(6);
        topic.LastPostTime = topic.PublicTime;
        topic.IsLocked = dr.GetInt32(7);
        topic.PostTable = table;
        // The eight fields follow the order of the LastPostInfo that RepairTopic writes, with the
        // original board (IsLocked) in the board's place and the RootID in the fifth slot.
        topic.LastPostInfo = new string[8] { topic.UserName, topic.UserID.ToString(), topic.IsLocked.ToString(), topic.Title, dr.GetInt32(1).ToString(), topic.TopicID.ToString(), topic.PublicTime.ToString(), "" };
        topics.Add(topic);
      }
      dr.Close();
      topics.TopicCount = ScalarInt("Select Count(*)" + strWhere);
      return topics;
    }

    /// <summary>
    /// Restores the listed ids from the bin. Without a known post table they are topics; with one
    /// they are single replies from that table. Ids not found in the bin are skipped.
    /// </summary>
    public void RestoreRecycle(string topicID, string tableName) {
      Globals.SQLQuery++;
      string table = PostTableByName(tableName);
      foreach (int id in SplitIDs(topicID)) {
        if (table == null) {
          ValviNixTopicList topic = TopicState(id);
          if (topic == null || topic.ForumID != 555)
            continue;
          if (topic.PostTable != null) {
            // The board gets back one topic plus the count of the topic's binned posts saved with
            // that board. This count must run before the update below takes them out of ForumID
            // 555. Example: a topic binned from board 7 with 4 posts adds 1 topic and 4 posts to
            // board 7.
            CountOnForum(topic.IsLocked, 1, ScalarInt("Select Count(*) From [" + topic.PostTable + "] Where RootID=@RootID And ForumID=555 And IsLocked=@IsLocked", IntArg("@RootID", id), IntArg("@IsLocked", topic.IsLocked)));
            RunSql("Update [" + topic.PostTable + "] Set ForumID=IsLocked,IsLocked=0 Where RootID=@RootID And ForumID=555", IntArg("@RootID", id));
            RepairTopic(id, topic.IsLocked, topic.PostTable);  // replies recycled one by one come back too
          }
          // The topic row moves last. Its IsLocked, still holding the board, was read into topic
          // before any of these updates.
          RunSql("Update ValviNixTopic Set ForumID=IsLocked,IsLocked=0 Where TopicID=@TopicID And ForumID=555", IntArg("@TopicID", id));
        } else {
          int rootID = ScalarInt("Select RootID From [" + table + "] Where PostID=@PostID And ForumID=555", IntArg("@PostID", id));
          if (rootID == 0)
            continue;
          // The reply's saved board is read before the next update resets IsLocked to 0.
          CountOnForum(ScalarInt("Select IsLocked From [" + table + "] Where PostID=@PostID", IntArg("@PostID", id)), 0, 1);
          RunSql("Update [" + table + "] Set ForumID=IsLocked,IsLocked=0 Where PostID=@PostID", IntArg("@PostID", id));
          RunSql("Update ValviNixTopic Set ReplyCount=ReplyCount+1 Where TopicID=@TopicID", IntArg("@TopicID", rootID));
        }
      }
    }

    /// <summary>
    /// Deletes the listed ids for good. With a known post table they are binned posts of that
    /// table; otherwise they are binned topics. For a binned topic, every post with its RootID is
    /// removed, whatever its board.
    /// </summary>
    public void DeleteRecycle(string topicID, string tableName) {
      Globals.SQLQuery++;
      string table = PostTableByName(tableName);
      foreach (int id in SplitIDs(topicID)) {
        if (table != null) {
          RunSql("Delete From [" + table + "] Where PostID=@PostID And ForumID=555", IntArg("@PostID", id));
          continue;
        }
        ValviNixTopicList topic = TopicState(id);
        if (topic == null || topic.ForumID != 555)
          continue;
        if (topic.PostTable != null)
          RunSql("Delete From [" + topic.PostTable + "] Where RootID=@RootID", IntArg("@RootID", id));
        RunSql("Delete From ValviNixTopic Where TopicID=@TopicID", IntArg("@TopicID", id));
      }
    }

    /// <summary>
    /// Empties the bin: the binned posts of every table in ValviNixList, then the binned topics.
    /// </summary>
    public void ClearRecycle() {
      Globals.SQLQuery++;
      foreach (ValviNixList list in this.ValviNixList())
        RunSql("Delete From [" + list.ValviNixName + "] Where ForumID=555");
      RunSql("Delete From ValviNixTopic Where ForumID=555");
    }
    #endregion

    #region 扩展菜单
    public ArrayList LoadExtendMenu() {
      Globals.SQLQuery++;
      // Each top-level entry comes before its children (same ClassOrders, larger ParentID).
      ArrayList menus = new ArrayList();
      IDataReader dr = ExecuteReader("Select ExtendID,ParentID,ExtendName,ExtendUrl,ClassOrders,ExtendOrders From ValviNixExtend Order By ClassOrders,ParentID,ExtendOrders,ExtendID");
      while (dr.Read()) {
        ValviNixExtend extend = new ValviNixExtend();
        extend.ExtendID = dr.GetInt32(0);
        extend.ParentID = dr.GetInt32(1);
        extend.ExtendName = dr.GetString(2);
        // A NULL URL comes back as "".
        extend.ExtendUrl = dr[3].ToString();
        extend.ClassOrders = dr.GetInt32(4);
        extend.ExtendOrders = dr.GetInt32(5);
        menus.Add(extend);
      }
      dr.Close();
      return menus;
    }
    #endregion

    #region 版主
    /// <summary>
    /// Groups 1 and 2 get a fixed text instead of a board list. For everyone else, each board is
    /// listed as an HTML link, and a fixed text is returned when there are none.
    /// </summary>
    public string ForumMasterList(int userGroupID, string userName) {
      Globals.SQLQuery++;
      if (userGroupID == 1 || userGroupID == 2)
        return "所有版面";
      string masterList = "";
      // Like only narrows the boards down. The exact name test below decides. Example: user "ann"
      // and ForumMaster "joanne,bob" pass Like, but MasterNames gives "joanne" and "bob", so the
      // board is not listed.
      IDataReader dr = ExecuteReader(TextArg("@ForumMaster", "%" + userName + "%"), "Select ForumID,ForumName,ForumMaster From ValviNixForum Where ForumMaster Like @ForumMaster Order By ClassOrders,ForumOrders", false);
      while (dr.Read())
        if (MasterNames(dr[2].ToString()).Contains(userName.ToLower()))
          masterList += (masterList == "" ? "" : " ") + "<a href=\"ValviNixTopicList.aspx?ForumID=" + dr.GetInt32(0) + "\">" + System.Web.HttpUtility.HtmlEncode(dr.GetString(1)) + "</a>";
      dr.Close();
      return masterList == "" ? "无" : masterList;
    }

    public void FrontEditForum(ValviNixForum valvinixForum) {
      Globals.SQLQuery++;
      RunSql("Update ValviNixForum Set ForumName=@ForumName,ForumReadme=@ForumReadme,ForumMaster=@ForumMaster,SkinID=@SkinID,StyleID=@StyleID Where ForumID=@ForumID",
        TextArg("@ForumName", valvinixForum.ForumName), TextArg("@ForumReadme", valvinixForum.ForumReadme), TextArg("@ForumMaster", valvinixForum.ForumMaster),
        IntArg("@SkinID", valvinixForum.SkinID), IntArg("@StyleID", valvinixForum.StyleID), IntArg("@ForumID", valvinixForum.ForumID));
      // The control passes the former moderators in AreaTopList. New moderators join group 3; former
      // ones who moderate no other board go back to the registered users' grade for their posts.
      ArrayList oldMasters = MasterNames(valvinixForum.AreaTopList);
      ArrayList newMasters = MasterNames(valvinixForum.ForumMaster);
      foreach (string name in newMasters)
        if (!oldMasters.Contains(name))
          ChangeMasterGroup(name, true);
      foreach (string name in oldMasters)
        if (!newMasters.Contains(name) && !IsForumMaster(name))
          ChangeMasterGroup(name, false);
      // The forum cache and the board list are reloaded after the group changes, so both show the
      // new moderators.
      ForumContext.UpdateCache();
      this.LoadAllForum();
    }

    private static ArrayList MasterNames(string masters) {
      ArrayList names = new ArrayList();
      // Names are split on ',' or '|', trimmed and lowercased, and empty items are dropped.
      // Example: " Ann, Bob|" gives "ann" and "bob", so case-only changes do not count as new
      // moderators.
      foreach (string name in (masters == null ? "" : masters).Split(',', '|'))
        if (name.Trim() != "")
          names.Add(name.Trim().ToLower());
      return names;
    }

    /// <summary>
    /// Promotion copies the group 3 row. Demotion takes the registered grade (ParentID 4) with the
    /// highest LeastPost not above the member's posts, skipping grades with LeastPost -1. Example:
    /// grades at 0, 100 and 500 posts and a member with 230 posts give the 100 grade. In both
    /// queries the fourth column becomes UserGroupID: 3, or 4 through ParentID. No matching grade
    /// means no change.
    /// </summary>
    private void ChangeMasterGroup(string userName, bool toMaster) {
      string strSql = toMaster
        ? "Select UserGroupName,UserGradeName,UserGradePic,UserGroupID From ValviNixUserGroups Where UserGroupID=3"
        : "Select Top 1 UserGroupName,UserGradeName,UserGradePic,ParentID From ValviNixUserGroups Where ParentID=4 And Not LeastPost=-1 And LeastPost<=@UserPostNum Order By LeastPost Desc";
      // An unknown name gives a post count of 0.
      IDataReader dr = ExecuteReader(IntArg("@UserPostNum", ScalarInt("Select UserPostNum From ValviNixUser Where UserName=@UserName", TextArg("@UserName", userName))), strSql, false);
      if (dr.Read()) {
        OleDbParameter[] param = {
          TextArg("@UserGroup", dr.GetString(0)), IntArg("@UserGroupID", dr.GetInt32(3)), TextArg("@UserGradePic", dr.GetString(2)),
          TextArg("@UserGrade", dr.GetString(1)), TextArg("@UserName", userName)
        };
        // The values are copied into parameters before the reader is closed, because its fields
        // cannot be read after Close.
        dr.Close();
        // Only ordinary members are promoted, and only moderators are demoted.
        RunSql("Update ValviNixUser Set UserGroup=@UserGroup,UserGroupID=@UserGroupID,UserGradePic=@UserGradePic,UserGrade=@UserGrade Where UserName=@UserName And UserGroupID" + (toMaster ? ">3" : "=3"), param);
        Components.ValviNixUsers.UpdateCacheUser(userName, CacheUserMode.Add);
      } else
        dr.Close();
    }
    #endregion

    #region 用户审核状态
    /// <summary>
    /// userGroupID is the acting user's group. Example: a moderator (3) cannot change a super
    /// moderator (2), because 2 &lt; 3 returns false, but can change another moderator or a member.
    /// A missing user also returns false. On success the lock flag is written, the cache refreshed
    /// and an event logged under the current user.
    /// </summary>
    public bool UpdateUserState(int userID, byte isLocked, int userGroupID) {
      Globals.SQLQuery++;
      string userName = null;
      int targetGroupID = 0;
      IDataReader dr = ExecuteReader(IntArg("@UserID", userID), "Select UserName,UserGroupID From ValviNixUser Where UserID=@UserID", false);
      if (dr.Read()) {
        userName = dr.GetString(0);
        targetGroupID = dr.GetInt32(1);
      }
      dr.Close();
      // A lower UserGroupID is a higher rank (1 administrators, 2 super moderators, 3 moderators).
      if (userName == null || targetGroupID < userGroupID)
        return false;
      RunSql("Update ValviNixUser Set UserIsLocked=@UserIsLocked Where UserID=@UserID", IntArg("@UserIsLocked", isLocked), IntArg("@UserID", userID));
      Components.ValviNixUsers.UpdateCacheUser(userName, CacheUserMode.Add);
      // The log text depends on whether isLocked equals LockSet.UserLock, LockSet.SingleLock or
      // neither.
      WriteEventLog(0, userName, (isLocked == (int)LockSet.UserLock ? "锁定" : isLocked == (int)LockSet.SingleLock ? "屏蔽" : "解除锁定") + "用户[" + userName + "]", null);
      return true;
    }
    #endregion

    #region 批量主题管理
    /// <summary>
    /// Ids of topics that are missing, on another board or in an unknown post table are skipped.
    /// One event log entry lists every id that was handled.
    /// </summary>
    public void BatchTopic(int forumID, string topicID, byte action, int Value, string userName) {
      Globals.SQLQuery++;
      // action: 0 topic mode (Value), 1 recycle, 2 move to board Value, 3 best, 4 lock.
      string done = "";
      foreach (int id in SplitIDs(topicID)) {
        ValviNixTopicList topic = TopicState(id);
        if (topic == null || topic.ForumID != forumID || topic.PostTable == null)
          continue;
        switch (action) {
          case 0:
            RunSql("Update ValviNixTopic Set TopicMode=@TopicMode Where TopicID=@TopicID", IntArg("@TopicMode", Value), IntArg("@TopicID", id));
            break;
          case 1:
            RecycleTopic(topic);
            break;
          case 2:
            if (Value > 0 && Value != forumID)
              MoveTopic(topic, Value);
            break;
          case 3:
            // Marks the topic's root post (ParentID 0). Without a root post ScalarInt gives 0,
            // MarkBest finds no row, and nothing changes.
            MarkBest(topic, ScalarInt("Select PostID From [" + topic.PostTable + "] Where RootID=@RootID And ParentID=0", IntArg("@RootID", id)), 1);
            break;
          case 4:
            RunSql("Update ValviNixTopic Set IsLocked=1 Where TopicID=@TopicID", IntArg("@TopicID", id));
            break;
        }
        done += (done == "" ? "" : ",") + id;
      }
      // The labels list has five items, indexed by action, so actions of 5 or more are handled
      // without a log entry.
      if (done != "" && action < 5)
        WriteEventLog(forumID, "批量管理", "批量" + "专题|删除|移动|精华|锁定".Split('|')[action] + "主题[" + done + "]", userName);
    }
    #endregion

    #region 隐藏回复
    public bool CanViewReply(int topicID, int userID, string postTable) {
      Globals.SQLQuery++;
      // Hidden content shows to members who have posted in the topic.
      string table = PostTableByName(postTable);
      // Guests (id 0 or below) and unknown tables get false.
      if (table == null || userID <= 0)
        return false;
      return ScalarInt("Select Count(*) From [" + table + "] Where RootID=@RootID And UserID=@UserID", IntArg("@RootID", topicID), IntArg("@UserID", userID)) > 0;
    }
    #endregion

    #region 帖子操作的共用方法
    /// <summary>
    /// TopicFromReader reads these columns by position, so both must change together.
    /// </summary>
    private const string TopicSelectList = "TopicID,Title,ForumID,ReplyCount,UserName,UserID,PublicTime,ReadCount,Expression,VoteCount,LastPostInfo,LastPostTime,TopicType,TopicScore,MarkUser,IsTop,IsLocked,IsBest,IsVote,IsReading,ReadUser,PostTable";

    // One row of TopicSelectList, read as ValviNixTopicLists reads it.
    private ValviNixTopicList TopicFromReader(IDataReader dr) {
      ValviNixTopicList topic = new ValviNixTopicList();
      topic.TopicID = dr.GetInt32(0);
      // The stored title is passed with its TopicType byte (column 12) to ValviNixTopicType.
      topic.Title = ValviNix.Config.Config.ValviNixTopicType(dr.GetString(1), dr.GetByte(12));
      topic.ForumID = dr.GetInt32(2);
      topic.ReplyCount = dr.GetInt32(3);
      topic.UserName = dr.GetString(4);
      topic.UserID = dr.GetInt32(5);
      topic.PublicTime = dr.GetDateTime(6);
      topic.ReadCount = dr.GetInt32(7);
      topic.Expression = dr[8].ToString();
      topic.VoteCount = dr.GetInt32(9);
      // An empty LastPostInfo is replaced by a placeholder with the same eight fields that
      // RepairTopic writes.
      if (dr.IsDBNull(10) || dr.GetString(10) == "")
        topic.LastPostInfo = new string[8] { "ValviNixBBS", "0", "0", "系统自动修复功能", "0", "0", DateTime.Now.ToString(), "" };
      else
        topic.LastPostInfo = dr.GetString(10).Split('$');
      topic.LastPostTime = dr.GetDateTime(11);
      topic.TopicType = dr.GetByte(12);
      topic.TopicScore = dr.GetByte(13);
      topic.MarkUser = dr.GetInt32(14);
      topic.IsTop = dr.GetByte(15);
      topic.IsLocked = dr.GetInt32(16);
      topic.IsBest = dr.GetByte(17);
      topic.IsVote = dr.GetByte(18);
      topic.IsReading = dr.GetByte(19);
      topic.ReadUser = dr[20].ToString();
      topic.PostTable = dr[21].ToString();
      return topic;
    }

    // The columns the moderation helpers need; PostTable is null when it names no post table.
    private ValviNixTopicList TopicState(int topicID) {
      ValviNixTopicList topic = null;
      IDataReader dr = ExecuteReader(IntArg("@TopicID", topicID), "Select TopicID,ForumID,PostTable,IsTop,UserID,UserName,Title,IsLocked From ValviNixTopic Where TopicID=@TopicID", false);
      if (dr.Read()) {
        topic = new ValviNixTopicList();
        topic.TopicID = dr.GetInt32(0);
        topic.ForumID = dr.GetInt32(1);
        // The raw name is kept here and checked against ValviNixList after the reader is closed.
        // For a binned topic, IsLocked holds the board it came from.
        topic.PostTable = dr[2].ToString();
        topic.IsTop = dr.GetByte(3);
        topic.UserID = dr.GetInt32(4);
        topic.UserName = dr.GetString(5);
        topic.Title = dr.GetString(6);
        topic.IsLocked = dr.GetInt32(7);
      }
      dr.Close();
      if (topic != null)
        topic.PostTable = PostTableByName(topic.PostTable);
      return topic;
    }

    // A topic and its posts go to the recycle bin (ForumID 555, the board kept in IsLocked).
    private void RecycleTopic(ValviNixTopicList topic) {
      // Any pin is removed before the topic leaves its board, a global one (3) included.
      if (topic.IsTop > 0)
        PinTopic(topic.TopicID, 0, "");
      // Only the posts still on the board are subtracted. This must happen before the update below
      // moves them to 555.
      CountOnForum(topic.ForumID, -1, -ScalarInt("Select Count(*) From [" + topic.PostTable + "] Where RootID=@RootID And ForumID=@ForumID", IntArg("@RootID", topic.TopicID), IntArg("@ForumID", topic.ForumID)));
      // The per-post lock flag is overwritten by the board number; restoring sets it back to 0.
      // The "Not ForumID=555" condition protects boards already saved by an earlier recycling.
      RunSql("Update [" + topic.PostTable + "] Set IsLocked=ForumID,ForumID=555,IsBest=0 Where RootID=@RootID And Not ForumID=555", IntArg("@RootID", topic.TopicID));
      RunSql("Update ValviNixTopic Set IsLocked=ForumID,ForumID=555,IsBest=0 Where TopicID=@TopicID And Not ForumID=555", IntArg("@TopicID", topic.TopicID));
      RunSql("Delete From ValviNixBest Where RootID=@RootID", IntArg("@RootID", topic.TopicID));
      RunSql("Update ValviNixUser Set UserDelTopic=UserDelTopic+1 Where UserID=@UserID", IntArg("@UserID", topic.UserID));
    }

    private void MoveTopic(ValviNixTopicList topic, int newForumID) {
      // A board or area pin belongs to the old board.
      if (topic.IsTop == 1 || topic.IsTop == 2)
        PinTopic(topic.TopicID, 0, "");
      // Only posts on the old board move. Replies already in the bin keep ForumID 555.
      int posts = ScalarInt("Select Count(*) From [" + topic.PostTable + "] Where RootID=@RootID And ForumID=@ForumID", IntArg("@RootID", topic.TopicID), IntArg("@ForumID", topic.ForumID));
      CountOnForum(topic.ForumID, -1, -posts);
      CountOnForum(newForumID, 1, posts);
      RunSql("Update [" + topic.PostTable + "] Set ForumID=@NewForumID Where RootID=@RootID And ForumID=@ForumID", IntArg("@NewForumID", newForumID), IntArg("@RootID", topic.TopicID), IntArg("@ForumID", topic.ForumID));
      RunSql("Update ValviNixTopic Set ForumID=@NewForumID Where TopicID=@TopicID", IntArg("@NewForumID", newForumID), IntArg("@TopicID", topic.TopicID));
      RunSql("Update ValviNixBest Set ForumID=@NewForumID Where RootID=@RootID", IntArg("@NewForumID", newForumID), IntArg("@RootID", topic.TopicID));
    }

    // isTop 3 lists the topic in ValviNixBBSInfo.TopTopicList, 1 and 2 in the AreaTopList of the
    // boards in forumIDs, 0 in neither.
    private void PinTopic(int topicID, byte isTop, string forumIDs) {
      RunSql("Update ValviNixTopic Set IsTop=@IsTop Where TopicID=@TopicID", IntArg("@IsTop", isTop), IntArg("@TopicID", topicID));
      ArrayList lists = new ArrayList();
      IDataReader dr = ExecuteReader("Select ForumID,AreaTopList From ValviNixForum");
      while (dr.Read()) {
        // The ids are wrapped in commas so that board 9 matches ",7,9," but board 19 does not.
        bool pinned = (isTop == 1 || isTop == 2) && ("," + forumIDs + ",").IndexOf("," + dr.GetInt32(0) + ",") > -1;
        string list = ListToggle(dr[1].ToString(), topicID, pinned);
        // Changed lists are collected while the reader is open and written after it is closed. A
        // board whose list is unchanged is not written.
        if (list != dr[1].ToString())
          lists.Add(new object[] { list, dr.GetInt32(0) });
      }
      dr.Close();
      foreach (object[] list in lists)
        RunSql("Update ValviNixForum Set AreaTopList=@AreaTopList Where ForumID=@ForumID", TextArg("@AreaTopList", (string)list[0]), IntArg("@ForumID", (int)list[1]));
      string topList = Convert.ToString(ExecuteScalar("Select TopTopicList From ValviNixBBSInfo"));
      RunSql("Update ValviNixBBSInfo Set TopTopicList=@TopTopicList", TextArg("@TopTopicList", ListToggle(topList, topicID, isTop == 3)));
      ValviNix.ValviNixCache.ValviNixCache.RemoveObject("GetDefaultInfo");
      ForumContext.UpdateCache();
      this.LoadAllForum();
    }

    // The comma list without id, and with it at the end when present is true.
    private static string ListToggle(string list, int id, bool present) {
      string result = "";
      foreach (string item in list.Split(','))
        if (item.Trim() != "" && item.Trim() != id.ToString())
          result += (result == "" ? "" : ",") + item.Trim();
      if (present)
        result += (result == "" ? "" : ",") + id;
      return result;
    }

    // Sets the best mark of one post; the root post also marks its topic.
    private void MarkBest(ValviNixTopicList topic, int postID, byte isBest) {
      IDataReader dr = ExecuteReader(new OleDbParameter[] { IntArg("@PostID", postID), IntArg("@RootID", topic.TopicID) },
        "Select ParentID,ForumID,UserName,UserID,PublicTime,IsBest From [" + topic.PostTable + "] Where PostID=@PostID And RootID=@RootID");
      // GetByte runs only after Read returns true. Returning on an unchanged mark keeps
      // UserBestTopic and ValviNixBest free of double counts.
      if (!dr.Read() || dr.GetByte(5) == isBest) {
        dr.Close();
        return;
      }
      int parentID = dr.GetInt32(0), forumID = dr.GetInt32(1), userID = dr.GetInt32(3);
      string userName = dr.GetString(2);
      DateTime publicTime = dr.GetDateTime(4);
      dr.Close();
      RunSql("Update [" + topic.PostTable + "] Set IsBest=@IsBest Where PostID=@PostID", IntArg("@IsBest", isBest), IntArg("@PostID", postID));
      if (parentID == 0)
        RunSql("Update ValviNixTopic Set IsBest=@IsBest Where TopicID=@TopicID", IntArg("@IsBest", isBest), IntArg("@TopicID", topic.TopicID));
      if (isBest == 1)
        RunSql("Insert Into ValviNixBest (RootID,ForumID,PostID,UserName,UserID,PublicTime) Values (@RootID,@ForumID,@PostID,@UserName,@UserID,@PublicTime)",
          IntArg("@RootID", topic.TopicID), IntArg("@ForumID", forumID), IntArg("@PostID", postID), TextArg("@UserName", userName),
          IntArg("@UserID", userID), MakeInParam("@PublicTime", OleDbType.Date, 8, publicTime));
      else
        RunSql("Delete From ValviNixBest Where PostID=@PostID And RootID=@RootID", IntArg("@PostID", postID), IntArg("@RootID", topic.TopicID));
      RunSql("Update ValviNixUser Set UserBestTopic=UserBestTopic+@Step Where UserID=@UserID", IntArg("@Step", isBest == 1 ? 1 : -1), IntArg("@UserID", userID));
      Components.ValviNixUsers.UpdateCacheUser(userName, CacheUserMode.Add);
    }

    // Reply count, last post and its time recounted from the topic's posts on its board.
    private void RepairTopic(int topicID, int forumID, string table) {
      // Only replies on the given board count, so binned ones are left out.
      int replyCount = ScalarInt("Select Count(*) From [" + table + "] Where RootID=@RootID And ForumID=@ForumID And ParentID>0", IntArg("@RootID", topicID), IntArg("@ForumID", forumID));
      string lastPostInfo = "$0$" + forumID + "$$0$0$" + DateTime.Now.ToString() + "$";
      DateTime lastPostTime = DateTime.Now;
      IDataReader dr = ExecuteReader(new OleDbParameter[] { IntArg("@RootID", topicID), IntArg("@ForumID", forumID) },
        "Select Top 1 PostID,RootID,UserName,UserID,Topic,Content,PublicTime From [" + table + "] Where RootID=@RootID And ForumID=@ForumID Order By PostID Desc");
      if (dr.Read()) {
        string title = dr.IsDBNull(4) || dr.GetString(4) == "" ? dr.GetString(5) : dr.GetString(4);
        // The title is cut to 20 characters and '$' is removed, since '$' separates the fields.
        // Example: "bob$12$7$Hello$40$55$<time>$" splits into eight items, the last one empty.
        title = ValviNix.Config.Config.CheckStr(ValviNix.Config.Config.ValviNixCutStr(title, 20)).Replace("$", "");
        lastPostTime = dr.GetDateTime(6);
        lastPostInfo = dr.GetString(2) + "$" + dr.GetInt32(3) + "$" + forumID + "$" + title + "$" + dr.GetInt32(1) + "$" + dr.GetInt32(0) + "$" + lastPostTime.ToString() + "$";
      }
      dr.Close();
      RunSql("Update ValviNixTopic Set ReplyCount=@ReplyCount,LastPostInfo=@LastPostInfo,LastPostTime=@LastPostTime Where TopicID=@TopicID",
        IntArg("@ReplyCount", replyCount), TextArg("@LastPostInfo", lastPostInfo), MakeInParam("@LastPostTime", OleDbType.Date, 8, lastPostTime), IntArg("@TopicID", topicID));
    }

    // The post becomes the root post of a new topic on the board newForumID, in the same post table.
    private void CopyPostToForum(ValviNixSavePost post, int newForumID, string table) {
      string title = post.Title != "" ? post.Title : ValviNix.Config.Config.ValviNixCutStr(post.Content, 20);
      RunSql("Insert Into ValviNixTopic (Title,ForumID,ReplyCount,UserName,UserID,PublicTime,ReadCount,Expression,VoteCount,LastPostInfo,LastPostTime,TopicType,TopicScore,MarkUser,IsTop,IsLocked,IsBest,IsVote,IsReading,TopicMode,PostTable,VoteID)"
        + " Values (@Title,@ForumID,0,@UserName,@UserID,@PublicTime,0,@Expression,0,'',@PublicTime,0,0,0,0,0,0,0,0,0,@PostTable,0)",
        TextArg("@Title", title), IntArg("@ForumID", newForumID), TextArg("@UserName", post.UserName), IntArg("@UserID", post.UserID),
        MakeInParam("@PublicTime", OleDbType.Date, 8, post.PublicTime), TextArg("@Expression", post.Expression), TextArg("@PostTable", table));
      // The highest TopicID of this author on the new board is taken as the id of the topic just
      // inserted.
      int topicID = ScalarInt("Select Max(TopicID) From ValviNixTopic Where ForumID=@ForumID And UserID=@UserID", IntArg("@ForumID", newForumID), IntArg("@UserID", post.UserID));
      // The copy is inserted as the root post (ParentID 0) with the best, lock and upload flags
      // cleared.
      RunSql("Insert Into [" + table + "] (RootID,ParentID,ForumID,UserName,UserID,Topic,Content,PublicTime,Length,Orders,Layer,AuthorIP,Expression,IsSign,IsEmail,IsBest,IsLocked,IsUpLoad,UBBCodes)"
        + " Values (@RootID,0,@ForumID,@UserName,@UserID,@Topic,@Content,@PublicTime,@Length,0,@Layer,@AuthorIP,@Expression,@IsSign,@IsEmail,0,0,0,@UBBCodes)",
        IntArg("@RootID", topicID), IntArg("@ForumID", newForumID), TextArg("@UserName", post.UserName), IntArg("@UserID", post.UserID),
        TextArg("@Topic", title), MemoArg("@Content", post.Content), MakeInParam("@PublicTime", OleDbType.Date, 8, post.PublicTime),
        IntArg("@Length", post.Length), IntArg("@Layer", post.Layer), TextArg("@AuthorIP", post.AuthorIP), TextArg("@Expression", post.Expression),
        IntArg("@IsSign", post.IsSign), IntArg("@IsEmail", post.IsEmail), TextArg("@UBBCodes", post.UBBCodes));
      // Repair runs after the post insert so it finds the post for LastPostInfo, which was
      // inserted as ''.
      RepairTopic(topicID, newForumID, table);
      CountOnForum(newForumID, 1, 1);
    }

    // Board totals when topics and posts leave (negative) or join the board.
    private void CountOnForum(int forumID, int topics, int posts) {
      // Negative values subtract, for example -1 topic and -4 posts when a four-post topic leaves.
      // The forum cache is updated straight after.
      RunSql("Update ValviNixForum Set TotalTopic=TotalTopic+@Topics,TotalPost=TotalPost+@Posts Where ForumID=@ForumID", IntArg("@Topics", topics), IntArg("@Posts", posts), IntArg("@ForumID", forumID));
      ForumContext.UpdateCache();
    }

    // Writes the unread count, newest unread SmsID and name into UserSmsList, as ValviNixDelSms does.
    private void RefreshSmsList(string userName) {
      Admin.ValviNixSms smsData = new Admin.ValviNixSms();
      string userSmsList = smsData.CountUserSms(userName).ToString() + "|" + smsData.NewSmsID(userName).ToString() + "|" + userName;
      RunSql("Update ValviNixUser Set UserSmsList=@UserSmsList Where UserName=@UserName", TextArg("@UserSmsList", userSmsList), TextArg("@UserName", userName));
      Components.ValviNixUsers.UpdateCacheUser(userName, CacheUserMode.Add);
    }

    // An event of the front board (LogType 2), by author or else by the current user.
    private void WriteEventLog(int forumID, string oobject, string content, string author) {
      ValviNixLog log = new ValviNixLog();
      log.LogType = 2;
      log.ForumID = forumID;
      log.Oobject = oobject;
      // A null author falls back to the name of the current user from ValviNixUsers.
      log.Author = author ?? new Components.ValviNixUsers().GetUser.UserName;
      log.AuthorIP = ValviNix.Config.Config.UserTrueIP();
      log.Content = content;
      new Admin.ValviNixLog().InsertLog(log);
    }
    #endregion

    #region 参数与执行
    // The name of the ValviNixList post table that name stands for (any case, brackets allowed), or
    // null. Only such names are joined into SQL text.
    private string PostTableByName(string name) {
      if (name == null)
        return null;
      // Surrounding spaces and brackets are removed, and the comparison ignores case. " [X] "
      // therefore returns X as ValviNixList spells it.
      name = name.Trim().TrimStart('[').TrimEnd(']');
      foreach (ValviNixList list in this.ValviNixList())
        if (string.Compare(list.ValviNixName, name, true) == 0)
          return list.ValviNixName;
      return null;
    }

    // The whole numbers of a comma list; other items are skipped.
    private static ArrayList SplitIDs(string ids) {
      ArrayList result = new ArrayList();
      // Example: "3, a,,7" gives 3 and 7. Null gives an empty list, and negative numbers are kept.
      foreach (string item in (ids == null ? "" : ids).Split(',')) {
        int id;
        if (int.TryParse(item.Trim(), out id))
          result.Add(id);
      }
      return result;
    }

    private OleDbParameter IntArg(string name, int value) {
      return MakeInParam(name, OleDbType.Integer, 4, value);
    }

    private OleDbParameter TextArg(string name, string value) {
      // A null string is sent as "", so text columns written through these helpers never get NULL.
      return MakeInParam(name, OleDbType.VarChar, 255, value ?? "");
    }

    private OleDbParameter MemoArg(string name, string value) {
      return MakeInParam(name, OleDbType.LongVarChar, 10000, value ?? "");
    }

    private void RunSql(string strSql, params OleDbParameter[] param) {
      ExecuteNonQuery(param, strSql, false);
    }

    // The first column of the first row as a number; 0 when there is no row or it is NULL.
    private int ScalarInt(string strSql, params OleDbParameter[] param) {
      object obj = ExecuteScalar(param, strSql, false);
      // Convert.ToInt32 accepts any numeric column type. A text value that is not a number throws
      // FormatException.
      return obj == null || obj == DBNull.Value ? 0 : Convert.ToInt32(obj);
    }
    #endregion
  }
}
