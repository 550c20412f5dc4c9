-- ValviNixBBS forum database (SQLite), schema and first-start rows.
--
-- Make it:   sqlite3 ValviNixBBS.db < ValviNixBBS.sql     (in web/Database/, on an empty/missing file)
-- web.config: DataBase=Database/ValviNixBBS.db, AdminTable=ValviNixAdmin, AdminFlag=ValviNixAdminFlag.
-- The agent database is made the same way from ValviNixAgent.sql (AgentDataBase=/Database/ValviNixAgent.db).
--
-- Administrator: admin / admin (front user admin in ValviNixUser, group 1; admin row in ValviNixAdmin with
-- every MenuKey). Front password = Config.MD5(pwd,1,true) = lower md5 hex [8..24); admin password =
-- Config.MD5(pwd,0,true) = the whole lower md5 hex.
--
-- Declared types are read by the OleDb stand-in to hand back Jet's CLR types: INTEGER = Long/AutoNumber
-- (Int32), BYTE = Byte, DATETIME = Date/Time (stored as 'yyyy-MM-dd HH:mm:ss'), DOUBLE = Double,
-- TEXT COLLATE NOCASE = Text/Memo (Jet compares text case-insensitively).
--
-- Skin row 1: front page skins ValviNixSkin/Default/<PageName>.ascx (one column per PageName after the 8 fixed
-- columns, whose order Data/Admin/ValviNixSkin.cs relies on), child skins ValviNixSkin/Default/Child/,
-- images ValviNixSkin/Default/Images/, scripts ValviNixSkin/Default/Js/, stylesheet
-- ValviNixSkin/Default/Style.css, admin skins admin/Template/.
-- Groups 1-7 are the system groups (1 admin, 2 super moderator, 3 moderator, 4 member, 5 muted/awaiting
-- approval, 6 guest, 7 VIP); 8-10 are post-count grades of group 4. Post table: ValviNixBBS1.

BEGIN;


CREATE TABLE ValviNixBBSInfo (
  BBS_Setting TEXT COLLATE NOCASE, BBS_Ads TEXT COLLATE NOCASE, BBS_UserSetting TEXT COLLATE NOCASE,
  BBS_BadWords TEXT COLLATE NOCASE, BBS_LockIP TEXT COLLATE NOCASE, BBS_Cookies TEXT COLLATE NOCASE,
  SkinID INTEGER DEFAULT 0, StyleID INTEGER DEFAULT 0, DefaultTable TEXT COLLATE NOCASE,
  TopicCount INTEGER DEFAULT 0, PostCount INTEGER DEFAULT 0, TodayCount INTEGER DEFAULT 0, UserCount INTEGER DEFAULT 0,
  LastUser TEXT COLLATE NOCASE, TopTopicList TEXT COLLATE NOCASE, LastPostInfo TEXT COLLATE NOCASE,
  MaxOnline INTEGER DEFAULT 0, MaxOnlineDate DATETIME, MaxPostCount INTEGER DEFAULT 0, MaxPostCountDate DATETIME);

CREATE TABLE ValviNixAdmin (
  AdminID INTEGER PRIMARY KEY AUTOINCREMENT, AdminName TEXT COLLATE NOCASE, AdminPassword TEXT COLLATE NOCASE,
  AdminFlag TEXT COLLATE NOCASE, FrontUser TEXT COLLATE NOCASE, EnableMulti BYTE DEFAULT 0, LastActiveTime DATETIME,
  IsLocked BYTE DEFAULT 0, LoginNum INTEGER DEFAULT 0, LastLogin DATETIME, AdminLastIP TEXT COLLATE NOCASE);

CREATE TABLE ValviNixMenu (
  MenuID INTEGER PRIMARY KEY AUTOINCREMENT, ParentID INTEGER DEFAULT 0, MenuName TEXT COLLATE NOCASE,
  MenuUrl TEXT COLLATE NOCASE, ClassOrders INTEGER DEFAULT 0, MenuOrders INTEGER DEFAULT 0, MenuKey INTEGER DEFAULT 0,
  IsShow BYTE DEFAULT 0, ShowMode BYTE DEFAULT 0, MenuSetting TEXT COLLATE NOCASE);

CREATE TABLE ValviNixExtend (
  ExtendID INTEGER PRIMARY KEY AUTOINCREMENT, ParentID INTEGER DEFAULT 0, ExtendName TEXT COLLATE NOCASE,
  ExtendUrl TEXT COLLATE NOCASE, ClassOrders INTEGER DEFAULT 0, ExtendOrders INTEGER DEFAULT 0,
  ExtendPic TEXT COLLATE NOCASE);

