/*
 * Renders a plain HTML select named TopicMode that lists the topic types of the forum in the
 * current ForumContext, preselecting the type whose value equals SelectValue.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// 后台或是前台通用的帖子类型下拉菜单
	/// </summary>
	public class DropDownDissertation:System.Web.UI.UserControl
	{
		private String name = "TopicMode";
		private byte   selectValue=0;
		private string  text="";
		
		public byte SelectValue
		{
			set{ selectValue = value; }
		}
		public String Text
		{
			set{ text = value; }
		}
	    
		protected override void Render(HtmlTextWriter writer)
		{
			StringBuilder	ValviNixForumDropDownBuilder =new StringBuilder();
			ValviNixForumDropDownBuilder.Append("<Select name=\""+name+"\">\r\n");
			//标题文字
			if(text!="")
				ValviNixForumDropDownBuilder.Append("<Option Value=\""+0+"\">"+text+"</Option>\r\n");

			ValviNix.BBS.Components.ForumContext MyForumContext=new ValviNix.BBS.Components.ForumContext();
			ValviNix.BBS.Components.ValviNixForum	  MyValviNixForum=MyForumContext.ValviNixForum;
			// With no current forum, or an empty entry 28, only the placeholder (if Text was set)
			// is written.
			if(MyValviNixForum!=null && MyValviNixForum.Forum_Setting[28].Trim()!="")
			{
				// Entry 28 holds the names and entry 30 the values, both split on '|' and paired
				// by position. For example, "A|B" and "1|2" give options 1=A and 2=B, and
				// SelectValue 2 selects B. Entry 30 needs at least as many parts as entry 28, each
				// a number from 0 to 255, or the index or byte.Parse throws.
				string[] AddTopicType=MyValviNixForum.Forum_Setting[28].Split('|');
				string[] AddtopicTypeImg=MyValviNixForum.Forum_Setting[30].Split('|');
				for(int i=0;i<AddTopicType.Length;i++)
				{
					if(selectValue==byte.Parse(AddtopicTypeImg[i]))
						ValviNixForumDropDownBuilder.Append("<Option Value=\""+AddtopicTypeImg[i]+"\" Selected>"+AddTopicType[i]+"</Option>\r\n");
					else
						ValviNixForumDropDownBuilder.Append("<Option Value=\""+AddtopicTypeImg[i]+"\">"+AddTopicType[i]+"</Option>\r\n");
				}
			}
			MyValviNixForum = null;
			MyForumContext = null;

			ValviNixForumDropDownBuilder.Append("</Select>");

			writer.Write(ValviNixForumDropDownBuilder.ToString());
			ValviNixForumDropDownBuilder=null;

			// The output of the control's own children follows the select.
			base.Render (writer);
		}
	}
}
