/*
 * Lets a moderator or administrator edit the eight advertisement values, either site-wide or for
 * the current board. CreateChildControls runs only for the Set action. It loads the user, sends
 * guests and non-moderators to the message page, takes the board from ForumContext and sets the
 * default skin. It then lets the base class build the skin, which calls InitializeSkin to bind the
 * eight skin controls. Whether valvinixForum is null decides, in both ShowValue and Submit_Click,
 * whether the site-wide or the board's settings are read and written.
 */
namespace ValviNix.BBS.Controls
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	using ValviNix.BBS.Data;
	using ValviNix.BBS.Components;
	using ValviNix.BBS.Data.Admin;

	/// <summary>
	///		ValviNixAds 的摘要说明。
	/// </summary>
	public class ValviNixAds : ChildControls
	{
		public ValviNixAds()
		{
		}

		// 论坛广告皮肤设置
		#region Skin

		private String skinFileName = "ValviNixAds.ascx";

		#endregion

		// 继承网站变量
		#region Http

		private HttpRequest	Request		= HttpContext.Current.Request;
		/// <summary>
		/// Both are captured when the control is constructed, so it must be created while
		/// HttpContext.Current holds a request.
		/// </summary>
		private HttpResponse Response	= HttpContext.Current.Response;

		#endregion

		// 论坛实例
		private Components.ValviNixForum valvinixForum		 = null;
		// 用户实例
		private Components.ValviNixUser user				= null;

		// 论坛广告内容
		#region Form Controls

		private TextBox BBS_Ads0				= null;
		/// <summary>
		/// BBS_Ads0 to BBS_Ads7 map one to one onto positions 0 to 7 of the stored advertisement
		/// array.
		/// </summary>
		private TextBox BBS_Ads1				= null;
		private RadioButtonList BBS_Ads2		= null;
		private TextBox BBS_Ads3				= null;
		private TextBox BBS_Ads4				= null;
		private TextBox BBS_Ads5				= null;
		private TextBox BBS_Ads6				= null;
		private TextBox BBS_Ads7				= null;
		private Button Submit					= null;

		#endregion

		// 释放实例
		~ValviNixAds()
		{
			valvinixForum		 = null;
			user				= null;
		}

		/// <summary>
		///		建立控件树
		/// </summary>
		protected override void CreateChildControls()
		{
			// 如果操作是所属菜单
			if( Globals.Action.ActionType() == ValviNix.BBS.Enum.ActionType.Set )
			{
				// 获取用户权限
				ValviNixUsers valvinixUsers	= new ValviNixUsers() ;
				// A UserID of 0 marks a visitor who is not logged in, as the next check relies on.
				user				= valvinixUsers.GetUser ;
				valvinixUsers			= null ;

				// 没有登陆的用户跳转到消息页面
				if( user.UserID == 0 )
				{
					// Response.Redirect(string) ends the response, so the code below only runs for
					// logged-in users.
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有查看该页的权限，请登陆或者联系管理员。") ;
				}

				// 非版主或非管理员则跳转到消息页面
				if ( !user.Master && !user.SuperForumMaster && !user.ForumMaster )
				{
					// Any one of Master, SuperForumMaster or ForumMaster is enough to pass.
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有查看该页的权限，您不是本版版主或者你不是管理组成员。") ;
				}

				// 获取站点实例
				ForumContext forumContext = new ForumContext() ;
				// When ForumContext yields no board, this stays null and the control edits the
				// site-wide ads instead of a board's.
				valvinixForum				= forumContext.ValviNixForum ;
				forumContext			= null ;
					
				// 自定义皮肤赋值
				if (SkinFileName == null)
					SkinFileName = skinFileName;	

				// 父方法的调用
				base.CreateChildControls();
			}
			// 否则隐藏该控件
			else
				Visible = false;
		}

		/// <summary>
		///		按照预定义的皮肤设置信息进行皮肤初始化
		/// </summary>
		protected override void InitializeSkin(Control skin)
		{	
			// 定义论坛广告相关内容
			BBS_Ads0			= (TextBox)skin.FindControl("BBS_Ads0") ;
			BBS_Ads1			= (TextBox)skin.FindControl("BBS_Ads1") ;
			BBS_Ads2			= (RadioButtonList)skin.FindControl("BBS_Ads2") ;
			BBS_Ads3			= (TextBox)skin.FindControl("BBS_Ads3") ;
			BBS_Ads4			= (TextBox)skin.FindControl("BBS_Ads4") ;
			BBS_Ads5			= (TextBox)skin.FindControl("BBS_Ads5") ;
			BBS_Ads6			= (TextBox)skin.FindControl("BBS_Ads6") ;
			BBS_Ads7			= (TextBox)skin.FindControl("BBS_Ads7") ;
			Submit				= (Button)skin.FindControl("Submit") ;

			// On first load the fields are filled from storage; on postback they are not refilled,
			// so the posted values reach Submit_Click, which is wired only then.
			if( !Page.IsPostBack  )
			{
				ShowValue() ;
			}
			else
			{
				Submit.Click += new EventHandler(Submit_Click) ;
			}
		}

		/*--------- 用户方法区---------*/

		// 显示广告内容
		private void ShowValue()
		{
			String[] advertisement = null;

			//如果当前在版面中，那么设置的广告为版面的广告
			if (valvinixForum == null)
			{
				// Both sources must hold at least eight entries, since indexes 0 to 7 are read
				// below.
				advertisement=ValviNix.BBS.Globals.Globals.ValviNixBBSInfo.BBS_Ads;
			}
			else
			{
				advertisement=valvinixForum.ForumAds;
			}

			// 绑定广告数据
			BBS_Ads0.Text		= advertisement[0];
			BBS_Ads1.Text		= advertisement[1];
			// The stored value "1" selects the second radio item; any other value, including an
			// empty one, selects the first, so the list needs at least two items.
			if (advertisement[2] == "1")
			{
				BBS_Ads2.Items[1].Selected = true;
			}
			else
			{
                BBS_Ads2.Items[0].Selected = true;
			}
			BBS_Ads3.Text		= advertisement[3];
			BBS_Ads4.Text		= advertisement[4];
			BBS_Ads5.Text		= advertisement[5];
			BBS_Ads6.Text		= advertisement[6];
			BBS_Ads7.Text		= advertisement[7];
            advertisement		= null;
		}

		// 提交广告设置操作
		private void Submit_Click(Object sender, EventArgs e)
		{
			// 检查输入参数，并对数据进行整理
			String strAds = BBS_Ads0.Text+"$"+BBS_Ads1.Text+"$"+BBS_Ads2.SelectedValue+"$"+BBS_Ads3.Text+"$"+BBS_Ads4.Text+"$"+BBS_Ads5.Text+"$"+BBS_Ads6.Text+"$"+BBS_Ads7.Text;
			// Fields are joined with "$" in the order 0 to 7 that ShowValue reads them back, e.g.
			// "a$b$1$c$d$e$f$g"; every single quote in any field is then dropped.
			strAds = strAds.Replace("'","");

			// 论坛广告数据
			Data.Admin.ValviNixBBSInfo valvinixBBSInfo = new Data.Admin.ValviNixBBSInfo() ;
			Boolean result = false ;

			//如果当前在版面中，那么设置的广告为版面的广告
			if (valvinixForum == null)
			{
				// The site-wide call passes true with key "0"; the board call passes false with
				// the board's ID.
				result				= valvinixBBSInfo.BBS_Ads(true,"0",strAds);
			}
			else
			{
				result				= valvinixBBSInfo.BBS_Ads(false,valvinixForum.ForumID.ToString(),strAds) ;
			}
			valvinixBBSInfo			= null ;

			// When the save reports false there is no redirect, and the page renders again with
			// the posted values.
			if (result)
			{
				Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=设置论坛广告成功");
			}
		}
	}
}