CREATE TABLE ValviNixUser (
  UserID INTEGER PRIMARY KEY AUTOINCREMENT, UserName TEXT COLLATE NOCASE, UserPassword TEXT COLLATE NOCASE,
  UserEmail TEXT COLLATE NOCASE, UserSex BYTE DEFAULT 0, UserQuestion TEXT COLLATE NOCASE,
  UserAnswer TEXT COLLATE NOCASE, UserRegTime DATETIME, UserLastLogin DATETIME, UserLoginNum INTEGER DEFAULT 0,
  UserLastIP TEXT COLLATE NOCASE, UserIsLocked BYTE DEFAULT 0, UserFace TEXT COLLATE NOCASE,
  FaceWidth BYTE DEFAULT 0, FaceHeight BYTE DEFAULT 0, UserBirthday TEXT COLLATE NOCASE,
  UserGroup TEXT COLLATE NOCASE, UserGroupID INTEGER DEFAULT 0, UserGradePic TEXT COLLATE NOCASE,
  UserGrade TEXT COLLATE NOCASE, UserIM TEXT COLLATE NOCASE, UserSign TEXT COLLATE NOCASE,
  UserTitle TEXT COLLATE NOCASE, UserClassName TEXT COLLATE NOCASE, UserTopicNum INTEGER DEFAULT 0,
  UserPostNum INTEGER DEFAULT 0, UserBestTopic INTEGER DEFAULT 0, UserDelTopic INTEGER DEFAULT 0,
  UserMoney INTEGER DEFAULT 0, UserExperience INTEGER DEFAULT 0, UserPower INTEGER DEFAULT 0, UserCP INTEGER DEFAULT 0,
  UserPhoto TEXT COLLATE NOCASE, UserFriendGroup TEXT COLLATE NOCASE, UserInfo TEXT COLLATE NOCASE,
  UserSetting TEXT COLLATE NOCASE, UserHidden BYTE DEFAULT 0, UserSmsList TEXT COLLATE NOCASE,
  UserToday TEXT COLLATE NOCASE, UserIsVIP BYTE DEFAULT 0, UserVIPOver DATETIME, UserViews TEXT COLLATE NOCASE);

CREATE TABLE ValviNixUserGroups (
  UserGroupID INTEGER PRIMARY KEY AUTOINCREMENT, UserGroupName TEXT COLLATE NOCASE, UserGradeName TEXT COLLATE NOCASE,
  UserGroupSetting TEXT COLLATE NOCASE, UserGradePic TEXT COLLATE NOCASE, IsDefault BYTE DEFAULT 0,
  LeastPost INTEGER DEFAULT 0, ParentID INTEGER DEFAULT 0, UserGroupPic TEXT COLLATE NOCASE, IsShow BYTE DEFAULT 0);

CREATE TABLE ValviNixUserClass (
  UserClassID INTEGER PRIMARY KEY AUTOINCREMENT, UserClassName TEXT COLLATE NOCASE);

CREATE TABLE ValviNixSpecil (
  SpecilID INTEGER PRIMARY KEY AUTOINCREMENT, UserID INTEGER DEFAULT 0, ForumID INTEGER DEFAULT 0,
  Specil_Setting TEXT COLLATE NOCASE, SpecilType BYTE DEFAULT 0);

CREATE TABLE ValviNixForum (
  ForumID INTEGER PRIMARY KEY AUTOINCREMENT, ForumName TEXT COLLATE NOCASE, ForumReadme TEXT COLLATE NOCASE,
  ClassParentID INTEGER DEFAULT 0, ParentID INTEGER DEFAULT 0, ParentStr TEXT COLLATE NOCASE,
  ForumDepth INTEGER DEFAULT 0, ClassOrders INTEGER DEFAULT 0, ForumOrders INTEGER DEFAULT 0,
  ForumChild INTEGER DEFAULT 0, TotalPost INTEGER DEFAULT 0, TotalTopic INTEGER DEFAULT 0, TodayPost INTEGER DEFAULT 0,
  LastPostInfo TEXT COLLATE NOCASE, LastDate DATETIME, AreaTopList TEXT COLLATE NOCASE, SkinID INTEGER DEFAULT 0,
  StyleID INTEGER DEFAULT 0, ForumAds TEXT COLLATE NOCASE, Forum_Setting TEXT COLLATE NOCASE,
  Forum_UserSetting TEXT COLLATE NOCASE, ForumMaster TEXT COLLATE NOCASE, ForumUsers TEXT COLLATE NOCASE,
  ForumPic TEXT COLLATE NOCASE, CustomSetting TEXT COLLATE NOCASE);

