/*
 * Renders an HTML select of the top-level extend menu entries by writing markup straight to the
 * writer in Render. Name, Text and SelectValue are write-only settings that must be assigned
 * before rendering. The entries come from the shared LoadExtendMenu list.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;

using ValviNix.BBS.Globals;


namespace ValviNix.BBS.Controls.Admin
{
	public class DropDownExtend : UserControl
	{
		/// <summary>
		/// The default of 0 marks no option as selected unless some top-level entry has ExtendID 0.
		/// </summary>
		private int selectValue = 0;
		/// <summary>
		/// 默认选中的值
		/// </summary>
		public int SelectValue
		{
			set{selectValue = value;}
		}

		private string text = "";
		/// <summary>
		/// 显示文本
		/// </summary>
		public string Text
		{
			set{text = value;}
		}


		private string name = "ParentID";
		/// <summary>
		/// 菜单名
		/// </summary>
		public string Name
		{
			set{name=value;}
		}


		public DropDownExtend()
		{
		}


		protected override void Render(HtmlTextWriter writer) 
		{
			StringBuilder strBuild = new StringBuilder();

			//显示菜单开始
			strBuild.Append("<Select name=\""+ name +"\">\r\n");


			//输出默认文本
			if (text!=null && text!="")
				strBuild.Append("<Option Value=\"0\">"+text+"</Option>\r\n");



			ValviNix.BBS.Components.ValviNixExtend extend = null;
			System.Collections.ArrayList array = Globals.Globals.IHDLabBBS.LoadExtendMenu();
			foreach (object obj in array)
			{
				extend = (ValviNix.BBS.Components.ValviNixExtend) obj;
				// Only entries with ParentID 0 become options, so child entries never appear in
				// this list.
				if (extend.ParentID==0)
				{
					string selected = "";
					// For example, SelectValue 3 adds " Selected" to the option whose value is 3.
					if (selectValue == extend.ExtendID) 
						selected = " Selected";

					strBuild.Append("<Option Value=\""+extend.ExtendID+"\""+selected +">"+extend.ExtendName+"</Option>\r\n");
				}
			}


			//显示菜单结尾
			strBuild.Append("</Select>");

			extend = null;
			array = null;

			//导出HTML代码
			writer.Write(strBuild.ToString());

			//释放strBuild
			strBuild.Remove(0,strBuild.Length);
			strBuild = null;


			// The base content renders after the select, so any child markup appears after it.
			base.Render(writer);
		}
	}
}
