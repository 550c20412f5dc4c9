/*
 * Gathers the arguments for one post-management operation: a ManageMode, forum and topic IDs, a
 * target forum, flag bytes, top-pinning permissions, reward amounts and the post payload. It is a
 * plain mutable carrier with no validation of its own. Mode starts at ManageMode.NoSet, so an
 * instance whose operation was never assigned can be told apart from a configured one.
 */
using ValviNix.BBS.Enum;
using ValviNix.Config;


namespace ValviNix.BBS.Components {
	/// <summary>
	/// HDLab帖子管理
	/// </summary>
	public class ValviNixPostings 
	{
		#region 
		private ManageMode mode=ManageMode.NoSet;
		private byte topicMode=0;
		private int forumID=0;
		private int topicID=0;
		/// <summary>
		/// IsDelUpFile, IsMove and IsDispName default to 0 and accept any byte value; what each
		/// value means is left to the code that reads them.
		/// </summary>
		private byte isDelUpFile=0;
		private int newForumID=0;
		private byte isMove=0;
		private byte isDispName=0;
		/// <summary>
		/// Null until assigned. Readers of ValviNixPost must handle an instance where no post data
		/// was supplied.
		/// </summary>
		private ValviNixSavePost valvinixPost = null;
		private bool isZTop=false;//是否是最后操作总区置顶
		private bool canZTopTopic = false;//当前帖子是否可总置顶
		private bool canQTopTopic = false;//当前帖子是否可区置顶
		private bool canTopTopic=false;//当前帖子是否可置顶
		/// <summary>
		/// TopForumID is a string, not an int, and defaults to empty. This class never parses its
		/// contents.
		/// </summary>
		private string topForumID="";
		/// <summary>
		/// UserMoney, UserExperience and UserCP default to 0 and are stored as given, including
		/// negative values.
		/// </summary>
		private int userMoney=0;
		private int userExperience=0;
		private int userCP=0;
		private string topicTitle="";
		private string userName="";
		#endregion

		#region
		
		//获取或设置管理模式
		public ManageMode Mode
		{
			get { return mode; }
			set { mode = value; }
		}
		//获取或设置帖子模式
		public byte TopicMode
		{
			get { return topicMode; }
			set { topicMode = value; }
		}
		//获取或设置版面ID
		public int ForumID
		{
			set { forumID = value; }
			get { return forumID; }
		}
		//获取或设置帖子ID
		public int TopicID
		{
			get { return topicID; }
			set { topicID = value; }
		}
		//获取或设置是否删除附件
		public byte IsDelUpFile
		{
			get { return isDelUpFile; }
			set { isDelUpFile = value; }
		}
		//获取或设置新版面ID
		public int NewForumID
		{
			get { return newForumID; }
			set { newForumID = value; }
		}
		//获取或设置帖子区置顶的DB列表
		public string TopForumID
		{
			get { return topForumID; }
			set { topForumID = value; }
		}
		//获取或设置版面是否移动帖子
		public byte IsMove
		{
			get { return isMove; }
			set { isMove = value; }
		}
		//获取或设置是否显示用户签名档
		public byte IsDispName
		{
			get { return isDispName; }
			set { isDispName = value; }
		}
		//获取或设置保存帖子所需的变量
		public ValviNixSavePost ValviNixPost
		{
			get { return valvinixPost; }
			set { valvinixPost = value; }
		}
		//获取或设置是否我的管理中是否总操作
		public bool IsZTop
		{
			get { return isZTop; }
			set { isZTop = value; }
		}
		//获取或设置当前帖子是否可总置顶
		public bool CanZTopTopic
		{
			get { return canZTopTopic; }
			set { canZTopTopic = value; }
		}
		//获取或设置当前帖子是否可区置顶
		public bool CanQTopTopic
		{
			get { return canQTopTopic; }
			set { canQTopTopic = value; }
		}
		//获取或设置当前帖子是否可置顶
		public bool CanTopTopic
		{
			get { return canTopTopic; }
			set { canTopTopic = value; }
		}
		//获取或设置为帖子增加的金币
		public int UserMoney
		{
			get { return userMoney; }
			set { userMoney = value; }
		}
		//获取或设置为帖子增加的经验
		public int UserExperience
		{
			get { return userExperience; }
			set { userExperience = value; }
		}
		//获取或设置为帖子增加的交际
		public int UserCP
		{
			get { return userCP; }
			set { userCP = value; }
		}
		//获取或设置帖子标题（数据层用参数保存，不转义单引号）
		public string TopicTitle
		{
			// The getter turns a stored null into an empty string, while the field itself still
			// holds null. For example, after TopicTitle = null, reading TopicTitle returns "" and
			// never null.
			get { return topicTitle ?? ""; }
			set { topicTitle = value; }
		}
		//获取或设置为帖子作者
		public string UserName
		{
			// Unlike TopicTitle, this getter returns null if null was assigned.
			get { return userName; }
			set { userName = value; }
		}
		#endregion
	}
}