CREATE TABLE ValviNixTopic (
  TopicID INTEGER PRIMARY KEY AUTOINCREMENT, Title TEXT COLLATE NOCASE, ForumID INTEGER DEFAULT 0,
  ReplyCount INTEGER DEFAULT 0, UserName TEXT COLLATE NOCASE, UserID INTEGER DEFAULT 0, PublicTime DATETIME,
  ReadCount INTEGER DEFAULT 0, Expression TEXT COLLATE NOCASE, VoteCount INTEGER DEFAULT 0,
  LastPostInfo TEXT COLLATE NOCASE, LastPostTime DATETIME, TopicType BYTE DEFAULT 0, TopicScore BYTE DEFAULT 0,
  MarkUser INTEGER DEFAULT 0, IsTop BYTE DEFAULT 0, IsLocked INTEGER DEFAULT 0, IsBest BYTE DEFAULT 0,
  IsVote BYTE DEFAULT 0, IsReading BYTE DEFAULT 0, ReadUser TEXT COLLATE NOCASE, TopicMode BYTE DEFAULT 0,
  PostTable TEXT COLLATE NOCASE, VoteID INTEGER DEFAULT 0);

-- Post table: same columns as the one Data/Admin/Db.ValviNixList.cs creates; one per ValviNixList row.
CREATE TABLE ValviNixBBS1 (
  PostID INTEGER PRIMARY KEY AUTOINCREMENT, RootID INTEGER DEFAULT 0, ParentID INTEGER DEFAULT 0,
  ForumID INTEGER DEFAULT 0, UserName TEXT COLLATE NOCASE, UserID INTEGER DEFAULT 0, Topic TEXT COLLATE NOCASE,
  Content TEXT COLLATE NOCASE, PublicTime DATETIME DEFAULT (datetime('now','localtime')), Length INTEGER DEFAULT 0,
  Orders INTEGER DEFAULT 0, Layer INTEGER DEFAULT 0, AuthorIP TEXT COLLATE NOCASE, Expression TEXT COLLATE NOCASE,
  IsSign BYTE DEFAULT 0, IsEmail BYTE DEFAULT 0, PostBuyUser TEXT COLLATE NOCASE, IsBest BYTE DEFAULT 0,
  IsLocked INTEGER DEFAULT 0, IsUpLoad BYTE DEFAULT 0, UBBCodes TEXT COLLATE NOCASE);
CREATE INDEX ValviNixBBS1_newpostid ON ValviNixBBS1 (UserID);
CREATE INDEX ValviNixBBS1_ShowPost ON ValviNixBBS1 (RootID, ForumID);
CREATE INDEX ValviNixBBS1_quickreply ON ValviNixBBS1 (RootID, ParentID);
CREATE INDEX ValviNixBBS1_quickreply2 ON ValviNixBBS1 (RootID, Orders);

CREATE TABLE ValviNixList (
  ListID INTEGER PRIMARY KEY AUTOINCREMENT, ValviNixName TEXT COLLATE NOCASE, ValviNixReadme TEXT COLLATE NOCASE,
  PostCount INTEGER DEFAULT 0, IsDefault BYTE DEFAULT 0);

CREATE TABLE ValviNixBest (
  BestID INTEGER PRIMARY KEY AUTOINCREMENT, RootID INTEGER DEFAULT 0, ForumID INTEGER DEFAULT 0,
  PostID INTEGER DEFAULT 0, UserName TEXT COLLATE NOCASE, UserID INTEGER DEFAULT 0, PublicTime DATETIME);

CREATE TABLE ValviNixUpFile (
  FileID INTEGER PRIMARY KEY AUTOINCREMENT, PostID TEXT COLLATE NOCASE, ForumID INTEGER DEFAULT 0,
  UserID INTEGER DEFAULT 0, UserName TEXT COLLATE NOCASE, FileName TEXT COLLATE NOCASE, FileType BYTE DEFAULT 0,
  FileSize INTEGER DEFAULT 0, FileReadme TEXT COLLATE NOCASE, DownCount INTEGER DEFAULT 0,
  ViewCount INTEGER DEFAULT 0, DownUser TEXT COLLATE NOCASE, FileFlag BYTE DEFAULT 0, UpLoadTime DATETIME,
  ViewName TEXT COLLATE NOCASE, FileExt TEXT COLLATE NOCASE);

CREATE TABLE ValviNixVote (
  VoteID INTEGER PRIMARY KEY AUTOINCREMENT, VoteContent TEXT COLLATE NOCASE, VoteCount TEXT COLLATE NOCASE,
  VoteType BYTE DEFAULT 0, TimeOut DATETIME, VoterCount INTEGER DEFAULT 0, PostCount INTEGER DEFAULT 0,
  UserMoney INTEGER DEFAULT 0, UserExperience INTEGER DEFAULT 0, UserPower INTEGER DEFAULT 0, UserCP INTEGER DEFAULT 0);

