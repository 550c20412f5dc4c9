/*
 * Renders an HTML select of user grades loaded through the data-layer Grade_List. The grade name
 * is used as both the option value and its label, so the form posts the name itself rather than an
 * id. The optional Text prompt posts an empty string, which lets a form tell "no grade chosen"
 * apart from a real name.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;

using ValviNix.ValviNixCache;

using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Components;
using ValviNix.BBS.Data.Admin;

namespace ValviNix.BBS.Controls.Admin
{
	public class DropDownGrade : UserControl
	{

		private string name = "UserGradeName";
		/// <summary>
		/// 菜单名
		/// </summary>
		public string Name
		{
			set{name=value;}
		}


		private string text = "";
		/// <summary>
		/// 显示文本
		/// </summary>
		public string Text
		{
			set{text = value;}
		}


		private string selectValue = "";
		/// <summary>
		/// 默认选中的值
		/// </summary>
		public string SelectValue
		{
			set{selectValue = value;}
		}



		protected override void Render(HtmlTextWriter writer) 
		{
			StringBuilder strBuild = new StringBuilder();

			//显示菜单开始
			strBuild.Append("<Select name=\""+ name +"\">\r\n");


			//输出默认文本
			if (text != null && text != "")
				strBuild.Append("<Option Value=\"\">"+text+"</Option>\r\n");



			ValviNix.BBS.Components.ValviNixUserGrade grade = null;
			// The data-layer object is needed only to fetch the list, so it is released right
			// after Grade_List returns.
			ValviNix.BBS.Data.Admin.ValviNixUserGroup userGrade = new ValviNix.BBS.Data.Admin.ValviNixUserGroup();
			System.Collections.ArrayList array = userGrade.Grade_List();
			userGrade= null;


			foreach (object obj in array)
			{
				grade = (ValviNix.BBS.Components.ValviNixUserGrade) obj;

				string selected = "";
				// This is an exact, case-sensitive string match on the name. With the default
				// empty SelectValue, no option is selected unless some grade has an empty name.
				if (selectValue == grade.UserGradeName) 
						selected = " Selected";

				strBuild.Append("<Option Value=\""+grade.UserGradeName+"\""+selected +">"+grade.UserGradeName+"</Option>\r\n");

			}


			//显示菜单结尾
			strBuild.Append("</Select>");

			grade = null;
			array = null;

			//导出HTML代码
			writer.Write(strBuild.ToString());

			//释放strBuild
			strBuild = null;


			// Base content renders after the select markup.
			base.Render(writer);
		}


	}
}
