/*
 * Lets a forum's management team edit that forum's name, readme, masters, skin and style from the
 * front end. The control only acts when the action type is Edit and hides itself otherwise.
 * CreateChildControls resolves the forum and the current user and redirects away when the forum is
 * missing, the user is a guest, or the user holds no management role. InitializeSkin then wires
 * the skin's fields and fills them on first load. Submit_Click builds a new ValviNixForum from the
 * form and the stored forum, passes it to FrontEditForum, and redirects.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using ValviNix.BBS.Enum;
using ValviNix.BBS.Controls;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Controls.Admin;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// ValviNixEditForum:前台版面编辑
	/// </summary>
	public class ValviNixEditForum:ChildControls
	{
		private System.Web.HttpRequest Request=HttpContext.Current.Request;
		private System.Web.HttpResponse Response=HttpContext.Current.Response;    
		private string skinFileName="ValviNixEditForum.ascx";
		private ValviNixForum valvinixForum=null;
		private ValviNixUser user=null;
		private TextBox ForumName=null;
		private TextBox ForumReadme=null;
		private TextBox ForumMaster=null;
		private HtmlInputHidden OldForumMaster=null;
		private DropDownSkin MyDropDownSkin=null;
		private Button Submit=null;
		/*============================================================*/
		public ValviNixEditForum()
		{

		}
		/*============================================================*/
		protected override void CreateChildControls()
		{
			if (Globals.Action.ActionType()==ActionType.Edit)
			{
				ForumContext Context=new ForumContext();
				valvinixForum=Context.ValviNixForum;
				Context=null;
				if (valvinixForum==null)
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数，系统中不存在你要设置的版面。");
				
				ValviNixUsers Users=new ValviNixUsers();
				user=Users.GetUser;
				Users=null;
				// A UserID of 0 is treated as not logged in.
				if (user.UserID==0)
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有查看该页的权限，请登陆或者联系管理员。");
				// Any one of the three roles is enough to get past this point. How much a
				// ForumMaster may change is narrowed later in Submit_Click.
				if (!user.Master && !user.SuperForumMaster && !user.ForumMaster)
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有查看该页的权限，您不是本版版主或者你不是管理组成员。");
				// The default skin file is used only when none was set from markup.
				if (SkinFileName==null)  SkinFileName=skinFileName;
				base.CreateChildControls();
			}
			else
				Visible=false;
		}
		/*============================================================*/
		protected override void InitializeSkin(System.Web.UI.Control skin)
		{
			ForumName=(TextBox)skin.FindControl("ForumName");
			ForumReadme=(TextBox)skin.FindControl("ForumReadme");
			ForumMaster=(TextBox)skin.FindControl("ForumMaster");
			OldForumMaster=(HtmlInputHidden)skin.FindControl("OldForumMaster");
			MyDropDownSkin=(DropDownSkin)skin.FindControl("MyDropDownSkin");
			Submit=(Button)skin.FindControl("Submit");
			Submit.Click+=new EventHandler(Submit_Click);
			// Fields are filled only on first load, so on postback the user's typed values are not
			// overwritten before Submit_Click reads them.
			if (!Page.IsPostBack) ShowValue();
		}
		/*============================================================*/
		private void ShowValue()
		{
			ForumName.Text=valvinixForum.ForumName;
			ForumReadme.Text=valvinixForum.ForumReadme;
			ForumMaster.Text=valvinixForum.ForumMaster;
			// The hidden field keeps the master list as it was when the page was shown.
			OldForumMaster.Value=valvinixForum.ForumMaster;
			MyDropDownSkin.SelectValue=valvinixForum.SkinID;
		}
		/*============================================================*/
		private void Submit_Click(object sender, System.EventArgs e)
		{
			ValviNixForum outValviNixForum=new ValviNixForum();
			outValviNixForum.ForumID=valvinixForum.ForumID;
			outValviNixForum.ForumName=Config.Config.CheckStr(ForumName.Text.Trim());
			outValviNixForum.ForumReadme=Config.Config.CheckStr(ForumReadme.Text.Trim());
			
			#region 支持多版主设置

			// The master list is '|'-separated, and only its first name (compared
			// case-insensitively) may change it. For "a|b", user "a" may submit a new list, while
			// "b" gets the stored list written back unchanged.
			bool bMaster=false;
			if (user.ForumMaster==true)
			{
				if (valvinixForum.ForumMaster=="") 
				{
					bMaster=false;
				}
				else
				{
					string[] s2=valvinixForum.ForumMaster.Split('|');
					if (s2[0].ToLower()==user.UserName.ToLower())
						bMaster=true;
					else
						bMaster=false;
				}
			}		
			if (user.Master==true || user.SuperForumMaster==true || bMaster)
				outValviNixForum.ForumMaster=Config.Config.CheckStr(ForumMaster.Text.Trim());
			else
				outValviNixForum.ForumMaster=Config.Config.CheckStr(valvinixForum.ForumMaster.Trim());
			#endregion

			// AreaTopList is always taken from the stored master list, not from the submitted
			// text.
			outValviNixForum.AreaTopList=Config.Config.CheckStr(valvinixForum.ForumMaster.Trim());
			// SkinID and StyleID are read from the raw form and must be present as integers for
			// Int32.Parse.
			outValviNixForum.SkinID=Int32.Parse(Request.Form["SkinID"]);
			outValviNixForum.StyleID=Int32.Parse(Request.Form["StyleID"]);
			Globals.Globals.IHDLabBBS.FrontEditForum(outValviNixForum);
			Response.Redirect("ValviNixMessage.aspx?MessageType=1&ForumID="+valvinixForum.ForumID+"&Messages=编辑版面基本信息成功。");
		}
	}
}