CREATE TABLE ValviNixVoter (
  VoterID INTEGER PRIMARY KEY AUTOINCREMENT, VoteID INTEGER DEFAULT 0, UserID INTEGER DEFAULT 0, VoteDate DATETIME,
  VoteOption TEXT COLLATE NOCASE);

CREATE TABLE ValviNixSms (
  SmsID INTEGER PRIMARY KEY AUTOINCREMENT, Author TEXT COLLATE NOCASE, Incept TEXT COLLATE NOCASE,
  SmsTitle TEXT COLLATE NOCASE, SmsContent TEXT COLLATE NOCASE, SendTime DATETIME, IsRead BYTE DEFAULT 0,
  IsSend BYTE DEFAULT 0, IsDel BYTE DEFAULT 0);

CREATE TABLE ValviNixLog (
  LogID INTEGER PRIMARY KEY AUTOINCREMENT, PostID INTEGER DEFAULT 0, ForumID INTEGER DEFAULT 0,
  Oobject TEXT COLLATE NOCASE, Author TEXT COLLATE NOCASE, AuthorIP TEXT COLLATE NOCASE, Content TEXT COLLATE NOCASE,
  PublicTime DATETIME, LogType BYTE DEFAULT 0);

CREATE TABLE ValviNixOnline (
  OnlineID INTEGER PRIMARY KEY AUTOINCREMENT, SessionID TEXT COLLATE NOCASE, UserID INTEGER DEFAULT 0,
  UserName TEXT COLLATE NOCASE, UserGroup TEXT COLLATE NOCASE, UserGroupPic TEXT COLLATE NOCASE,
  UserIP TEXT COLLATE NOCASE, RealFrom TEXT COLLATE NOCASE, UserStats TEXT COLLATE NOCASE, Browser TEXT COLLATE NOCASE,
  ForumID INTEGER DEFAULT 0, ComeTime DATETIME, LastTime DATETIME, UserHidden BYTE DEFAULT 0);

CREATE TABLE ValviNixFriend (
  FriendID INTEGER PRIMARY KEY AUTOINCREMENT, UserID INTEGER DEFAULT 0, UserName TEXT COLLATE NOCASE,
  FriendName TEXT COLLATE NOCASE, FGroupID BYTE DEFAULT 0, PassedTime DATETIME);

CREATE TABLE ValviNixFav (
  FavID INTEGER PRIMARY KEY AUTOINCREMENT, UserID INTEGER DEFAULT 0, UserName TEXT COLLATE NOCASE,
  Topic TEXT COLLATE NOCASE, PostUrl TEXT COLLATE NOCASE);

CREATE TABLE ValviNixNotice (
  NoticeID INTEGER PRIMARY KEY AUTOINCREMENT, ForumID INTEGER DEFAULT 0, UserID INTEGER DEFAULT 0,
  UserName TEXT COLLATE NOCASE, NTitle TEXT COLLATE NOCASE, NContent TEXT COLLATE NOCASE, PublicTime DATETIME);

CREATE TABLE ValviNixLink (
  LinkID INTEGER PRIMARY KEY AUTOINCREMENT, LinkName TEXT COLLATE NOCASE, LinkReadme TEXT COLLATE NOCASE,
  LinkUrl TEXT COLLATE NOCASE, LogoUrl TEXT COLLATE NOCASE, IsLogo BYTE DEFAULT 0);

CREATE TABLE ValviNixIPAddress (
  BeginIPNum DOUBLE DEFAULT 0, EndIPNum DOUBLE DEFAULT 0, BeginIP TEXT COLLATE NOCASE, EndIP TEXT COLLATE NOCASE,
  Country TEXT COLLATE NOCASE, City TEXT COLLATE NOCASE);


