/*
 * Shows the poll attached to the current topic and records a vote. CreateChildControls loads the
 * topic, its poll by VoteID, the current user and the current forum into fields. InitializeSkin
 * binds the poll options to a Repeater and shows the title. It then puts either a notice or a vote
 * button into ActionControl, depending on login, deadline and whether the user has already voted.
 * Submit_Click sends the chosen option and the user's stats to ValviNixSaveUserVote, then
 * redirects to the message page with the outcome. The click handler reads the same fields, so
 * CreateChildControls must run on the postback too.
 */
namespace ValviNix.BBS.Controls
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Web.Security;
	using System.Data.OleDb;
	using System.Web.Mail;
    using ValviNix.BBS.Components;
    using ValviNix.BBS.Enum;
    using ValviNix.BBS.Globals;
	using ValviNix.Config;

	/// <summary>
	/// ValviNixShowVote 控件
	/// </summary>
	public class ValviNixShowVote : ValviNix.BBS.Controls.ChildControls
	{
        /// <summary>
        /// Write-only. It sets the ID of the Repeater that InitializeSkin looks up in the skin.
        /// </summary>
        public string ControlName
        {
            set { this.controlName = value; }
        }

        private HttpRequest Request = HttpContext.Current.Request;
		private Components.ValviNixTopicList valvinixTopic = null;
		private ValviNixVote valvinixVote = null;
		private ValviNixUser user = null;
		private ValviNixForum valvinixForum = null;
		private string skinFileName = "ValviNixShowVote.ascx";
        private string controlName = "ValviNixShowVote";

		private Literal ShowTitle = null;
		private Label ActionControl = null;
		private Button Submit = null;

		//初始化 ValviNixShowVote 类的新实例
		public ValviNixShowVote():base() 
		{
		}

		//释放类所使用的所有资源
		~ValviNixShowVote()
		{
			valvinixTopic = null;
			valvinixVote = null;
			user = null;
			valvinixForum = null;
		}

		/// <summary>
		/// CreateChildControls
		/// 创建ChildControls
		/// </summary>
		protected override void CreateChildControls() 
		{
			//获得上下文类
			TopicContext topicContext = new TopicContext();

			//获得当前话题
			valvinixTopic = topicContext.ValviNixTopic;
			topicContext = null;

			//获得当前话题中包含的投票信息
			valvinixVote = Globals.IHDLabBBS.ValviNixVote(valvinixTopic.VoteID);
			// A topic whose VoteID has no poll redirects to the message page.
			if(null == valvinixVote)
				HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数，系统中暂时不存在你要查找的投票。");


			ValviNixUsers valvinixUsers = new ValviNixUsers();

			//获得当前用户
			user = valvinixUsers.GetUser;

			valvinixUsers = null;
			
			//获得上下文类
			ForumContext forumContext = new ForumContext();

			//获得当前论坛
			valvinixForum = forumContext.ValviNixForum;
			forumContext = null;

			if(null == this.SkinFileName)
				this.SkinFileName = this.skinFileName;

			base.CreateChildControls();
		}

		/// <summary>
		/// InitializeSkin
		/// 初始化模板中某个控件的属性
		/// </summary>
		protected override void InitializeSkin(Control skin)
		{
			//初始化HDLabShowVote.ascx
			
			//绑定必须绑定的数据
			DataTable dt = LoadValviNixVote();
			Repeater DataList = (Repeater)skin.FindControl(this.controlName);
			DataList.DataSource = dt;
			DataList.DataBind();
			dt = null;
			DataList = null;

			ShowTitle = (Literal)skin.FindControl("ShowTitle");
			ShowTitle.Text = Config.ValviNixTopicType(valvinixTopic.Title,valvinixTopic.TopicType);

			//判断是用户是否已经投过票，然后给与操作处理
			ActionControl = (Label)skin.FindControl("ActionControl");
			
			TimeSpan ts = new TimeSpan();
			ts = valvinixVote.TimeOut.Subtract(DateTime.Now);
			// A UserID of 0 is treated as not logged in, and a negative ts means the deadline has
			// passed. In both cases only the voters link is offered.
			if(user.UserID == 0 || ts.TotalSeconds < 0)
				ActionControl.Controls.Add(new LiteralControl("　您还没有登陆，不能进行投票；或者已经过了投票期限。[<a href=javascript:openScript('ValviNixViewVoters.aspx?ForumID={$ForumID$}&VoteID={$VoteID$}',300,500)>查看投票用户</a>]".Replace("{$ForumID$}",EncodedForumID()).Replace("{$VoteID$}",valvinixVote.VoteID.ToString())));
			else if(Globals.IHDLabBBS.ValviNixChkUserIsVote(user.UserID,valvinixVote.VoteID))
				ActionControl.Controls.Add(new LiteralControl("　　您已经投过票了，请看结果吧。[截止时间：{$TimeOut$} | <a href=javascript:openScript('ValviNixViewVoters.aspx?ForumID={$ForumID$}&VoteID={$VoteID$}',300,500)>查看投票用户</a>".Replace("{$TimeOut$}",valvinixVote.TimeOut.ToString()).Replace("+","&").Replace("{$ForumID$}",EncodedForumID()).Replace("{$VoteID$}",valvinixVote.VoteID.ToString())));
			else
			{
				// The button is created dynamically and its Click is wired here. It has to be
				// rebuilt on the postback for Submit_Click to fire.
				Submit = new Button();
				Submit.Text = "投 票";
				ActionControl.Controls.Add(Submit);
				ActionControl.Controls.Add(new LiteralControl("[截止时间：{$TimeOut$} | <a href=javascript:openScript('ValviNixViewVoters.aspx?ForumID={$ForumID$}&VoteID={$VoteID$}',300,500)>查看投票用户</a> | 投票限制：文章：<b>{$PostCount$}</b> 金钱：<b>{$UserMoney$}</b> 经验：<b>{$UserExperience$}</b> 魅力：<b>{$UserCP$}</b> 威望：<b>{$UserPower$}</b>]".Replace("{$TimeOut$}",valvinixVote.TimeOut.ToString()).Replace("+","&").Replace("{$ForumID$}",EncodedForumID()).Replace("{$VoteID$}",valvinixVote.VoteID.ToString()).Replace("{$PostCount$}",valvinixVote.PostCount.ToString()).Replace("{$UserMoney$}",valvinixVote.UserMoney.ToString()).Replace("{$UserExperience$}",valvinixVote.UserExperience.ToString()).Replace("{$UserCP$}",valvinixVote.UserCP.ToString()).Replace("{$UserPower$}",valvinixVote.UserPower.ToString())));
				Submit.Click += new System.EventHandler(Submit_Click);
			}
		}

		//编码页面参数 ForumID，用于脚本链接
		private string EncodedForumID()
		{
			// ForumID goes inside a quoted JavaScript string within an href, so it is URL-encoded
			// first and then escaped for JavaScript.
			return HttpUtility.JavaScriptStringEncode(HttpUtility.UrlEncode(Request.QueryString["ForumID"]));
		}

		//读取投票的方法
		private DataTable LoadValviNixVote()
		{
			// The column names and types match the fields bound by the Repeater template.
			DataTable _dt = new DataTable();


			//添加列定义
			DataRow dr = null;
			DataColumn dc = null; 
			dc = new DataColumn(); 
			dc.DataType = Type.GetType("System.Int32"); 
			dc.ColumnName ="ItemIndex"; 
			_dt.Columns.Add(dc); 
			dc=new DataColumn(); 
			dc.DataType = Type.GetType("System.String"); 
			dc.ColumnName = "VoteType"; 
			_dt.Columns.Add(dc); 
			dc=new DataColumn(); 
			dc.DataType = Type.GetType("System.String"); 
			dc.ColumnName = "VoteItem"; 
			_dt.Columns.Add(dc); 
			dc=new DataColumn(); 
			dc.DataType = Type.GetType("System.Int32"); 
			dc.ColumnName = "Width"; 
			_dt.Columns.Add(dc); 
			dc=new DataColumn(); 
			dc.DataType = Type.GetType("System.Int32"); 
			dc.ColumnName = "VoteCount"; 
			_dt.Columns.Add(dc); 

			// VoteContent and VoteCount are parallel '|'-separated lists, and option i takes its
			// count from votecounts[i].
			string[] items = valvinixVote.VoteContent.Split('|');
			string[] votecounts = valvinixVote.VoteCount.Split('|');

			string type = "Radio";

			//计算总票数
			int totalPoll = 0;
			for(int i = 0; i < votecounts.Length; i++)		
				totalPoll = totalPoll + Convert.ToInt32(votecounts[i]);
			// A total of 0 becomes 1, which avoids dividing by zero and leaves every percentage at
			// 0.
			if(totalPoll == 0) 
				totalPoll = 1;

			// VoteType 1 renders options as check boxes, and any other value as radio buttons.
			if(valvinixVote.VoteType == 1)
				type = "CheckBox";
			else
				type = "Radio";

			for(int i = 0; i < items.Length; i++)
			{
				dr = _dt.NewRow();
				// Option numbers start at 1.
				dr["ItemIndex"] =(i + 1);
				dr["VoteType"] =type;
				dr["VoteItem"] =items[i];

				//计算完成百分比
				float f = Convert.ToSingle(votecounts[i]) / totalPoll * 100; 
				// The percentage is scaled so that 100% maps to a bar width of 330. Counts "3|1"
				// give 75%, which is about 247 for the first option.
				dr["Width"] =f * 3.3;

				dr["VoteCount"] =Convert.ToInt32(votecounts[i]);

				_dt.Rows.Add(dr);
			}

			dc = null;
			dr = null;
			return _dt;
		}

		//投票用户点击投票
		private void Submit_Click(object sender,EventArgs e)
		{
			// With no selection the vote goes to option "1", and any single quotes are stripped
			// from the submitted value.
			string VoteOption = "1";
			if(string.IsNullOrEmpty(Request.Form["VoteItem"]))
				VoteOption = "1";
			else
				VoteOption = Request.Form["VoteItem"].Replace("'","");

			ValviNixSaveVote valvinixSaveVote = new ValviNixSaveVote();
			valvinixSaveVote.TopicID = valvinixTopic.TopicID;
			valvinixSaveVote.VoteID = valvinixVote.VoteID;
			valvinixSaveVote.UserID = user.UserID;
			valvinixSaveVote.PostCount = user.UserPostNum;
			valvinixSaveVote.UserMoney = user.UserMoney;
			valvinixSaveVote.UserExperience = user.UserExperience;
			valvinixSaveVote.UserPower = user.UserPower;
			valvinixSaveVote.UserCP = user.UserCP;
			valvinixSaveVote.VoteOption = VoteOption;

			SaveVote ret = Globals.IHDLabBBS.ValviNixSaveUserVote(valvinixSaveVote,valvinixVote);
			valvinixSaveVote = null;

			string Messages = "";
			byte MessageType = 0;

			// Forum_Setting[27] is converted to a byte and passed to the message page as the
			// redirect delay.
			byte RedirectTime = Convert.ToByte(valvinixForum.Forum_Setting[27]);
			
			// A SaveVote value not listed here leaves Messages empty and MessageType 0.
			switch(ret)
			{
				case SaveVote.IsLocked:
					Messages = "此投票已被管理员锁定，您没有投票的权限，请联系管理员！";
					break;
				case SaveVote.Forbid:
					Messages = "您的文章数或者金钱数或者经验值或者魅力值或者威望值没有达到投票的要求！";
					break;
				case SaveVote.IsVote:
					Messages = "您已经投过票了，请不要重复投票！";
					break;
				case SaveVote.Error:
					Messages = "系统发生未知错误，投票失败！";
					break;
				case SaveVote.Success:
					MessageType = 1;
					Messages = "您已经成功的进行了投票，请返回！";
					break;
			}

			HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&TopicID=" + valvinixTopic.TopicID + "&Redirect=" + RedirectTime + "&MessageType=" + MessageType + "&Messages=" + Messages);
		}
	}
}
