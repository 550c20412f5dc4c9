/*
 * Admin control that shows and saves eighteen user setting values, either board-wide or for one
 * forum. CreateChildControls supplies the default skin name before the base class loads the skin,
 * and InitializeSkin binds each field to the skin control with the same id. On the first request
 * ShowValue fills the eighteen text boxes from the board array or from the forum chosen by the
 * ForumID query value. On a postback only the Submit handler is attached; it joins the boxes into
 * one comma-separated string and hands it to the data layer with the IsDefault box and the posted
 * SaveForum field.
 */
using System;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// ValviNix_Wealth 的摘要说明。
	/// </summary>
	public class ValviNix_Wealth:AdminBase 
	{
		/// <summary>
		/// Default skin name, used only when the caller has not already set SkinFileName.
		/// </summary>
		private String skinFileName="ValviNix_Wealth.ascx";

		/// <summary>
		/// Taken from HttpContext.Current when the control is constructed, so these belong to the
		/// request that creates the control.
		/// </summary>
		System.Web.HttpRequest  Request=System.Web.HttpContext.Current.Request;
		System.Web.HttpResponse Response=System.Web.HttpContext.Current.Response;

		#region 声明控件

		/// <summary>
		/// When a valid ForumID is given, ShowValue preselects the same forum in both of these
		/// lists.
		/// </summary>
		ValviNix.BBS.Controls.DropDownForum   MySelectDropDownForum = null;
		ValviNix.BBS.Controls.DropDownForum   MyDropDownForum       = null;
		
		System.Web.UI.WebControls.CheckBox IsDefault             = null;

		/// <summary>
		/// Box N shows element N of the setting array, and its text becomes the N-th
		/// comma-separated value when saved.
		/// </summary>
		System.Web.UI.WebControls.TextBox  BBS_UserSetting0      = null;
		System.Web.UI.WebControls.TextBox  BBS_UserSetting1      = null;
		System.Web.UI.WebControls.TextBox  BBS_UserSetting2      = null;
		System.Web.UI.WebControls.TextBox  BBS_UserSetting3      = null;
		System.Web.UI.WebControls.TextBox  BBS_UserSetting4      = null;
		System.Web.UI.WebControls.TextBox  BBS_UserSetting5      = null;
		System.Web.UI.WebControls.TextBox  BBS_UserSetting6      = null;
		System.Web.UI.WebControls.TextBox  BBS_UserSetting7      = null;
		System.Web.UI.WebControls.TextBox  BBS_UserSetting8      = null;
		System.Web.UI.WebControls.TextBox  BBS_UserSetting9      = null;
		System.Web.UI.WebControls.TextBox  BBS_UserSetting10     = null;
		System.Web.UI.WebControls.TextBox  BBS_UserSetting11     = null;
		System.Web.UI.WebControls.TextBox  BBS_UserSetting12     = null;
		System.Web.UI.WebControls.TextBox  BBS_UserSetting13     = null;
		System.Web.UI.WebControls.TextBox  BBS_UserSetting14     = null;
		System.Web.UI.WebControls.TextBox  BBS_UserSetting15     = null;
		System.Web.UI.WebControls.TextBox  BBS_UserSetting16     = null;
		System.Web.UI.WebControls.TextBox  BBS_UserSetting17     = null;

		System.Web.UI.WebControls.Button   Submit                = null;

		#endregion

		public ValviNix_Wealth():base()
		{
		}
        protected override void CreateChildControls()
        {
			// Must be filled in before base.CreateChildControls, which resolves and loads the skin
			// by this name; a name set by the caller is kept.
			if(this.SkinFileName==null)
				this.SkinFileName=skinFileName;
			base.CreateChildControls();
        }

		protected override void InitializeSkin(System.Web.UI.Control Skin)
		{	
			// FindControl yields null for an id missing from the skin, which fails only later when
			// the field is used; a control of another type makes the cast throw.
			this.MySelectDropDownForum       = (ValviNix.BBS.Controls.DropDownForum)Skin.FindControl("MySelectDropDownForum");
			this.MyDropDownForum             = (ValviNix.BBS.Controls.DropDownForum)Skin.FindControl("MyDropDownForum");
			this.IsDefault                   = (System.Web.UI.WebControls.CheckBox)Skin.FindControl("IsDefault");
			this.BBS_UserSetting0            = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting0");
			this.BBS_UserSetting1            = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting1");
			this.BBS_UserSetting2            = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting2");
			this.BBS_UserSetting3            = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting3");
			this.BBS_UserSetting4            = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting4");
			this.BBS_UserSetting5            = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting5");
			this.BBS_UserSetting6            = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting6");
			this.BBS_UserSetting7            = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting7");
			this.BBS_UserSetting8            = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting8");
			this.BBS_UserSetting9            = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting9");
			this.BBS_UserSetting10           = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting10");
			this.BBS_UserSetting11           = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting11");
			this.BBS_UserSetting12           = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting12");
			this.BBS_UserSetting13           = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting13");
			this.BBS_UserSetting14           = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting14");
			this.BBS_UserSetting15           = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting15");
			this.BBS_UserSetting16           = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting16");
			this.BBS_UserSetting17           = (System.Web.UI.WebControls.TextBox)Skin.FindControl("BBS_UserSetting17");
			this.Submit                      = (System.Web.UI.WebControls.Button)Skin.FindControl("Submit");
			
			// Values are loaded only on the first request, so a postback keeps what the user
			// typed; the click handler is attached only on postback, which is when the click
			// arrives.
			if(!Page.IsPostBack)
				ShowValue();
			else
				this.Submit.Click  += new System.EventHandler(this.Submit_Click);
		}

		//显示请求的论坛用户积分设置
		private void ShowValue()
		{
			String[] ForumArray=null;
			// The board-wide array is used when ForumID is absent, empty, not an integer or 0. The
			// checks short-circuit, so int.Parse only sees text that passed ValviNixIsInteger.
			// Example: ?ForumID=0 uses the board array, and ?ForumID=12 looks up forum 12.
			if(Request.QueryString["ForumID"]==null || Request.QueryString["ForumID"]=="" 
				|| !ValviNix.Config.Config.ValviNixIsInteger(Request.QueryString["ForumID"]) || int.Parse(Request.QueryString["ForumID"])==0)
			{
				ForumArray=ValviNix.BBS.Globals.Globals.ValviNixBBSInfo.BBS_UserSetting;
			}
			else
			{
				// The collection key is the prefix plus the raw query text, e.g. ForumID=12 gives
				// "ValviNixForum12".
				ValviNix.BBS.Components.ValviNixForum MyValviNixForum= (ValviNix.BBS.Components.ValviNixForum)ValviNix.BBS.Globals.Globals.ValviNixForumCollection["ValviNixForum"+Request.QueryString["ForumID"]];
				// Redirect ends the response here, so the lines below never run with a null forum.
				if(MyValviNixForum==null)
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数，系统中暂时不存在你要查找的版面。");

				this.MySelectDropDownForum.SelectValue=MyValviNixForum.ForumID;	
				this.MyDropDownForum.SelectValue=MyValviNixForum.ForumID;

				ForumArray=MyValviNixForum.Forum_UserSetting;
				MyValviNixForum=null;
			}

			// The chosen array must hold at least 18 entries, or this block throws
			// IndexOutOfRangeException.
			this.BBS_UserSetting0.Text=ForumArray[0];
			this.BBS_UserSetting1.Text=ForumArray[1];
			this.BBS_UserSetting2.Text=ForumArray[2];
			this.BBS_UserSetting3.Text=ForumArray[3];
			this.BBS_UserSetting4.Text=ForumArray[4];
			this.BBS_UserSetting5.Text=ForumArray[5];
			this.BBS_UserSetting6.Text=ForumArray[6];
			this.BBS_UserSetting7.Text=ForumArray[7];
			this.BBS_UserSetting8.Text=ForumArray[8];
			this.BBS_UserSetting9.Text=ForumArray[9];
			this.BBS_UserSetting10.Text=ForumArray[10];
			this.BBS_UserSetting11.Text=ForumArray[11];
			this.BBS_UserSetting12.Text=ForumArray[12];
			this.BBS_UserSetting13.Text=ForumArray[13];
			this.BBS_UserSetting14.Text=ForumArray[14];
			this.BBS_UserSetting15.Text=ForumArray[15];
			this.BBS_UserSetting16.Text=ForumArray[16];
			this.BBS_UserSetting17.Text=ForumArray[17];

			ForumArray=null;
		}

		//设置论坛用户积分
		private void Submit_Click(object sender, System.EventArgs e)
		{
			// Values are joined in index order: 18 values with 17 commas. A comma typed into a box
			// adds one more separator to the string.
			string BBS_UserSetting=this.BBS_UserSetting0.Text+","
								   +this.BBS_UserSetting1.Text+","
								   +this.BBS_UserSetting2.Text+","
								   +this.BBS_UserSetting3.Text+","
								   +this.BBS_UserSetting4.Text+","
								   +this.BBS_UserSetting5.Text+","
								   +this.BBS_UserSetting6.Text+","
								   +this.BBS_UserSetting7.Text+","
								   +this.BBS_UserSetting8.Text+","
								   +this.BBS_UserSetting9.Text+","
								   +this.BBS_UserSetting10.Text+","
								   +this.BBS_UserSetting11.Text+","
								   +this.BBS_UserSetting12.Text+","
								   +this.BBS_UserSetting13.Text+","
								   +this.BBS_UserSetting14.Text+","
								   +this.BBS_UserSetting15.Text+","
								   +this.BBS_UserSetting16.Text+","
								   +this.BBS_UserSetting17.Text;

			// Every single quote is removed from the whole string before it is passed on, e.g.
			// "1'0" becomes "10".
			BBS_UserSetting=BBS_UserSetting.Replace("'","");

			ValviNix.BBS.Data.Admin.ValviNixBBSInfo ValviNixBBSInfoData = new ValviNix.BBS.Data.Admin.ValviNixBBSInfo();
			// SaveForum is read straight from the posted form rather than from a server control,
			// so it is null if the skin posts no field of that name.
			bool IsSuccess=ValviNixBBSInfoData.BBS_UserSetting(this.IsDefault.Checked,Request.Form["SaveForum"],BBS_UserSetting);
			ValviNixBBSInfoData=null;

			// On failure nothing redirects, and the page renders again with the posted values.
			if(IsSuccess)
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=设置论坛用户积分成功。");
		}
	}
}