CREATE TABLE ValviNixSkin (
  SkinID INTEGER PRIMARY KEY AUTOINCREMENT, SkinName TEXT COLLATE NOCASE, Template TEXT COLLATE NOCASE, ChildTemplate TEXT COLLATE NOCASE,
  AdminTemplate TEXT COLLATE NOCASE, AdminChildTemplate TEXT COLLATE NOCASE, ValviNixJs TEXT COLLATE NOCASE, SkinCSS TEXT COLLATE NOCASE,
  ValviNixBBS TEXT COLLATE NOCASE,
  ValviNixLogin TEXT COLLATE NOCASE,
  ValviNixMessage TEXT COLLATE NOCASE,
  ValviNixTopicList TEXT COLLATE NOCASE,
  ValviNixShowPost TEXT COLLATE NOCASE,
  ValviNixShowTree TEXT COLLATE NOCASE,
  ValviNixPost TEXT COLLATE NOCASE,
  ValviNixVote TEXT COLLATE NOCASE,
  ValviNixReply TEXT COLLATE NOCASE,
  ValviNixEditPost TEXT COLLATE NOCASE,
  ValviNixPostUpLoad TEXT COLLATE NOCASE,
  ValviNixUpFace TEXT COLLATE NOCASE,
  ValviNixViewFile TEXT COLLATE NOCASE,
  ValviNixPostings TEXT COLLATE NOCASE,
  ValviNixManager TEXT COLLATE NOCASE,
  ValviNixNotice TEXT COLLATE NOCASE,
  ValviNixReadNotice TEXT COLLATE NOCASE,
  ValviNixSms TEXT COLLATE NOCASE,
  ValviNixSmsList TEXT COLLATE NOCASE,
  ValviNixFriendList TEXT COLLATE NOCASE,
  ValviNixFavList TEXT COLLATE NOCASE,
  ValviNixShowUser TEXT COLLATE NOCASE,
  ValviNixUserModify TEXT COLLATE NOCASE,
  ValviNixNewUser TEXT COLLATE NOCASE,
  ValviNixCheckUser TEXT COLLATE NOCASE,
  ValviNixLostPass TEXT COLLATE NOCASE,
  ValviNixActivePass TEXT COLLATE NOCASE,
  ValviNixTopList TEXT COLLATE NOCASE,
  ValviNixEvent TEXT COLLATE NOCASE,
  ValviNixForumStat TEXT COLLATE NOCASE,
  ValviNixOnline TEXT COLLATE NOCASE,
  ValviNixLockIP TEXT COLLATE NOCASE,
  ValviNixPermission TEXT COLLATE NOCASE,
  ValviNixViewVoters TEXT COLLATE NOCASE,
  ValviNixRecycle TEXT COLLATE NOCASE);

-- ---------------------------------------------------------------- seed rows

INSERT INTO ValviNixSkin (SkinID,SkinName,Template,ChildTemplate,AdminTemplate,AdminChildTemplate,ValviNixJs,SkinCSS,ValviNixBBS,ValviNixLogin,ValviNixMessage,ValviNixTopicList,ValviNixShowPost,ValviNixShowTree,ValviNixPost,ValviNixVote,ValviNixReply,ValviNixEditPost,ValviNixPostUpLoad,ValviNixUpFace,ValviNixViewFile,ValviNixPostings,ValviNixManager,ValviNixNotice,ValviNixReadNotice,ValviNixSms,ValviNixSmsList,ValviNixFriendList,ValviNixFavList,ValviNixShowUser,ValviNixUserModify,ValviNixNewUser,ValviNixCheckUser,ValviNixLostPass,ValviNixActivePass,ValviNixTopList,ValviNixEvent,ValviNixForumStat,ValviNixOnline,ValviNixLockIP,ValviNixPermission,ValviNixViewVoters,ValviNixRecycle) VALUES
(1,'默认模板','ValviNixSkin/Default/','Child/','Template/','','ValviNixSkin/Default/Js/','默认风格@ValviNixSkin/Default/Images/@<link rel="stylesheet" type="text/css" href="ValviNixSkin/Default/Style.css">','ValviNixBBS.ascx','ValviNixLogin.ascx','ValviNixMessage.ascx','ValviNixTopicList.ascx','ValviNixShowPost.ascx','ValviNixShowTree.ascx','ValviNixPost.ascx','ValviNixVote.ascx','ValviNixReply.ascx','ValviNixEditPost.ascx','ValviNixPostUpLoad.ascx','ValviNixUpFace.ascx','ValviNixViewFile.ascx','ValviNixPostings.ascx','ValviNixManager.ascx','ValviNixNotice.ascx','ValviNixReadNotice.ascx','ValviNixSms.ascx','ValviNixSmsList.ascx','ValviNixFriendList.ascx','ValviNixFavList.ascx','ValviNixShowUser.ascx','ValviNixUserModify.ascx','ValviNixNewUser.ascx','ValviNixCheckUser.ascx','ValviNixLostPass.ascx','ValviNixActivePass.ascx','ValviNixTopList.ascx','ValviNixEvent.ascx','ValviNixForumStat.ascx','ValviNixOnline.ascx','ValviNixLockIP.ascx','ValviNixPermission.ascx','ValviNixViewVoters.ascx','ValviNixRecycle.ascx');

