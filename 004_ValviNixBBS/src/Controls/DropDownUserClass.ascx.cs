/*
 * Renders a plain HTML select of user class names from DropDownUserClass, using each name as both
 * value and text and preselecting the one that matches SelectValue.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// Desription of ValviNixForumDropDownc.
	/// </summary>
	public class DropDownUserClass:System.Web.UI.UserControl
	{
		private String name="UserClassName";						//此下拉菜单控件的Name属性
		private string text="无门无派";							//初始下拉菜单中不含值的显示文本
		private string selectValue="";	
		
		public string Name
		{
			set{ name = value; }
		}
		public string Text
		{
			set{ text = value; }
		}
		public string SelectValue
		{
			set{ selectValue = value; }
		}

		protected override void Render(HtmlTextWriter writer)
		{
			StringBuilder ValviNixForumDropDownBuilder =new StringBuilder();
			// Unlike the other lists, the placeholder's value is its own text, so with the default
			// Text that text is posted rather than an empty value or 0.
			ValviNixForumDropDownBuilder.Append("<Select name=\""+name+"\">\r\n");

			//标题文字
			if(text!="")
				ValviNixForumDropDownBuilder.Append("<Option Value=\""+text+"\">"+text+"</Option>\r\n");

			System.Collections.ArrayList ValviNixUserClassArrayList=ValviNix.BBS.Globals.Globals.IHDLabBBS.DropDownUserClass();
            
			ValviNix.BBS.Components.ValviNixUserClass ValviNixUserClassData=null;
			foreach(object Sstr in ValviNixUserClassArrayList)//输出数据表
			{
				ValviNixUserClassData=(ValviNix.BBS.Components.ValviNixUserClass)Sstr;
				
				// The match ignores case, e.g. SelectValue "admin" selects "Admin". An empty
				// SelectValue selects nothing, and the placeholder is never marked Selected even
				// if it equals SelectValue.
				if(selectValue=="" || ValviNixUserClassData.UserClassName.ToLower()!=selectValue.ToLower())
					ValviNixForumDropDownBuilder.Append("<Option Value=\""+ValviNixUserClassData.UserClassName +"\">"+ValviNixUserClassData.UserClassName+"</Option>\r\n");
				else
					ValviNixForumDropDownBuilder.Append("<Option Value=\""+ValviNixUserClassData.UserClassName +"\" Selected>"+ValviNixUserClassData.UserClassName+"</Option>\r\n");			
			}

			ValviNixForumDropDownBuilder.Append("</Select>");

			ValviNixUserClassData=null;
			ValviNixUserClassArrayList=null;

			writer.Write(ValviNixForumDropDownBuilder.ToString());
			ValviNixForumDropDownBuilder=null;

			base.Render (writer);
		}
	}
}
