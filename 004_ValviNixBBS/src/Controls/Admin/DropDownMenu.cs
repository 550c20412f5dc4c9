/*
 * Renders an HTML select listing the menu entries returned by ValviNixMenu.DropDownMenu, and marks
 * the entry whose MenuID equals SelectValue as selected. The write-only properties set the
 * element's name, an optional leading option with value 0, and whether the list is disabled. When
 * CanJump is set, they also add an onchange script that navigates to Url followed by the chosen
 * value.
 */
using System.Web;
using System.Web.UI;
using System.Text;
using ValviNix.BBS.Data.Admin;
using ValviNix.Config;

namespace ValviNix.BBS.Controls.Admin
{	
	public class DropDownMenu : UserControl
	{
		private string name="ParentID";
		private string text=null;
		private int selectValue=0;
		private bool enabled=true;
		private bool canJump=false;
		private string url="";

		public string Name
		{
			set{name=value;}
		}
		public string Text
		{
			set{text=value;}
		}
		public int SelectValue
		{
			set{selectValue=value;}
		}
		public bool Enabled
		{
			set{enabled=value;}
		}
		public bool CanJump
		{
			set{canJump=value;}
		}
		public string Url
		{
			set{url=value;}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			StringBuilder msg=new StringBuilder();
			if(enabled)
			{
				// Jumping applies only to an enabled list, so a disabled list ignores CanJump and
				// Url.
				if(canJump)
					msg.Append("<Select name=\""+name+"\" onchange=\"if(this.options[this.selectedIndex].value!=''){location='"+url+"'+this.options[this.selectedIndex].value;}\">\r\n");
				else
					msg.Append("<Select name=\""+name+"\">\r\n");
			}
			else
				msg.Append("<Select name=\""+name+"\" Disabled>\r\n");
			// The leading option is written only when Text is non-empty, and it is never marked
			// selected. If no menu ID matches SelectValue, the browser shows it as the first
			// option by default.
			if(text!=null && text!="")
				msg.Append("<Option Value=\"0\">"+text+"</Option>\r\n");
			Data.Admin.ValviNixMenu menu=new Data.Admin.ValviNixMenu();
			System.Collections.ArrayList arylist=menu.DropDownMenu();
			ValviNix.BBS.Components.BaseMenu info=null;
			foreach(object s in arylist)
			{
				info=(ValviNix.BBS.Components.BaseMenu)s;
				if(selectValue==info.MenuID)
					msg.Append("<Option Value=\""+info.MenuID+"\" Selected>"+HttpUtility.HtmlEncode(info.MenuName)+"</Option>\r\n");
				else
					msg.Append("<Option Value=\""+info.MenuID+"\">"+HttpUtility.HtmlEncode(info.MenuName)+"</Option>\r\n");
			}
			msg.Append("</Select>");
			menu=null;
			info=null;
			arylist=null;

			writer.Write(msg.ToString());
			msg=null;
			base.Render(writer);
		}
	}
}
