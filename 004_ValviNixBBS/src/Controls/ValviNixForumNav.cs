/*
 * Builds the breadcrumb HTML for a forum page and emits it as this Literal's text.
 * CreateChildControls starts with an optional image and a link to the board home. It then walks
 * from the current forum up through its parents in the cached forum collection, adding one link in
 * front per level. It ends with the current topic title or the localized page name. With ShowMenu
 * on, links of forums that have children call a client showmenu function with HTML from
 * DropDownMenu. DropDownMenu reads the user field, which CreateChildControls loads first and
 * clears last.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.BBS.Globals;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls
{
	public class ValviNixForumNav : System.Web.UI.WebControls.Literal
	{
		/// <summary>
		/// 导航的间隔符
		/// </summary>
		public string SplitStr
		{
			set{splitStr=value;}
		}

		/// <summary>
		/// 是否使用拖动菜单功能
		/// </summary>
		public bool ShowMenu
		{
			set{showMenu=value;}
		}

		/// <summary>
		/// 下来菜单样式
		/// </summary>
		public string MenuItem
		{
			set{menuItem=value;}
		}

		/// <summary>
		/// 导航图片
		/// </summary>
		public string NavPic
		{
			set{navPic=value;}
		}

		#region ControlParams

		private string splitStr=" → ";										//导航间隔符
		private bool showMenu=true;
		/// <summary>
		/// Template for one hover menu entry; DropDownMenu replaces {$ItemUrl$} and {$ItemString$}
		/// for each forum it lists.
		/// </summary>
		private string menuItem="<div class=menuitems><a style=font-size:9pt;line-height:14pt; href={$ItemUrl$}>{$ItemString$}</a></div>";
		/// <summary>
		/// File name appended to the skin image folder; an empty string leaves the image out.
		/// </summary>
		private string navPic="navpic.gif";

		/// <summary>
		/// Loaded at the start of CreateChildControls and set to null at its end; DropDownMenu
		/// reads its UserGroupSetting while it is set.
		/// </summary>
		private ValviNixUser user=null;

		#endregion

		public ValviNixForumNav()
		{
		}
		
		#region CreateChildControls

		protected override void CreateChildControls()
		{
			ValviNixUsers hdu=new ValviNixUsers();
			user=hdu.GetUser;
			hdu=null;

			string navStr="";
			
			if(this.navPic!="")
				navStr="<img border=\"0\" src=\""+Globals.ValviNixSkin.GetImages()+this.navPic+"\" align=\"absmiddle\"> ";

			#region 导航构造

			// The home link text is cell [0,0] of the board info table, and DropDownMenu(0) gives
			// a menu of every forum the user may see.
			if(showMenu)
                navStr+="<a href=\"ValviNixBBS.aspx\" onMouseOver=\"showmenu(event,'"+DropDownMenu(0)+"')\">"+Globals.Globals.ValviNixBBSInfo[0,0]+"</a>"+splitStr;
			else
                navStr+="<a href=\"ValviNixBBS.aspx\">"+Globals.Globals.ValviNixBBSInfo[0,0]+"</a>"+splitStr;

			ForumContext forumContext=new ForumContext();
			ValviNixForum forum=forumContext.ValviNixForum;
			forumContext=null;

			string tempstr="";
			if(forum!=null)
			{
				// Only forums with child forums get a hover menu, since their menu lists the
				// forums below them.
				if(showMenu && forum.ForumChild>0)
					tempstr="<a href=\"ValviNixTopicList.aspx?ForumID="+forum.ForumID+"\" onMouseOver=\"showmenu(event,'"+DropDownMenu(forum.ForumID)+"')\">"+forum.ForumName+"</a>"+splitStr;
				else
					tempstr="<a href=\"ValviNixTopicList.aspx?ForumID="+forum.ForumID+"\">"+forum.ForumName+"</a>"+splitStr;

				// Each ancestor's link is put in front of the string, so for forum 7 under 3 under
				// top-level 1 the trail reads 1 → 3 → 7 → ; a ParentID of 0 marks the top.
				int tempint=forum.ParentID;
				while(tempint!=0)
				{
					forum=(ValviNixForum)Globals.Globals.ValviNixForumCollection["ValviNixForum"+tempint.ToString()];
					if(forum!=null)
					{
						if(showMenu && forum.ForumChild>0)
						{
							tempstr="<a href=\"ValviNixTopicList.aspx?ForumID="+forum.ForumID+"\" onMouseOver=\"showmenu(event,'"+DropDownMenu(forum.ForumID)+"')\">"+forum.ForumName+"</a>"+splitStr+tempstr;
						}
						else
							tempstr="<a href=\"ValviNixTopicList.aspx?ForumID="+forum.ForumID+"\">"+forum.ForumName+"</a>"+splitStr+tempstr;
						tempint=forum.ParentID;
					}
					// A missing ancestor leaves tempint unchanged, so without this break the loop
					// would never end; the links gathered so far are kept.
					if(forum==null || tempint==0)
					{
						break;
					}
				}
				navStr+=tempstr;
			}
			forum=null;

			// The last segment of SCRIPT_NAME, lowercased and cut at its first dot, is the key
			// looked up under Pages/Nomal; /bbs/ValviNixFriendList.aspx gives valvinixfriendlist.
			string aspxname=System.Web.HttpContext.Current.Request.ServerVariables["SCRIPT_NAME"];
			string[] path=aspxname.Split(new char[]{'/'});
			aspxname=path[path.Length-1];
			aspxname=aspxname.ToLower().Substring(0,aspxname.IndexOf("."));
			aspxname=XML.Language.Controls.GetString("Pages","Nomal",aspxname);

			// A topic title replaces the page name only when the topic ID is above 0 and the topic
			// loads.
			TopicContext topicContext=new TopicContext();
			if(topicContext.TopicID>0)
			{
				Components.ValviNixTopicList topic=topicContext.ValviNixTopic;
				if(topic!=null)
				{
					navStr+=topic.Title;
					topic=null;
				}
				else
					navStr+=aspxname;
			}
			else
				navStr+=aspxname;
			topicContext=null;

			#endregion

			this.Text=navStr;

			base.CreateChildControls();

			user=null;
		}

		#endregion

		#region DropDownMenu

		/// <summary>
		/// Runs every forum from LoadAllForum through menuItem. With ForumID 0 it lists all visible
		/// forums, top-level ones marked ╋ and deeper ones indented by four non-breaking spaces per
		/// depth level and marked ├; otherwise it lists only forums whose ParentStr holds ForumID.
		/// </summary>
		private string DropDownMenu(int ForumID)
		{
			string menustr="";
			System.Text.StringBuilder sb=new System.Text.StringBuilder();
			ValviNixForumCollection hdfc=Globals.Globals.IHDLabBBS.LoadAllForum();

			ValviNixForum forum=null;
			foreach(object obj in hdfc)
			{
				forum=(ValviNixForum)obj;
				string[] TempForum_Setting=forum.Forum_Setting;
				// Setting index 4 gates the forum: 0 shows it to everyone, 1 only to users whose
				// group setting 40 is "1", and any other value hides it.
				if(System.Convert.ToInt32(TempForum_Setting[4])==0 || (System.Convert.ToInt32(TempForum_Setting[4])==1 && user.UserGroupSetting[40]=="1"))
					if(ForumID==0)
					{
						if(forum.ForumDepth==0)
							sb.Append(menuItem.Replace("{$ItemUrl$}","ValviNixTopicList.aspx?ForumID="+forum.ForumID).Replace("{$ItemString$}","╋"+forum.ForumName));
						else
						{
							string tempstr="";
							for(int i=1;i<=forum.ForumDepth;i++)
								tempstr+="&nbsp;&nbsp;&nbsp;&nbsp;";
							tempstr+="├";
							sb.Append(menuItem.Replace("{$ItemUrl$}","ValviNixTopicList.aspx?ForumID="+forum.ForumID).Replace("{$ItemString$}",tempstr+forum.ForumName));
						}
					}
					else
					{
						// Wrapping both sides in | makes the match exact for |-separated IDs:
						// ParentStr "1|3" becomes "|1|3|", which matches ForumID 3 but not 13.
						if(("|"+forum.ParentStr+"|").IndexOf("|"+ForumID+"|")>-1)
						{
							string tempstr="";
							for(int i=1;i<=forum.ForumDepth;i++)
								tempstr+="&nbsp;&nbsp;&nbsp;&nbsp;";
							tempstr+="├";
							sb.Append(menuItem.Replace("{$ItemUrl$}","ValviNixTopicList.aspx?ForumID="+forum.ForumID).Replace("{$ItemString$}",tempstr+forum.ForumName));
						}
					}

			}
			menustr=sb.ToString();
			sb=null;
			forum=null;
			hdfc=null;
			return menustr;
		}
		#endregion

	}
}
