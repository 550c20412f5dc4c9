/*
 * Lists every non-root forum under one forum with its current order value, and saves new orders.
 * CreateChildControls runs only for the ForumOrders action. It checks the ForumID query value,
 * loads that forum into currentForum through ForumContext, and only then builds the skin, so
 * InitializeSkin, DataSource and Submit_Click can all rely on the field. The first request fills
 * the name literal and the repeater. The postback from Submit sends the posted ForumID and
 * ForumOrders lists to the admin data layer's Forum_Orders.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.Adapters;
using System.Data;

using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Data;
using ValviNix.Config;
using ValviNix.Browser;

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_ForumOrders : AdminBase
	{
		private string skinFileName						= "ValviNix_ForumOrders.ascx";
		private string controlName						= "ValviNix_ForumOrders";

		private string haveChild						= "Images/plus.gif";
		private string noChild							= "Images/nofollow.gif";

		private HttpRequest Request						= HttpContext.Current.Request;
		private HttpResponse Response					= HttpContext.Current.Response;

		/// <summary>
		/// The forum whose descendants are being ordered; it is set in CreateChildControls on each
		/// request, first load and postback alike.
		/// </summary>
		private ValviNixForum currentForum					= null;

		#region Properties

		public string ControlName
		{
			set { controlName	= value; }
		}

		public string HaveChild
		{
			set { haveChild		= value; }
		}

		public string NoChild
		{
			set { noChild		= value; }
		}

		#endregion

		#region Controls

		// 控件部分
		private Literal ForumName						= null;
		private Button Submit							= null;

		#endregion

		public ValviNix_ForumOrders() {}

		~ValviNix_ForumOrders()
		{
			currentForum								= null;
		}

		protected override void CreateChildControls()
		{
			if(ValviNix.BBS.Globals.Admin.ActionType() == ActionType.ForumOrders)
			{
				// A missing, empty or non-integer ForumID ends the request through the redirect,
				// before any lookup is made.
				if(Request.QueryString["ForumID"] == null || Request.QueryString["ForumID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["ForumID"]))
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

				ForumContext myForumContext			= new ForumContext();
				currentForum						= myForumContext.ValviNixForum;
				myForumContext						= null;
				// A null result also ends the request, so base.CreateChildControls does not run
				// without a forum.
				if(currentForum == null) Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数，系统中暂时不存在你要查找的版面。");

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

			// On first load the name and the rows are bound; on postback only the Click handler is
			// attached.
			if(!Page.IsPostBack)
			{
				ForumName				= (Literal)skin.FindControl("ForumName");
				ForumName.Text			= currentForum.ForumName;
				Repeater Control1		= (Repeater)skin.FindControl(controlName);
				Control1.DataSource		= DataSource();
				Control1.DataBind();
				Control1.Dispose();
				Control1				= null;
			}
			else
				Submit.Click += new EventHandler(Submit_Click);
		}

		#endregion

		#region DataSource()

		/// <summary>
		/// 绑定论坛版面
		/// </summary>
		private DataTable DataSource()
		{
			DataTable ReturnValue	= new DataTable();
			DataRow myRow			= null;
			DataColumn myColumn		= null;
			
			myColumn				= new DataColumn();
			myColumn.DataType		= System.Type.GetType("System.Int32");
			myColumn.ColumnName		= "ForumID";
			ReturnValue.Columns.Add(myColumn);

			myColumn				= new DataColumn();
			myColumn.DataType		= System.Type.GetType("System.Int32");
			myColumn.ColumnName		= "ForumOrders";
			ReturnValue.Columns.Add(myColumn);

			myColumn				= new DataColumn();
			myColumn.DataType		= System.Type.GetType("System.String");
			myColumn.ColumnName		= "ForumPic";
			ReturnValue.Columns.Add(myColumn);

			myColumn				= new DataColumn();
			myColumn.DataType		= System.Type.GetType("System.String");
			myColumn.ColumnName		= "ForumName";
			ReturnValue.Columns.Add(myColumn);

			myColumn				= new DataColumn();
			myColumn.DataType		= System.Type.GetType("System.String");
			myColumn.ColumnName		= "ForumChild";
			ReturnValue.Columns.Add(myColumn);

			myColumn				= new DataColumn();
			myColumn.DataType		= System.Type.GetType("System.String");
			myColumn.ColumnName		= "ForumIndent";
			ReturnValue.Columns.Add(myColumn);

			myColumn				= null;

			ValviNixForumCollection forumCollection = ValviNix.BBS.Globals.Globals.IHDLabBBS.LoadAllForum();
			foreach(ValviNixForum currentForum1 in forumCollection)
			{
				// Rows are every non-root forum whose ClassParentID equals the current forum's ID,
				// in the collection's order. The loop variable currentForum1 is distinct from the
				// field currentForum it is compared against.
				if(currentForum1.ClassParentID == currentForum.ForumID && currentForum1.ParentID != 0)
				{
					myRow					= ReturnValue.NewRow();
					myRow["ForumID"]		= currentForum1.ForumID;
					// Each forum's stored order value is carried into the row.
					myRow["ForumOrders"]	= currentForum1.ForumOrders;
					if(currentForum1.ForumChild > 0)
					{
						myRow["ForumPic"]	= haveChild;
						myRow["ForumChild"]	= "（" + currentForum1.ForumChild.ToString() + "）";
					}
					else
					{
						myRow["ForumPic"]	= noChild;
						myRow["ForumChild"]	= "";
					}
					myRow["ForumName"]		= currentForum1.ForumName;

					string Depth			= "";
					// Four &nbsp; per depth level, so depth 3 gives twelve.
					for(int i=1;i<=currentForum1.ForumDepth;i++)
						Depth				+= "&nbsp;&nbsp;&nbsp;&nbsp;";
					myRow["ForumIndent"]	= Depth;

					ReturnValue.Rows.Add(myRow);
				}
			}
			myRow							= null;
			forumCollection					= null;

			return ReturnValue;
		}

		#endregion

		#region Submit_Click

		/// <summary>
		/// 提交设置
		/// </summary>
		private void Submit_Click(object sender, System.EventArgs e)
		{
			// Same-named posted fields arrive comma-joined. If either list is missing or empty,
			// the redirect ends the request before anything is split.
			if(Request.Form["ForumID"] == null || Request.Form["ForumID"] == "" || Request.Form["ForumOrders"] == null || Request.Form["ForumOrders"] == "")
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

			// Split into parallel arrays: for example, "5,6" and "2,1" give {"5","6"} and
			// {"2","1"}. The two lengths are not compared here.
			string[] forumID			= Request.Form["ForumID"].Split(new char[1]{','});
			string[] forumOrders		= Request.Form["ForumOrders"].Split(new char[1]{','});

			ValviNix.BBS.Data.Admin.ValviNixForum myForum	= new ValviNix.BBS.Data.Admin.ValviNixForum();
			myForum.Forum_Orders(currentForum.ForumID, forumID, forumOrders);
			myForum						= null;
			forumID						= null;
			forumOrders					= null;
			Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=设置版面N级分类成功。");
		}

		#endregion

	}
}
