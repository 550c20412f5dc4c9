/*
 * Lets a logged-in forum member view and edit their own profile through a skin control.
 * CreateChildControls loads the current user and sends visitors whose UserID is 0 to the message
 * page before the skin is built. InitializeSkin then binds the skin's named controls to fields. On
 * the first request, ShowText and ShowValue fill the trait labels and the stored values. On
 * postback only the Submit handler is wired. Submit_Click checks the old password, validates the
 * avatar and the title against site settings in Globals.Globals.ValviNixBBSInfo, packs the form
 * into pipe-split arrays, saves the profile, refreshes the user cache and redirects with the
 * outcome.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Components;
namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// A profile editor built on ChildControls; the user field links the load, render and submit
	/// steps of one request.
	/// </summary>
	public class ValviNixUserModify:ChildControls
	{
		/// <summary>
		/// Default skin, used only when no SkinFileName has been assigned before
		/// CreateChildControls runs.
		/// </summary>
		private string skinFileName="ValviNixEditUser.ascx";
		/// <summary>
		/// Set from ValviNixUsers.GetUser on every request; on the first request ShowValue replaces
		/// it with the record returned by ValviNixUserModify.
		/// </summary>
		private ValviNixUser user=null;
		/// <summary>
		/// Taken from HttpContext.Current when the field is initialized, so the control must be
		/// constructed while a request is active.
		/// </summary>
		private System.Web.HttpRequest Request=HttpContext.Current.Request;
		private System.Web.HttpResponse Response=HttpContext.Current.Response;
		private TextBox UserOldPassword=null;
		private TextBox UserPassword=null;
		private TextBox UserQuestion=null;
		private TextBox UserAnswer=null;
		/// <summary>
		/// Hidden copy of the stored answer, which lets Submit_Click tell an untouched answer from
		/// a newly typed one.
		/// </summary>
		private HtmlInputHidden UserHAnswer=null;
		private TextBox UserTitle=null;
		private RadioButtonList UserSex=null;
		private TextBox UserFace=null;
		private Image ImgUserFace=null;
		private TextBox FaceWidth=null;
		private TextBox FaceHeight=null;
		private TextBox UserBirthday=null;
		private TextBox UserSign=null;
		private TextBox HomePage=null;
		private TextBox UserEmail=null;
		private TextBox UserOICQ=null;
		private TextBox UserICQ=null;
		private TextBox UserMSN=null;
		private TextBox Yahoo=null;
		private TextBox UserAim=null;
		private TextBox UC=null;
		private RadioButtonList UserSetting0=null;
		private RadioButtonList UserSetting1=null;
		private RadioButtonList UserSetting2=null;
		private TextBox UserInfo0=null;
		private TextBox UserInfo1=null;
		private TextBox UserInfo2=null;
		private TextBox UserInfo3=null;
		private TextBox UserInfo4=null;
		private TextBox UserInfo5=null;
		private DropDownList UserInfo6=null;
		private DropDownList UserInfo7=null;
		private DropDownList UserInfo8=null;
		private DropDownList UserInfo9=null;
		private DropDownList UserInfo10=null;
		private DropDownList UserInfo11=null;
		private TextBox UserInfo12=null;
		private CheckBoxList UserInfo13=null;
		private TextBox UserInfo14=null;
		private Button Submit=null;

		public ValviNixUserModify()
		{
		}

		/// <summary>
		/// Only drops the user reference; it releases nothing else.
		/// </summary>
		~ValviNixUserModify()
		{
			user=null;
		}

		protected override void CreateChildControls() 
		{
			ValviNixUsers users=new ValviNixUsers();
			user=users.GetUser;
			users=null;
			// With Response.Redirect(string), the response ends here, so the skin is never loaded
			// for an anonymous visitor.
			if(user.UserID==0)
			{
				user=null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=你没有操作的权限，此页面要求登陆后操作。");
			} 
			if(SkinFileName==null) SkinFileName=skinFileName;
			base.CreateChildControls ();
		}

		/// <summary>
		/// The skin must contain each ID below with the matching control type; a wrong type throws
		/// InvalidCastException at the cast, and a missing ID leaves the field null.
		/// </summary>
		protected override void InitializeSkin(Control skin)
		{
			UserOldPassword=(TextBox)skin.FindControl("UserOldPassword");
			UserPassword=(TextBox)skin.FindControl("UserPassword");
			UserQuestion=(TextBox)skin.FindControl("UserQuestion");
			UserAnswer=(TextBox)skin.FindControl("UserAnswer");
			UserHAnswer=(HtmlInputHidden)skin.FindControl("UserHAnswer");
			UserTitle=(TextBox)skin.FindControl("UserTitle");
			UserSex=(RadioButtonList)skin.FindControl("UserSex");
			UserFace=(TextBox)skin.FindControl("UserFace");
			ImgUserFace=(Image)skin.FindControl("ImgUserFace");
			FaceWidth=(TextBox)skin.FindControl("FaceWidth");
			FaceHeight=(TextBox)skin.FindControl("FaceHeight");
			UserBirthday=(TextBox)skin.FindControl("UserBirthday");
			UserSign=(TextBox)skin.FindControl("UserSign");
			HomePage=(TextBox)skin.FindControl("HomePage");
			UserEmail=(TextBox)skin.FindControl("UserEmail");
			UserOICQ=(TextBox)skin.FindControl("UserOICQ");
			UserICQ=(TextBox)skin.FindControl("UserICQ");
			UserMSN=(TextBox)skin.FindControl("UserMSN");
			Yahoo=(TextBox)skin.FindControl("Yahoo");
			UserAim=(TextBox)skin.FindControl("UserAim");
			UC=(TextBox)skin.FindControl("UC");
			UserSetting0=(RadioButtonList)skin.FindControl("UserSetting0");
			UserSetting1=(RadioButtonList)skin.FindControl("UserSetting1");
			UserSetting2=(RadioButtonList)skin.FindControl("UserSetting2");
			UserInfo0=(TextBox)skin.FindControl("UserInfo0");
			UserInfo1=(TextBox)skin.FindControl("UserInfo1");
			UserInfo2=(TextBox)skin.FindControl("UserInfo2");
			UserInfo3=(TextBox)skin.FindControl("UserInfo3");
			UserInfo4=(TextBox)skin.FindControl("UserInfo4");
			UserInfo5=(TextBox)skin.FindControl("UserInfo5");
			UserInfo6=(DropDownList)skin.FindControl("UserInfo6");
			UserInfo7=(DropDownList)skin.FindControl("UserInfo7");
			UserInfo8=(DropDownList)skin.FindControl("UserInfo8");
			UserInfo9=(DropDownList)skin.FindControl("UserInfo9");
			UserInfo10=(DropDownList)skin.FindControl("UserInfo10");
			UserInfo11=(DropDownList)skin.FindControl("UserInfo11");
			UserInfo12=(TextBox)skin.FindControl("UserInfo12");
			UserInfo13=(CheckBoxList)skin.FindControl("UserInfo13");
			UserInfo14=(TextBox)skin.FindControl("UserInfo14");
			Submit=(Button)skin.FindControl("Submit");

			// Values are written only on the first load; on postback the controls keep what the
			// user posted, which Submit_Click then reads.
			if(!Page.IsPostBack)
			{
				ShowText();
				ShowValue();
			}
			else
			{
				Submit.Click+=new EventHandler(Submit_Click);
			}
		}

		/// <summary>
		/// Overwrites the Text and Value of existing UserInfo13 items by position, so the skin must
		/// supply at least as many items as there are labels, or Items[i] throws.
		/// </summary>
		private void ShowText()
		{
			string[] tmpTitle;
			int i;
			tmpTitle="多重性格,乐天达观,成熟稳重,幼稚调皮,温柔体贴,活泼可爱,普普通通,内向害羞,外向开朗,心地善良,聪明伶俐,善解人意,风趣幽默,思想开放,积极进取,小心谨慎,郁郁寡欢,正义正直,悲观失意,好吃懒做,处事洒脱,疑神疑鬼,患得患失,异想天开,多愁善感,淡泊名利,见利忘义,瞻前顾后,循规蹈矩,热心助人,快言快语,少言寡语,爱管闲事,追求刺激,豪放不羁,狡猾多变,贪小便宜,见异思迁,情绪多变,水性扬花,重色轻友,胆小怕事,积极负责,勇敢正义,聪明好学,实事求是,务实实际,老实巴交,圆滑老练,脾气暴躁,慢条斯理,诚实坦白,婆婆妈妈,急性子".Split(',');
			for(i=0;i<tmpTitle.Length;i++)
			{
				UserInfo13.Items[i].Text=tmpTitle[i];
				UserInfo13.Items[i].Value=tmpTitle[i];
			}
		}

		private void ShowValue()
		{
			// Reloads the full profile by ID; a null result redirects to the same no-permission
			// message that CreateChildControls uses.
			user=Globals.Globals.IHDLabBBS.ValviNixUserModify(user.UserID);
			if(user==null)      Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=你没有操作的权限，此页面要求登陆后操作。");
			string currentPath=Page.TemplateSourceDirectory;
			// Ensures a trailing slash, e.g. "/bbs" becomes "/bbs/", so the avatar URL is the
			// directory followed by UserFace.
			if(currentPath.LastIndexOf("/")!=currentPath.Length-1) currentPath+="/";
			// A stored value of 1 selects the second radio item; any other value selects the
			// first.
			if(user.UserSex==1) UserSex.Items[1].Selected=true;
			else UserSex.Items[0].Selected=true;
			UserQuestion.Text=user.UserQuestion;
			UserAnswer.Text=user.UserAnswer;
			// Holds the stored answer exactly as it comes back; Submit_Click compares the posted
			// answer with this to decide whether to re-hash it.
			UserHAnswer.Value=user.UserAnswer;
			UserTitle.Text=user.UserTitle;
			UserFace.Text=user.UserFace;
			ImgUserFace.ImageUrl=currentPath+user.UserFace;
			FaceHeight.Text=user.FaceHeight.ToString();
			FaceWidth.Text=user.FaceWidth.ToString();
			UserBirthday.Text=user.UserBirthday;
			UserEmail.Text=user.UserEmail;
			HomePage.Text=user.HomePage;
			UserOICQ.Text=user.QQ;
			UserICQ.Text=user.ICQ;
			UserMSN.Text=user.MSN;
			Yahoo.Text=user.Yahoo;
			UserAim.Text=user.UserAIM;
			UC.Text=user.UC;
			UserSign.Text=user.UserSign;
			// Each setting flag "1" selects the first item of its list; anything else selects the
			// second.
			if(user.UserSetting[0]=="1") UserSetting0.Items[0].Selected=true;
			else UserSetting0.Items[1].Selected=true;
			if(user.UserSetting[1]=="1") UserSetting1.Items[0].Selected=true;
			else UserSetting1.Items[1].Selected=true;
			if(user.UserSetting[2]=="1") UserSetting2.Items[0].Selected=true;
			else UserSetting2.Items[1].Selected=true;
			UserInfo0.Text=user.UserInfo[0];
			UserInfo1.Text=user.UserInfo[1];
			UserInfo2.Text=user.UserInfo[2];
			UserInfo3.Text=user.UserInfo[3];
			UserInfo4.Text=user.UserInfo[4];
			UserInfo5.Text=user.UserInfo[5];
			// Selects the first item whose value equals the stored slot; if none matches, the list
			// keeps its default selection.
			for(int i=0;i<UserInfo6.Items.Count;i++)
			{
				if(UserInfo6.Items[i].Value==user.UserInfo[6])
				{
					UserInfo6.Items[i].Selected=true;
					break;
				}
			}
			for(int i=0;i<UserInfo7.Items.Count;i++)
			{
				if(UserInfo7.Items[i].Value==user.UserInfo[7])
				{
					UserInfo7.Items[i].Selected=true;
					break;
				}
			}
			for(int i=0;i<UserInfo8.Items.Count;i++)
			{
				if(UserInfo8.Items[i].Value==user.UserInfo[8])
				{
					UserInfo8.Items[i].Selected=true;
					break;
				}
			}
			for(int i=0;i<UserInfo9.Items.Count;i++)
			{
				if(UserInfo9.Items[i].Value==user.UserInfo[9])
				{
					UserInfo9.Items[i].Selected=true;
					break;
				}
			}
			for(int i=0;i<UserInfo10.Items.Count;i++)
			{
				if(UserInfo10.Items[i].Value==user.UserInfo[10])
				{
					UserInfo10.Items[i].Selected=true;
					break;
				}
			}
			for(int i=0;i<UserInfo11.Items.Count;i++)
			{
				if(UserInfo11.Items[i].Value==user.UserInfo[11])
				{
					UserInfo11.Items[i].Selected=true;
					break;
				}
			}
			UserInfo12.Text=user.UserInfo[12];
			// Slot 13 holds comma-joined labels. For example, a stored "A,B" checks the items
			// whose label at the same index is A or B. This relies on the items being in the order
			// ShowText labelled them.
			if(user.UserInfo[13]!="")
			{
				string[] tmpTitle="多重性格,乐天达观,成熟稳重,幼稚调皮,温柔体贴,活泼可爱,普普通通,内向害羞,外向开朗,心地善良,聪明伶俐,善解人意,风趣幽默,思想开放,积极进取,小心谨慎,郁郁寡欢,正义正直,悲观失意,好吃懒做,处事洒脱,疑神疑鬼,患得患失,异想天开,多愁善感,淡泊名利,见利忘义,瞻前顾后,循规蹈矩,热心助人,快言快语,少言寡语,爱管闲事,追求刺激,豪放不羁,狡猾多变,贪小便宜,见异思迁,情绪多变,水性扬花,重色轻友,胆小怕事,积极负责,勇敢正义,聪明好学,实事求是,务实实际,老实巴交,圆滑老练,脾气暴躁,慢条斯理,诚实坦白,婆婆妈妈,急性子".Split(',');
				string[] tmpInfo13=user.UserInfo[13].Split(',');
				for(int i=0;i<UserInfo13.Items.Count;i++)
				{
					for(int j=0;j<tmpInfo13.Length;j++)
					{
						if(tmpTitle[i]==tmpInfo13[j])
						{
							UserInfo13.Items[i].Selected=true;
							break;
						}
					}
				}
			}
			UserInfo14.Text=user.UserInfo[14];
		}

		/// <summary>
		/// Runs only on postback. Any failed check redirects before anything is saved, and on the
		/// success path it builds a fresh ValviNixUser from the form.
		/// </summary>
		private void Submit_Click(object sender, EventArgs e)
		{
			string strWarningMsg="";
			bool pass=false;
			// The old password is required; it is hashed with the same MD5 helper and arguments
			// used for new passwords, then compared with the stored hash.
			if(UserOldPassword.Text.Trim()=="")
			{
				pass=true;
				strWarningMsg="你必须提供旧密码才可以进行资料修改。";
			}
			else if(ValviNix.Config.Config.MD5(UserOldPassword.Text.Trim(),1,true)!=user.UserPassword)
			{
				pass=true;
				strWarningMsg="你提供的旧密码和现在的密码不相符，请返回重新输入。";
			}
			if(pass) Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages="+strWarningMsg);
			ValviNixUser _user=new ValviNixUser();
			_user.UserID=user.UserID;
			_user.UserEmail=ValviNix.Config.Config.CheckStr(UserEmail.Text.Trim());
			// A blank new password keeps the stored hash unchanged.
			if(UserPassword.Text.Trim()=="") _user.UserPassword=user.UserPassword;
			else _user.UserPassword=ValviNix.Config.Config.MD5(UserPassword.Text.Trim(),1,true);
			_user.UserQuestion=ValviNix.Config.Config.CheckStr(UserQuestion.Text.Trim());
			// If the answer still equals the hidden copy, the stored value is kept as is;
			// otherwise the new text is hashed.
			if(UserAnswer.Text.Trim()==UserHAnswer.Value.Trim()) _user.UserAnswer=user.UserAnswer;
			else  _user.UserAnswer=ValviNix.Config.Config.MD5(UserAnswer.Text.Trim(),1,true);
			// Requires a selected item with a numeric value; byte.Parse throws on an empty or
			// non-numeric value.
			_user.UserSex=byte.Parse(UserSex.SelectedValue);
			if(Globals.Globals.ValviNixBBSInfo[26,1]=="0")
			{
				if(UserFace.Text.Trim().ToLower().IndexOf("http://")>-1)
				{
					pass=true;
					strWarningMsg="本论坛不允许引用其它站点的图片作为头像。";
				}
				else _user.UserFace=ValviNix.Config.Config.CheckStr(UserFace.Text.Trim());
			}
			else _user.UserFace=ValviNix.Config.Config.CheckStr(UserFace.Text.Trim());
			// A blank or non-integer width falls back to setting 23. An integer above setting 22
			// is clamped to it, e.g. with a limit of 120, an input of 200 gives 120 and 80 stays
			// 80. byte.Parse throws for values over 255.
			if(FaceWidth.Text.Trim()!="" && ValviNix.Config.Config.ValviNixIsInteger(FaceWidth.Text.Trim()))
			{
				if(int.Parse(FaceWidth.Text.Trim())>int.Parse(Globals.Globals.ValviNixBBSInfo[22,1])) _user.FaceWidth=byte.Parse(Globals.Globals.ValviNixBBSInfo[22,1]);
				else _user.FaceWidth=byte.Parse(FaceWidth.Text.Trim());
			}
			else _user.FaceWidth=byte.Parse(Globals.Globals.ValviNixBBSInfo[23,1]);
			// Height follows the same rule: the cap is also setting 22, and the fallback is
			// setting 24.
			if(FaceHeight.Text.Trim()!="" && ValviNix.Config.Config.ValviNixIsInteger(FaceHeight.Text.Trim()))
			{
				if(int.Parse(FaceHeight.Text.Trim())>int.Parse(Globals.Globals.ValviNixBBSInfo[22,1])) _user.FaceHeight=byte.Parse(Globals.Globals.ValviNixBBSInfo[22,1]);
				else _user.FaceHeight=byte.Parse(FaceHeight.Text.Trim());
			}
			else _user.FaceHeight= byte.Parse(Globals.Globals.ValviNixBBSInfo[24,1]);
			// Title checks apply only when setting 29 is "1" and a title was entered. Every failed
			// check appends its message, joined by "$" after the first.
			if(Globals.Globals.ValviNixBBSInfo[29,1]=="1" && UserTitle.Text.Trim()!="")
			{
				if(Globals.Globals.ValviNixBBSInfo[31,1]!="")
				{
					// Setting 31 holds "|"-separated substrings; the title fails if it contains
					// any of them.
					string[] privateTitles=Globals.Globals.ValviNixBBSInfo[31,1].Split('|');
					for(int i=0;i<privateTitles.Length;i++)
					{
						if(UserTitle.Text.Trim().IndexOf(privateTitles[i])>-1)
						{
							pass=true;
							if(strWarningMsg=="") strWarningMsg="您的自定义头衔中含有系统禁止的字符。";
							else strWarningMsg+="$您的自定义头衔中含有系统禁止的字符。";												
							break;
						}
					}
				}
				// Setting 66 chooses the title rules: "0" checks both post count and account age,
				// "2" checks only post count against setting 38, and "1" checks only account age.
				if(Globals.Globals.ValviNixBBSInfo[66,1]=="0" || Globals.Globals.ValviNixBBSInfo[66,1]=="2")
				{
					if(user.UserPostNum<int.Parse(Globals.Globals.ValviNixBBSInfo[38,1]))
					{
						pass=true;
						if(strWarningMsg=="") strWarningMsg="您的文章数还未达到自定义头衔的要求。";
						else strWarningMsg+="$您的文章数还未达到自定义头衔的要求。";
					}
				}
				TimeSpan times=new TimeSpan();
				times=DateTime.Now-user.UserRegTime;
				// The account age in whole days must reach setting 65.
				if(Globals.Globals.ValviNixBBSInfo[66,1]=="0" || Globals.Globals.ValviNixBBSInfo[66,1]=="1")
				{
					if(times.Days<int.Parse(Globals.Globals.ValviNixBBSInfo[65,1]))
					{
						pass=true;
						if(strWarningMsg=="") strWarningMsg="您的注册时间还未达到自定义头衔的要求。";
						else strWarningMsg+="$您的注册时间还未达到自定义头衔的要求。";
					}
				}
				// The title is stored only if no earlier check failed, after CheckStr and a cut to
				// the length in setting 30; otherwise _user.UserTitle keeps its default.
				if(!pass) _user.UserTitle=ValviNix.Config.Config.ValviNixCutStr(ValviNix.Config.Config.CheckStr(UserTitle.Text.Trim()),int.Parse(Globals.Globals.ValviNixBBSInfo[30,1]));
			}
			// A single redirect reports every accumulated warning, including an avatar rejection
			// from above.
			if(pass) Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages="+strWarningMsg);
			_user.UserBirthday=ValviNix.Config.Config.CheckStr(UserBirthday.Text.Trim());
			// The signature is cut to group setting 52 when site setting 21 is "1" or group
			// setting 51 is "1"; otherwise UserSign is left unset.
			if(Globals.Globals.ValviNixBBSInfo[21,1]=="1") _user.UserSign=ValviNix.Config.Config.ValviNixCutStr(UserSign.Text.Trim(),int.Parse(user.UserGroupSetting[52]));
			else if(user.UserGroupSetting[51]=="1") _user.UserSign=ValviNix.Config.Config.ValviNixCutStr(UserSign.Text.Trim(),int.Parse(user.UserGroupSetting[52]));
			// Contact fields are joined in a fixed order (home page, OICQ, ICQ, MSN, Yahoo, AIM,
			// UC) and split back into an array, so each one keeps its position.
			_user.UserIM=(ValviNix.Config.Config.CheckStr(HomePage.Text.Trim())+"|"+ValviNix.Config.Config.CheckStr(UserOICQ.Text.Trim())+"|"+ValviNix.Config.Config.CheckStr(UserICQ.Text.Trim())+"|"+ValviNix.Config.Config.CheckStr(UserMSN.Text.Trim())+"|"+ValviNix.Config.Config.CheckStr(Yahoo.Text.Trim())+"|"+ValviNix.Config.Config.CheckStr(UserAim.Text.Trim())+"|"+ValviNix.Config.Config.CheckStr(UC.Text.Trim())).Split('|');
			// Produces three slots in the same order ShowValue reads UserSetting[0..2].
			_user.UserSetting=(UserSetting0.SelectedValue+"|"+UserSetting1.SelectedValue+"|"+UserSetting2.SelectedValue).Split('|');
			// Builds fifteen "|"-separated slots, 0 to 14, matching the UserInfo indices that
			// ShowValue reads.
			string userInfos;
			userInfos=ValviNix.Config.Config.CheckStr(UserInfo0.Text.Trim())+"|";
			userInfos+=ValviNix.Config.Config.CheckStr(UserInfo1.Text.Trim())+"|";
			userInfos+=ValviNix.Config.Config.CheckStr(UserInfo2.Text.Trim())+"|";
			userInfos+=ValviNix.Config.Config.CheckStr(UserInfo3.Text.Trim())+"|";
			userInfos+=ValviNix.Config.Config.CheckStr(UserInfo4.Text.Trim())+"|";
			userInfos+=ValviNix.Config.Config.CheckStr(UserInfo5.Text.Trim())+"|";
			userInfos+=UserInfo6.SelectedValue+"|";
			userInfos+=UserInfo7.SelectedValue+"|";
			userInfos+=UserInfo8.SelectedValue+"|";
			userInfos+=UserInfo9.SelectedValue+"|";
			userInfos+=UserInfo10.SelectedValue+"|";
			userInfos+=UserInfo11.SelectedValue+"|";
			userInfos+=ValviNix.Config.Config.CheckStr(UserInfo12.Text.Trim())+"|";
			string tmpstr="";
			string[] tmpTitle="多重性格,乐天达观,成熟稳重,幼稚调皮,温柔体贴,活泼可爱,普普通通,内向害羞,外向开朗,心地善良,聪明伶俐,善解人意,风趣幽默,思想开放,积极进取,小心谨慎,郁郁寡欢,正义正直,悲观失意,好吃懒做,处事洒脱,疑神疑鬼,患得患失,异想天开,多愁善感,淡泊名利,见利忘义,瞻前顾后,循规蹈矩,热心助人,快言快语,少言寡语,爱管闲事,追求刺激,豪放不羁,狡猾多变,贪小便宜,见异思迁,情绪多变,水性扬花,重色轻友,胆小怕事,积极负责,勇敢正义,聪明好学,实事求是,务实实际,老实巴交,圆滑老练,脾气暴躁,慢条斯理,诚实坦白,婆婆妈妈,急性子".Split(',');
			// Checked trait items are joined with commas using the label at the same index, e.g.
			// items 0 and 2 give "label0,label2"; no checks give an empty slot.
			for(int i=0;i<UserInfo13.Items.Count;i++)
			{
				if(UserInfo13.Items[i].Selected)
				{
					if(tmpstr=="") tmpstr=tmpTitle[i];
					else tmpstr=tmpstr+","+tmpTitle[i];
				}
			}
			userInfos+=tmpstr+"|";
			userInfos+=ValviNix.Config.Config.CheckStr(UserInfo14.Text.Trim());
			_user.UserInfo=userInfos.Split('|');
			// The save result decides the final redirect.
			bool result=Globals.Globals.IHDLabBBS.ValviNixSaveUserModify(_user,false);
			_user=null;
			// The cache entry for the user's name is refreshed whether or not the save succeeded.
			ValviNixUsers.UpdateCacheUser(user.UserName,CacheUserMode.Add);
			if(result) Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=更新用户资料成功。");
			else Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages="+strWarningMsg);
		}
	}
}
