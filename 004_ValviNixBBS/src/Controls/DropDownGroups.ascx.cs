/*
 * Renders a plain HTML select of every user group returned by ValviNixUserGroups, with UserGroupID
 * as each option's value and UserGroupName as its text, preselecting the group equal to
 * SelectValue.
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
	public class DropDownGroups:System.Web.UI.UserControl
	{
		private String  name = "UserGroupID";	//此下拉菜单控件的Name属性
		private string	text = "";				//初始下拉菜单中不含值的显示文本
		private int		selectValue=0;			//初始下拉菜单中含值的选择文件
		private bool	canJump = false;		//是否进行页面的跳转
		private string	url = "";				//当前页面的路径，不含帖子参数
		private string  enabled="";				//是否是不可用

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
        public bool Enabled
        {
            // Only false has an effect: it adds " Disabled" to the tag, and a later true does not
            // clear it.
            set{ if(!value) enabled=" Disabled"; }
        }

		protected override void Render(HtmlTextWriter writer)
		{
			StringBuilder	ValviNixGroupDropDownBuilder =new StringBuilder();
			// The jump variant writes no Disabled attribute, so Enabled applies only when CanJump
			// is false. A placeholder with value 0 follows the tag when Text is neither null nor
			// empty.
			if(canJump)
				ValviNixGroupDropDownBuilder.Append("<Select name=\""+name+"\" onchange=\"if(this.options[this.selectedIndex].value!=''){location='"+url+"'+this.options[this.selectedIndex].value;}\">\r\n");
			else
				ValviNixGroupDropDownBuilder.Append("<Select name=\""+name+"\" "+enabled+">\r\n");

			//标题文字
			if(text!=null && text!="")
				ValviNixGroupDropDownBuilder.Append("<Option Value=\""+0+"\">"+text+"</Option>\r\n");
            
			//组
			ValviNix.BBS.Components.BaseUserGroup MyValviNixUserGroup=null;

			// Each item is cast to BaseUserGroup, so an item of any other type throws
			// InvalidCastException.
			System.Collections.ArrayList MyValviNixUserGroupArrayList=ValviNix.BBS.Globals.Globals.IHDLabBBS.ValviNixUserGroups();
			foreach(object Sstr in MyValviNixUserGroupArrayList)//输出数据表
			{
				MyValviNixUserGroup=(ValviNix.BBS.Components.BaseUserGroup)Sstr;

				string ValviNixSelect="";
				// With the default SelectValue of 0, nothing is preselected unless some group has
				// ID 0.
				if(selectValue==MyValviNixUserGroup.UserGroupID)
					ValviNixSelect=" Selected";

				ValviNixGroupDropDownBuilder.Append("<Option Value=\""+MyValviNixUserGroup.UserGroupID +"\""+ValviNixSelect+">"+MyValviNixUserGroup.UserGroupName+"</Option>\r\n");	
			}

			ValviNixGroupDropDownBuilder.Append("</Select>");

			MyValviNixUserGroup=null;
			MyValviNixUserGroupArrayList=null;

			writer.Write(ValviNixGroupDropDownBuilder.ToString());
			ValviNixGroupDropDownBuilder=null;

			base.Render (writer);
		}
	}
}
