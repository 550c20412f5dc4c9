/*
 * Writes a select element named by Name that holds only one value-0 prompt option, or none when
 * Text is null or empty. It does not call base.Render.
 */
using System.Web;
using System.Web.UI;

namespace ValviNix.BBS.Controls.Admin
{	
	public class DropDownStyle : UserControl
	{
		private string name="StyleID";
		private string skinID="SkinID";
		private string text="选择风格皮肤";

		public string Name
		{
			set{name=value;}
		}
		public string SkinID
		{
			set{skinID=value;}
		}
		public string Text
		{
			set{text=value;}
		}
		
		protected override void Render(HtmlTextWriter writer)
		{
			writer.Write("<Select name=\""+name+"\" onChange=\"\">\r\n");
			if(text!=null && text!="")
				writer.Write("<Option value=\"0\">"+text+"</Option>\r\n");
			writer.Write("</Select>\r\n");			
		}
	}
}
