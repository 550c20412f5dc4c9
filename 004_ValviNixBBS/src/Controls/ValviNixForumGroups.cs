/*
 * Renders forum categories, each with its list of child forums. InitializeSkin binds the category
 * repeater to LoadClassForum. For each category item, ValviNixForumClass_ItemCreated picks the
 * simple or full child repeater and binds it to LoadChildForum. The current user is loaded in the
 * constructor because both loaders use its group setting [40] to decide whether restricted forums
 * are shown.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// ValviNixForumGroups 论坛板块组，包含类似二级分类，或者三级结构
	/// </summary>
	public class ValviNixForumGroups:ChildControls
	{
		private string skinFileName="ValviNixForumGroups.ascx";
		private string classControl="ValviNixForumClass";
		private string childControl="ValviNixForumChild";
		private string simpleChildControl="ValviNixSimpleForumChild";
		private string forumShowPic_Lock="ForumLocked.gif";
		private string forumShowPic_New="HaveNew.gif";
		private string forumShowPic_NoNew="NoNew.gif";
		private ValviNixUser user=null;
		/*============================================================*/
		public string ClassControl
		{set{classControl=value;}}
		public string ChildControl
		{set{childControl=value;}}
		public string ForumShowPic_Lock
		{set{forumShowPic_Lock=value;}}
		public string ForumShowPic_New
		{set{forumShowPic_New=value;}}
		public string ForumShowPic_NoNew
		{set{forumShowPic_NoNew=value;}}
		/*============================================================*/
		public ValviNixForumGroups()
		{
			ValviNixUsers Users=new ValviNixUsers();
			user=Users.GetUser;
			Users=null;
		}
		/*============================================================*/
		~ValviNixForumGroups()
		{
			user=null;
		}
		/*============================================================*/
		protected override void CreateChildControls()
		{
			// View state is off, so the lists are rebuilt from the forum data on every request.
			EnableViewState=false;
			if (SkinFileName==null)  SkinFileName=skinFileName;
			base.CreateChildControls();
		}
		/*============================================================*/
		protected override void InitializeSkin(System.Web.UI.Control skin)
		{
			Repeater Repeater1=(Repeater)skin.FindControl(classControl);
			ArrayList al=LoadClassForum();
			// The handler must be attached before DataBind so the child lists are bound as each
			// category item is created.
			Repeater1.ItemCreated+=new RepeaterItemEventHandler(ValviNixForumClass_ItemCreated);
			Repeater1.DataSource=al;
			Repeater1.DataBind();

			al=null;
			Repeater1=null;
		}
		/*============================================================*/
		protected void ValviNixForumClass_ItemCreated(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
		{
			ValviNixForum MyValviNixForum=(ValviNixForum)e.Item.DataItem;

			#region 支持简化版子版面列表
			Repeater childRepeater=null;
			// Setting [51] "1" selects the simple child layout, which needs client-side counters.
			if (MyValviNixForum.Forum_Setting[51]=="1")
			{
				childRepeater=(Repeater)e.Item.FindControl(simpleChildControl);
				string MyScript;
				// The shared variable declarations are registered once per page under one key.
				// Each category then writes its own HeaderScript that resets the counters and sets
				// lineForumCount from setting [52] and forumChild from ForumChild.
				if (!this.Page.IsClientScriptBlockRegistered("lineForumString"))
				{
					MyScript="<Script language=\"javascript\">\r\n\t\t\t\t\t\t\t\t\t\t\t\t\tvar startIndex=0;\r\n\t\t\t\t\t\t\t\t\t\t\t\t\tvar thisIndex = 0;\r\n\t\t\t\t\t\t\t\t\t\t\t\t\tvar lineForumCount = 0;\r\n\t\t\t\t\t\t\t\t\t\t\t\t\tvar forumChild = 0;\r\n\t\t\t\t\t\t\t\t\t\t\t   </Script>";
					this.Page.RegisterClientScriptBlock("lineForumString",MyScript);
				}
				Literal MyLiteral=(Literal)e.Item.FindControl("HeaderScript");
				MyLiteral.Text="<script language=\"javascript\">\r\n\t\t\t\t\t\t\t\t\tstartIndex = 0;\r\n\t\t\t\t\t\t\t\t\tthisIndex = 0;\r\n\t\t\t\t\t\t\t\t\tlineForumCount = "+MyValviNixForum.Forum_Setting[52]+";\r\n\t\t\t\t\t\t\t\t\tforumChild = "+MyValviNixForum.ForumChild+";\r\n\t\t\t\t\t\t\t\t</script>";
			}
			else
				childRepeater=(Repeater)e.Item.FindControl(childControl);
			#endregion
			// If the item template lacks the chosen child repeater, the category is shown without
			// children.
			if (childRepeater!=null)
			{
				childRepeater.DataSource=LoadChildForum(MyValviNixForum);
				childRepeater.DataBind();
			}
			childRepeater=null;
		}
		/*============================================================*/
		private ArrayList LoadClassForum()
		{
			ArrayList al=new ArrayList();
			ForumContext Context=new ForumContext();
			ValviNixForum MyValviNixForum=Context.ValviNixForum;
			Context=null;
			// When a forum is in context, it is shown as the only category if it has children;
			// without children the whole control is hidden.
			if (MyValviNixForum != null)
			{
				if (MyValviNixForum.ForumChild>0)
					al.Add(MyValviNixForum);
				else
					base.Visible=false;
			}
			else
			{
				ValviNixForumCollection MyValviNixForums=Globals.Globals.IHDLabBBS.LoadAllForum();
				foreach(ValviNixForum  item  in  MyValviNixForums)
				{
					MyValviNixForum=(ValviNixForum)item;
					string[] s=MyValviNixForum.Forum_Setting;
					// Only top-level forums (ParentID 0) are categories. Setting [4] "0" shows the
					// forum to everyone, "1" only to groups whose setting [40] is "1", and any
					// other value hides it. The same rule filters child forums below.
					if (MyValviNixForum.ParentID==0)
						if (Convert.ToInt32(s[4])==0 || (Convert.ToInt32(s[4])==1 && user.UserGroupSetting[40]=="1"))
							al.Add(MyValviNixForum);
				}
				MyValviNixForum=null;
				MyValviNixForums=null;
			}
			return al;
		}
		/*============================================================*/
		private ArrayList LoadChildForum(ValviNixForum classForum)
		{
			ArrayList al=new ArrayList();
			ValviNixForumCollection MyValviNixForums=Globals.Globals.IHDLabBBS.LoadAllForum();
			ValviNixForum childForum=null;
			string skinCss=Convert.ToString(ValviNixSkins.GetSkin["skincss"]);
			// The skin value is split on '@', and field 1 is used as the image path prefix.
			string[] SkinImage=skinCss.Split('@');
			
			foreach(ValviNixForum  item  in  MyValviNixForums)
			{
				childForum=(ValviNixForum)item;

				string[] classSetting=childForum.Forum_Setting;
				if (childForum.ParentID==classForum.ForumID)
					if (Convert.ToInt32(classSetting[4])==0 || (Convert.ToInt32(classSetting[4])==1 && user.UserGroupSetting[40]=="1"))
					{
						#region 处理显示的图片
						// ts is LastDate minus now, and only its Hours component is tested. A post
						// 30 minutes ago gives Hours 0, so the forum shows as new. A post 3 hours
						// ago gives -3, so it shows as not new. A post one day and 20 minutes ago
						// has Days -1 and Hours 0, so it also shows as new.
						TimeSpan ts=Convert.ToDateTime(childForum.LastDate)-DateTime.Now;
						
						// A locked forum (setting [6] equal to 1) shows the lock image whatever
						// its last post time.
						if (Convert.ToInt32(classSetting[6])==1)
							childForum.ForumShowPic="<img src=\""+SkinImage[1]+forumShowPic_Lock+"\" border=\"0\" title=\"已锁定\">";
						else  if (ts.Hours==0) 
							childForum.ForumShowPic="<img src=\""+SkinImage[1]+forumShowPic_New+"\" border=\"0\"  title=\"有新帖\">";
						else
							childForum.ForumShowPic="<img src=\""+SkinImage[1]+forumShowPic_NoNew+"\" border=\"0\"  title=\"无新帖\">";
						#endregion
						al.Add(childForum);
					}
					classSetting=null;
			}
			childForum=null;
			SkinImage=null;
			MyValviNixForums=null;
			return al;
		}
		/*============================================================*/

	}

}
