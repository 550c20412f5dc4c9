/*
 * Renders a plain HTML select named SearchTable from the ValviNixList entries, with ValviNixName
 * as each option's value and ValviNixReadme as its text.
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
	public class DropDownTable : System.Web.UI.UserControl
	{
		private String	name="SearchTable";						//此下拉菜单控件的Name属性
		private string	text="请选择相应的数据表";					//初始下拉菜单中不含值的显示文本
		private string	selectValue="";							//初始下拉菜单中含值的选择文件
		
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
			// The placeholder written next has an empty value, so a form posted with it selected
			// sends an empty string. It is written only when Text is neither null nor empty.
			ValviNixForumDropDownBuilder.Append("<Select name=\""+name+"\">\r\n");

			//标题文字
			if(text!=null && text!="")
				ValviNixForumDropDownBuilder.Append("<Option Value=\""+""+"\">"+text+"</Option>\r\n");

			// Items are written in list order, and none is marked Selected.
			System.Collections.ArrayList ValviNixListArrayList=ValviNix.BBS.Globals.Globals.IHDLabBBS.ValviNixList(); 

			ValviNix.BBS.Components.ValviNixList ValviNixListData=null;
			foreach(object Sstr in ValviNixListArrayList)//输出数据表
			{
				ValviNixListData=(ValviNix.BBS.Components.ValviNixList)Sstr;
				
				ValviNixForumDropDownBuilder.Append("<Option Value=\""+ValviNixListData.ValviNixName +"\">");
				ValviNixForumDropDownBuilder.Append(ValviNixListData.ValviNixReadme + "</Option>\r\n");			
			}

			ValviNixForumDropDownBuilder.Append("</Select>");
            
			ValviNixListData=null;
			ValviNixListArrayList=null;


			writer.Write(ValviNixForumDropDownBuilder.ToString());
			ValviNixForumDropDownBuilder=null;

			base.Render (writer);
		}
	}
}
