/*
 * Renders an HTML select of skins from IHDLabBBS.DropDownSkin and selects the one whose ID matches
 * SelectValue. Each entry is a string array holding an ID, a display name and a third value. When
 * CanChange is set, the select calls ChangeOption on change. A script block then follows the
 * select and declares one JavaScript variable per skin, named Style_Option_Item plus the ID and
 * holding that third value.
 */
using System.Web;
using System.Web.UI;
using System.Text;
using ValviNix.BBS.Globals;

namespace ValviNix.BBS.Controls.Admin
{	
	public class DropDownSkin : UserControl
	{
		private string name="SkinID";
		private string text=null;
		private int selectValue=0;
		private bool canChange=false;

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
		public bool CanChange
		{
			set{canChange=value;}
		}
		
		protected override void Render(HtmlTextWriter writer)
		{
			StringBuilder msg=new StringBuilder();
			if(canChange)
				msg.Append("<Select name=\""+name+"\" onChange=\"ChangeOption(this.value)\">\r\n");
			else
				msg.Append("<Select name=\""+name+"\">\r\n");

			// The value-0 prompt is preselected when SelectValue is 0, so a caller that never sets
			// SelectValue gets the prompt chosen.
			if(text!=null && text!="")
				if(selectValue==0)
					msg.Append("<Option Value=\"0\" Selected>"+text+"</Option>\r\n");
				else
					msg.Append("<Option Value=\"0\">"+text+"</Option>\r\n");
			string style="<SCRIPT LANGUAGE=\"JavaScript\">\r\n";
			style=style+"var SkinID=1;\r\nvar StyleID=1\r\n";
			System.Collections.ArrayList ValviNixSkinList=Globals.Globals.IHDLabBBS.DropDownSkin(); 
			foreach(object s in ValviNixSkinList)
			{
				string[] ValviNixSkinInfo=(string[])s;
				// int.Parse throws if an entry's first element is not an integer string.
				if(selectValue==int.Parse(ValviNixSkinInfo[0]))
					msg.Append("<Option Value=\""+ValviNixSkinInfo[0]+"\" Selected>"+HttpUtility.HtmlEncode(ValviNixSkinInfo[1])+"</Option>\r\n");
				else
					msg.Append("<Option Value=\""+ValviNixSkinInfo[0]+"\">"+HttpUtility.HtmlEncode(ValviNixSkinInfo[1])+"</Option>\r\n");
				style=style+"var Style_Option_Item"+ValviNixSkinInfo[0]+"='"+ValviNixSkinInfo[2]+"';\r\n";
				ValviNixSkinInfo=null;
			}
			msg.Append("</Select>");
			style=style+"</Script>";
			if(canChange)
				msg.Append(style);
			ValviNixSkinList=null;
			writer.Write(msg.ToString());
			msg=null;
			base.Render(writer);
		}

	}
}
