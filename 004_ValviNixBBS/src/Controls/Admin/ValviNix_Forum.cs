/*
 * Shows one form for adding or editing a forum, and saves it. CreateChildControls builds the skin
 * only for the Add or Edit admin action. InitializeSkin then finds the skin's controls, prefills
 * them (a new ID from the data layer for Add, the stored forum for Edit) and wires Submit.
 * Submit_Click validates the input and builds a ValviNixForum from the text boxes plus the posted
 * ParentID, SkinID and StyleID fields. It then calls Add or Edit on the admin data layer and turns
 * the returned ForumStatus into a redirect to the message page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.Adapters;

using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Data;
using ValviNix.Config;
using ValviNix.Browser;

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_Forum : AdminBase
	{
		#region Controls

		private Literal ActionName						= null;
		private HtmlInputHidden ForumID					= null;
		/// <summary>
		/// Holds the forum master as it was loaded for Edit, so the save can send the previous
		/// value alongside the new one.
		/// </summary>
		private HtmlInputHidden OldForumMaster			= null;
		private TextBox ForumName						= null;
		private TextBox ForumReadme						= null;
		private DropDownForum MyDropDownForum			= null;
		private DropDownSkin MyDropDownSkin				= null;
		private TextBox ForumMaster						= null;
		private TextBox ForumPic						= null;
		private Button Submit							= null;

		#endregion

		private string skinFileName						= "ValviNix_Forum.ascx";

		public ValviNix_Forum() {}

		protected override void CreateChildControls()
		{
			if(ValviNix.BBS.Globals.Admin.ActionType() == ActionType.Add || ValviNix.BBS.Globals.Admin.ActionType() == ActionType.Edit)
			{
				if(SkinFileName == null) SkinFileName	= skinFileName;

				base.CreateChildControls();
			}
			else
				this.Visible	= false;
		}
	
		#region InitializeSkin(Control skin)

		/// <summary>
		/// 用指定皮肤初始化控件的方法
		/// </summary>
		protected override void InitializeSkin(Control skin)
		{
			ActionName							= (Literal)skin.FindControl("ActionName");
			ForumID								= (HtmlInputHidden)skin.FindControl("ForumID");
			ForumName							= (TextBox)skin.FindControl("ForumName");
			ForumReadme							= (TextBox)skin.FindControl("ForumReadme");
			MyDropDownForum						= (DropDownForum)skin.FindControl("MyDropDownForum");
			MyDropDownSkin						= (DropDownSkin)skin.FindControl("MyDropDownSkin");
			ForumMaster							= (TextBox)skin.FindControl("ForumMaster");
			ForumPic							= (TextBox)skin.FindControl("ForumPic");
			Submit								= (Button)skin.FindControl("Submit");
			OldForumMaster						= (HtmlInputHidden)skin.FindControl("OldForumMaster");

			if(ValviNix.BBS.Globals.Admin.ActionType() == ActionType.Add)
			{
				ActionName.Text					= "添加新版面";

				// New forums start with skin 1 selected. When the query carries an integer
				// ForumID, that forum is preselected as the parent, so an add link from a
				// forum-list row creates a child of that row.
				MyDropDownSkin.SelectValue		= 1;
				if(HttpContext.Current.Request.QueryString["ForumID"] != null && Config.Config.ValviNixIsInteger(HttpContext.Current.Request.QueryString["ForumID"]))
					MyDropDownForum.SelectValue	= int.Parse(HttpContext.Current.Request.QueryString["ForumID"]);

				ValviNix.BBS.Data.Admin.ValviNixForum myForum	= new ValviNix.BBS.Data.Admin.ValviNixForum();
				// The hidden field carries the ID for the new forum, obtained from the data layer;
				// Submit_Click parses it back and sends it with Add.
				ForumID.Value					= myForum.GetForumID().ToString();
				myForum							= null;
				Submit.Text						= "添 加";
			}
			else if(ValviNix.BBS.Globals.Admin.ActionType() == ActionType.Edit)
			{
				ForumContext myForumContext		= new ForumContext();
				ValviNixForum myForum				= myForumContext.ValviNixForum;
				myForumContext					= null;
				// A null forum sends the admin to an error message, and Redirect ends the request
				// here, so the fields are never filled.
				if(myForum == null)
					HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数，系统中暂时不存在你要查找的版面。");
				else
				{
					ActionName.Text				= "编辑版面[" + myForum.ForumName + "]";
					ForumID.Value				= myForum.ForumID.ToString();
					ForumName.Text				= myForum.ForumName;
					ForumReadme.Text			= myForum.ForumReadme;
					MyDropDownForum.SelectValue	= myForum.ParentID;
					MyDropDownSkin.SelectValue	= myForum.SkinID;
					ForumMaster.Text			= myForum.ForumMaster;
					ForumPic.Text				= myForum.ForumPic;
					OldForumMaster.Value		= myForum.ForumMaster;
					Submit.Text					= "编 辑";
				}
				myForum							= null;
			}

			// Attached on every request, first load included; the button's Click is raised only on
			// the postback.
			Submit.Click += new EventHandler(Submit_Click);
		}

		#endregion

		#region Submit_Click

		private void Submit_Click(object sender, EventArgs e)
		{
			// Every check runs even after one fails, so all problems reach the message page
			// together in one string.
			bool isError	= false;
			string ErrMsg	= "";
			
			if(ForumID.Value == "" || !Config.Config.ValviNixIsInteger(ForumID.Value))
			{
				isError		= true;
				ErrMsg		= AddErrMsg(ErrMsg, "请指定正确的参数。");
			}

			if(ForumName.Text.Trim() == "")
			{
				isError		= true;
				ErrMsg		= AddErrMsg(ErrMsg, "版面名称不能为空。");
			}

			if(ForumReadme.Text.Trim() == "")
			{
				isError		= true;
				ErrMsg		= AddErrMsg(ErrMsg, "版面说明不能为空。");
			}

			// On Edit, a forum cannot be its own parent. The posted ParentID and the hidden
			// ForumID are compared as strings, e.g. "12" against "12".
			if(ValviNix.BBS.Globals.Admin.ActionType() == ActionType.Edit && HttpContext.Current.Request.Form["ParentID"] == ForumID.Value)
			{
				isError		= true;
				ErrMsg		= AddErrMsg(ErrMsg, "所属分类不能指定为自己。");
			}

			if(isError)
				HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=" + ErrMsg);
			else
			{
				ValviNixForum myForum				= new ValviNixForum();
				myForum.ForumID					= int.Parse(ForumID.Value);
				myForum.ForumName				= ForumName.Text.Trim();
				myForum.ForumReadme				= ForumReadme.Text.Trim();
				// ParentID, SkinID and StyleID are read straight from the posted form by name, not
				// from the dropdown controls found in InitializeSkin.
				myForum.ParentID				= int.Parse(HttpContext.Current.Request.Form["ParentID"]);
				myForum.SkinID					= int.Parse(HttpContext.Current.Request.Form["SkinID"]);
				myForum.StyleID					= int.Parse(HttpContext.Current.Request.Form["StyleID"]);
				myForum.ForumMaster				= ForumMaster.Text.Trim();
				myForum.ForumPic				= ForumPic.Text.Trim();

				// Starts as Success and is replaced by whatever Add or Edit returns.
				ForumStatus Status				= ForumStatus.Success;
				ValviNix.BBS.Data.Admin.ValviNixForum AdminValviNixForum	= new ValviNix.BBS.Data.Admin.ValviNixForum();
				if(ValviNix.BBS.Globals.Admin.ActionType() == ActionType.Add)
					Status						= AdminValviNixForum.Add(myForum);
				else if(ValviNix.BBS.Globals.Admin.ActionType() == ActionType.Edit)
				{
					// On Edit, the master loaded with the form goes through Config.CheckStr into
					// AreaTopList, so the data layer receives the previous master next to the new
					// ForumMaster.
					myForum.AreaTopList			= Config.Config.CheckStr(OldForumMaster.Value);
					Status						= AdminValviNixForum.Edit(myForum);
				}
				AdminValviNixForum					= null;
				myForum							= null;

				// Each listed status maps to its own message redirect; a status not listed here
				// falls through with no redirect.
				switch(Status)
				{
					case ForumStatus.MaxDepth:
						HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=本论坛限制最多只能有20级分类。");
						return;
					case ForumStatus.Exists:
						HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=此版面ID已经存在，请重新指定版面ID。");
						return;
					case ForumStatus.ChildForum:
						HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=您不能指定该版面的下属版面作为所属分类。");
						return;
					case ForumStatus.Success:
						if(ValviNix.BBS.Globals.Admin.ActionType() == ActionType.Add)
							HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=添加论坛版面成功。");
						else if(ValviNix.BBS.Globals.Admin.ActionType() == ActionType.Edit)
							HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=编辑论坛版面成功。");
						break;
				}
			}
		}

		#endregion

		#region AddErrMsg

		/// <summary>
		/// Joins messages with "$": "" plus "A" gives "A", and then "A" plus "B" gives "A$B".
		/// </summary>
		private string AddErrMsg(string ErrMsg, string ReturnValue)
		{
			if(ErrMsg == "") return ReturnValue;
			else return ErrMsg + "$" + ReturnValue;
		}

		#endregion

	}
}
