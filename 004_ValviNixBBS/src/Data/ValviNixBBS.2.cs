namespace ValviNix.BBS.Data {
  using System.Data;
  using System.Data.OleDb;
  using ValviNix.BBS.Components;
  using ValviNix.BBS.Enum;
  using ValviNix.BBS.Globals;
  using System;

  public class ValviNixBBS : BaseData, IHDLabBBS {
    #region 用户取回密码
    public string ValviNixGetLostQuestion(string UserName, GetPassMode mode) {
      Globals.SQLQuery ++;
      string strSql = "";
      string sResult = "";
      IDataReader dr = null;
      switch (mode) {
        case GetPassMode.Step1:
          strSql = "Select UserQuestion,UserGroupID From ValviNixUser Where UserName=@UserName";
          dr = ExecuteReader(MakeInParam("@UserName", OleDbType.VarChar, 50, UserName), strSql, false);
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
          sResult = (string)ExecuteScalar(MakeInParam("@UserName", OleDbType.VarChar, 50, UserName), strSql, false);
          break;
        case GetPassMode.ModifyPass:
          string[] modify = UserName.Split('$');
          OleDbParameter[] paramModify =
					  {
						  MakeInParam("@UserPassword", OleDbType.VarChar, 50, modify[1]),
						  MakeInParam("@UserName", OleDbType.VarChar, 50, modify[0])
					  };
          strSql = "Update ValviNixUser Set UserToday=@UserPassword Where UserName=@UserName";
          ExecuteNonQuery(paramModify, strSql, false);
          modify = null;
          paramModify = null;
          break;
        case GetPassMode.UpdateUser:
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
    public bool ValviNixActivePass(string UserName, string UserPassword, string UserAnswer) {
      Globals.SQLQuery ++;
      String strSql = "Select UserGroupID From ValviNixUser Where UserName=@UserName And UserAnswer=@UserAnswer";
      OleDbParameter[] param =
					{
						MakeInParam("@UserName", OleDbType.VarChar, 50, UserName),
						MakeInParam("@UserAnswer", OleDbType.VarChar, 50, UserAnswer)
					};
      object obj = ExecuteScalar(param, strSql, false);
      if (obj == null || obj.ToString() == "") 
        return false;
      else {
        int iResult = (int)obj;
        if (iResult < 4)
          return false;
        else {
          strSql = "Update ValviNixUser Set UserPassword=@UserPassword Where UserName=@UserName And UserAnswer=@UserAnswer";
          OleDbParameter[] param2 =
					{
						MakeInParam("@UserName", OleDbType.VarChar, 50, UserName),
						MakeInParam("@UserPassword", OleDbType.VarChar, 50, UserPassword),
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
    public bool ValviNixSaveUserModify(ValviNixUser user, bool IsAdmin) {
      Globals.SQLQuery ++;
      String strSql ="";
      if (IsAdmin) {
        OleDbParameter[] param = null;
        strSql = "Update ValviNixUser Set UserName=@UserName,UserPassword=@UserPassword,UserEmail=@UserEmail,UserSex=@UserSex,UserQuestion=@UserQuestion,UserAnswer=@UserAnswer";
        strSql += ",UserRegTime=@UserRegTime,UserLastLogin=@UserLastLogin,UserLoginNum=@UserLoginNum,UserLastIP=@UserLastIP,UserIsLocked=@UserIsLocked,UserFace=@UserFace";
        strSql += ",FaceWidth=@FaceWidth,FaceHeight=@FaceHeight,UserBirthday=@UserBirthday,UserGroup=@UserGroup,UserGroupID=@UserGroupID,UserGradePic=@UserGradePic,UserGrade=@UserGrade";
        strSql += ",UserIM=@UserIM,UserSign=@UserSign,UserTitle=@UserTitle,UserClassName=@UserClassName,UserTopicNum=@UserTopicNum,UserPostNum=@UserPostNum,UserBestTopic=@UserBestTopic";
        strSql += ",UserDelTopic=@UserDelTopic,UserMoney=@UserMoney,UserExperience=@UserExperience,UserPower=@UserPower,UserCP=@UserCP,UserPhoto=@UserPhoto,UserFriendGroup=@UserFriendGroup";
        strSql += ",UserInfo=@UserInfo,UserSetting=@UserSetting,UserSetting=@UserSetting,UserHidden=@UserHidden,UserSmsList=@UserSmsList,UserToday=@UserToday,UserIsVIP=@UserIsVIP,UserVIPOver=@UserVIPOver";
        strSql += ",UserViews=@UserViews Where UserID=@UserID";
        OleDbParameter[] param2 = {
														 MakeInParam("@UserID", OleDbType.Integer, 4, user.UserID),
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
														 MakeInParam("@UserViews", OleDbType.VarChar, 255, user.UserViews)
														 };
        param = param2;
        ExecuteNonQuery(param, strSql, false);
        param = null;
      }
      else {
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
      Components.ValviNixUsers.UpdateCacheUser(user.UserName, CacheUserMode.Add);
      return true;
    }
    #endregion

    #region 用户删除短信
    public bool ValviNixDelSms(string SmsID, ReadSmsMode mode, string UserName) {
      Globals.SQLQuery ++;
      string strSql = "";
      string[] smsIDs = (SmsID == null ? "" : SmsID).Split(',');
      string safeSmsID = "";
      for (int i=0;i<smsIDs.Length;i++) {
        int id;
        if (int.TryParse(smsIDs[i].Trim(), out id))
          safeSmsID += (safeSmsID == "" ? "" : ",") + id.ToString();
      }
      if (safeSmsID == "")
        safeSmsID = "0";
      if (mode == ReadSmsMode.Recycle) 
        strSql = "Delete From ValviNixSms Where SmsID In (" + safeSmsID + ") And (Author=@UserName Or Incept=@UserName)";
      else 
        strSql = "Update ValviNixSms Set IsDel=1 Where SmsID In (" + safeSmsID + ") And (Author=@UserName Or Incept=@UserName)"; 
      ExecuteNonQuery(MakeInParam("@UserName", OleDbType.VarChar, 50, UserName), strSql, false);
      string userSmsList = CountUserSms(UserName).ToString() + "|" + NewSmsID(UserName).ToString() + "|" + UserName;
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
    public ValviNixSmsList ValviNixSmsList(ReadSmsMode mode, int CurrentPage, int PageSize, string UserName) {
      Globals.SQLQuery ++;
      ValviNixSmsList smsList = new ValviNixSmsList();
      ValviNixSms sms = null;
      string strSql = "";
      string strCount = "";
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
      for (int i=0;i<ds.Tables["TempSmsList"].Rows.Count;i++) {
        row = ds.Tables["TempSmsList"].Rows[i];
        sms = new ValviNixSms();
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
      smsList.SmsCount = (int)ExecuteScalar(MakeInParam("@UserName", OleDbType.VarChar, 50, UserName), strCount, false); //总共消息数
      ds.Clear();
      ds.Dispose();
      ds = null;
      return smsList;
    }
    #endregion

    #region 用户清空收件箱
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
      string userSmsList = CountUserSms(UserName).ToString() + "|" + NewSmsID(UserName).ToString() + "|" + UserName;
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
        strSql = "Select LogID,ForumID,PostID,OObject,Author,AuthorIP,Content,PublicTime,LogType From ValviNixLog Where LogType>1 And ForumID=" + forumID + " Order By PublicTime Desc";
        strCount = "Select Count(*) From ValviNixLog Where LogType>1 And ForumID=" + forumID;
      }
      DataRow row=null;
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
    public ValviNixVoters ValviNixViewVoters(int voteID) {
      Globals.SQLQuery++;
      ValviNixVoters voters = new ValviNixVoters();
      ValviNixVoter voter = null;
      string strSql = "Select VoteContent From ValviNixVote Where VoteID=@VoteID";
      string[] voteContent = Convert.ToString(ExecuteScalar(MakeInParam("@VoteID", OleDbType.Integer, 4, voteID), strSql, false)).Split('|');
      strSql = "Select U.UserName,V.UserID,V.VoteDate,V.VoteOption From ValviNixVoter V Inner Join ValviNixUser U On V.UserID=U.UserID Where V.VoteID=@VoteID Order By VoterID";
      IDataReader idr = ExecuteReader(MakeInParam("@VoteID", OleDbType.Integer, 4, voteID), strSql, false);
      while (idr.Read()) {
        voter = new ValviNixVoter();
        voter.UserName = idr.GetString(0);
        voter.UserID = idr.GetInt32(1);
        voter.VoteDate = idr.GetDateTime(2);
        string[] voteOption = idr.GetString(3).Split(',');
        for (int i=0;i<voteOption.Length;i++)
          if (voter.VoteOption=="") 
            voter.VoteOption = voteOption[i] + "." + voteContent[int.Parse(voteOption[i])-1];
          else 
            voter.VoteOption += "<br>" + voteOption[i] + "." + voteContent[int.Parse(voteOption[i])-1];
        voters.Add(voter);
      }
      idr.Close();
      voter = null;
      return voters;
    }
    #endregion

    #region 用户排行榜
    public ValviNixVoters ValviNixTopList(byte orders,int currentPage,int pageSize) {
      Globals.SQLQuery++;
      ValviNixVoters voters = new ValviNixVoters();
      ValviNixUserTopList voter = null;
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
      DataSet ds = DataSet(strSql,"TempUserList",currentPage,pageSize); 
      DataRow row = null;
      for (int i=0;i<ds.Tables["TempUserList"].Rows.Count;i++) {
        row = ds.Tables["TempUserList"].Rows[i];
        voter = new ValviNixUserTopList(); 
        voter.UserID = (int)row[0];
        voter.UserName = (string)row[1];
        voter.UserEmail = (string)row[2];
        voter.UserSex = (byte)row[3];
        voter.UserGroup = (string)row[4];
        voter.UserGroupID = (int)row[5];
        voter.UserGrade = (string)row[6];
        voter.UserGradePic = (string)row[7];
        voter.UserIM = Convert.ToString(row[8]).Split('|');
        voter.UserRegTime = (DateTime)row[9];
        voter.UserLastLogin = (DateTime)row[10];
        if (!row.IsNull(11))
          voter.UserLastIP = (string)row[11];
        voter.UserTopicNum = (int)row[12];
        voter.UserPostNum = (int)row[13];
        voter.UserMoney = (int)row[14];
        voter.UserExperience = (int)row[15];
        voter.UserCP = (int)row[16];
        voters.Add(voter);
      }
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
  }
}
