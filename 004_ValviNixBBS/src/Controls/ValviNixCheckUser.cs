/*
 * Checks a registration user name and email taken from the request, then always ends by
 * redirecting to ValviNixMessage.aspx. The checks run in order: name length, name characters,
 * forbidden name fragments, email format, then forbidden email fragments. Each failure adds a
 * message to one string, and any failure sends that string as an error. When every check passes,
 * CheckUserVoid decides whether the pair is free for registration, and the redirect message says
 * either that registration can go on or that the name or email is taken.
 */
using System;
using System.Web;
using System.Web.UI;

using ValviNix.Config;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// ValviNixCheckUser 注册时用户名检测
	/// </summary>
	public class ValviNixCheckUser:System.Web.UI.Control,System.Web.UI.INamingContainer
	{
		private System.Web.HttpRequest Request=HttpContext.Current.Request;
		private System.Web.HttpResponse Response=HttpContext.Current.Response;    
		/*============================================================*/
		protected override void CreateChildControls()
		{
			bool CheckUserError=false;
			string strErr="";

			// The null and empty tests come first, and the || short-circuits, so Trim is never
			// called on a missing value. The trimmed length, as measured by Config.StrLength, must
			// lie between the bounds in ValviNixBBSInfo[6,1] and [7,1], and the message quotes
			// both bounds.
			if (Request["UserName"]==null ||Request["UserName"]==""||Config.Config.StrLength(Request["UserName"].Trim())>Int32.Parse(Globals.Globals.ValviNixBBSInfo[7,1]) ||Config.Config.StrLength(Request["UserName"].Trim())<Int32.Parse(Globals.Globals.ValviNixBBSInfo[6,1])) 
			{ 
				CheckUserError=true;
				// Messages are joined with '$' separators, so only later messages get a leading
				// '$'. For example, a bad name and a bad email give "msg1$msg2".
				if (strErr=="") 
					strErr="请输入您的用户名(长度不能大于" + Globals.Globals.ValviNixBBSInfo[7,1] + "小于" + Globals.Globals.ValviNixBBSInfo[6,1] + ")。"; 
				else 
					strErr+="$请输入您的用户名(长度不能大于" + Globals.Globals.ValviNixBBSInfo[7,1] + "小于" + Globals.Globals.ValviNixBBSInfo[6,1] + ")。";
			}
			// The null test is repeated so the else branch can safely dereference UserName.
			// Forbidden fragments are only checked for names that pass CheckUserName.
			if (Request["UserName"]==null || !Config.Config.CheckUserName(Request["UserName"])) 
			{ 
				CheckUserError=true;					
				if (strErr=="") 
					strErr="您输入的用户名中含有非法字符。"; 
				else 
					strErr+="$您输入的用户名中含有非法字符。";
			}
			else
			{
				// The list is '|'-separated, and empty entries (from "a||b" or a trailing '|') are
				// skipped because IndexOf("") would match every name. Matching is a case-sensitive
				// substring test on the trimmed name, and the break stops the message being added
				// more than once.
				string[] forbiddenNames=Globals.Globals.ValviNixBBSInfo.BBS_Regwords.Split('|');
				for(int i=0;i<forbiddenNames.Length;i++)
				{
					if (forbiddenNames[i]=="") continue;
					if (Request["UserName"].Trim().IndexOf(forbiddenNames[i])>-1) 
					{ 
						CheckUserError=true;					
						if (strErr=="") 
							strErr="您输入的用户名包含系统禁止注册字符。"; 
						else 
							strErr+="$您输入的用户名包含系统禁止注册字符。";
						break;
					}
				}
			}
			if (Request["UserEmail"]==null ||Request["UserEmail"].Trim()==""||!Config.Config.ChkEmail(Request["UserEmail"].Trim()))
			{
				CheckUserError=true;					
				if (strErr=="") 
					strErr="您的Email有误，请输入有效的Email地址。"; 
				else 
					strErr+="$您的Email有误，请输入有效的Email地址。";
			}
			else
			{
				// Email fragments come from ValviNixBBSInfo[17,1] and are compared
				// case-insensitively by lowering both sides.
				string[] forbiddenEmails=Globals.Globals.ValviNixBBSInfo[17,1].Split('|');
				for(int j=0;j<forbiddenEmails.Length;j++)
				{
					if (forbiddenEmails[j]=="") continue;
					if (Request["UserEmail"].Trim().ToLower().IndexOf(forbiddenEmails[j].ToLower())>-1)
					{
						CheckUserError=true;					
						if (strErr=="") 
							strErr="您填写的Email地址含有系统禁止字符。"; 
						else 
							strErr+="$您填写的Email地址含有系统禁止字符。";
						break;
					}
				}
			}

			// Any error ends processing here, so the availability lookup below only sees input
			// that passed every check.
			if (CheckUserError)
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages="+strErr);

			// Both name and email are checked for duplicates unless setting [9,1] is "0", in which
			// case only the user name is checked. A false result from CheckUserVoid is treated as
			// the pair being available.
			CheckUserMode Mode=CheckUserMode.Both;
			if (Globals.Globals.ValviNixBBSInfo[9,1]=="0")
				Mode=CheckUserMode.UserName;
			if (!Globals.Globals.IHDLabBBS.CheckUserVoid(Config.Config.CheckStr(Request["UserName"].Trim()),Config.Config.CheckStr(Request["UserEmail"].Trim()),Mode))
				Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=恭喜，您所填写的用户和Email通过检测，可以正常注册！$请继续将您的注册信息填写完整，谢谢！");
			else
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您填写的用户名或者Email地址已经被注册。");
			base.CreateChildControls();

		}
		/*============================================================*/
	}
}
