/*
 * Edits the bad-word filter. Stored words and replacements are two "|"-separated lists, at
 * ValviNixBBSInfo[0,3] and [1,3], and they are shown as "word=replacement" lines next to the
 * separate Regwords text. Submit parses the lines back into the two lists and saves them as one
 * "words,replacements" string, together with the Regwords text, through BBS_BadWords. It redirects
 * on success.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.Config;

namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_BadWords : AdminBase
	{
		private string skinFileName		 = "ValviNix_BadWords.ascx";
		
		private TextBox TxtBadWords          = null;
		private TextBox TxtRegSplit          = null;
		private Button Submit                = null;
		
		public ValviNix_BadWords()
		{

		}

		protected override void CreateChildControls()
		{
			if(SkinFileName == null)
			{
				SkinFileName = skinFileName;
			}		
			base.CreateChildControls();
		}

		protected override void InitializeSkin(Control skin)
		{
			//基本设置
			this.TxtBadWords             = (TextBox)skin.FindControl("TxtBadWords");	
			this.TxtRegSplit             = (TextBox)skin.FindControl("TxtRegSplit");
			this.Submit                  = (Button)skin.FindControl("Submit");
			
			string Rep                   = "";
			string[] badWords              = Globals.Globals.ValviNixBBSInfo[0,3].Split('|');	
			string[] replaceWords              = Globals.Globals.ValviNixBBSInfo[1,3].Split('|');
			for(int i=0;i<badWords.Length;i++)
			{
				// A word with no matching replacement shows "*". For example, words "a|b|c" with
				// replacements "x|y" give "a=x", "b=y" and "c=*", separated by "\r".
				if(i > replaceWords.Length - 1)
				{
					Rep              = Rep + badWords[i] + "=*";
				}
				else
				{
					Rep              = Rep + badWords[i] + "=" + replaceWords[i];
				}
		
				if(i < badWords.Length - 1) 
				{
					Rep += "\r";
				}
			}
			this.TxtBadWords.Text        = Rep;
			this.TxtRegSplit.Text        = Globals.Globals.ValviNixBBSInfo.BBS_Regwords;
			badWords                       = null;
			replaceWords                       = null;
			this.Submit.Click            += new EventHandler(Submit_Click);
		}

		private void Submit_Click(object sender, System.EventArgs e)
		{
			//替换处理
			string Regword               = this.TxtBadWords.Text.Trim().Replace(",","").Replace("\r\n","\r").Replace("\n","\r").Replace("\r","|");
			string[] lines            = Regword.Split('|');			
			string[] wordPair            = null;
			Regword                      = "";
			string Str                   = "";
			//去处空格等,无效替换,重新赋值
			for(int i=0;i<lines.Length;i++)
			{
				if(lines[i].Trim() != "")
				{
					// Only the first two parts are used, so "a=b=c" gives word "a" with
					// replacement "b".
					wordPair             = lines[i].Split('=');
					if(Regword == "")
					{
						Regword      = wordPair[0];
						// A line without "=" has no second part, so "*" is used as its replacement.
						Str = wordPair.Length > 1 ? wordPair[1] : "*";
					}
					else
					{
						Regword      = Regword + "|" + wordPair[0];
						Str = Str + "|" + (wordPair.Length > 1 ? wordPair[1] : "*");
					}
				}
			}
			lines                     = null;
			wordPair                     = null;
			// For example, lines "a=x" and "b" become "a|b,x|*".
			Regword = (Regword + "," + Str).Replace("'",""); 
			Str = this.TxtRegSplit.Text.Trim().Replace("'","");

			ValviNixBBSInfo BBSInfo         = new ValviNixBBSInfo();
			bool result                  = BBSInfo.BBS_BadWords(Regword,Str);
			BBSInfo                      = null;
			//判断是否操作成功
			if(result)
			{
				System.Web.HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=设置论坛过滤字符成功。");
			}
		}		
	}
}
