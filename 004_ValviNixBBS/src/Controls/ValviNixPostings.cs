/*
 * Runs the in-forum moderation page for one topic or one reply. CreateChildControls loads the
 * logged-in user, the current forum, the topic and an optional PostID reply, sending the visitor
 * to the message page when one is missing. ChkUserPerr then turns the user's group settings into
 * the Can* flags. InitializeSkin binds the skin controls, and CheckMode maps the Action query
 * value to a ManageMode, rejecting it when the matching flag is off. Submit_Click builds a
 * Components.ValviNixPostings request and a log entry from that mode and the form, saves both, can
 * send a message to the affected author, and then redirects.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Caching;
using System.Data.SqlClient;
using System.ComponentModel.Design;

using ValviNix.Config;
using ValviNix.XML;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// 版内管理控件BBS
	/// </summary>
	public class ValviNixPostings:ChildControls
	{
		/// <summary>
		/// Default skin; CreateChildControls applies it only when the page has not set
		/// SkinFileName.
		/// </summary>
		private string skinFileName="ValviNixPostings.ascx";
		private	ValviNixUser user=null;
		private Components.ValviNixTopicList valvinixTopic=null;
		private ValviNixSavePost valvinixPost=null;
		private ValviNixForum valvinixForum=null;
		/// <summary>
		/// Request and Response are taken from HttpContext.Current when the control is constructed,
		/// so the control can only be created while a request is being served.
		/// </summary>
		private HttpRequest Request=HttpContext.Current.Request;
		private HttpResponse Response=HttpContext.Current.Response;
		/// <summary>
		/// Chosen in CheckMode from the Action query value and passed unchanged to the save
		/// request; NoSet means no action was given.
		/// </summary>
		private ManageMode mode=ManageMode.NoSet;
		
		/// <summary>
		/// Permission flags start false and are set only in ChkUserPerr. CheckMode gates each
		/// action on one or more of them. Submit_Click forwards the three top flags and uses
		/// CanAwardTopic to allow score changes.
		/// </summary>
		bool CanTopicMode=false;
		bool CanLockTopic=false;
		bool CanMoveTopic=false;
		bool CanDelTopic=false;
		bool CanTopTopic=false;
		bool CanZTopTopic=false;
		bool CanQTopTopic=false;
		bool CanBestTopic=false;
		bool CanAwardTopic=false;

		/// <summary>
		/// Action labels in the same order as the ManageMode cases in CheckMode and Submit_Click,
		/// from index 0 (topic mode) to 15 (delete reply). Index 16 is the text used when no score
		/// change is made. Index 17 is a template whose {$UserMoney$}, {$UserExperience$} and
		/// {$UserCP$} placeholders Submit_Click fills.
		/// </summary>
		string[] ActionString="专题管理|移动主题|修复帖子|锁定帖子|解除锁定|提升主题|删除主题|编辑固顶|奖励用户|惩罚用户|复制帖子|精华帖子|解除精华|屏蔽帖子|解除屏蔽|删除跟帖|没有对用户进行分值操作|分值操作：金钱{$UserMoney$}，经验{$UserExperience$}，魅力{$UserCP$}".Split('|');
		/// <summary>
		/// Denial messages indexed like ActionString for 0 to 15. Index 16 asks for a reason and 17
		/// asks for a target forum. Submit_Click also shows index 7 when the save returns false.
		/// </summary>
		string[] ErrorMessage="你没有专题管理的权限。|你没有移动帖子的权限。|你没有修复帖子的权限。|你没有锁定帖子的权限。|你没有解除锁定帖子的权限。|你没有提升帖子的权限。|你没有删除主题的权限。|你没有固顶操作的权限。|你没有奖励发帖用户的权限。|你没有惩罚发帖用户的权限。|你没有复制帖子的权限。|你没有精华帖子的权限。|你没有解除精华帖子的权限。|你没有锁定单个帖子的权限。|你没有解除单个锁定帖子的权限。|你没有删除帖子的权限。|请选择或者输入操作原因。| 请选择需要移动的版面。".Split('|');

		/// <summary>
		/// Set by CheckRequest at the start of a submit and written into the log text.
		/// </summary>
		string Reason="";

		//下面的变量控制保存数据的生成
		CheckBox			UserAction=null;
		/// <summary>
		/// Bound from the skin in InitializeSkin; these stay null until then.
		/// </summary>
		Button				Submit=null;
		Literal				ActionName=null;
		DropDownDissertation MyTopicMode=null;
		Panel				MyValviNixMoveTopic=null;
		TextBox				Content=null;
		Panel				MyValviNixTopTopic=null;
		CheckBox			IsZTop=null;
		TextBox				SmsContent=null;
		Panel				MyValviNixCopyPost=null;
		CheckBox			IsSms=null;     //短信发送

		/// <summary>
		/// 构造函数
		/// </summary>
		public ValviNixPostings()
		{}

		/// <summary>
		/// 析构函数
		/// </summary>
		~ValviNixPostings()
		{
			user=null;
			valvinixTopic=null;
			ActionString=null;
		}

		/// <summary>
		/// 重写创建控件事件
		/// </summary>
		protected override void CreateChildControls()
		{
			//获取用户信息
			ValviNixUsers users=new ValviNixUsers();
			// A UserID of 0 is treated as not logged in.
			user=users.GetUser;
			users=null;
			if (user.UserID==0)
			{
				user=null;;
				// The one-argument Response.Redirect ends the response, so none of the steps below
				// run for such a visitor.
				Response.Redirect("ValviNixMessage.aspx?ForumID="+Request.QueryString["ForumID"]+"&MessageType=0&Messages=您没有查看本页的权限，请<a href=\"ValviNixLogin.aspx\">登陆</a>或者联系管理员。");
			}
			
			//获取论坛当前所在版面的基本信息
			ForumContext forumContext=new ForumContext();
			// The forum is required later because ShowMessage and Submit_Click both read
			// valvinixForum.ForumID.
			valvinixForum=forumContext.ValviNixForum;
			forumContext=null;
			if (valvinixForum==null)
			{
				user=null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=没有找到你所需要的版面。");
			}

			//获取主题信息
			TopicContext topicContext=new TopicContext();
			// The topic is required because the permission checks compare the user with its
			// author, and the log falls back to its title and author.
			valvinixTopic=topicContext.ValviNixTopic;
			topicContext=null;
			if (valvinixTopic==null)
			{
				user=null;
				valvinixForum=null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数，您要查找的主题在系统暂时不存在！");
			}

			//获取跟贴信息
			if (Request.QueryString["PostID"]!=null && Request.QueryString["PostID"]!="" && Config.Config.ValviNixIsInteger(Request.QueryString["PostID"]))
			{
				// PostID is optional and is read only when it is a non-empty integer string. The
				// reply is looked up in the topic's own PostTable. When a reply is found, the
				// action, log and message target it instead of the topic.
				valvinixPost=Globals.Globals.IHDLabBBS.ValviNixPost(valvinixTopic.PostTable,Int32.Parse(Request.QueryString["PostID"]));
				if (valvinixPost==null)
				{
					user=null;
					valvinixForum=null;
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数，你要查找的帖子在系统中暂时不存在！");
				}
			}

			// Must run after the topic is loaded, because several flags depend on whether the user
			// wrote it. It fills the flags that CheckMode later reads.
			ChkUserPerr();

			// A skin file set by the page takes precedence over the default.
			if (SkinFileName==null)
				SkinFileName=skinFileName;

			base.CreateChildControls();
		}//CreateChildControls

		/// <summary>
		/// 重写加载皮肤事件
		/// </summary>
		protected override void InitializeSkin(Control skin)
		{
			// Each control is found by ID and cast directly, so the skin must contain every one of
			// these IDs with the matching type.
			UserAction=(CheckBox)skin.FindControl("UserAction");
			// On submit, the state of this checkbox also decides whether the score fields are
			// read.
			UserAction.Attributes.Add("onclick","nocent();");
			ActionName=(Literal)skin.FindControl("ActionName");
			Content=(TextBox)skin.FindControl("Content");
			SmsContent=(TextBox)skin.FindControl("SmsContent");
			IsSms=(CheckBox)skin.FindControl("IsSms");
			MyTopicMode=(DropDownDissertation)skin.FindControl("MyTopicMode");
			// The optional panels start hidden; CheckMode shows only the one its action needs.
			MyTopicMode.Visible=false;
			MyValviNixMoveTopic=(Panel)skin.FindControl("MyValviNixMoveTopic");
			MyValviNixMoveTopic.Visible=false;
			MyValviNixTopTopic=(Panel)skin.FindControl("MyValviNixTopTopic");
			// IsZTop is looked up inside the top-topic panel, not at the skin root.
			IsZTop=(CheckBox)MyValviNixTopTopic.FindControl("IsZTop");
			MyValviNixTopTopic.Visible=false;
			MyValviNixCopyPost=(Panel)skin.FindControl("MyValviNixCopyPost");
			MyValviNixCopyPost.Visible=false;

			// Runs after the panels and ActionName are bound, because it shows panels and writes
			// the label. A denied or unknown action redirects here, before the submit handler is
			// attached.
			CheckMode();

			Submit=(Button)skin.FindControl("Submit");
			Submit.Click+=new EventHandler(Submit_Click);
		}//InitializeSkin

		/// <summary>
		/// 提交数据
		/// </summary>
		private void Submit_Click(object sender,EventArgs e)
		{
			// Sets Reason, or redirects away when neither reason field has text.
			CheckRequest();
			// The template is filled in stages: the reason now, the action label in the switch,
			// the title after it, and the score text last.
			string logString="{$ActionString$}{$Title$}成功，原因：{$Reason$}，{$OperationString$}".Replace("{$Reason$}",Reason);
			//开始保存数据
			ValviNix.BBS.Components.ValviNixLog valvinixLog=new ValviNixLog();
			// The log's Oobject is the reply's author when a reply was given, otherwise the
			// topic's author.
			if (valvinixPost!=null)
			{
				valvinixLog.PostID=valvinixPost.PostID;
				valvinixLog.Oobject=valvinixPost.UserName;
			}
			else
				valvinixLog.Oobject=valvinixTopic.UserName;
			valvinixLog.ForumID=valvinixForum.ForumID;
			valvinixLog.Author=user.UserName;
			valvinixLog.AuthorIP=Config.Config.UserTrueIP();
			// Default log type; the top action changes it to 3, and award and punish change it to
			// 4.
			valvinixLog.LogType=2;

			// The same mode, topic, forum and optional reply go to the data layer in one request
			// object.
			ValviNix.BBS.Components.ValviNixPostings valvinixPostings=new ValviNix.BBS.Components.ValviNixPostings();
			valvinixPostings.TopicID=valvinixTopic.TopicID;
			valvinixPostings.ValviNixPost=valvinixPost;
			valvinixPostings.Mode=this.mode;
			valvinixPostings.ForumID=valvinixForum.ForumID;
			// Every branch writes its label into the log; only topic mode, move, top and copy read
			// extra form fields.
			switch(mode)
			{
				case ManageMode.TopicMode:
					logString=logString.Replace("{$ActionString$}",ActionString[0]);
					// The TopicMode form value must parse as a byte (0 to 255).
					valvinixPostings.TopicMode=Byte.Parse(Request.Form["TopicMode"]);
					break;
				case ManageMode.MoveTopic:
					logString=logString.Replace("{$ActionString$}",ActionString[1]);
					valvinixPostings.IsMove=Byte.Parse(Request.Form["IsMove"]);
					// IsDispName is copied only when the form sends "1"; any other value leaves
					// the request object's own value.
					if (Request.Form["IsDispName"]=="1")
						valvinixPostings.IsDispName=Byte.Parse(Request.Form["IsDispName"]);
					valvinixPostings.TopicTitle=Request.Form["TopicTitle"];
					// On postback, CheckMode has already required NewForumID to be a non-zero
					// integer before this runs.
					valvinixPostings.NewForumID=Int32.Parse(Request.Form["NewForumID"]);
					valvinixPostings.UserName=user.UserName;
					break;
				case ManageMode.Repair:
					logString=logString.Replace("{$ActionString$}",ActionString[2]);
					break;
				case ManageMode.LockTopic:
					logString=logString.Replace("{$ActionString$}",ActionString[3]);
					break;
				case ManageMode.UnLockTopic:
					logString=logString.Replace("{$ActionString$}",ActionString[4]);
					break;
				case ManageMode.UpGrade:
					logString=logString.Replace("{$ActionString$}",ActionString[5]);
					break;
				case ManageMode.DelTopic:
					logString=logString.Replace("{$ActionString$}",ActionString[6]);
					break;
				case ManageMode.TopTopic:
					logString=logString.Replace("{$ActionString$}",ActionString[7]);
					// The three top flags are passed along with the choice so the save can see
					// which kinds of top this user holds.
					valvinixPostings.IsZTop=IsZTop.Checked;
					valvinixPostings.TopForumID=Config.Config.CheckStr(Request.Form["TopForumID"]);
					valvinixPostings.CanTopTopic=CanTopTopic;
					valvinixPostings.CanQTopTopic=CanQTopTopic;
					valvinixPostings.CanZTopTopic=CanZTopTopic;
					valvinixLog.LogType=3;
					break;
				case ManageMode.AwardTopic:
					logString=logString.Replace("{$ActionString$}",ActionString[8]);
					valvinixLog.LogType=4;
					break;
				case ManageMode.Punish:
					logString=logString.Replace("{$ActionString$}",ActionString[9]);
					valvinixLog.LogType=4;
					break;
				case ManageMode.CopyPost:
					logString=logString.Replace("{$ActionString$}",ActionString[10]);
					valvinixPostings.NewForumID=Int32.Parse(Request.Form["NewForumID"]);
					break;
				case ManageMode.IsBest:
					logString=logString.Replace("{$ActionString$}",ActionString[11]);
					break;
				case ManageMode.UnBest:
					logString=logString.Replace("{$ActionString$}",ActionString[12]);
					break;
				case ManageMode.SingerLock:
					logString=logString.Replace("{$ActionString$}",ActionString[13]);
					break;
				case ManageMode.NoSingerLock:
					logString=logString.Replace("{$ActionString$}",ActionString[14]);
					break;
				case ManageMode.DelPost:
					logString=logString.Replace("{$ActionString$}",ActionString[15]);
					break;
			}

			// The title part is the reply's title, or, when that is empty, its content cut by
			// ValviNixCutStr to 100 with each $ written as the entity &#36;. For a topic action it
			// is the topic title.
			if (valvinixPost!=null)
				if (valvinixPost.Title!="")
					logString=logString.Replace("{$Title$}",valvinixPost.Title);
				else
					logString=logString.Replace("{$Title$}",Config.Config.ValviNixCutStr(valvinixPost.Content.Replace("$","&#36;"),100));
			else
				logString=logString.Replace("{$Title$}",valvinixTopic.Title);

			// Scores change only when UserAction is unchecked and CanAwardTopic is set, and each
			// field must parse as an Int32. For example, UserMoney 10, UserExperience 5 and UserCP
			// -2 put 10, 5 and -2 into the index 17 template.
			if(UserAction.Checked==false && CanAwardTopic)
			{
				valvinixPostings.UserMoney=Int32.Parse(Request.Form["UserMoney"]);
				valvinixPostings.UserExperience=Int32.Parse(Request.Form["UserExperience"]);
				valvinixPostings.UserCP=Int32.Parse(Request.Form["UserCP"]);
				logString=logString.Replace("{$OperationString$}",ActionString[17].Replace("{$UserMoney$}",valvinixPostings.UserMoney.ToString()).Replace("{$UserExperience$}",valvinixPostings.UserExperience.ToString()).Replace("{$UserCP$}",valvinixPostings.UserCP.ToString()));		
			}
			else logString=logString.Replace("{$OperationString$}",ActionString[16]);

			valvinixLog.Content=logString;

			// The log is inserted after the save whatever objflag returns.
			bool objflag=Globals.Globals.IHDLabBBS.ValviNixPostings(valvinixPostings);
			Globals.Globals.IHDLabBBS.Insert_Log(valvinixLog);
			valvinixLog=null;
			valvinixPostings=null;

			// The message goes to the same user as the log's Oobject, and its body is the finished
			// log text.
			if(IsSms.Checked)
			{
				ValviNixSms ValvinixSms=new ValviNixSms();
				// The sender name is ValviNixBBSInfo[0,0], cut to 23 by ValviNixCutStr.
				ValvinixSms.Author=Config.Config.CheckStr(Config.Config.ValviNixCutStr(Globals.Globals.ValviNixBBSInfo[0,0],23));
				if(valvinixPost==null)
					ValvinixSms.Incept=valvinixTopic.UserName;
				else
					ValvinixSms.Incept=valvinixPost.UserName;
				ValvinixSms.IsDel=0;
				ValvinixSms.IsRead=0;
				ValvinixSms.IsSend=1;
				ValvinixSms.SendTime=DateTime.Now;
				// An empty subject box gives a fixed default title; otherwise the text is cut to
				// 100 and passed through CheckStr.
				if(SmsContent.Text.Trim()=="")
					ValvinixSms.SmsTitle="系统消息";
				else
					ValvinixSms.SmsTitle=Config.Config.CheckStr(Config.Config.ValviNixCutStr(SmsContent.Text.Trim(),100));
				ValvinixSms.SmsContent=logString;
				Globals.Globals.IHDLabBBS.SendSms(ValvinixSms,SmsMode.Update);
			}

			// On success the log text is shown on the message page; on failure ShowMessage
			// redirects with ErrorMessage[7].
			if (objflag)
				Response.Redirect("ValviNixMessage.aspx?ForumID="+valvinixForum.ForumID+"&MessageType=1&Messages="+logString);
			else
				ShowMessage(ErrorMessage[7]);
		}//Submit_Click

		/// <summary>
		/// 处理提交数据
		/// </summary>
		private void CheckRequest()
		{
			// The form's Title value takes precedence over the Content box, and either one passes
			// through CheckStr. When both are empty, ShowMessage redirects and Reason stays empty.
			if (Request.Form["Title"]=="")
				if (Content.Text.Trim()=="")
					ShowMessage(ErrorMessage[16]);
				else
					Reason=Config.Config.CheckStr(Content.Text.Trim());
			else
				Reason=Config.Config.CheckStr(Request.Form["Title"]);
		}//CheckRequest

		/// <summary>
		/// 检查用户权限
		/// </summary>
		private void ChkUserPerr()
		{
			// Each flag follows one pattern. A forum master role, or a group ID above 3, turns it
			// on when its UserGroupSetting slot is "1". Then, when FoundUserPer is set, the flag
			// becomes exactly that slot's value, which can override the earlier result in either
			// direction.
			if (user.Master || user.SuperForumMaster || user.ForumMaster)
				if (user.UserGroupSetting[49]=="1")
					CanTopicMode=true;
			if (user.UserGroupID>3 && user.UserGroupSetting[49]=="1")
				CanTopicMode=true;
			if (user.FoundUserPer && user.UserGroupSetting[49]=="1") CanTopicMode=true;
			else if (user.FoundUserPer && user.UserGroupSetting[49]=="0") CanTopicMode=false;

			if (user.Master || user.SuperForumMaster || user.ForumMaster)
				if (user.UserGroupSetting[24]=="1")
					CanLockTopic=true;
			if (user.UserGroupID>3 && user.UserGroupSetting[24]=="1")
				CanLockTopic=true;
			// Lock, move and delete read one slot when the user wrote the topic (18, 17, 16) and
			// another when they did not (24, 23, 22). For example, a forum master with slot 24
			// "1", FoundUserPer set, their own topic and slot 18 "0" ends with CanLockTopic false.
			if (user.FoundUserPer && user.UserGroupSetting[18]=="1" && user.UserID==valvinixTopic.UserID) CanLockTopic=true;
			else if (user.FoundUserPer && user.UserGroupSetting[18]=="0" && user.UserID==valvinixTopic.UserID) CanLockTopic=false;
			if (user.FoundUserPer && user.UserGroupSetting[24]=="1" && user.UserID!=valvinixTopic.UserID) CanLockTopic=true;
			else if (user.FoundUserPer && user.UserGroupSetting[24]=="0" && user.UserID!=valvinixTopic.UserID) CanLockTopic=false;

			if (user.Master || user.SuperForumMaster || user.ForumMaster)
				if (user.UserGroupSetting[23]=="1")
					CanMoveTopic=true;
			if (user.UserGroupID>3 && user.UserGroupSetting[23]=="1")
				CanMoveTopic=true;
			if (user.FoundUserPer && user.UserGroupSetting[17]=="1" && user.UserID==valvinixTopic.UserID) CanMoveTopic=true;
			else if (user.FoundUserPer && user.UserGroupSetting[17]=="0" && user.UserID==valvinixTopic.UserID) CanMoveTopic=false;
			if (user.FoundUserPer && user.UserGroupSetting[23]=="1" && user.UserID!=valvinixTopic.UserID) CanMoveTopic=true;
			else if (user.FoundUserPer && user.UserGroupSetting[23]=="0" && user.UserID!=valvinixTopic.UserID) CanMoveTopic=false;

			if (user.Master || user.SuperForumMaster || user.ForumMaster)
				if (user.UserGroupSetting[22]=="1")
					CanDelTopic=true;
			if (user.UserGroupID>3 && user.UserGroupSetting[22]=="1")
				CanDelTopic=true;
			if (user.FoundUserPer && user.UserGroupSetting[16]=="1" && user.UserID==valvinixTopic.UserID) CanDelTopic=true;
			else if (user.FoundUserPer && user.UserGroupSetting[16]=="0" && user.UserID==valvinixTopic.UserID) CanDelTopic=false;
			if (user.FoundUserPer && user.UserGroupSetting[22]=="1" && user.UserID!=valvinixTopic.UserID) CanDelTopic=true;
			else if (user.FoundUserPer && user.UserGroupSetting[22]=="0" && user.UserID!=valvinixTopic.UserID) CanDelTopic=false;

			if (user.Master || user.SuperForumMaster || user.ForumMaster)
				if (user.UserGroupSetting[25]=="1")
					CanTopTopic=true;
			if (user.UserGroupID>3 && user.UserGroupSetting[25]=="1")
				CanTopTopic=true;
			if (user.FoundUserPer && user.UserGroupSetting[25]=="1") CanTopTopic=true;
			else if (user.FoundUserPer && user.UserGroupSetting[25]=="0") CanTopTopic=false;

			if (user.Master || user.SuperForumMaster || user.ForumMaster)
				if (user.UserGroupSetting[26]=="1")
					CanZTopTopic=true;
			if (user.UserGroupID>3 && user.UserGroupSetting[26]=="1")
				CanZTopTopic=true;
			if (user.FoundUserPer && user.UserGroupSetting[26]=="1") CanZTopTopic=true;
			else if (user.FoundUserPer && user.UserGroupSetting[26]=="0") CanZTopTopic=false;

			if (user.Master || user.SuperForumMaster || user.ForumMaster)
				if (user.UserGroupSetting[50]=="1")
					CanQTopTopic=true;
			if (user.UserGroupID>3 && user.UserGroupSetting[50]=="1")
				CanQTopTopic=true;
			if (user.FoundUserPer && user.UserGroupSetting[50]=="1") CanQTopTopic=true;
			else if (user.FoundUserPer && user.UserGroupSetting[50]=="0") CanQTopTopic=false;

			if (user.Master || user.SuperForumMaster || user.ForumMaster)
				if (user.UserGroupSetting[30]=="1")
					CanBestTopic=true;
			if (user.UserGroupID>3 && user.UserGroupSetting[30]=="1")
				CanBestTopic=true;
			if (user.FoundUserPer && user.UserGroupSetting[30]=="1") CanBestTopic=true;
			else if (user.FoundUserPer && user.UserGroupSetting[30]=="0") CanBestTopic=false;

			if (user.Master || user.SuperForumMaster || user.ForumMaster)
				if (user.UserGroupSetting[27]=="1")
					CanAwardTopic=true;
			if (user.UserGroupID>3 && user.UserGroupSetting[27]=="1")
				CanAwardTopic=true;
			if (user.FoundUserPer && user.UserGroupSetting[27]=="1") CanAwardTopic=true;
			else if (user.FoundUserPer && user.UserGroupSetting[27]=="0") CanAwardTopic=false;
		}//ChkUserPerr

		/// <summary>
		/// 检查版内管理方式
		/// </summary>
		private void CheckMode()
		{
			// A missing or empty Action leaves NoSet and is not rejected here, unlike an unknown
			// value.
			if (Request.QueryString["Action"]==null||Request.QueryString["Action"]=="")
				mode=ManageMode.NoSet;
			else
			{
				// Matching ignores case and surrounding spaces.
				string CheckQuery=Request.QueryString["Action"].Trim().ToLower();
				switch(CheckQuery)
				{
					case "topicmode":
						// ShowMessage redirects and ends the response, so a denied action never
						// reaches the lines after its check.
						if (CanTopicMode==false) ShowMessage(ErrorMessage[0]);
						mode=ManageMode.TopicMode;
						ActionName.Text=ActionString[0];
						MyTopicMode.Visible=true;
						break;
					case "movetopic":
						if (CanMoveTopic==false) ShowMessage(ErrorMessage[1]);
						mode=ManageMode.MoveTopic;
						ActionName.Text=ActionString[1];
						MyValviNixMoveTopic.Visible=true;
						// On postback the target forum must be a non-zero integer; otherwise the
						// page redirects with ErrorMessage[17].
						if (Page.IsPostBack)
							if (Request.Form["NewForumID"]==null || Request.Form["NewForumID"]=="" || !Config.Config.ValviNixIsInteger(Request.Form["NewForumID"]) || Int32.Parse(Request.Form["NewForumID"])==0)
								ShowMessage(ErrorMessage[17]);
						break;
					case "repair":
						if (CanBestTopic==false) ShowMessage(ErrorMessage[2]);
						mode=ManageMode.Repair;
						ActionName.Text=ActionString[2];
						break;
					case "locktopic":
						if (CanLockTopic==false) ShowMessage(ErrorMessage[3]);
						mode=ManageMode.LockTopic;
						ActionName.Text=ActionString[3];
						break;
					case "unlocktopic":
						if (CanLockTopic==false) ShowMessage(ErrorMessage[4]);
						mode=ManageMode.UnLockTopic;
						ActionName.Text=ActionString[4];
						break;
					case "upgrade":
						if (CanLockTopic==false) ShowMessage(ErrorMessage[5]);
						mode=ManageMode.UpGrade;
						ActionName.Text=ActionString[5];
						break;
					case "deltopic":
						if (CanDelTopic==false) ShowMessage(ErrorMessage[6]);
						mode=ManageMode.DelTopic;
						ActionName.Text=ActionString[6];
						break;
					case "toptopic":
						// Allowed when any one of the three top flags is set.
						if (CanTopTopic==false && CanQTopTopic==false && CanZTopTopic==false) ShowMessage(ErrorMessage[7]);
						mode=ManageMode.TopTopic;
						ActionName.Text=ActionString[7];
						// On first load only, the panel is shown and list items 0, 1 and 2 are
						// preselected from CanZTopTopic, CanQTopTopic and CanTopTopic, so the list
						// needs at least three items.
						if (!Page.IsPostBack)
						{
							MyValviNixTopTopic.Visible=true;
							System.Web.UI.WebControls.CheckBoxList chkBoxList=(CheckBoxList)MyValviNixTopTopic.FindControl("CheckPress");
							if(chkBoxList!=null)
							{
								if (CanZTopTopic) chkBoxList.Items[0].Selected=true;
								if (CanQTopTopic) chkBoxList.Items[1].Selected=true;
								if (CanTopTopic) chkBoxList.Items[2].Selected=true;
							}
						}
						break;
					case "awardtopic":
						if (CanAwardTopic==false) ShowMessage(ErrorMessage[8]);
						mode=ManageMode.AwardTopic;
						ActionName.Text=ActionString[8];
						break;
					case "punish":
						if (CanAwardTopic==false) ShowMessage(ErrorMessage[9]);
						mode=ManageMode.Punish;
						ActionName.Text=ActionString[9];
						break;
					case "copypost":
						if (CanBestTopic==false) ShowMessage(ErrorMessage[10]);
						// Reply-level actions also need a reply loaded from PostID.
						if (valvinixPost==null) ShowMessage("请指定正确的参数。");
						mode=ManageMode.CopyPost;
						ActionName.Text=ActionString[10];
						MyValviNixCopyPost.Visible=true;
						if (Page.IsPostBack)
							if (Request.Form["NewForumID"]==null || Request.Form["NewForumID"]=="" || !Config.Config.ValviNixIsInteger(Request.Form["NewForumID"]) || Int32.Parse(Request.Form["NewForumID"])==0)
								ShowMessage(ErrorMessage[17]);
						break;
					case "isbest":
						if (CanBestTopic==false) ShowMessage(ErrorMessage[11]);
						if (valvinixPost==null) ShowMessage("请指定正确的参数。");
						mode=ManageMode.IsBest;
						ActionName.Text=ActionString[11];
						break;
					case "unbest":
						if (CanBestTopic==false) ShowMessage(ErrorMessage[12]);
						if (valvinixPost==null) ShowMessage("请指定正确的参数。");
						mode=ManageMode.UnBest;
						ActionName.Text=ActionString[12];
						break;
					case "singerlock":
						if (CanLockTopic==false) ShowMessage(ErrorMessage[13]);
						if (valvinixPost==null) ShowMessage("请指定正确的参数。");
						mode=ManageMode.SingerLock;
						ActionName.Text=ActionString[13];
						break;
					case "nosingerlock":
						if (CanLockTopic==false) ShowMessage(ErrorMessage[14]);
						if (valvinixPost==null) ShowMessage("请指定正确的参数。");
						mode=ManageMode.NoSingerLock;
						ActionName.Text=ActionString[14];
						break;
					case "delpost":
						if (CanDelTopic==false) ShowMessage(ErrorMessage[15]);
						if (valvinixPost==null) ShowMessage("请指定正确的参数。");
						mode=ManageMode.DelPost;
						ActionName.Text=ActionString[15];
						break;
					// An unknown value ends as NoSet and is rejected just after the switch.
					default:
						mode=ManageMode.NoSet;
						break;
				}

				//检查是否是正确的参数
				if (mode==ManageMode.NoSet) ShowMessage("请指定正确的参数。");
			}
		}//CheckMode

		/// <summary>
		/// 弹出提示信息
		/// </summary>
		private void ShowMessage(string messages)
		{
			// Reads valvinixForum.ForumID, so it must only be called after the forum is loaded.
			user=null;
			valvinixTopic=null;
			Response.Redirect("ValviNixMessage.aspx?ForumID="+valvinixForum.ForumID+"&MessageType=0&Messages="+messages);
		}
	}
}
