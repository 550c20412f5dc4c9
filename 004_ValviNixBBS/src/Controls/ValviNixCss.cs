/*
 * Literal whose text is the third '@'-separated field of the current skin's "skincss" value, set
 * once in the constructor.
 */
using System;
using System.Web;
using ValviNix.BBS.Components;
using System.Web.UI.WebControls;


namespace ValviNix.BBS.Controls
{
	public  class ValviNixCss:System.Web.UI.WebControls.Literal
	{
		public ValviNixCss()
		{
			string strSkin=Convert.ToString(ValviNixSkins.GetSkin["skincss"]);
			string[] strAllSkin=strSkin.Split('@');

			base.Text=strAllSkin[2];
			strAllSkin=null;
		}
	}
}
