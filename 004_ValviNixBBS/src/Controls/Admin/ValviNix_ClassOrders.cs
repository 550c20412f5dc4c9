/*
 * Lists the board's top-level forums (ParentID 0) in a skin repeater on the first request. On the
 * postback from its Submit button, it passes the two posted comma-separated lists to the admin
 * data layer's Class_Orders. The control builds itself only for the ClassOrders admin action and
 * hides for any other. Request and Response are taken from the current HttpContext when the
 * control is constructed. The submit path ends in a redirect to the message page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.Adapters;
using System.Collections;

using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Data;
using ValviNix.Config;
using ValviNix.Browser;

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_ClassOrders : AdminBase
	{
		private string skinFileName	= "ValviNix_ClassOrders.ascx";
		private string controlName	= "ValviNix_ClassOrders";
		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;

		#region Properties

		public string ControlName
		{
			set { controlName	= value; }
		}

		#endregion

		#region Controls

		private Button Submit = null;

		#endregion

		public ValviNix_ClassOrders() {}

		protected override void CreateChildControls()
		{
			if(ValviNix.BBS.Globals.Admin.ActionType() == ActionType.ClassOrders)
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
			Submit				= (Button)skin.FindControl("Submit");

			// The repeater is bound only on the first request. The Click handler is attached only
			// on postback, which is the only time the button's click can be raised.
			if(!Page.IsPostBack)
			{
				Repeater Control1		= (Repeater)skin.FindControl(controlName);
				Control1.DataSource		= DataSource();
				Control1.DataBind();
				Control1.Dispose();
				Control1		= null;
			}
			else
				Submit.Click += new EventHandler(Submit_Click);
		}

		#endregion

		#region DataSource()

		private ArrayList DataSource()
		{
			ArrayList ReturnValue			= new ArrayList();

			ValviNixForumCollection forumCollection = ValviNix.BBS.Globals.Globals.IHDLabBBS.LoadAllForum();
			ValviNixForum currentForum				= null;
			foreach (Object NewAreaTop in forumCollection)
			{
				currentForum		= (ValviNixForum)NewAreaTop;
				// Only root forums, whose ParentID is 0, are kept; forums at every deeper level
				// are skipped.
				if(currentForum.ParentID == 0) ReturnValue.Add(currentForum);
			}
			currentForum		= null;
			forumCollection		= null;

			return ReturnValue;
		}

		#endregion

		#region Submit_Click

		/// <summary>
		/// 提交设置
		/// </summary>
		private void Submit_Click(object sender, System.EventArgs e)
		{
			if(Request.Form["ClassOrders"] == null || Request.Form["ClassOrders"] == "" || Request.Form["ClassParentID"] == null || Request.Form["ClassParentID"] == "")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
			else
			{
				// ASP.NET joins same-named posted fields with commas, so "3,1,2" splits into three
				// entries. These are passed in parallel with the ClassParentID entries, and the
				// two lengths are not compared here.
				string[] forumID			= Request.Form["ClassOrders"].Split(new char[1]{','});
				string[] forumOrders		= Request.Form["ClassParentID"].Split(new char[1]{','});

				ValviNix.BBS.Data.Admin.ValviNixForum myForum	= new ValviNix.BBS.Data.Admin.ValviNixForum();
				myForum.Class_Orders(forumID, forumOrders);
				myForum						= null;
				forumID						= null;
				forumOrders					= null;
				Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=设置版面一级分类成功。");
			}
		}

		#endregion

	}
}
