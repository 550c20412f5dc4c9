/*
 * Fills a skin's forum-summary block. CreateChildControls takes the current forum from
 * ForumContext into valvinixForum before the base call, and InitializeSkin later reads that field.
 * With no forum, InitializeSkin shows board-wide totals from the global settings; with a forum, it
 * shows that forum's name, counts and moderators.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// 论坛信息列表
	/// </summary>
	public class ValviNixManager : ChildControls
	{
		private string skinFileName = "ValviNixManager.ascx";
		private HttpRequest Request	 = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		/// <summary>
		/// Holds the forum resolved for this request; it stays null when the request has no forum.
		/// </summary>
		private ValviNixForum valvinixForum = null;

		private Literal ForumName = null;
		private Literal TodayPost = null;
		private Literal TopicNum = null;
		private Literal PostNum = null;
		private Literal ForumMaster = null;
		private Label ForumMasterShow = null;

		/// <summary>
		/// 构造函数
		/// </summary>
		public ValviNixManager()
		{			
		}

		/// <summary>
		/// 析构函数
		/// </summary>
		~ValviNixManager()
		{
			valvinixForum = null;
		}
		/// <summary>
		/// 创建子控件列表
		/// </summary>
		protected override void CreateChildControls()
		{
			ForumContext ctx = new ForumContext();
			valvinixForum = ctx.ValviNixForum;
			ctx = null;

			if(SkinFileName == null)
				SkinFileName = this.skinFileName;
			base.CreateChildControls ();
		}
		/// <summary>
		/// 把皮肤文件中的子控件初始化
		/// </summary>
		protected override void InitializeSkin(Control skin)
		{
			ForumName = (Literal)skin.FindControl("ForumName");
			TodayPost = (Literal)skin.FindControl("TodayPost");
			TopicNum = (Literal)skin.FindControl("TopicNum");
			PostNum = (Literal)skin.FindControl("PostNum");
			ForumMaster = (Literal)skin.FindControl("ForumMaster");
			ForumMasterShow = (Label)skin.FindControl("ForumMasterShow");

			// A null forum means a board-level page, so the totals come from global settings, a
			// generic moderator label is used and the moderator link is hidden.
			if(valvinixForum==null)
			{
				ForumName.Text = Globals.Globals.ValviNixBBSInfo[0,0];
				TodayPost.Text = Globals.Globals.ValviNixBBSInfo.TodayCount.ToString();
				TopicNum.Text = Globals.Globals.ValviNixBBSInfo.TopicCount.ToString();
				PostNum.Text = Globals.Globals.ValviNixBBSInfo.PostCount.ToString();
				ForumMaster.Text = "全体管理员";
				ForumMasterShow.Visible = false;
			}
			else
			{
				ForumName.Text = valvinixForum.ForumName;
				TodayPost.Text = valvinixForum.TodayPost.ToString();
				TopicNum.Text = valvinixForum.TotalTopic.ToString();
				PostNum.Text = valvinixForum.TotalPost.ToString();
				ForumMaster.Text = valvinixForum.ShowForumMaster;			
				ForumMasterShow.Visible = true;
				// The label's skin text serves as a template, and {$ForumID$} is replaced with the
				// current forum's id.
				ForumMasterShow.Text = ForumMasterShow.Text.Replace("{$ForumID$}",valvinixForum.ForumID.ToString());
			}		
		}		
	}
}
