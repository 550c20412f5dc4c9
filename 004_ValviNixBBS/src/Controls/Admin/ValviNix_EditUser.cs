/*
 * Admin control that loads one member by the UserID query value, fills a skin's form with that
 * member's stored fields, and writes the edited record back on submit. In Edit mode,
 * CreateChildControls checks the ID and loads the member into the user field on every request.
 * InitializeSkin then binds the skin's controls, calls ShowValue only on the first load, and wires
 * Submit_Click. Submit_Click builds a fresh record from the form, falls back to the loaded member
 * for a blank password or answer and for fields the form lacks, and passes it to User_Edit. Both
 * failure and success end in a redirect to the message page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections;

using ValviNix.Config;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Components;
using ValviNix.BBS.Data.Admin;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// The control fields below stay null until InitializeSkin assigns them from the skin, so
	/// ShowValue and Submit_Click may only run after it.
	/// </summary>
	public class ValviNix_EditUser : AdminBase
	{
		/// <summary>
		/// Default skin, used only when SkinFileName has not been set; it is applied in
		/// CreateChildControls.
		/// </summary>
		private string skinFileName = "ValviNix_EditUser.ascx";
		/// <summary>
		/// Captured from HttpContext.Current when the control is constructed, so the control must
		/// be created during a request.
		/// </summary>
		private HttpRequest Request = HttpContext.Current.Request;
		private HttpResponse Response = HttpContext.Current.Response;
		/// <summary>
		/// The stored member, reloaded on each Edit request; Submit_Click reads it for the ID, the
		/// kept hash values, the fields the form lacks and the name in the success message.
		/// </summary>
		private Components.ValviNixUser user = null;

		private DropDownGroups MyDropDownGroups = null;
		private TextBox UserName = null;
		private TextBox UserPassword = null;
		private HtmlInputHidden UserHPassword = null;
		private TextBox UserQuestion = null;
		private TextBox UserAnswer = null;
		private HtmlInputHidden UserHAnswer = null;
		private DropDownGrade MyDropDownGrade = null;
		private DropDownUserClass MyDropDownUserClass = null;		
		private TextBox UserEmail = null;
		private RadioButtonList UserSex = null;
		private TextBox UserFace = null;
		private TextBox FaceWidth = null;
		private TextBox FaceHeight = null;
		private TextBox UserTitle = null;
		private TextBox UserGradePic = null;
		private TextBox UserFriendGroup = null;
		private TextBox UserLoginNum = null;
		private TextBox UserLastIP = null;
		private TextBox HomePage = null;
		private TextBox UserOICQ = null;
		private TextBox UserICQ = null;
		private TextBox UserMSN = null;
		private TextBox Yahoo = null;
		private TextBox UserAim = null;
		private TextBox UC = null;
		private TextBox UserTopicNum = null;
		private TextBox UserPostNum = null;
		private TextBox UserDelTopic = null;
		private TextBox UserBestTopic = null;
		private TextBox UserMoney = null;
		private TextBox UserExperience = null;
		private TextBox UserCP = null;
		private TextBox UserPower = null;
		private TextBox UserBirthday = null;
		private TextBox UserRegTime = null;
		private TextBox UserLastLogin = null;
		private RadioButtonList UserSetting0 = null;
		private RadioButtonList UserSetting1 = null;
		private RadioButtonList UserSetting2 = null;
		private TextBox UserInfo0 = null;
		private TextBox UserInfo1 = null;
		private TextBox UserInfo2 = null;
		private TextBox UserInfo3 = null;
		private TextBox UserInfo4 = null;
		private TextBox UserInfo5 = null;
		private DropDownList UserInfo6 = null;
		private DropDownList UserInfo7 = null;
		private DropDownList UserInfo8 = null;
		private DropDownList UserInfo9 = null;
		private DropDownList UserInfo10 = null;
		private DropDownList UserInfo11 = null;
		private TextBox UserInfo12 = null;
		private CheckBoxList UserInfo13 = null;
		private TextBox UserInfo14 = null;
		private TextBox UserSign = null;
		private RadioButtonList UserIsLocked = null;		
		private RadioButtonList UserIsVIP = null;
		private TextBox UserVIPOver = null;
		private Button Submit = null;

		public ValviNix_EditUser() {}

		/// <summary>
		/// Only drops the reference to the loaded member.
		/// </summary>
		~ValviNix_EditUser()
		{
			user = null;
		}

		
		protected override void CreateChildControls()
		{
			// Outside Edit mode the control hides itself and neither loads a member nor builds its
			// skin.
			if(Globals.Admin.ActionType() != ActionType.Edit)
				base.Visible = false;
			else
			{
				// The ID must be present, non-empty and pass the integer check; otherwise
				// Response.Redirect ends the request, so Int32.Parse below never sees a bad value.
				if(Request.QueryString["UserID"] == null || Request.QueryString["UserID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["UserID"]))
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
				
				Data.Admin.ValviNixUser hdlabuser = new Data.Admin.ValviNixUser();

				// This also runs on postbacks, which is how Submit_Click has the member's stored
				// values available.
				this.user = hdlabuser.GetUser(Int32.Parse(Request.QueryString["UserID"]));
				hdlabuser = null;

				// A null result means no member has that ID; the redirect ends the request before
				// the skin is built.
				if(user == null)
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数，系统中不存在你要查找的用户！");

				// A skin name set from outside wins, and the default applies only when none was
				// given; the name is in place before the base call runs.
				if(SkinFileName == null)
					SkinFileName = this.skinFileName;
				base.CreateChildControls();
			}
		}

		protected override void InitializeSkin(Control skin)
		{
			// Each lookup casts to the expected type, so a control with this ID but another type
			// throws InvalidCastException, while a missing ID leaves the field null.
			this.MyDropDownGroups = (DropDownGroups)skin.FindControl("MyDropDownGroups");
			this.UserName = (TextBox)skin.FindControl("UserName");
			this.UserPassword = (TextBox)skin.FindControl("UserPassword");
			this.UserHPassword = (HtmlInputHidden)skin.FindControl("UserHPassword");
			this.UserQuestion = (TextBox)skin.FindControl("UserQuestion");
			this.UserAnswer = (TextBox)skin.FindControl("UserAnswer");
			this.UserHAnswer = (HtmlInputHidden)skin.FindControl("UserHAnswer");
			this.MyDropDownGrade = (DropDownGrade)skin.FindControl("MyDropDownGrade");
			this.MyDropDownUserClass = (DropDownUserClass)skin.FindControl("MyDropDownUserClass");
			this.UserEmail = (TextBox)skin.FindControl("UserEmail");
			this.UserSex = (RadioButtonList)skin.FindControl("UserSex");
			this.UserFace = (TextBox)skin.FindControl("UserFace");
			this.FaceWidth = (TextBox)skin.FindControl("FaceWidth");
			this.FaceHeight = (TextBox)skin.FindControl("FaceHeight");
			this.UserTitle = (TextBox)skin.FindControl("UserTitle");
			this.UserGradePic = (TextBox)skin.FindControl("UserGradePic");
			this.UserFriendGroup = (TextBox)skin.FindControl("UserFriendGroup");
			this.UserLoginNum = (TextBox)skin.FindControl("UserLoginNum");
			this.UserLastIP = (TextBox)skin.FindControl("UserLastIP");
			this.HomePage = (TextBox)skin.FindControl("HomePage");
			this.UserOICQ = (TextBox)skin.FindControl("UserOICQ");
			this.UserICQ = (TextBox)skin.FindControl("UserICQ");
			this.UserMSN = (TextBox)skin.FindControl("UserMSN");
			this.Yahoo = (TextBox)skin.FindControl("Yahoo");
			this.UserAim = (TextBox)skin.FindControl("UserAim");
			this.UC = (TextBox)skin.FindControl("UC");
			this.UserTopicNum = (TextBox)skin.FindControl("UserTopicNum");
			this.UserPostNum = (TextBox)skin.FindControl("UserPostNum");
			this.UserDelTopic = (TextBox)skin.FindControl("UserDelTopic");
			this.UserBestTopic = (TextBox)skin.FindControl("UserBestTopic");
			this.UserMoney = (TextBox)skin.FindControl("UserMoney");
			this.UserExperience = (TextBox)skin.FindControl("UserExperience");
			this.UserCP = (TextBox)skin.FindControl("UserCP");
			this.UserPower = (TextBox)skin.FindControl("UserPower");
			this.UserBirthday = (TextBox)skin.FindControl("UserBirthday");
			this.UserRegTime = (TextBox)skin.FindControl("UserRegTime");
			this.UserLastLogin = (TextBox)skin.FindControl("UserLastLogin");
			this.UserSetting0 = (RadioButtonList)skin.FindControl("UserSetting0");
			this.UserSetting1 = (RadioButtonList)skin.FindControl("UserSetting1");
			this.UserSetting2 = (RadioButtonList)skin.FindControl("UserSetting2");
			this.UserInfo0 = (TextBox)skin.FindControl("UserInfo0");
			this.UserInfo1 = (TextBox)skin.FindControl("UserInfo1");
			this.UserInfo2 = (TextBox)skin.FindControl("UserInfo2");
			this.UserInfo3 = (TextBox)skin.FindControl("UserInfo3");
			this.UserInfo4 = (TextBox)skin.FindControl("UserInfo4");
			this.UserInfo5 = (TextBox)skin.FindControl("UserInfo5");
			this.UserInfo6 = (DropDownList)skin.FindControl("UserInfo6");
			this.UserInfo7 = (DropDownList)skin.FindControl("UserInfo7");
			this.UserInfo8 = (DropDownList)skin.FindControl("UserInfo8");
			this.UserInfo9 = (DropDownList)skin.FindControl("UserInfo9");
			this.UserInfo10 = (DropDownList)skin.FindControl("UserInfo10");
			this.UserInfo11 = (DropDownList)skin.FindControl("UserInfo11");
			this.UserInfo12 = (TextBox)skin.FindControl("UserInfo12");
			this.UserInfo13 = (CheckBoxList)skin.FindControl("UserInfo13");
			this.UserInfo14 = (TextBox)skin.FindControl("UserInfo14");
			this.UserSign = (TextBox)skin.FindControl("UserSign");
			this.UserIsLocked = (RadioButtonList)skin.FindControl("UserIsLocked");
			this.UserIsVIP = (RadioButtonList)skin.FindControl("UserIsVIP");
			this.UserVIPOver = (TextBox)skin.FindControl("UserVIPOver");
			this.Submit = (Button)skin.FindControl("Submit");

			// Filling only on the first load keeps an administrator's posted edits from being
			// overwritten by the stored values.
			if(!Page.IsPostBack)
				ShowValue();

			// The handler is attached on every request, postbacks included, because event wiring
			// is not kept between requests.
			this.Submit.Click += new EventHandler(Submit_Click);
		}

		/// <summary>
		/// Copies the loaded member into the controls; for list controls it marks one item Selected
		/// rather than setting SelectedValue.
		/// </summary>
		private void ShowValue()
		{
			this.MyDropDownGroups.SelectValue = this.user.UserGroupID;
			this.UserName.Text = this.user.UserName;
			this.UserQuestion.Text = this.user.UserQuestion;
			this.MyDropDownGrade.SelectValue = this.user.UserGrade;
			this.MyDropDownUserClass.SelectValue = this.user.UserClassName;
			this.UserEmail.Text = this.user.UserEmail;
			// A UserSex of 1 selects the second item and any other value selects the first;
			// Submit_Click reads the item's value back with Byte.Parse.
			if(this.user.UserSex == 1)
				this.UserSex.Items[1].Selected = true;
			else
				this.UserSex.Items[0].Selected = true;
			this.UserFace.Text = this.user.UserFace;
			this.FaceWidth.Text = this.user.FaceWidth.ToString();
			this.FaceHeight.Text = this.user.FaceHeight.ToString();
			this.UserTitle.Text = this.user.UserTitle;
			this.UserGradePic.Text = this.user.UserGradePic;
			this.UserFriendGroup.Text = this.user.UserFriendGroup;
			this.UserLoginNum.Text = this.user.UserLoginNum.ToString();
			this.UserLastIP.Text = this.user.UserLastIP;
			this.HomePage.Text = this.user.HomePage;
			this.UserOICQ.Text = this.user.QQ;
			this.UserICQ.Text = this.user.ICQ;
			this.UserMSN.Text = this.user.MSN;
			this.Yahoo.Text = this.user.Yahoo;
			this.UserAim.Text = this.user.UserAIM;
			this.UC.Text = this.user.UC;
			this.UserTopicNum.Text = this.user.UserTopicNum.ToString();
			this.UserPostNum.Text = this.user.UserPostNum.ToString();
			this.UserDelTopic.Text = this.user.UserDelTopic.ToString();
			this.UserBestTopic.Text = this.user.UserBestTopic.ToString();
			this.UserMoney.Text = this.user.UserMoney.ToString();
			this.UserExperience.Text = this.user.UserExperience.ToString();
			this.UserCP.Text = this.user.UserCP.ToString();
			this.UserPower.Text = this.user.UserPower.ToString();
			this.UserBirthday.Text = this.user.UserBirthday;
			// Dates are shown with ToString in the current culture, the same culture
			// Convert.ToDateTime uses when Submit_Click reads them back.
			this.UserRegTime.Text = this.user.UserRegTime.ToString();
			this.UserLastLogin.Text = this.user.UserLastLogin.ToString();
			// A stored setting of "1" maps to the first item and any other value to the second,
			// the reverse of the sex mapping.
			if(this.user.UserSetting[0] == "1")
				this.UserSetting0.Items[0].Selected = true;
			else
				this.UserSetting0.Items[1].Selected = true;
			if(this.user.UserSetting[1] == "1")
				this.UserSetting1.Items[0].Selected = true;
			else
				this.UserSetting1.Items[1].Selected = true;
			if(this.user.UserSetting[2] == "1")
				this.UserSetting2.Items[0].Selected = true;
			else
				this.UserSetting2.Items[1].Selected = true;
			this.UserInfo0.Text = this.user.UserInfo[0];
			this.UserInfo1.Text = this.user.UserInfo[1];
			this.UserInfo2.Text = this.user.UserInfo[2];
			this.UserInfo3.Text = this.user.UserInfo[3];
			this.UserInfo4.Text = this.user.UserInfo[4];
			this.UserInfo5.Text = this.user.UserInfo[5];

			// Selects the first item whose value equals the stored string exactly; with no match,
			// this loop marks no item. The same pattern repeats for entries 7 to 11.
			for(int i=0; i<this.UserInfo6.Items.Count; i++)
				if(UserInfo6.Items[i].Value == this.user.UserInfo[6])
				{
					this.UserInfo6.Items[i].Selected = true;
					break;
				}

			for(int i=0; i<this.UserInfo7.Items.Count; i++)
				if(UserInfo7.Items[i].Value == this.user.UserInfo[7])
				{
					this.UserInfo7.Items[i].Selected = true;
					break;
				}
			for(int i=0; i<this.UserInfo8.Items.Count; i++)
				if(UserInfo8.Items[i].Value == this.user.UserInfo[8])
				{
					this.UserInfo8.Items[i].Selected = true;
					break;
				}
			for(int i=0; i<this.UserInfo9.Items.Count; i++)
				if(UserInfo9.Items[i].Value == this.user.UserInfo[9])
				{
					this.UserInfo9.Items[i].Selected = true;
					break;
				}
			for(int i=0; i<this.UserInfo10.Items.Count; i++)
				if(UserInfo10.Items[i].Value == this.user.UserInfo[10])
				{
					this.UserInfo10.Items[i].Selected = true;
					break;
				}
			for(int i=0; i<this.UserInfo11.Items.Count; i++)
				if(UserInfo11.Items[i].Value == this.user.UserInfo[11])
				{
					this.UserInfo11.Items[i].Selected = true;
					break;
				}

			this.UserInfo12.Text = this.user.UserInfo[12];
			// Entry 13 holds comma-separated labels; an empty entry leaves every box unchecked.
			if(this.user.UserInfo[13] != "")
			{
				// Check-list items are matched to this word list by position: item i is checked
				// when word i appears among the stored labels, so stored "a,b" checks the items at
				// the positions of a and b. The list needs at least as many words as the check
				// list has items, and Submit_Click holds an identical copy that must keep the same
				// order.
				string[] type = "多重性格,乐天达观,成熟稳重,幼稚调皮,温柔体贴,活泼可爱,普普通通,内向害羞,外向开朗,心地善良,聪明伶俐,善解人意,风趣幽默,思想开放,积极进取,小心谨慎,郁郁寡欢,正义正直,悲观失意,好吃懒做,处事洒脱,疑神疑鬼,患得患失,异想天开,多愁善感,淡泊名利,见利忘义,瞻前顾后,循规蹈矩,热心助人,快言快语,少言寡语,爱管闲事,追求刺激,豪放不羁,狡猾多变,贪小便宜,见异思迁,情绪多变,水性扬花,重色轻友,胆小怕事,积极负责,勇敢正义,聪明好学,实事求是,务实实际,老实巴交,圆滑老练,脾气暴躁,慢条斯理,诚实坦白,婆婆妈妈,急性子".Split(new char[]{','});
				string[] userType = this.user.UserInfo[13].Split(new char[]{','});
				for(int i=0; i<this.UserInfo13.Items.Count; i++)
					for(int j=0; j<userType.Length; j++)
						if(type[i] == userType[j])
						{
							this.UserInfo13.Items[i].Selected = true;
							break;
						}
			}

			this.UserInfo14.Text = this.user.UserInfo[14];
			this.UserSign.Text = this.user.UserSign;
			// Lock values map to item indexes: SingleLock to 2, UserLock to 1, anything else to 0.
			if(this.user.UserIsLocked == (int)LockSet.SingleLock)
				this.UserIsLocked.Items[2].Selected = true;
			else if(this.user.UserIsLocked == (int)LockSet.UserLock)
				this.UserIsLocked.Items[1].Selected = true;
			else
				this.UserIsLocked.Items[0].Selected = true;
			if(this.user.UserIsVIP == 1)
				this.UserIsVIP.Items[1].Selected = true;
			else
				this.UserIsVIP.Items[0].Selected = true;
			this.UserVIPOver.Text = this.user.UserVIPOver.ToString();
		}

		/// <summary>
		/// Builds a new record rather than editing the loaded one, so every property the form does
		/// not supply must be copied from this.user explicitly. A parse failure on numeric or date
		/// text throws before User_Edit is called, so nothing is written.
		/// </summary>
		private void Submit_Click(object sender, EventArgs e)
		{
			ArrayList usergroups = Globals.Globals.IHDLabBBS.ValviNixUserGroups();
			BaseUserGroup usergroup = null;
			Components.ValviNixUser hdlabuser = new Components.ValviNixUser();

			hdlabuser.UserID = this.user.UserID;
			// The group, grade and class are read from raw posted form keys rather than from the
			// drop-down controls, so the skin must post values under these names.
			hdlabuser.UserGroupID = Int32.Parse(Request.Form["UserGroupID"]);
			// There is no break: if several groups share the ID, the last one's name is kept; if
			// none matches, UserGroup keeps the new object's default.
			foreach(object o in usergroups)
			{
				usergroup = (BaseUserGroup)o;
				if(usergroup.UserGroupID == hdlabuser.UserGroupID)
					hdlabuser.UserGroup = usergroup.UserGroupName;
			}
			usergroup = null;
			usergroups = null;
			hdlabuser.UserName = Config.Config.CheckStr(this.UserName.Text.Trim());
			// A blank password keeps the stored hash unchanged; only a non-blank entry is hashed
			// with the MD5 helper. The security answer below follows the same rule.
			if(this.UserPassword.Text.Trim() == "")
				hdlabuser.UserPassword = this.user.UserPassword;
			else
				hdlabuser.UserPassword = Config.Config.MD5(this.UserPassword.Text.Trim(), 1, true);
			hdlabuser.UserQuestion = Config.Config.CheckStr(this.UserQuestion.Text.Trim());
			if(this.UserAnswer.Text.Trim() == "")
				hdlabuser.UserAnswer = this.user.UserAnswer;
			else
				hdlabuser.UserAnswer = Config.Config.MD5(this.UserAnswer.Text.Trim(), 1, true);
			hdlabuser.UserGrade = Config.Config.CheckStr(Request.Form["UserGrade"]);
			hdlabuser.UserClassName = Config.Config.CheckStr(Request.Form["UserClassName"]);
			hdlabuser.UserEmail = Config.Config.CheckStr(this.UserEmail.Text.Trim());
			hdlabuser.UserSex = Byte.Parse(this.UserSex.SelectedValue);
			hdlabuser.UserFace = Config.Config.CheckStr(this.UserFace.Text.Trim());
			// Byte.Parse accepts 0 to 255; a larger size throws OverflowException and blank text
			// throws FormatException.
			hdlabuser.FaceWidth = Byte.Parse(this.FaceWidth.Text.Trim());
			hdlabuser.FaceHeight = Byte.Parse(this.FaceHeight.Text.Trim());
			hdlabuser.UserTitle = Config.Config.CheckStr(this.UserTitle.Text.Trim());
			hdlabuser.UserGradePic = Config.Config.CheckStr(this.UserGradePic.Text.Trim());
			hdlabuser.UserFriendGroup = Config.Config.CheckStr(this.UserFriendGroup.Text.Trim());
			hdlabuser.UserLoginNum = Int32.Parse(this.UserLoginNum.Text.Trim());
			hdlabuser.UserLastIP = Config.Config.CheckStr(this.UserLastIP.Text.Trim());
			// Joins the seven contact fields with '|' and splits them again, giving seven entries
			// in the order home page, OICQ, ICQ, MSN, Yahoo, AIM, UC, as long as no value itself
			// contains '|'.
			hdlabuser.UserIM = (Config.Config.CheckStr(this.HomePage.Text.Trim())
				+ "|" + Config.Config.CheckStr(this.UserOICQ.Text.Trim())
				+ "|" + Config.Config.CheckStr(this.UserICQ.Text.Trim())
				+ "|" + Config.Config.CheckStr(this.UserMSN.Text.Trim())
				+ "|" + Config.Config.CheckStr(this.Yahoo.Text.Trim())
				+ "|" + Config.Config.CheckStr(this.UserAim.Text.Trim())
				+ "|" + Config.Config.CheckStr(this.UC.Text.Trim())).Split(new char[]{'|'});
			hdlabuser.UserTopicNum = Int32.Parse(this.UserTopicNum.Text.Trim());
			hdlabuser.UserPostNum = Int32.Parse(this.UserPostNum.Text.Trim());
			hdlabuser.UserDelTopic = Int32.Parse(this.UserDelTopic.Text.Trim());
			hdlabuser.UserBestTopic = Int32.Parse(this.UserBestTopic.Text.Trim());
			hdlabuser.UserMoney = Int32.Parse(this.UserMoney.Text.Trim());
			hdlabuser.UserExperience = Int32.Parse(this.UserExperience.Text.Trim());
			hdlabuser.UserCP = Int32.Parse(this.UserCP.Text.Trim());
			hdlabuser.UserPower = Int32.Parse(this.UserPower.Text.Trim());
			hdlabuser.UserBirthday = Config.Config.CheckStr(this.UserBirthday.Text.Trim());
			// Convert.ToDateTime parses with the current culture; text it cannot read throws
			// FormatException.
			hdlabuser.UserRegTime = Convert.ToDateTime(this.UserRegTime.Text.Trim());
			hdlabuser.UserLastLogin = Convert.ToDateTime(this.UserLastLogin.Text.Trim());
			// The three setting values become a three-entry array, indexed as ShowValue reads
			// UserSetting[0] to UserSetting[2].
			hdlabuser.UserSetting = (this.UserSetting0.SelectedValue + "|" + this.UserSetting1.SelectedValue + "|" + this.UserSetting2.SelectedValue).Split(new char[]{'|'});

			// Builds fifteen '|'-separated entries that match UserInfo[0] to UserInfo[14] as
			// ShowValue reads them: texts 0 to 5, drop-down values 6 to 11, text 12, the joined
			// check-list labels at 13 and text 14.
			string userInfo = "";
			userInfo = Config.Config.CheckStr(this.UserInfo0.Text.Trim()) + "|";
			userInfo = userInfo + Config.Config.CheckStr(this.UserInfo1.Text.Trim()) + "|";
			userInfo = userInfo + Config.Config.CheckStr(this.UserInfo2.Text.Trim()) + "|";
			userInfo = userInfo + Config.Config.CheckStr(this.UserInfo3.Text.Trim()) + "|";
			userInfo = userInfo + Config.Config.CheckStr(this.UserInfo4.Text.Trim()) + "|";
			userInfo = userInfo + Config.Config.CheckStr(this.UserInfo5.Text.Trim()) + "|";
			userInfo = userInfo + this.UserInfo6.SelectedValue + "|";
			userInfo = userInfo + this.UserInfo7.SelectedValue + "|";
			userInfo = userInfo + this.UserInfo8.SelectedValue + "|";
			userInfo = userInfo + this.UserInfo9.SelectedValue + "|";
			userInfo = userInfo + this.UserInfo10.SelectedValue + "|";
			userInfo = userInfo + this.UserInfo11.SelectedValue + "|";
			userInfo = userInfo + Config.Config.CheckStr(this.UserInfo12.Text.Trim()) + "|";
			string userTypes = "";
			string[] type = "多重性格,乐天达观,成熟稳重,幼稚调皮,温柔体贴,活泼可爱,普普通通,内向害羞,外向开朗,心地善良,聪明伶俐,善解人意,风趣幽默,思想开放,积极进取,小心谨慎,郁郁寡欢,正义正直,悲观失意,好吃懒做,处事洒脱,疑神疑鬼,患得患失,异想天开,多愁善感,淡泊名利,见利忘义,瞻前顾后,循规蹈矩,热心助人,快言快语,少言寡语,爱管闲事,追求刺激,豪放不羁,狡猾多变,贪小便宜,见异思迁,情绪多变,水性扬花,重色轻友,胆小怕事,积极负责,勇敢正义,聪明好学,实事求是,务实实际,老实巴交,圆滑老练,脾气暴躁,慢条斯理,诚实坦白,婆婆妈妈,急性子".Split(new char[]{','});
			// Joins the labels of checked items in list order, so checking items 0 and 2 gives
			// word 0 + "," + word 2; with nothing checked, entry 13 is empty, which ShowValue
			// treats as no selection.
			for(int i=0; i<this.UserInfo13.Items.Count; i++)
				if(this.UserInfo13.Items[i].Selected)
					if(userTypes == "")
						userTypes = type[i];
					else
						userTypes = userTypes + "," + type[i];
			userInfo = userInfo + userTypes + "|";

			// The last entry has no trailing '|', so the split yields exactly fifteen entries when
			// no value contains '|'.
			userInfo += Config.Config.CheckStr(this.UserInfo14.Text.Trim());
			hdlabuser.UserInfo = userInfo.Split(new char[]{'|'});

			hdlabuser.UserSign = Config.Config.CheckStr(this.UserSign.Text.Trim());
			// The item values of the lock and VIP lists must parse as bytes.
			hdlabuser.UserIsLocked = Byte.Parse(this.UserIsLocked.SelectedValue);
			hdlabuser.UserIsVIP = Byte.Parse(this.UserIsVIP.SelectedValue);
			hdlabuser.UserVIPOver = Convert.ToDateTime(this.UserVIPOver.Text.Trim());
			// The form has no field for these, so they keep the member's own values.
			hdlabuser.UserPhoto = this.user.UserPhoto;
			hdlabuser.UserHidden = this.user.UserHidden;
			hdlabuser.UserSmsList = this.user.UserSmsList;

			// User_Edit receives the complete record, and the redirect that follows ends the
			// request.
			Data.Admin.ValviNixUser hdlabuser1 = new Data.Admin.ValviNixUser();
			hdlabuser1.User_Edit(hdlabuser);
			hdlabuser1 = null;
			hdlabuser = null;
			// The message uses the name loaded before the edit, not a newly entered one.
			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=编辑用户" + this.user.UserName + "的信息成功。");

		}
	}
}
