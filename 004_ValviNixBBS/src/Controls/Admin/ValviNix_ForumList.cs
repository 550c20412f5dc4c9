/*
 * Renders the admin's forum tree as two nested repeaters, or deletes a forum. For the List action,
 * InitializeSkin binds the outer repeater to a DataTable with one row per top-level forum.
 * ValviNixForumClass_ItemCreated then binds each item's inner repeater to a second table holding
 * every forum under that top-level forum. Each row carries ready-made HTML action links with the
 * forum's ID filled in, and an image path showing whether the forum has children; inner rows also
 * carry an indent. For the Del action the control deletes the forum named in the query string and
 * redirects; for any other action it just hides.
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
	public class ValviNix_ForumList : AdminBase
	{
		private string skinFileName					= "ValviNix_ForumList.ascx";

		/// <summary>
		/// IDs of the outer and inner repeaters inside the skin; they can be replaced through the
		/// write-only properties below.
		/// </summary>
		private string classControl					= "ValviNixForumClass";
		private string childControl					= "ValviNixForumChild";

		/// <summary>
		/// Image paths written into ForumPic: haveChild for forums with children, noChild
		/// otherwise.
		/// </summary>
		private string haveChild					= "Images/plus.gif";
		private string noChild						= "Images/nofollow.gif";

		#region Properties

		public string ClassControl
		{
			set { classControl	= value; }
		}

		public string ChildControl
		{
			set { childControl	= value; }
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

		public ValviNix_ForumList() {}

		protected override void CreateChildControls()
		{
			if(ValviNix.BBS.Globals.Admin.ActionType() == ActionType.List)
			{
				if(SkinFileName == null) SkinFileName	= skinFileName;

				base.CreateChildControls();
			}
			else
			{
				// Delete ends in a redirect, which ends the request before the control is hidden.
				if(ValviNix.BBS.Globals.Admin.ActionType() == ActionType.Del) Delete();

				this.Visible	= false;
			}
		}
	
		#region InitializeSkin(Control skin)

		/// <summary>
		/// 用指定皮肤初始化控件的方法
		/// </summary>
		protected override void InitializeSkin(Control skin)
		{
			Repeater ValviNixForumClass	= (Repeater)skin.FindControl(classControl);
			
			DataTable dataCollection	= LoadClassForum();
			// ItemCreated is attached before DataBind, so it fires for each item while the rows
			// are bound, when DataItem still holds the row's DataRowView.
			ValviNixForumClass.ItemCreated	+= new RepeaterItemEventHandler(ValviNixForumClass_ItemCreated);
			ValviNixForumClass.DataSource	= dataCollection;
			ValviNixForumClass.DataBind();
			dataCollection				= null;
			ValviNixForumClass				= null;
		}
	
		/// <summary>
		/// 绑定论坛版面
		/// </summary>
		private DataTable LoadClassForum()
		{
			DataTable ReturnValue	= new DataTable();

			DataRow myRow			= null;
			DataColumn myColumn		= null;

			myColumn				= new DataColumn();
			myColumn.DataType		= System.Type.GetType("System.Int32");
			myColumn.ColumnName		= "ForumID";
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
			myColumn.ColumnName		= "ForumAction_Top";
			ReturnValue.Columns.Add(myColumn);

			myColumn				= new DataColumn();
			myColumn.DataType		= System.Type.GetType("System.String");
			myColumn.ColumnName		= "ForumAction_Bottom";
			ReturnValue.Columns.Add(myColumn);

			myColumn				= null;

			// The whole forum list is loaded and scanned; only forums with ParentID 0 become outer
			// rows, in the collection's order.
			ValviNixForumCollection forumCollection = ValviNix.BBS.Globals.Globals.IHDLabBBS.LoadAllForum();
			foreach(ValviNixForum currentForum in forumCollection)
			{
				if(currentForum.ParentID == 0)
				{
					myRow						= ReturnValue.NewRow();
					myRow["ForumID"]			= currentForum.ForumID;
					myRow["ForumName"]			= currentForum.ForumName;
					// Each link template uses the {$ForumID$} token, which is replaced with the
					// forum's ID; for example, ForumID 7 gives "ActionType=Edit&ForumID=7".
					myRow["ForumAction_Top"]	= "<a href=\"ValviNix_Forum.aspx?ActionType=Add&ForumID={$ForumID$}\">添加版面</a> | <a href=\"ValviNix_Forum.aspx?ActionType=Edit&ForumID={$ForumID$}\">基本设置</a> | <a href=\"ValviNix_ForumSetting.aspx?ForumID={$ForumID$}\">高级设置</a>".Replace("{$ForumID$}", currentForum.ForumID.ToString());
					// When the second entry of Forum_Setting is "1", a link with ActionType=Set is
					// put in front of the top action row.
					if(currentForum.Forum_Setting[1] == "1")
						myRow["ForumAction_Top"] = "<a href=\"ValviNix_Forum.aspx?ActionType=Set&ForumID={$ForumID$}\">认证用户</a> | ".Replace("{$ForumID$}", currentForum.ForumID.ToString()) + myRow["ForumAction_Top"].ToString();
					myRow["ForumAction_Bottom"]	= "<a href=ValviNix_Forum.aspx?ActionType=ForumOrders&ForumID={$ForumID$}>版面排序</a> | <a href=\"ValviNix_Update.aspx?ActionType=Update&ForumID={$ForumID$}\" title=\"更新最后回复、帖子数、回复数\">更新数据</a> | <a href=\"ValviNix_Update.aspx?ActionType=DelForum&ForumID={$ForumID$}\" onclick=\"{if(confirm('清空将包括该论坛所有帖子置于回收站，确定清空吗?')){return true;}return false;}\">清空数据</a> | ".Replace("{$ForumID$}", currentForum.ForumID.ToString());
					// A forum with children gets the plus image and its child count in full-width
					// brackets, so 3 children give "（3）". Its delete link points to "#" and only
					// shows a confirm box, so no delete request is sent. A childless forum gets a
					// real ActionType=Del link behind a confirmation.
					if(currentForum.ForumChild > 0)
					{
						myRow["ForumPic"]		= haveChild;
						myRow["ForumChild"]		= "（" + currentForum.ForumChild.ToString() + "）";
						myRow["ForumAction_Bottom"] = myRow["ForumAction_Bottom"].ToString() + "<a href=\"#\" onclick=\"{if(confirm('该论坛含有下属论坛，必须先删除其下属论坛方能删除本论坛！')){return true;}return false;}\">删除版面</a>".Replace("{$ForumID$}", currentForum.ForumID.ToString());
					}
					else
					{
						myRow["ForumPic"]		= noChild;
						myRow["ForumChild"]		= "";
						myRow["ForumAction_Bottom"] = myRow["ForumAction_Bottom"].ToString() + "<a href=\"ValviNix_Forum.aspx?ActionType=Del&ForumID={$ForumID$}\" onclick=\"{if(confirm('清空将包括该论坛所有帖子置于回收站，确定清空吗?')){return true;}return false;}\">删除版面</a>".Replace("{$ForumID$}", currentForum.ForumID.ToString());
					}
					// Only root rows are added here; forums deeper down appear through the inner
					// repeater of their top-level row.
					ReturnValue.Rows.Add(myRow);
				}
			}

			myRow					= null;
			forumCollection			= null;

			return ReturnValue;
		}

		/// <summary>
		/// 绑定论坛版面
		/// </summary>
		private DataTable LoadChildForum(DataRowView classForum)
		{
			DataTable ReturnValue	= new DataTable();

			DataRow myRow			= null;
			DataColumn myColumn		= null;
			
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
			myColumn.ColumnName		= "ForumAction_Top";
			ReturnValue.Columns.Add(myColumn);

			myColumn				= new DataColumn();
			myColumn.DataType		= System.Type.GetType("System.String");
			myColumn.ColumnName		= "ForumAction_Bottom";
			ReturnValue.Columns.Add(myColumn);

			myColumn				= new DataColumn();
			myColumn.DataType		= System.Type.GetType("System.String");
			myColumn.ColumnName		= "ForumIndent";
			ReturnValue.Columns.Add(myColumn);

			myColumn				= null;

			ValviNixForumCollection forumCollection = ValviNix.BBS.Globals.Globals.IHDLabBBS.LoadAllForum();
			foreach(ValviNixForum currentForum in forumCollection)
			{
				// Inner rows are every non-root forum whose ClassParentID equals the outer row's
				// ForumID. Forums at all depths under one top-level forum therefore land in one
				// flat list, ordered as the collection is.
				if(currentForum.ClassParentID == (int)classForum["ForumID"] && currentForum.ParentID != 0)
				{
					myRow						= ReturnValue.NewRow();
					myRow["ForumName"]			= currentForum.ForumName;
					myRow["ForumAction_Top"]	= "<a href=\"ValviNix_Forum.aspx?ActionType=Add&ForumID={$ForumID$}\">添加版面</a> | <a href=\"ValviNix_Forum.aspx?ActionType=Edit&ForumID={$ForumID$}\">基本设置</a> | <a href=\"ValviNix_ForumSetting.aspx?ForumID={$ForumID$}\">高级设置</a>".Replace("{$ForumID$}", currentForum.ForumID.ToString());
					myRow["ForumAction_Bottom"] = "<a href=\"ValviNix_Update.aspx?ActionType=Update&ForumID={$ForumID$}\" title=\"更新最后回复、帖子数、回复数\">更新数据</a> | <a href=\"ValviNix_Update.aspx?ActionType=DelForum&ForumID={$ForumID$}\" onclick=\"{if(confirm('清空将包括该论坛所有帖子置于回收站，确定清空吗?')){return true;}return false;}\">清空数据</a> | ".Replace("{$ForumID$}", currentForum.ForumID.ToString());
					// Unlike in the outer rows, the ActionType=Set link here is put in front of
					// the bottom action row.
					if(currentForum.Forum_Setting[1] == "1")
						myRow["ForumAction_Bottom"] = "<a href=\"ValviNix_Forum.aspx?ActionType=Set&ForumID={$ForumID$}\">认证用户</a> | ".Replace("{$ForumID$}", currentForum.ForumID.ToString()) + myRow["ForumAction_Bottom"].ToString();

					// Nesting is shown by indentation: four &nbsp; per depth level, so ForumDepth
					// 2 gives eight, and a depth of 0 or less gives an empty string.
					string Depth					= "";
					for(int i=1;i<=currentForum.ForumDepth;i++)
						Depth						+= "&nbsp;&nbsp;&nbsp;&nbsp;";

					myRow["ForumIndent"]		= Depth;

					if(currentForum.ForumChild > 0)
					{
						myRow["ForumPic"]		= haveChild;
						myRow["ForumChild"]		= "（" + currentForum.ForumChild.ToString() + "）";
						myRow["ForumAction_Bottom"] = myRow["ForumAction_Bottom"].ToString() + "<a href=\"#\" onclick=\"{if(confirm('该论坛含有下属论坛，必须先删除其下属论坛方能删除本论坛！')){return true;}return false;}\">删除版面</a>".Replace("{$ForumID$}", currentForum.ForumID.ToString());
					}
					else
					{
						myRow["ForumPic"]		= noChild;
						myRow["ForumChild"]		= "";
						myRow["ForumAction_Bottom"] = myRow["ForumAction_Bottom"].ToString() + "<a href=\"ValviNix_Forum.aspx?ActionType=Del&ForumID={$ForumID$}\" onclick=\"{if(confirm('清空将包括该论坛所有帖子置于回收站，确定清空吗?')){return true;}return false;}\">删除版面</a>".Replace("{$ForumID$}", currentForum.ForumID.ToString());
					}
					ReturnValue.Rows.Add(myRow);
				}
			}

			myRow					= null;
			forumCollection			= null;
			classForum				= null;

			return ReturnValue;
		}

		#endregion

		#region ValviNixForumClass_ItemCreated

		protected void ValviNixForumClass_ItemCreated(object sender, RepeaterItemEventArgs e)
		{
			Repeater ValviNixForumChild	= null;
			ValviNixForumChild				= (Repeater)e.Item.FindControl(childControl);
			// Items whose template has no control with the inner repeater's ID get null and are
			// skipped.
			if(ValviNixForumChild != null)
			{
				// Each outer item triggers its own LoadAllForum scan, so an outer list of n forums
				// walks the whole collection n + 1 times, counting the scan in LoadClassForum.
				ValviNixForumChild.DataSource	= LoadChildForum((DataRowView)e.Item.DataItem);
				ValviNixForumChild.DataBind();
			}
			ValviNixForumChild				= null;
		}

		#endregion

		#region Delete()

		private void Delete()
		{
			// A missing, empty or non-integer ForumID ends the request with an error message, so
			// int.Parse below only sees a value that passed ValviNixIsInteger.
			if(HttpContext.Current.Request.QueryString["ForumID"] == null || HttpContext.Current.Request.QueryString["ForumID"] == "" || !Config.Config.ValviNixIsInteger(HttpContext.Current.Request.QueryString["ForumID"]))
				HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

			string sReturnMessages			= "";
			string sMessageType				= "0";
			ValviNix.BBS.Data.Admin.ValviNixForum myValviNixForum = new ValviNix.BBS.Data.Admin.ValviNixForum();
			// Only HaveChildForum and Success set the message; any other status keeps type "0"
			// with an empty message.
			switch(myValviNixForum.Del(int.Parse(HttpContext.Current.Request.QueryString["ForumID"])))
			{
				case ForumStatus.HaveChildForum:
					sMessageType			= "0";
					sReturnMessages			= "本版面下面含有子版面，请先删除子版面才能删除本版面。";
					break;
				case ForumStatus.Success:
					sMessageType			= "1";
					sReturnMessages			= "删除第[" + HttpContext.Current.Request.QueryString["ForumID"] + "]号版面成功。";
                    break;
			}
			myValviNixForum					= null;

			HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=" + sMessageType + "&Messages=" + sReturnMessages);
		}

		#endregion

	}
}
