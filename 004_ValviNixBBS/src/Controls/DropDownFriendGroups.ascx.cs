/*
 * Renders a plain HTML select of the current user's friend groups, taken from the comma-separated
 * UserFriendGroup text, with an optional onchange jump to Url plus the chosen value.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// 描述DropDownForum 的摘要信息
	/// </summary>
	public class DropDownFriendGroups:System.Web.UI.UserControl
	{
		private String name       = "FGroupID";			//此下拉菜单控件的Name属性
		private string	text	  = "";						//初始下拉菜单中不含值的显示文本
		private byte	selectValue=0;						//初始下拉菜单中含值的选择文件
		private bool	canJump   = false;					//是否进行页面的跳转
		private string	url       ="";						//当前页面的路径，不含帖子参数

		public string Name
		{
			set{ name = value; }
		}
		public string Text
		{
			set{ text = value; }
		}
		public byte SelectValue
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

		protected override void Render(HtmlTextWriter writer)
		{
			ValviNix.BBS.Components.ValviNixUsers	ValviNixUserData=new ValviNix.BBS.Components.ValviNixUsers();
			// A null user or a null UserFriendGroup makes the Split below throw.
			ValviNix.BBS.Components.ValviNixUser	MyValviNixUser=ValviNixUserData.GetUser;
			ValviNixUserData=null;

			StringBuilder	ValviNixGroupDropDownBuilder =new StringBuilder();

			if(canJump)
				ValviNixGroupDropDownBuilder.Append("<Select name=\""+name+"\" Size=\"1\" onchange=\"if(this.options[this.selectedIndex].value!=''){location='"+url+"'+this.options[this.selectedIndex].value;}\">\r\n");
			else
				ValviNixGroupDropDownBuilder.Append("<Select name=\""+name+"\" Size=\"1\">\r\n");

			//标题文字
			if(text!="")
				ValviNixGroupDropDownBuilder.Append("<Option Value=\""+0+"\">"+text+"</Option>\r\n");
            
			// Option values are 1-based positions, so the placeholder's 0 never matches a group.
			// "A,B" gives 1=A and 2=B, and SelectValue 2 selects B. An empty UserFriendGroup
			// splits into one empty element, giving a single option 1 with no text.
			string[] UserFriendGroupArray=MyValviNixUser.UserFriendGroup.Split(',');
			for(int i=0;i<UserFriendGroupArray.Length;i++)
			{
				if(selectValue==i+1)
					ValviNixGroupDropDownBuilder.Append("<Option Value=\""+(i+1)+"\" Selected>"+UserFriendGroupArray[i]+"</Option>\r\n");
				else
					ValviNixGroupDropDownBuilder.Append("<Option Value=\""+(i+1)+"\">"+UserFriendGroupArray[i]+"</Option>\r\n");
			}

			ValviNixGroupDropDownBuilder.Append("</Select>");

			writer.Write(ValviNixGroupDropDownBuilder.ToString());
			ValviNixGroupDropDownBuilder=null;
			MyValviNixUser=null;

			base.Render (writer);
		}
	}
}