INSERT INTO ValviNixBBSInfo (BBS_Setting,BBS_Ads,BBS_UserSetting,BBS_BadWords,BBS_LockIP,BBS_Cookies,SkinID,StyleID,DefaultTable,TopicCount,PostCount,TodayCount,UserCount,LastUser,TopTopicList,LastPostInfo,MaxOnline,MaxOnlineDate,MaxPostCount,MaxPostCountDate) VALUES
('ValviNixBBS,,,,ValviNixSkin/Default/Images/logo.gif,,,,,2024-01-01,admin@example.com,127.0.0.1,,#0,zh-cn,0,1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1,0,1,2,14,0,1,0,0,0,0,0,0,0,@spam.invalid,1,2,500,1,120,80,80,0,1,0,0,1,20,管理员|超级版主|版主,20,0,1440,0,0,20,0,0,0,1,1,1,0,0,20,0,0,0,UpLoadFile/,0,0,0,0|ValviNixBBS|0|0|0|0,1,0,1,5,0,0,0,0,0,0,0,0,0,0,0,0,0,0,newmsg.wav,,,,,,,,,,,,,,,,,,,,,,,,,,,#Copyright &copy; ValviNixBBS#管理员|版主|系统##论坛暂停访问，请稍后再来。','$$0$$$$$','100,5,10,5,-10,-5,100,5,10,5,-10,-5,0,1,2,1,-2,-1',',','','/',1,1,'ValviNixBBS1',0,0,0,1,'admin','','$0$0$$0$0$2024-01-01 00:00:00$',0,'2024-01-01 00:00:00',0,'2024-01-01 00:00:00');

INSERT INTO ValviNixUserGroups (UserGroupID,UserGroupName,UserGradeName,UserGroupSetting,UserGradePic,IsDefault,LeastPost,ParentID,UserGroupPic,IsShow) VALUES
(1,'管理员','论坛管理员','1,1,1,1,1,1,1,1,0,1,10,50,2048,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,10,2000,200,1,100,1,1,1,255,1,,,,,,,','level10.gif',1,-1,0,'group1.gif',1),
(2,'超级版主','超级版主','1,1,1,1,1,1,1,1,0,1,10,50,2048,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,10,2000,200,1,100,1,1,1,255,1,,,,,,,','level9.gif',1,-1,0,'group2.gif',1),
(3,'版主','版主','1,1,1,1,1,1,1,1,0,1,10,50,2048,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,10,2000,200,1,100,1,1,1,255,1,,,,,,,','level8.gif',1,-1,0,'group3.gif',1),
(4,'注册用户','注册用户','1,1,1,1,1,1,1,1,0,1,5,20,500,1,1,1,0,0,0,0,0,1,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,1,5,1000,100,0,50,0,0,1,200,1,,,,,,,','level0.gif',1,-1,0,'group4.gif',1),
(5,'禁言用户','禁言用户','1,1,1,1,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,,,,,,,','level0.gif',1,-1,0,'group5.gif',1),
(6,'游客','游客','1,1,1,1,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,,,,,,,','level0.gif',1,-1,0,'group6.gif',1),
(7,'贵宾','贵宾','1,1,1,1,1,1,1,1,0,1,5,20,500,1,1,1,0,0,0,0,0,1,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,1,5,1000,100,0,50,0,0,1,200,1,,,,,,,','level7.gif',1,-1,0,'group7.gif',1),
(8,'注册用户','新手上路','1,1,1,1,1,1,1,1,0,1,5,20,500,1,1,1,0,0,0,0,0,1,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,1,5,1000,100,0,50,0,0,1,200,1,,,,,,,','level1.gif',0,0,4,'group4.gif',0),
(9,'注册用户','论坛游民','1,1,1,1,1,1,1,1,0,1,5,20,500,1,1,1,0,0,0,0,0,1,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,1,5,1000,100,0,50,0,0,1,200,1,,,,,,,','level2.gif',0,100,4,'group4.gif',0),
(10,'注册用户','论坛侠客','1,1,1,1,1,1,1,1,0,1,5,20,500,1,1,1,0,0,0,0,0,1,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,0,1,5,1000,100,0,50,0,0,1,200,1,,,,,,,','level3.gif',0,500,4,'group4.gif',0);

INSERT INTO ValviNixUserClass (UserClassID,UserClassName) VALUES
(1,'无门无派');

INSERT INTO ValviNixList (ListID,ValviNixName,ValviNixReadme,PostCount,IsDefault) VALUES
(1,'ValviNixBBS1','默认数据表',0,1);

