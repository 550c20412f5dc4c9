using System.Collections;

using ValviNix.BBS.Enum;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Components
{
	/// <summary>
	/// 全部论坛用户操作接口
	/// </summary>
	public interface IHDLabBBS
	{		
		//获取论坛信息
		ValviNixBBSInfo GetDefaultInfo();
		//获取全部论坛版面
		ValviNixForumCollection LoadAllForum();
		//获取全部皮肤
		ValviNixSkinCollection LoadAllSkin();
		//获取用户信息
		ValviNixUser ValviNixGetUser(ValviNixUser user);
		//读取全部会员组设置
		Hashtable UserGroupSetting();
		//读取积分等级设置
		ArrayList ValviNixUserGroups();
		//读取用户特殊权限
		string GetUserSpecil(int UserID,int ForumID,SpecilType SpecilType);
		//读取-添加在线参数
		void UserActiveOnline(ValviNixOnline valvinixOnline);
		//操作在线用户
		ValviNixOnlineCollection Online(OnlineAction onlineAction,int Num,int forumID);
		//登录
		LoginStatus ValviNixLogin(ValviNixUser user,int LoginType);
		//读取所有友情链接
		string LoadAllLink();
		//读取皮肤列表
		ArrayList DropDownSkin();
		//返回论坛各类统计数目
		ArrayList ValviNixList();
		//帖子列表
		ValviNixTopicCollection ValviNixTopicLists(int ForumID,int CurrentPage,int PageSize,byte TopicMode);
		//帖子回复列表
		ValviNixTopicCollection ValviNixPostLists(int ForumID,int TopicID,int PostID,int CurrentPage,int PageSize,string PostTable,byte SkinType);
		//标题
		ValviNixTopicList ValviNixTopic(int TopicID);
		//投票
		ValviNixVote ValviNixVote(int voteID);
		//确定用户是否已经投过票
		bool ValviNixChkUserIsVote(int userID,int voteID);
		//保存投票
		SaveVote ValviNixSaveUserVote(ValviNixSaveVote valvinixSaveVote,ValviNixVote valvinixVote);
		//上传附件
		int ValviNixUpLoadFile(ValviNixUpFile valvinixUpFile);
		//保存帖子
		PostStatus ValviNixSavePost(ValviNixSavePost valvinixPost);
		//保存帖子以及投票
		PostStatus ValviNixSavePost(ValviNixSavePost valvinixPost,ValviNixVote valvinixVote);
		//保存回复
		PostStatus ValviNixSaveReply(ValviNixSavePost valvinixPost,PostMode postMode);
		//编辑帖子，回复
		PostStatus ValviNixEditPost(ValviNixSavePost valvinixPost);
		//检查Post是否有附件或投票
		bool CheckPostIsVoid(int topicID,int postID,string postTable);
		//每天更新
		void ValviNixUpdateOneDay();
		//添加用户
		int NewUser(ValviNixUser user);
		//检查用户名是否已经存在
		bool CheckUserVoid(string UserName,string UserEmail,CheckUserMode userMode);
		//发送短消息
		void SendSms(ValviNixSms valvinixSms,SmsMode smsMode);
		//用户资料
		ValviNixUser ValviNixUserModify(int userID);
		//保存更改过的用户资料
		bool ValviNixSaveUserModify(ValviNixUser user,bool IsAdmin);					
		//查看选民
		ValviNixVoters ValviNixViewVoters(int voteID);
		//论坛热门主题
		ValviNixVoters ValviNixTopList(byte orders,int currentPage,int pageSize);
		//短消息列表
		ValviNixSmsList ValviNixSmsList(ReadSmsMode mode,int CurrentPage,int PageSize,string UserName);
		//删除指定短消息
		bool ValviNixDelSms(string SmsID,ReadSmsMode mode,string UserName);
		//清空全部短消息
		bool ValviNixClearSms(string UserName,ReadSmsMode mode);
		//找回密码
		string ValviNixGetLostQuestion(string UserName,GetPassMode mode);
		//继续
		bool ValviNixActivePass(string UserName,string UserPassword,string UserAnswer);
		//读取更改过的论坛统计资料
		ValviNixLogs ValviNixEvent(int forumID,int currentPage,int pageSize);
		//用户在线列表
		ValviNixShowOnline ValviNixShowOnline(int forumID,int currentPage,int pageSize);
		//前台用户在线列表
		ValviNixOnlineCollection ValviNixOnlineList(int forumID,int currentPage,int pageSize);
		//读取收藏列表
		ValviNixFavList ValviNixFavList(int userID,int currentPage,int pageSize);
		//添加加入收藏
		bool ValviNixAddFav(ValviNixFav valvinixFav);
		//删除收藏
		bool DelValviNixFav(int favID,int userID);	
		//读取所有公告列表
		ArrayList LoadAllNotice();
		//删除公告
		bool DelValviNixNotice(string noticeID);
		//添加公告
		bool AddValviNixNotice(ValviNixNotice valvinixNotice);
		//读取公告
		ValviNixNotice GetValviNixNotice(int noticeID);
		//编辑公告
		bool EditValviNixNotice(ValviNixNotice valvinixNotice);
		//高级搜素
		ValviNixTopicCollection ValviNixSearchList(ValviNixSearch valvinixSearch);
		//主题列表式浏览
		ValviNixTopicCollection ShowTreeList(int forumID,int topicID,int currentPage,int pageSize,string postTable,TreeMode treeMode);
		//读取用户信息
		ValviNixUser ValviNixShowUser(int userID,string userName,ShowUserMode mode);
		//保存留言
		bool ValviNixPostings(ValviNixPostings valvinixPostings);
		//读取一条已存在的短消息（编辑，转发使用）
		ValviNixSms ValviNixSms(int smsID,string userName,SmsMode mode);
		//编辑信息
		void EditSms(ValviNixSms valvinixSms,SmsMode smsMode);
		//读取用户好友类表
		ValviNixCollection ValviNixFriendList(int userID,int currentPage,int pageSize,int fGroupID);
		//添加到好友列表
		bool AddValviNixFriend(ValviNixFriend valvinixFriend);
		//删除好友
		void DelValviNixFriend(string friendID,int userID);
		//清空所有好友
		void ClearFriend(int userID);
		//移动好友到新的组
		void EditValviNixFriend(int userID,byte fGroupID,string friendID);
		//更新好友分组资料
		void EditUserFriendGroups(int userID,string userName,string userFriendGroups);
		//退出论坛
		void UserLogout(int userID);
		//读取一条帖子
		ValviNixSavePost ValviNixPost(string postTable,int postID);
		//修改今日状态
		void UpdateUserToday(int userID,string userToday);
		//读取用户级别列表
		ArrayList DropDownUserClass();
		//插入Log
		void Insert_Log(ValviNixLog log);
		//更新用户最后登录时间
		void UpdateUserLastLogin(int userID,bool isToday);
		//用户隐身处置
		void UserHiddenOnline(int userID,string userName,byte userHidden);
		//读取用户上传
		int CountUserUpLoad(int userID);
		//读取附件名
		string GetFileNameByID(int fileID);
		//回收站
		ValviNixTopicCollection ValviNix_Recycle(string tableName,int currentPage,int pageSize);
		//返回用户统计
		ValviNixOnline GetUserStats(int userID,bool showHidden);
		//从回收站还原
		void RestoreRecycle(string topicID,string tableName);
		//统计一个会员组有多少会员
		int CountUserFromGroups(int userGroupID);
		//读取高级扩展菜单
		ArrayList LoadExtendMenu();
		//从回收站删除
		void DeleteRecycle(string topicID,string tableName);
		//清空回收站
		void ClearRecycle();
		//论坛管理员
		string ForumMasterList(int userGroupID,string userName);
		//论坛编辑--避免枚举加载错误新加的方法
		void FrontEditForum(ValviNixForum valvinixForum);
		//修改用户审核状态
		bool UpdateUserState(int userID,byte isLocked,int userGroupID);
		//批量主题管理
		void BatchTopic(int forumID,string topicID,byte action,int Value,string userName);
		//检查前台用户是否有权限查看隐藏回复
		bool CanViewReply(int topicID,int userID,string postTable);
	}
}
