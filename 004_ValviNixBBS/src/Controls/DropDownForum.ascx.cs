/*
 * Renders a plain HTML select of every forum returned by LoadAllForum, in collection order,
 * indenting each forum by its ForumDepth. Optional settings add an onchange jump to Url plus the
 * chosen ForumID, or allow multiple selection. A permission mode limits a user of group 3 to the
 * forums that list them in ForumMaster.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// Desription of ValviNixForumDropDownc.
	/// </summary>
	public class DropDownForum : System.Web.UI.UserControl
	{
		private string name = "ForumID";//此下拉菜单控件的Name属性
		private string text = "跳转论坛至...";//初始下拉菜单中不含值的显示文本
		private int selectValue = 0;//初始下拉菜单中含值的选择文件
		private bool canJump = false;//是否进行页面的跳转
		private string url = "";//当前页面的路径，不含帖子参数
		private bool isPermission = false;//是否只显示拥有管理权限的论坛
		private int size = 1;//显示下拉菜单的高度 
		private ListSelectionMode selectionMode = ListSelectionMode.Single;//是否允许多选

		public string Name
		{
			set{ name = value; }
		}
		public string Text
		{
			set{ text = value; }
		}
		public int SelectValue
		{
			set{ selectValue = value; }
		}
		public bool CanJump
		{
			set{ canJump = value; }
		}
		public string Url
		{
			set{ url = value; }
		}
		public bool IsPermission
		{
			set{ isPermission = value; }
		}
		public int Size
		{
			set{ size = value; }
		}
		public ListSelectionMode SelectionMode
		{
			set{ selectionMode = value;}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			ValviNix.BBS.Components.ValviNixUsers ValviNixUserData=new ValviNix.BBS.Components.ValviNixUsers();
			// The user is read only in the permission checks below, and both are reached only when
			// IsPermission is true.
			ValviNix.BBS.Components.ValviNixUser  MyValviNixUser=ValviNixUserData.GetUser;
			ValviNixUserData=null;

			StringBuilder ValviNixForumDropDownBuilder =new StringBuilder();

			string Multiple="";
			if(selectionMode==ListSelectionMode.Multiple)
				Multiple="multiple=\""+"multiple"+"\"";

			// The placeholder value is "0", not empty, so choosing it also jumps, to Url followed
			// by 0.
			if(canJump)
				ValviNixForumDropDownBuilder.Append("<Select name=\""+name+"\" Size=\""+size+"\" "+Multiple+" onchange=\"if(this.options[this.selectedIndex].value!=''){location='"+url+"'+this.options[this.selectedIndex].value;}\">\r\n");

			else
				ValviNixForumDropDownBuilder.Append("<Select name=\""+name+"\" Size=\""+size+"\" "+Multiple+">\r\n");

			if(text!="")
			{
				// The placeholder is skipped only in permission mode for a group 3 user.
				if(!isPermission)
					ValviNixForumDropDownBuilder.Append("<Option Value=\""+0+"\">"+text+"</Option>\r\n");
				else if(MyValviNixUser.UserGroupID!=3)
					ValviNixForumDropDownBuilder.Append("<Option Value=\""+0+"\">"+text+"</Option>\r\n");
			}

			ValviNix.BBS.Components.ValviNixForumCollection MyValviNixForumCollection=ValviNix.BBS.Globals.Globals.IHDLabBBS.LoadAllForum(); 

			ValviNix.BBS.Components.ValviNixForum MyValviNixForum=null;
			foreach(object Sstr in MyValviNixForumCollection)//输出数据表
			{
				MyValviNixForum=(ValviNix.BBS.Components.ValviNixForum)Sstr;

				if(isPermission && MyValviNixUser.UserGroupID==3)
				{
					// Both sides get comma borders so that only whole names match. For example,
					// the master list "u1,u2" becomes ",u1,u2,", which contains ",u2," for user u2
					// but not ",u," for user u. These options are never preselected and never
					// indented.
					if(("," + MyValviNixForum.ForumMaster + ",").IndexOf( "," + MyValviNixUser.UserName + ",") > -1)
					{
						ValviNixForumDropDownBuilder.Append("<Option Value=\""+MyValviNixForum.ForumID +"\">");
						ValviNixForumDropDownBuilder.Append("├");
						ValviNixForumDropDownBuilder.Append(MyValviNixForum.ForumName+"</Option>\r\n");			
					}

					// Skips the normal rendering whether or not the forum matched.
					continue;
				}

				string ValviNixForumSelect="";
				// Only the forum whose ForumID equals SelectValue gets Selected.
				if(selectValue==MyValviNixForum.ForumID)
					ValviNixForumSelect=" Selected";
				ValviNixForumDropDownBuilder.Append("<Option Value=\""+MyValviNixForum.ForumID +"\""+ValviNixForumSelect +">");

				// Top-level forums get "╋". A forum of depth 2 gets eight &nbsp; (four per level),
				// followed by "├".
				if(MyValviNixForum.ForumDepth==0)
					ValviNixForumDropDownBuilder.Append("╋");
				else
				{
					for(int insertI=1;insertI<=MyValviNixForum.ForumDepth;insertI++)//根据论坛的深度设置缩进
						ValviNixForumDropDownBuilder.Append("&nbsp;&nbsp;&nbsp;&nbsp;");
					ValviNixForumDropDownBuilder.Append("├");
				}

				ValviNixForumDropDownBuilder.Append(MyValviNixForum.ForumName+"</Option>\r\n");			
			}

			ValviNixForumDropDownBuilder.Append("</Select>");

			MyValviNixForum=null;
			MyValviNixForumCollection=null;

			writer.Write(ValviNixForumDropDownBuilder.ToString());
			ValviNixForumDropDownBuilder=null;
			MyValviNixUser=null;

			base.Render (writer);
		}
	}
}