INSERT INTO ValviNixForum (ForumID,ForumName,ForumReadme,ClassParentID,ParentID,ParentStr,ForumDepth,ClassOrders,ForumOrders,ForumChild,TotalPost,TotalTopic,TodayPost,LastPostInfo,LastDate,AreaTopList,SkinID,StyleID,ForumAds,Forum_Setting,Forum_UserSetting,ForumMaster,ForumUsers,ForumPic,CustomSetting) VALUES
(1,'默认分类','',1,0,'0',0,1,0,1,0,0,0,'$0$1$$0$0$2024-01-01 00:00:00$','2024-01-01 00:00:00','',1,1,'$$0$$$$$','1,0,0,,0,0,0,0,1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1,0,20,10,0,0,100,0,2,0,0,0,16000,0,0,0,10,gif|jpg|png|zip|rar|txt,10,3,,,,0,0,0,0,0,0,0,0,0,1,0,0|0|0|0|0|0|0|0|0,0|0|0|0|0|0|0|0|0,0,0,0,0,0,60,,0,4,0,0,0,0,0,0,,,,,,,,,,,,','100,5,10,5,-10,-5,100,5,10,5,-10,-5,0,1,2,1,-2,-1','','','',''),
(2,'默认版面','新安装论坛的第一个版面。',1,1,'0|1',1,1,1,0,0,0,0,'$0$2$$0$0$2024-01-01 00:00:00$','2024-01-01 00:00:00','',1,1,'$$0$$$$$','0,0,0,,0,0,0,0,1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1,0,20,10,0,0,100,0,2,0,0,0,16000,0,0,0,10,gif|jpg|png|zip|rar|txt,10,3,,,,0,0,0,0,0,0,0,0,0,1,0,0|0|0|0|0|0|0|0|0,0|0|0|0|0|0|0|0|0,0,0,0,0,0,60,,0,4,0,0,0,0,0,0,,,,,,,,,,,,','100,5,10,5,-10,-5,100,5,10,5,-10,-5,0,1,2,1,-2,-1','','','','');

INSERT INTO ValviNixUser (UserID,UserName,UserPassword,UserEmail,UserSex,UserQuestion,UserAnswer,UserRegTime,UserLastLogin,UserLoginNum,UserLastIP,UserIsLocked,UserFace,FaceWidth,FaceHeight,UserBirthday,UserGroup,UserGroupID,UserGradePic,UserGrade,UserIM,UserSign,UserTitle,UserClassName,UserTopicNum,UserPostNum,UserBestTopic,UserDelTopic,UserMoney,UserExperience,UserPower,UserCP,UserPhoto,UserFriendGroup,UserInfo,UserSetting,UserHidden,UserSmsList,UserToday,UserIsVIP,UserVIPOver,UserViews) VALUES
(1,'admin','7a57a5a743894a0e','admin@example.com',1,'admin','7a57a5a743894a0e','2024-01-01 00:00:00','2024-01-01 00:00:00',0,'127.0.0.1',0,'',80,80,'','管理员',1,'level10.gif','论坛管理员','||||||','','','无门无派',0,0,0,0,100,100,0,0,'','我的好友,陌生人,黑名单','||||||||||||||','1|1|1',0,'0|0|admin','0|0|0',0,'2024-01-01 00:00:00','');

