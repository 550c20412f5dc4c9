/*
 * Shows who took part in one vote. CreateChildControls picks the skin, and InitializeSkin
 * validates VoteID and confirms the vote exists. It then fills the skin's count literal and binds
 * the voter list to a repeater.
 */
namespace ValviNix.BBS.Controls
{
	#region 引用命名空间
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using ValviNix.BBS.Components;
	using ValviNix.BBS.Globals;
	using ValviNix.BBS.Enum;
	using ValviNix.Config;
	#endregion

	/// <summary>
	/// 查看某个投票组控件
	/// </summary>
	public class ValviNixViewVoters : ChildControls
	{
		private string skinFileName = "ValviNixViewVoters.ascx";
		private HttpRequest Request	= HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		/// <summary>
		/// ID of the repeater in the skin that receives the voters; pages can change it through
		/// ControlName.
		/// </summary>
		private string controlName = "ValviNixViewVoters";

		public string ControlName
		{
			set { controlName = value; }
		}
		
		#region ASP系统控件的创建
		
		protected override void CreateChildControls()
		{
			if(SkinFileName == null)
				SkinFileName = skinFileName;

			base.CreateChildControls();
		}

		#endregion

		#region 获取皮肤控件

		protected override void InitializeSkin(Control skin)
		{
			// VoteID must be present and pass ValviNixIsInteger before it is parsed twice below.
			if(Request.QueryString["VoteID"] == null || Request.QueryString["VoteID"] == "" || !Config.ValviNixIsInteger(Request.QueryString["VoteID"]))
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");

			ValviNixVote Vote = Globals.IHDLabBBS.ValviNixVote(int.Parse(Request.QueryString["VoteID"]));
			// A missing vote redirects before any voters are queried.
			if(Vote == null)
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的投票，系统中暂时不存此你要查找的投票。");
			Vote = null;


			ValviNixVoters Voters = Globals.IHDLabBBS.ValviNixViewVoters(int.Parse(Request.QueryString["VoteID"]));
			
			Literal ShowVoters = (Literal)skin.FindControl("ShowVoters");
			// Fills the count into the text, e.g. three voters gives 共有3人参加投票.
			ShowVoters.Text = "共有{$VoterCount$}人参加投票".Replace("{$VoterCount$}",Voters.Count.ToString());

			Repeater Rp = (Repeater)skin.FindControl(controlName);
			Rp.DataSource = Voters;
			Rp.DataBind();

			Voters = null;
		}

		#endregion
	}
}
