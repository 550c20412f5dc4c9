/*
 * Edits the forum ad settings, either the global set or one board's set. On first load ShowValue
 * fills eight fields from a string array. That array is the global BBS_Ads when ForumID is
 * missing, not an integer, or 0; otherwise it is the board's ForumAds, and the board is then
 * preselected in both dropdowns. On postback Submit joins the eight fields with "$", checks the
 * posted SaveForum ids, and saves through BBS_Ads with the IsDefault flag. It redirects only when
 * the save reports success.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.Config;
using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Data.Admin;

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_Ads : AdminBase
	{		
		private string skinFileName		 = "ValviNix_Ads.ascx";
		private HttpRequest Request      = HttpContext.Current.Request;
		private HttpResponse Response    = HttpContext.Current.Response;
		private DropDownForum MySelectDropDownForum = null;
		private DropDownForum MyDropDownForum = null;
		private CheckBox IsDefault    = null;
		private TextBox BBS_Ads0      = null;
		private TextBox BBS_Ads1      = null;
		private RadioButtonList BBS_Ads2 = null;
		private TextBox BBS_Ads3      = null;
		private TextBox BBS_Ads4      = null;
		private TextBox BBS_Ads5      = null;
		private TextBox BBS_Ads6      = null;
		private TextBox BBS_Ads7      = null;
		private Button Submit         = null;
		
		public ValviNix_Ads()
		{

		}

		protected override void CreateChildControls()
		{
			if(SkinFileName == null)
			{
				SkinFileName = skinFileName;
			}		
			base.CreateChildControls();
		}

		protected override void InitializeSkin(Control skin)
		{
			//首先取得与该Skin中的各控件的应用
			this.MySelectDropDownForum     = (DropDownForum)skin.FindControl("MySelectDropDownForum");
			this.MyDropDownForum           = (DropDownForum)skin.FindControl("MyDropDownForum");
			this.IsDefault                 = (CheckBox)skin.FindControl("IsDefault");
			this.BBS_Ads0                  = (TextBox)skin.FindControl("BBS_Ads0");
			this.BBS_Ads1                  = (TextBox)skin.FindControl("BBS_Ads1");
			this.BBS_Ads2                  = (RadioButtonList)skin.FindControl("BBS_Ads2");
			this.BBS_Ads3                  = (TextBox)skin.FindControl("BBS_Ads3");
			this.BBS_Ads4                  = (TextBox)skin.FindControl("BBS_Ads4");
			this.BBS_Ads5                  = (TextBox)skin.FindControl("BBS_Ads5");
			this.BBS_Ads6                  = (TextBox)skin.FindControl("BBS_Ads6");
			this.BBS_Ads7                  = (TextBox)skin.FindControl("BBS_Ads7");
			this.Submit                    = (Button)skin.FindControl("Submit");

			//-------------------页面启动-----------
			if(!Page.IsPostBack)
			{
				this.ShowValue();
			}
			else
			{
				// The Click handler is attached only on postback; a first load just displays the
				// stored values.
				this.Submit.Click += new EventHandler(Submit_Click);
			}
		}

		private void ShowValue()
		{
			string[] tempad = null;
			//说明不存在版面id,也就是只修改全局广告条
			if(Request.QueryString["ForumID"] == null || Request.QueryString["ForumID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["ForumID"]) || int.Parse(Request.QueryString["ForumID"]) == 0)
			{
				tempad = Globals.Globals.ValviNixBBSInfo.BBS_Ads;
				// A checked IsDefault box is passed to BBS_Ads on submit to mark the global ads as
				// the target.
				IsDefault.Checked = true;
			}
			else
			{
				// The board is looked up in the cached collection under "ValviNixForum" plus the
				// id; a board id not in the cache gives null here.
				Components.ValviNixForum forum   = (Components.ValviNixForum)Globals.Globals.ValviNixForumCollection["ValviNixForum" + Request.QueryString["ForumID"]];
				tempad			   = forum.ForumAds;
				this.MySelectDropDownForum.SelectValue = forum.ForumID;
				this.MyDropDownForum.SelectValue       = forum.ForumID;
				forum              = null;
			}
			// The array is read at indices 0 to 7, so it must hold at least eight entries; index 2
			// drives the radio list instead of a text box.
			this.BBS_Ads0.Text     = tempad[0];
			this.BBS_Ads1.Text     = tempad[1];
			// A value of "1" selects the radio list's second item and anything else selects the
			// first, so the list needs at least two items.
			if(tempad[2] == "1")
			{
				BBS_Ads2.Items[1].Selected = true;
			}
			else
			{
				BBS_Ads2.Items[0].Selected = true;
			}
			this.BBS_Ads3.Text     = tempad[3];
			this.BBS_Ads4.Text     = tempad[4];
			this.BBS_Ads5.Text     = tempad[5];
			this.BBS_Ads6.Text     = tempad[6];
			this.BBS_Ads7.Text     = tempad[7];
			tempad                 = null;
		}

		private void Submit_Click(object sender, System.EventArgs e)
		{
			//生成字符串
			string newAD = (this.BBS_Ads0.Text + "$" + this.BBS_Ads1.Text + "$" + this.BBS_Ads2.SelectedValue + "$" + this.BBS_Ads3.Text + "$" + this.BBS_Ads4.Text + "$" + this.BBS_Ads5.Text + "$" + this.BBS_Ads6.Text + "$" + this.BBS_Ads7.Text).Replace("'","");

			//检测版面参数
			string saveForum   = Request.Form["SaveForum"];
			if(saveForum != null && saveForum != "")
			{
				// SaveForum is a comma-separated id list. Each entry is trimmed and checked, and
				// any entry that fails redirects to the error message before anything is saved.
				string[] forumIDs = saveForum.Split(',');
				for(int i=0;i<forumIDs.Length;i++)
				{
					if(!Config.Config.ValviNixIsInteger(forumIDs[i].Trim()))
					{
						Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
					}
				}
				forumIDs = null;
			}

			Data.Admin.ValviNixBBSInfo BBSInfo = new Data.Admin.ValviNixBBSInfo();
			bool result        = BBSInfo.BBS_Ads(this.IsDefault.Checked,saveForum,newAD);
			BBSInfo            = null;
			//判断是否操作成功
			if(result)
			{
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=设置论坛广告成功");
			}
		}
	}
}