INSERT INTO ValviNixMenu (MenuID,ParentID,MenuName,MenuUrl,ClassOrders,MenuOrders,MenuKey,IsShow,ShowMode,MenuSetting) VALUES
(1,0,'常规设置','',1,0,0,1,0,'200|300'),
(2,1,'管理首页','ValviNix_Index.aspx?Action=ValviNix_Main',2,1,1,1,0,'200|300'),
(3,1,'管理框架','ValviNix_Index.aspx',2,2,1,0,0,'200|300'),
(4,1,'管理框架顶部','ValviNix_Index.aspx?Action=ValviNix_Top',2,3,1,0,0,'200|300'),
(5,1,'管理框架菜单','ValviNix_Index.aspx?Action=ValviNix_Left',2,4,1,0,0,'200|300'),
(6,1,'基本设置','ValviNix_Setting.aspx',2,5,2,1,0,'200|300'),
(7,1,'广告设置','ValviNix_Ads.aspx',2,6,3,1,0,'200|300'),
(8,1,'积分设置','ValviNix_Wealth.aspx',2,7,4,1,0,'200|300'),
(9,1,'过滤字符','ValviNix_BadWords.aspx',2,8,5,1,0,'200|300'),
(10,1,'限制IP','ValviNix_LockIP.aspx',2,9,6,1,0,'200|300'),
(11,1,'注册与邮件信息','ValviNix_BeginInfo.aspx',2,10,7,1,0,'200|300'),
(12,1,'群发短信','ValviNix_Sms.aspx',2,11,8,1,0,'200|300'),
(13,1,'友情链接','ValviNix_Link.aspx',2,12,9,1,0,'200|300'),
(14,0,'论坛管理','',3,0,0,1,0,'200|300'),
(15,14,'版面管理','ValviNix_Forum.aspx',4,1,10,1,0,'200|300'),
(16,14,'版面高级设置','ValviNix_ForumSetting.aspx?ForumID=2',4,2,11,1,0,'200|300'),
(17,14,'合并版面','ValviNix_ForumUnion.aspx',4,3,12,1,0,'200|300'),
(18,14,'更新论坛数据','ValviNix_Update.aspx',4,4,13,1,0,'200|300'),
(19,14,'更新版面数据','ValviNix_Update.aspx?Action=Update',4,5,13,0,0,'200|300'),
(20,14,'更新全部版面数据','ValviNix_Update.aspx?Action=Default',4,6,13,0,0,'200|300'),
(21,14,'版面权限','ValviNix_ForumPermission.aspx',4,7,14,1,0,'200|300'),
(22,14,'批量管理帖子','ValviNix_Post.aspx?ActionType=Delete',4,8,15,1,0,'200|300'),
(23,14,'回收站','ValviNix_Recycle.aspx',4,9,16,1,0,'200|300'),
(24,14,'附件管理','ValviNix_UpLoadFile.aspx',4,10,17,1,0,'200|300'),
(25,14,'头像管理','ValviNix_UpUserFace.aspx',4,11,18,1,0,'200|300'),
(26,0,'用户管理','',5,0,0,1,0,'200|300'),
(27,26,'用户组','ValviNix_UserGroup.aspx',6,1,20,1,0,'200|300'),
(28,26,'用户等级','ValviNix_UserGrade.aspx',6,2,21,1,0,'200|300'),
(29,26,'门派','ValviNix_UserClass.aspx',6,3,22,1,0,'200|300'),
(30,26,'编辑用户','ValviNix_User.aspx',6,4,23,1,0,'200|300'),
(31,26,'用户权限','ValviNix_UserPermission.aspx',6,5,24,1,0,'200|300'),
(32,26,'IP库','ValviNix_IPAddress.aspx',6,6,25,1,0,'200|300'),
(33,26,'更新用户数据','ValviNix_Update.aspx?Action=Set',6,7,26,1,0,'200|300'),
(34,0,'系统管理','',7,0,0,1,0,'200|300'),
(35,34,'管理员','ValviNix_Admin.aspx',8,1,30,1,0,'200|300'),
(36,34,'后台菜单','ValviNix_Menu.aspx',8,2,31,1,0,'200|300'),
(37,34,'模板管理','ValviNix_Skin.aspx',8,3,32,1,0,'200|300'),
(38,34,'扩展插件','ValviNix_Extend.aspx',8,4,33,1,0,'200|300'),
(39,34,'管理日志','ValviNix_Event.aspx',8,5,34,1,0,'200|300'),
(40,34,'执行SQL','ValviNix_ExecuteSql.aspx',8,6,35,1,0,'200|300'),
(41,0,'数据管理','',9,0,0,1,0,'200|300'),
(42,41,'数据管理','ValviNix_Data.aspx',10,1,40,1,0,'200|300'),
(43,41,'备份数据库','ValviNix_Data.aspx?Action=BackUp',10,2,41,1,0,'200|300'),
(44,41,'恢复数据库','ValviNix_Data.aspx?Action=Restore',10,3,42,1,0,'200|300'),
(45,41,'压缩数据库','ValviNix_Data.aspx?Action=Compress',10,4,43,1,0,'200|300'),
(46,41,'数据表管理','ValviNix_Data.aspx?Action=Set',10,5,44,1,0,'200|300'),
(47,41,'空间占用','ValviNix_Data.aspx?Action=SpaceSize',10,6,45,1,0,'200|300'),
(48,41,'数据转移','ValviNix_DataMove.aspx',10,7,46,1,0,'200|300');
-- ValviNix_Post.aspx shows its controls only with ?ActionType=Delete|Move and ValviNix_ForumSetting.aspx needs a board
-- (the links above); the rights check looks each page up by its bare name, in these hidden rows.
INSERT INTO ValviNixMenu (ParentID,MenuName,MenuUrl,ClassOrders,MenuOrders,MenuKey,IsShow,ShowMode,MenuSetting) VALUES
(14,'批量管理帖子','ValviNix_Post.aspx',4,8,15,0,0,'200|300'),
(14,'版面高级设置','ValviNix_ForumSetting.aspx',4,2,11,0,0,'200|300');

INSERT INTO ValviNixAdmin (AdminID,AdminName,AdminPassword,AdminFlag,FrontUser,EnableMulti,LastActiveTime,IsLocked,LoginNum,LastLogin,AdminLastIP) VALUES
(1,'admin','21232f297a57a5a743894a0e4a801fc3','1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16,17,18,20,21,22,23,24,25,26,30,31,32,33,34,35,40,41,42,43,44,45,46','admin',1,'2024-01-01 00:00:00',0,0,'2024-01-01 00:00:00','127.0.0.1');

COMMIT;
