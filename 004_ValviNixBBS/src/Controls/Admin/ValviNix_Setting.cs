/*
 * Shows and saves the forum's global settings through a skinned admin form. CreateChildControls
 * picks the skin file, and InitializeSkin binds every control field by ID. On the first request,
 * ShowValue fills those controls from Globals.Globals.ValviNixBBSInfo; on a postback, Submit_Click
 * is wired to the button instead. Submit_Click turns the controls back into one string for
 * Data.Admin.ValviNixBBSInfo.BBS_Setting: '#' separates sections, ',' separates slots inside a
 * section, and '|' separates sub-values inside a slot. Slot n in Submit_Click's output must match
 * the index n that ShowValue reads, so the two methods have to change together.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.BBS.Globals;
using System.Text;

namespace ValviNix.BBS.Controls.Admin
{
	/// <summary>
	/// 控件HDLab_Setting 的摘要说明。
	/// </summary>
	public class ValviNix_Setting : AdminBase
	{
		#region 控件变量
		/// <summary>
		/// InitializeSkin binds each field below to the skin control whose ID equals the field
		/// name. Until then every field is null, so ShowValue and Submit_Click both depend on
		/// InitializeSkin having run first. There is no BBS_Info5 field: Submit_Click takes info
		/// slot 5 from the raw form field, and ShowValue never displays it.
		/// </summary>
		private System.Web.UI.WebControls.TextBox BBS_Info0;
		private System.Web.UI.WebControls.TextBox BBS_Info1;
		private System.Web.UI.WebControls.TextBox BBS_Info2;
		private System.Web.UI.WebControls.TextBox BBS_Info3;
		private System.Web.UI.WebControls.TextBox BBS_Info4;
		private System.Web.UI.WebControls.TextBox BBS_Info6;
		private System.Web.UI.WebControls.TextBox BBS_Info7;
		private System.Web.UI.WebControls.TextBox BBS_Info8;
		private System.Web.UI.WebControls.TextBox BBS_Info9;
		private System.Web.UI.WebControls.TextBox BBS_Info10;
		private System.Web.UI.WebControls.TextBox BBS_Info11;
		private System.Web.UI.WebControls.TextBox BBS_Info12;
		private System.Web.UI.WebControls.TextBox BBS_Info13;
		/// <summary>
		/// The statistics boxes from TopicCount to MaxOnlineDate are only filled by ShowValue.
		/// Submit_Click never reads them, so edits made in these boxes are not saved.
		/// </summary>
		private System.Web.UI.WebControls.TextBox TopicCount;
		private System.Web.UI.WebControls.TextBox PostCount;
		private System.Web.UI.WebControls.TextBox UserCount;
		private System.Web.UI.WebControls.TextBox MaxPostCount;
		private System.Web.UI.WebControls.TextBox MaxPostCountDate;
		private System.Web.UI.WebControls.TextBox MaxOnline;
		private System.Web.UI.WebControls.TextBox MaxOnlineDate;
		/// <summary>
		/// BBS_Stop and BBS_Copyright are saved as whole '#' sections of their own rather than as
		/// comma slots, so their text may contain commas.
		/// </summary>
		private System.Web.UI.WebControls.TextBox BBS_Stop;
		private System.Web.UI.WebControls.TextBox BBS_Copyright;
		/// <summary>
		/// Most RadioButtonList fields are shown by item index, chosen from the stored string, but
		/// saved through SelectedValue. This means the item values defined in the skin, not their
		/// positions, are what gets written back.
		/// </summary>
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting0;
		/// <summary>
		/// ShowValue sets this control through SelectValue, but Submit_Click saves slot 1 from the
		/// raw form field named BBS_Setting1, not from the control.
		/// </summary>
		private DropDownLanguage BBS_Setting1;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting2;
		/// <summary>
		/// This multi-select list is stored in one slot as '|'-separated "1"/"0" flags, one flag
		/// per item index. Submit_Click always writes exactly 24 flags.
		/// </summary>
		private System.Web.UI.WebControls.CheckBoxList BBS_Setting3;
		private System.Web.UI.WebControls.TextBox BBS_Setting4;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting5;
		private System.Web.UI.WebControls.TextBox BBS_Setting6;
		private System.Web.UI.WebControls.TextBox BBS_Setting7;
		private System.Web.UI.WebControls.TextBox BBS_Setting8;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting9;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting10;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting11;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting12;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting13;
		private System.Web.UI.WebControls.TextBox BBS_Setting14;
		/// <summary>
		/// ShowValue selects this drop-down by value, not by index, so the stored slot 15 value
		/// must match one of its item values.
		/// </summary>
		private System.Web.UI.WebControls.DropDownList BBS_Setting15;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting16;
		private System.Web.UI.WebControls.TextBox BBS_Setting17;
		/// <summary>
		/// Unlike BBS_Setting15, this drop-down is selected by index: "1" picks item 1, and
		/// anything else picks item 0.
		/// </summary>
		private System.Web.UI.WebControls.DropDownList BBS_Setting18;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting19;
		private System.Web.UI.WebControls.TextBox BBS_Setting20;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting21;
		private System.Web.UI.WebControls.TextBox BBS_Setting22;
		private System.Web.UI.WebControls.TextBox BBS_Setting23;
		private System.Web.UI.WebControls.TextBox BBS_Setting24;
		private System.Web.UI.WebControls.TextBox BBS_Setting25;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting26;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting27;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting28;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting29;
		private System.Web.UI.WebControls.TextBox BBS_Setting30;
		private System.Web.UI.WebControls.TextBox BBS_Setting31;
		private System.Web.UI.WebControls.TextBox BBS_Setting32;
		private System.Web.UI.WebControls.TextBox BBS_Setting33;
		private System.Web.UI.WebControls.TextBox BBS_Setting34;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting35;
		private System.Web.UI.WebControls.TextBox BBS_Setting36;
		private System.Web.UI.WebControls.TextBox BBS_Setting37;
		private System.Web.UI.WebControls.TextBox BBS_Setting38;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting39;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting40;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting41;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting42;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting43;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting44;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting45;
		private System.Web.UI.WebControls.TextBox BBS_Setting46;
		private System.Web.UI.WebControls.TextBox BBS_Setting47;
		private System.Web.UI.WebControls.TextBox BBS_Setting48;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting49;
		private System.Web.UI.WebControls.TextBox BBS_Setting50;
		private System.Web.UI.WebControls.TextBox BBS_Setting51;
		private System.Web.UI.WebControls.TextBox BBS_Setting52;
		private System.Web.UI.WebControls.TextBox BBS_Setting53;
		/// <summary>
		/// The six PicDrawSetting controls share setting slot 54 as six '|'-separated parts, in
		/// field order 0 to 5. ShowValue splits the slot into them, and Submit_Click joins them
		/// back in the same order.
		/// </summary>
		private System.Web.UI.WebControls.RadioButtonList PicDrawSetting0;
		private System.Web.UI.WebControls.TextBox PicDrawSetting1;
		private System.Web.UI.WebControls.DropDownList PicDrawSetting2;
		private System.Web.UI.WebControls.RadioButtonList PicDrawSetting3;
		private System.Web.UI.WebControls.TextBox PicDrawSetting4;
		private System.Web.UI.WebControls.TextBox PicDrawSetting5;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting55;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting56;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting57;
		private System.Web.UI.WebControls.TextBox BBS_Setting58;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting59;
		private System.Web.UI.WebControls.TextBox BBS_Setting60;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting61;
		private System.Web.UI.WebControls.TextBox BBS_Setting62;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting63;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting64;
		private System.Web.UI.WebControls.TextBox BBS_Setting65;
		/// <summary>
		/// This drop-down is selected by index with three cases ("2", "1", anything else) and saved
		/// through SelectedValue.
		/// </summary>
		private System.Web.UI.WebControls.DropDownList BBS_Setting66;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting67;
		private System.Web.UI.WebControls.TextBox BBS_Setting68;
		private System.Web.UI.WebControls.TextBox BBS_Setting69;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting70;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting71;
		private System.Web.UI.WebControls.RadioButtonList BBS_Setting72;
		private System.Web.UI.WebControls.TextBox BBS_Setting73;
		/// <summary>
		/// Submit's Click handler is attached only on postbacks, in InitializeSkin.
		/// </summary>
		private System.Web.UI.WebControls.Button Submit;
		#endregion

		//皮肤文件名称
		private string skinFileName = "ValviNix_Setting.ascx";

		#region 公开构造方法
		public ValviNix_Setting()
		{

		}
		#endregion


		#region protected void CreateChildControls() (重写,生成子控件)
		/// <summary>
		/// 重写CreateChildControls()
		/// </summary>
		protected override void CreateChildControls()
		{
			//读取外部皮肤
			if (SkinFileName == null)
				SkinFileName = skinFileName;
			// SkinFileName is filled in before the base call. A skin name already assigned is
			// kept, and the default ValviNix_Setting.ascx is used only when the property is still
			// null.
			base.CreateChildControls();
		}
		#endregion


		#region protected override void InitializeSkin(System.Web.UI.Control skin) (初始化外部皮肤文件中的内容)
		/// <summary>
		/// 初始化外部皮肤文件中的内容
		/// </summary>
		protected override void InitializeSkin(System.Web.UI.Control skin)
		{
			#region 初始化基本变量
			// Each lookup uses a direct cast. A control of a different type throws
			// InvalidCastException right here, while a missing ID gives null and only fails later,
			// when ShowValue, Submit_Click or the event wiring uses that field.
			BBS_Info0 = (TextBox)skin.FindControl("BBS_Info0");
			BBS_Info1 = (TextBox)skin.FindControl("BBS_Info1");
			BBS_Info2 = (TextBox)skin.FindControl("BBS_Info2");
			BBS_Info3 = (TextBox)skin.FindControl("BBS_Info3");
			BBS_Info4 = (TextBox)skin.FindControl("BBS_Info4");
			BBS_Info6 = (TextBox)skin.FindControl("BBS_Info6");
			BBS_Info7 = (TextBox)skin.FindControl("BBS_Info7");
			BBS_Info8 = (TextBox)skin.FindControl("BBS_Info8");
			BBS_Info9 = (TextBox)skin.FindControl("BBS_Info9");
			BBS_Info10 = (TextBox)skin.FindControl("BBS_Info10");
			BBS_Info11 = (TextBox)skin.FindControl("BBS_Info11");
			BBS_Info12 = (TextBox)skin.FindControl("BBS_Info12");
			BBS_Info13 = (TextBox)skin.FindControl("BBS_Info13");
			TopicCount = (TextBox)skin.FindControl("TopicCount");
			PostCount = (TextBox)skin.FindControl("PostCount");
			UserCount = (TextBox)skin.FindControl("UserCount");
			MaxPostCount = (TextBox)skin.FindControl("MaxPostCount");
			MaxPostCountDate = (TextBox)skin.FindControl("MaxPostCountDate");
			MaxOnline = (TextBox)skin.FindControl("MaxOnline");
			MaxOnlineDate = (TextBox)skin.FindControl("MaxOnlineDate");
			BBS_Stop = (TextBox)skin.FindControl("BBS_Stop");
			BBS_Copyright = (TextBox)skin.FindControl("BBS_Copyright");
			// The cast types below must match the control types declared in the skin. For example,
			// BBS_Setting15 must really be a DropDownList and BBS_Setting3 a CheckBoxList.
			BBS_Setting0 = (RadioButtonList)skin.FindControl("BBS_Setting0");
			BBS_Setting1 = (DropDownLanguage)skin.FindControl("BBS_Setting1");
			BBS_Setting2 = (RadioButtonList)skin.FindControl("BBS_Setting2");
			BBS_Setting3 = (CheckBoxList)skin.FindControl("BBS_Setting3");
			BBS_Setting4 = (TextBox)skin.FindControl("BBS_Setting4");
			BBS_Setting5 = (RadioButtonList)skin.FindControl("BBS_Setting5");
			BBS_Setting6 = (TextBox)skin.FindControl("BBS_Setting6");
			BBS_Setting7 = (TextBox)skin.FindControl("BBS_Setting7");
			BBS_Setting8 = (TextBox)skin.FindControl("BBS_Setting8");
			BBS_Setting9 = (RadioButtonList)skin.FindControl("BBS_Setting9");
			BBS_Setting10 = (RadioButtonList)skin.FindControl("BBS_Setting10");
			BBS_Setting11 = (RadioButtonList)skin.FindControl("BBS_Setting11");
			BBS_Setting12 = (RadioButtonList)skin.FindControl("BBS_Setting12");
			BBS_Setting13 = (RadioButtonList)skin.FindControl("BBS_Setting13");
			BBS_Setting14 = (TextBox)skin.FindControl("BBS_Setting14");
			BBS_Setting15 = (DropDownList)skin.FindControl("BBS_Setting15");
			BBS_Setting16 = (RadioButtonList)skin.FindControl("BBS_Setting16");
			BBS_Setting17 = (TextBox)skin.FindControl("BBS_Setting17");
			BBS_Setting18 = (DropDownList)skin.FindControl("BBS_Setting18");
			BBS_Setting19 = (RadioButtonList)skin.FindControl("BBS_Setting19");
			BBS_Setting20 = (TextBox)skin.FindControl("BBS_Setting20");
			BBS_Setting21 = (RadioButtonList)skin.FindControl("BBS_Setting21");
			BBS_Setting22 = (TextBox)skin.FindControl("BBS_Setting22");
			BBS_Setting23 = (TextBox)skin.FindControl("BBS_Setting23");
			BBS_Setting24 = (TextBox)skin.FindControl("BBS_Setting24");
			BBS_Setting25 = (TextBox)skin.FindControl("BBS_Setting25");
			BBS_Setting26 = (RadioButtonList)skin.FindControl("BBS_Setting26");
			BBS_Setting27 = (RadioButtonList)skin.FindControl("BBS_Setting27");
			BBS_Setting28 = (RadioButtonList)skin.FindControl("BBS_Setting28");
			BBS_Setting29 = (RadioButtonList)skin.FindControl("BBS_Setting29");
			BBS_Setting30 = (TextBox)skin.FindControl("BBS_Setting30");
			BBS_Setting31 = (TextBox)skin.FindControl("BBS_Setting31");
			BBS_Setting32 = (TextBox)skin.FindControl("BBS_Setting32");
			BBS_Setting33 = (TextBox)skin.FindControl("BBS_Setting33");
			BBS_Setting34 = (TextBox)skin.FindControl("BBS_Setting34");
			BBS_Setting35 = (RadioButtonList)skin.FindControl("BBS_Setting35");
			BBS_Setting36 = (TextBox)skin.FindControl("BBS_Setting36");
			BBS_Setting37 = (TextBox)skin.FindControl("BBS_Setting37");
			BBS_Setting38 = (TextBox)skin.FindControl("BBS_Setting38");
			BBS_Setting39 = (RadioButtonList)skin.FindControl("BBS_Setting39");
			BBS_Setting40 = (RadioButtonList)skin.FindControl("BBS_Setting40");
			BBS_Setting41 = (RadioButtonList)skin.FindControl("BBS_Setting41");
			BBS_Setting42 = (RadioButtonList)skin.FindControl("BBS_Setting42");
			BBS_Setting43 = (RadioButtonList)skin.FindControl("BBS_Setting43");
			BBS_Setting44 = (RadioButtonList)skin.FindControl("BBS_Setting44");
			BBS_Setting45 = (RadioButtonList)skin.FindControl("BBS_Setting45");
			BBS_Setting46 = (TextBox)skin.FindControl("BBS_Setting46");
			BBS_Setting47 = (TextBox)skin.FindControl("BBS_Setting47");
			BBS_Setting48 = (TextBox)skin.FindControl("BBS_Setting48");
			BBS_Setting49 = (RadioButtonList)skin.FindControl("BBS_Setting49");
			BBS_Setting50 = (TextBox)skin.FindControl("BBS_Setting50");
			BBS_Setting51 = (TextBox)skin.FindControl("BBS_Setting51");
			BBS_Setting52 = (TextBox)skin.FindControl("BBS_Setting52");
			BBS_Setting53 = (TextBox)skin.FindControl("BBS_Setting53");
			PicDrawSetting0 = (RadioButtonList)skin.FindControl("PicDrawSetting0");
			PicDrawSetting1 = (TextBox)skin.FindControl("PicDrawSetting1");
			PicDrawSetting2 = (DropDownList)skin.FindControl("PicDrawSetting2");
			PicDrawSetting3 = (RadioButtonList)skin.FindControl("PicDrawSetting3");
			PicDrawSetting4 = (TextBox)skin.FindControl("PicDrawSetting4");
			PicDrawSetting5 = (TextBox)skin.FindControl("PicDrawSetting5");
			BBS_Setting55 = (RadioButtonList)skin.FindControl("BBS_Setting55");
			BBS_Setting56 = (RadioButtonList)skin.FindControl("BBS_Setting56");
			BBS_Setting57 = (RadioButtonList)skin.FindControl("BBS_Setting57");
			BBS_Setting58 = (TextBox)skin.FindControl("BBS_Setting58");
			BBS_Setting59 = (RadioButtonList)skin.FindControl("BBS_Setting59");
			BBS_Setting60 = (TextBox)skin.FindControl("BBS_Setting60");
			BBS_Setting61 = (RadioButtonList)skin.FindControl("BBS_Setting61");
			BBS_Setting62 = (TextBox)skin.FindControl("BBS_Setting62");
			BBS_Setting63 = (RadioButtonList)skin.FindControl("BBS_Setting63");
			BBS_Setting64 = (RadioButtonList)skin.FindControl("BBS_Setting64");
			BBS_Setting65 = (TextBox)skin.FindControl("BBS_Setting65");
			BBS_Setting66 = (DropDownList)skin.FindControl("BBS_Setting66");
			BBS_Setting67 = (RadioButtonList)skin.FindControl("BBS_Setting67");
			BBS_Setting68 = (TextBox)skin.FindControl("BBS_Setting68");
			BBS_Setting69 = (TextBox)skin.FindControl("BBS_Setting69");
			BBS_Setting70 = (RadioButtonList)skin.FindControl("BBS_Setting70");
			BBS_Setting71 = (RadioButtonList)skin.FindControl("BBS_Setting71");
			BBS_Setting72 = (RadioButtonList)skin.FindControl("BBS_Setting72");
			BBS_Setting73 = (TextBox)skin.FindControl("BBS_Setting73");
			// On a postback, Submit's Click event is subscribed right after this, so a skin
			// without a Submit control fails with a NullReferenceException at that point.
			Submit = (Button)skin.FindControl("Submit");
			#endregion

			#region 按钮初始
			// On the first request, the controls are filled from the stored settings. On a
			// postback, ShowValue is skipped so the values the admin just posted are not
			// overwritten, and Submit_Click is attached so the button press gets handled.
			if (!Page.IsPostBack)
				ShowValue();
			else
				this.Submit.Click += new System.EventHandler(this.Submit_Click);
			#endregion
		}
		#endregion


		#region 显示论坛基本设置
		/// <summary>
		/// Copies the in-memory settings into the controls. Column 0 of ValviNixBBSInfo holds the
		/// info texts and column 1 holds the settings, each at the slot number Submit_Click writes
		/// it to. Text boxes take the string as it is; choice controls get the item whose index is
		/// derived from the string. Selections are only set, never cleared, which is enough because
		/// this runs only on the first request.
		/// </summary>
		private void ShowValue()
		{
			// Info slots 0 to 13 are shown, except slot 5, which has no control here.
			BBS_Info0.Text = Globals.Globals.ValviNixBBSInfo[0,0];
			BBS_Info1.Text = Globals.Globals.ValviNixBBSInfo[1,0];
			BBS_Info2.Text = Globals.Globals.ValviNixBBSInfo[2,0];
			BBS_Info3.Text = Globals.Globals.ValviNixBBSInfo[3,0];
			BBS_Info4.Text = Globals.Globals.ValviNixBBSInfo[4,0];
			BBS_Info6.Text = Globals.Globals.ValviNixBBSInfo[6,0];
			BBS_Info7.Text = Globals.Globals.ValviNixBBSInfo[7,0];
			BBS_Info8.Text = Globals.Globals.ValviNixBBSInfo[8,0];
			BBS_Info9.Text = Globals.Globals.ValviNixBBSInfo[9,0];
			BBS_Info10.Text = Globals.Globals.ValviNixBBSInfo[10,0];
			BBS_Info11.Text = Globals.Globals.ValviNixBBSInfo[11,0];
			BBS_Info12.Text = Globals.Globals.ValviNixBBSInfo[12,0];
			BBS_Info13.Text = Globals.Globals.ValviNixBBSInfo[13,0];
			// The counters and dates are converted with ToString for display only; nothing in this
			// class parses them back.
			TopicCount.Text = Globals.Globals.ValviNixBBSInfo.TopicCount.ToString();
			PostCount.Text = Globals.Globals.ValviNixBBSInfo.PostCount.ToString();
			UserCount.Text = Globals.Globals.ValviNixBBSInfo.UserCount.ToString();
			MaxPostCount.Text = Globals.Globals.ValviNixBBSInfo.MaxPostCount.ToString();
			MaxPostCountDate.Text = Globals.Globals.ValviNixBBSInfo.MaxPostCountDate.ToString();
			MaxOnline.Text = Globals.Globals.ValviNixBBSInfo.MaxOnline.ToString();
			MaxOnlineDate.Text = Globals.Globals.ValviNixBBSInfo.MaxOnlineDate.ToString();
			BBS_Stop.Text = Globals.Globals.ValviNixBBSInfo.BBS_ForumStop;
			BBS_Copyright.Text = Globals.Globals.ValviNixBBSInfo.Copyright;
			// Unlike the other two-way lists, "1" selects item 0 here and any other value,
			// including an empty string, selects item 1.
			if(Globals.Globals.ValviNixBBSInfo[0,1] == "1")
				BBS_Setting0.Items[0].Selected = true;
			else
				BBS_Setting0.Items[1].Selected = true;
			BBS_Setting1.SelectValue = Globals.Globals.ValviNixBBSInfo[1,1];
			// Three-way choice: "2" selects item 2, "1" selects item 1, and any other value
			// selects item 0.
			if(Globals.Globals.ValviNixBBSInfo[2,1] == "2")
				BBS_Setting2.Items[2].Selected = true;
			else if(Globals.Globals.ValviNixBBSInfo[2,1] == "1")
				BBS_Setting2.Items[1].Selected = true;
			else
				BBS_Setting2.Items[0].Selected = true;
			// The flag string is split on '|', and part i selects item i when it equals "1". For
			// example, "1|0|1" selects items 0 and 2. Any other text leaves that item unselected.
			// If there are more parts than items, Items[i] throws ArgumentOutOfRangeException.
			string[] balabala = Globals.Globals.ValviNixBBSInfo[3,1].Split('|');
			for(int i = 0; i < balabala.Length; i++)
			{
				if(balabala[i] == "1")
					BBS_Setting3.Items[i].Selected = true;
			}
			balabala = null;
			BBS_Setting4.Text = Globals.Globals.ValviNixBBSInfo[4,1];
			// Two-way choice from here on: "1" selects item 1, and any other value, including an
			// empty or missing one, selects item 0.
			if(Globals.Globals.ValviNixBBSInfo[5,1] == "1")
				BBS_Setting5.Items[1].Selected = true;
			else
				BBS_Setting5.Items[0].Selected = true;
			BBS_Setting6.Text = Globals.Globals.ValviNixBBSInfo[6,1];
			BBS_Setting7.Text = Globals.Globals.ValviNixBBSInfo[7,1];
			BBS_Setting8.Text = Globals.Globals.ValviNixBBSInfo[8,1];
			if(Globals.Globals.ValviNixBBSInfo[9,1] == "1")
				BBS_Setting9.Items[1].Selected = true;
			else
				BBS_Setting9.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[10,1] == "1")
				BBS_Setting10.Items[1].Selected = true;
			else
				BBS_Setting10.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[11,1] == "1")
				BBS_Setting11.Items[1].Selected = true;
			else
				BBS_Setting11.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[12,1] == "1")
				BBS_Setting12.Items[1].Selected = true;
			else
				BBS_Setting12.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[13,1] == "1")
				BBS_Setting13.Items[1].Selected = true;
			else
				BBS_Setting13.Items[0].Selected = true;
			BBS_Setting14.Text = Globals.Globals.ValviNixBBSInfo[14,1];
			// Setting DropDownList.SelectedValue to a value not in the list throws
			// ArgumentOutOfRangeException, so slot 15 must hold one of the item values.
			BBS_Setting15.SelectedValue = Globals.Globals.ValviNixBBSInfo[15,1];
			if(Globals.Globals.ValviNixBBSInfo[16,1] == "1")
				BBS_Setting16.Items[1].Selected = true;
			else
				BBS_Setting16.Items[0].Selected = true;
			BBS_Setting17.Text = Globals.Globals.ValviNixBBSInfo[17,1];
			// This drop-down is chosen by index rather than by value, the same way as the radio
			// lists.
			if(Globals.Globals.ValviNixBBSInfo[18,1] == "1")
				BBS_Setting18.Items[1].Selected = true;
			else
				BBS_Setting18.Items[0].Selected = true;
			// Three-way choice with the same rule as slot 2.
			if(Globals.Globals.ValviNixBBSInfo[19,1] == "2")
				BBS_Setting19.Items[2].Selected = true;
			else if(Globals.Globals.ValviNixBBSInfo[19,1] == "1")
				BBS_Setting19.Items[1].Selected = true;
			else
				BBS_Setting19.Items[0].Selected = true;
			BBS_Setting20.Text = Globals.Globals.ValviNixBBSInfo[20,1];
			if(Globals.Globals.ValviNixBBSInfo[21,1] == "1")
				BBS_Setting21.Items[1].Selected = true;
			else
				BBS_Setting21.Items[0].Selected = true;
			BBS_Setting22.Text = Globals.Globals.ValviNixBBSInfo[22,1];
			BBS_Setting23.Text = Globals.Globals.ValviNixBBSInfo[23,1];
			BBS_Setting24.Text = Globals.Globals.ValviNixBBSInfo[24,1];
			BBS_Setting25.Text = Globals.Globals.ValviNixBBSInfo[25,1];
			if(Globals.Globals.ValviNixBBSInfo[26,1] == "1")
				BBS_Setting26.Items[1].Selected = true;
			else
				BBS_Setting26.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[27,1] == "1")
				BBS_Setting27.Items[1].Selected = true;
			else
				BBS_Setting27.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[28,1] == "1")
				BBS_Setting28.Items[1].Selected = true;
			else
				BBS_Setting28.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[29,1] == "1")
				BBS_Setting29.Items[1].Selected = true;
			else
				BBS_Setting29.Items[0].Selected = true;
			BBS_Setting30.Text = Globals.Globals.ValviNixBBSInfo[30,1];
			BBS_Setting31.Text = Globals.Globals.ValviNixBBSInfo[31,1];
			BBS_Setting32.Text = Globals.Globals.ValviNixBBSInfo[32,1];
			BBS_Setting33.Text = Globals.Globals.ValviNixBBSInfo[33,1];
			BBS_Setting34.Text = Globals.Globals.ValviNixBBSInfo[34,1];
			if(Globals.Globals.ValviNixBBSInfo[35,1] == "1")
				BBS_Setting35.Items[1].Selected = true;
			else
				BBS_Setting35.Items[0].Selected = true;
			BBS_Setting36.Text = Globals.Globals.ValviNixBBSInfo[36,1];
			BBS_Setting37.Text = Globals.Globals.ValviNixBBSInfo[37,1];
			BBS_Setting38.Text = Globals.Globals.ValviNixBBSInfo[38,1];
			if(Globals.Globals.ValviNixBBSInfo[39,1] == "1")
				BBS_Setting39.Items[1].Selected = true;
			else
				BBS_Setting39.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[40,1] == "1")
				BBS_Setting40.Items[1].Selected = true;
			else
				BBS_Setting40.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[41,1] == "1")
				BBS_Setting41.Items[1].Selected = true;
			else
				BBS_Setting41.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[42,1] == "1")
				BBS_Setting42.Items[1].Selected = true;
			else
				BBS_Setting42.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[43,1] == "1")
				BBS_Setting43.Items[1].Selected = true;
			else
				BBS_Setting43.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[44,1] == "1")
				BBS_Setting44.Items[1].Selected = true;
			else
				BBS_Setting44.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[45,1] == "1")
				BBS_Setting45.Items[1].Selected = true;
			else
				BBS_Setting45.Items[0].Selected = true;
			BBS_Setting46.Text = Globals.Globals.ValviNixBBSInfo[46,1];
			BBS_Setting47.Text = Globals.Globals.ValviNixBBSInfo[47,1];
			BBS_Setting48.Text = Globals.Globals.ValviNixBBSInfo[48,1];
			if(Globals.Globals.ValviNixBBSInfo[49,1] == "1")
				BBS_Setting49.Items[1].Selected = true;
			else
				BBS_Setting49.Items[0].Selected = true;
			BBS_Setting50.Text = Globals.Globals.ValviNixBBSInfo[50,1];
			BBS_Setting51.Text = Globals.Globals.ValviNixBBSInfo[51,1];
			BBS_Setting52.Text = Globals.Globals.ValviNixBBSInfo[52,1];
			BBS_Setting53.Text = Globals.Globals.ValviNixBBSInfo[53,1];
			// Slot 54 packs six sub-values. If it has fewer than six '|'-separated parts, the
			// first missing index throws IndexOutOfRangeException. Example trace: "1|a|3|0|b|c"
			// selects item 1 of PicDrawSetting0, shows a, selects item 3 of PicDrawSetting2,
			// selects item 0 of PicDrawSetting3, and shows b and c.
			string[] DrawSetting = Globals.Globals.ValviNixBBSInfo[54,1].Split('|');
			if(DrawSetting[0] == "2")
				PicDrawSetting0.Items[2].Selected = true;
			else if(DrawSetting[0] == "1")
				PicDrawSetting0.Items[1].Selected = true;
			else
				PicDrawSetting0.Items[0].Selected = true;
			PicDrawSetting1.Text = DrawSetting[1];
			// Values "0" to "4" select the item at that same index. Any other value matches no
			// case and selects nothing, so the list keeps whatever default the skin gives it.
			switch(DrawSetting[2])
			{
				case "4":
					PicDrawSetting2.Items[4].Selected = true;
					break;
				case "3":
					PicDrawSetting2.Items[3].Selected = true;
					break;
				case "2":
					PicDrawSetting2.Items[2].Selected = true;
					break;
				case "1":
					PicDrawSetting2.Items[1].Selected = true;
					break;
				case "0":
					PicDrawSetting2.Items[0].Selected = true;
					break;
			}
			// Part 3 follows the usual two-way rule: "1" selects item 1, and anything else selects
			// item 0.
			if(DrawSetting[3] == "1")
				PicDrawSetting3.Items[1].Selected = true;
			else
				PicDrawSetting3.Items[0].Selected = true;
			PicDrawSetting4.Text = DrawSetting[4];
			PicDrawSetting5.Text = DrawSetting[5];
			DrawSetting = null;
			// The plain slots resume at 55, directly after the packed slot 54.
			if(Globals.Globals.ValviNixBBSInfo[55,1] == "1")
				BBS_Setting55.Items[1].Selected = true;
			else
				BBS_Setting55.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[56,1] == "1")
				BBS_Setting56.Items[1].Selected = true;
			else
				BBS_Setting56.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[57,1] == "1")
				BBS_Setting57.Items[1].Selected = true;
			else
				BBS_Setting57.Items[0].Selected = true;
			BBS_Setting58.Text = Globals.Globals.ValviNixBBSInfo[58,1];
			if(Globals.Globals.ValviNixBBSInfo[59,1] == "1")
				BBS_Setting59.Items[1].Selected = true;
			else
				BBS_Setting59.Items[0].Selected = true;
			BBS_Setting60.Text = Globals.Globals.ValviNixBBSInfo[60,1];
			if(Globals.Globals.ValviNixBBSInfo[61,1] == "1")
				BBS_Setting61.Items[1].Selected = true;
			else
				BBS_Setting61.Items[0].Selected = true;
			BBS_Setting62.Text = Globals.Globals.ValviNixBBSInfo[62,1];
			if(Globals.Globals.ValviNixBBSInfo[63,1] == "1")
				BBS_Setting63.Items[1].Selected = true;
			else
				BBS_Setting63.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[64,1] == "1")
				BBS_Setting64.Items[1].Selected = true;
			else
				BBS_Setting64.Items[0].Selected = true;
			BBS_Setting65.Text = Globals.Globals.ValviNixBBSInfo[65,1];
			// This drop-down uses the three-way index rule: "2" selects item 2, "1" selects item
			// 1, and anything else selects item 0.
			if(Globals.Globals.ValviNixBBSInfo[66,1] == "2")
				BBS_Setting66.Items[2].Selected = true;
			else if(Globals.Globals.ValviNixBBSInfo[66,1] == "1")
				BBS_Setting66.Items[1].Selected = true;
			else
				BBS_Setting66.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[67,1] == "1")
				BBS_Setting67.Items[1].Selected = true;
			else
				BBS_Setting67.Items[0].Selected = true;
			BBS_Setting68.Text = Globals.Globals.ValviNixBBSInfo[68,1];
			BBS_Setting69.Text = Globals.Globals.ValviNixBBSInfo[69,1];
			if(Globals.Globals.ValviNixBBSInfo[70,1] == "1")
				BBS_Setting70.Items[1].Selected = true;
			else
				BBS_Setting70.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[71,1] == "1")
				BBS_Setting71.Items[1].Selected = true;
			else
				BBS_Setting71.Items[0].Selected = true;
			if(Globals.Globals.ValviNixBBSInfo[72,1] == "1")
				BBS_Setting72.Items[1].Selected = true;
			else
				BBS_Setting72.Items[0].Selected = true;
			// Slot 73 is the last one shown here. Slots 74 to 100, which Submit_Click fills from
			// raw form fields, have no control in this class.
			BBS_Setting73.Text = Globals.Globals.ValviNixBBSInfo[73,1];
		}
		#endregion


		#region 更新论坛基本设置
		/// <summary>
		/// Rebuilds the complete settings record from the posted form and passes it to the data
		/// layer in one call. Every slot is written again, not just the ones that changed. Text
		/// values go through StripComma so they cannot add slots, and only a true result from the
		/// data layer leads to the confirmation redirect.
		/// </summary>
		private void Submit_Click(object sender, System.EventArgs e)
		{
			// Info fields are joined with ',' by position. Slot n must hold the value that
			// ShowValue reads from ValviNixBBSInfo[n,0]. Slot 5 comes from the raw form field
			// BBS_Info5 because this class has no control for it. If that field is absent, the
			// null concatenates as an empty string, so the slot count is unchanged.
			string CreateInfoString = StripComma(BBS_Info0.Text) + "," + StripComma(BBS_Info1.Text) + "," + StripComma(BBS_Info2.Text) + "," + StripComma(BBS_Info3.Text) + "," + StripComma(BBS_Info4.Text) + "," + StripComma(HttpContext.Current.Request.Form["BBS_Info5"]) + "," + StripComma(BBS_Info6.Text) + "," + StripComma(BBS_Info7.Text) + "," + StripComma(BBS_Info8.Text) + "," + StripComma(BBS_Info9.Text) + "," + StripComma(BBS_Info10.Text) + "," + StripComma(BBS_Info11.Text) + "," + StripComma(BBS_Info12.Text) + "," + StripComma(BBS_Info13.Text);
			// Collects settings 0 to 100. Every value except the last is followed by a comma,
			// which gives 101 comma-separated slots.
			StringBuilder stb = new StringBuilder();
			// From here on, the append order is the storage index. Slot n must correspond to
			// ValviNixBBSInfo[n,1] in ShowValue.
			stb.Append(BBS_Setting0.SelectedValue + ",");
			// The raw form field is null when it is not posted; concatenating null yields "", so
			// the slot stays in place as an empty value. This value is not passed through
			// StripComma.
			stb.Append(HttpContext.Current.Request.Form["BBS_Setting1"] + ",");
			// SelectedValue returns an empty string when nothing is selected, so an unset list
			// still produces an empty slot rather than shifting the later ones.
			stb.Append(BBS_Setting2.SelectedValue + ",");
			// Writes exactly 24 flags for slot 3, matching how ShowValue splits it. For example,
			// with items 0 and 2 checked the result is "1|0|1" followed by twenty-one more "|0".
			// The list must have at least 24 items, or Items[i] throws
			// ArgumentOutOfRangeException; items past index 23 are not saved.
			for(int i = 0; i < 24; i++)
			{
				// The first flag has no leading '|', so the slot splits back into exactly 24 parts
				// and not 25.
				if(i == 0)
				{
					if(BBS_Setting3.Items[i].Selected)
						stb.Append("1");
					else
						stb.Append("0");
				}
				else
				{
					if(BBS_Setting3.Items[i].Selected)
						stb.Append("|1");
					else
						stb.Append("|0");
				}
			}
			// The loop appends no comma of its own, so this closes slot 3 before slot 4 begins.
			stb.Append(",");
			// Free-text values go through StripComma because a typed comma would split one slot
			// into two and move every later value one index along.
			stb.Append(StripComma(BBS_Setting4.Text) + ",");
			stb.Append(BBS_Setting5.SelectedValue + ",");
			stb.Append(StripComma(BBS_Setting6.Text) + ",");
			stb.Append(StripComma(BBS_Setting7.Text) + ",");
			stb.Append(StripComma(BBS_Setting8.Text) + ",");
			stb.Append(BBS_Setting9.SelectedValue + ",");
			stb.Append(BBS_Setting10.SelectedValue + ",");
			stb.Append(BBS_Setting11.SelectedValue + ",");
			stb.Append(BBS_Setting12.SelectedValue + ",");
			stb.Append(BBS_Setting13.SelectedValue + ",");
			stb.Append(StripComma(BBS_Setting14.Text) + ",");
			// A drop-down's SelectedValue is saved here, which matches how ShowValue sets
			// BBS_Setting15 back by value.
			stb.Append(BBS_Setting15.SelectedValue + ",");
			stb.Append(BBS_Setting16.SelectedValue + ",");
			stb.Append(StripComma(BBS_Setting17.Text) + ",");
			stb.Append(BBS_Setting18.SelectedValue + ",");
			stb.Append(BBS_Setting19.SelectedValue + ",");
			stb.Append(StripComma(BBS_Setting20.Text) + ",");
			stb.Append(BBS_Setting21.SelectedValue + ",");
			stb.Append(StripComma(BBS_Setting22.Text) + ",");
			stb.Append(StripComma(BBS_Setting23.Text) + ",");
			stb.Append(StripComma(BBS_Setting24.Text) + ",");
			stb.Append(StripComma(BBS_Setting25.Text) + ",");
			stb.Append(BBS_Setting26.SelectedValue + ",");
			stb.Append(BBS_Setting27.SelectedValue + ",");
			stb.Append(BBS_Setting28.SelectedValue + ",");
			stb.Append(BBS_Setting29.SelectedValue + ",");
			stb.Append(StripComma(BBS_Setting30.Text) + ",");
			stb.Append(StripComma(BBS_Setting31.Text) + ",");
			stb.Append(StripComma(BBS_Setting32.Text) + ",");
			stb.Append(StripComma(BBS_Setting33.Text) + ",");
			stb.Append(StripComma(BBS_Setting34.Text) + ",");
			stb.Append(BBS_Setting35.SelectedValue + ",");
			stb.Append(StripComma(BBS_Setting36.Text) + ",");
			stb.Append(StripComma(BBS_Setting37.Text) + ",");
			stb.Append(StripComma(BBS_Setting38.Text) + ",");
			stb.Append(BBS_Setting39.SelectedValue + ",");
			stb.Append(BBS_Setting40.SelectedValue + ",");
			stb.Append(BBS_Setting41.SelectedValue + ",");
			stb.Append(BBS_Setting42.SelectedValue + ",");
			stb.Append(BBS_Setting43.SelectedValue + ",");
			stb.Append(BBS_Setting44.SelectedValue + ",");
			stb.Append(BBS_Setting45.SelectedValue + ",");
			stb.Append(StripComma(BBS_Setting46.Text) + ",");
			stb.Append(StripComma(BBS_Setting47.Text) + ",");
			stb.Append(StripComma(BBS_Setting48.Text) + ",");
			stb.Append(BBS_Setting49.SelectedValue + ",");
			stb.Append(StripComma(BBS_Setting50.Text) + ",");
			stb.Append(StripComma(BBS_Setting51.Text) + ",");
			stb.Append(StripComma(BBS_Setting52.Text) + ",");
			stb.Append(StripComma(BBS_Setting53.Text) + ",");
			// The six parts are joined in the same order that ShowValue reads DrawSetting[0] to
			// DrawSetting[5]. Commas are stripped from the text parts so the whole value stays
			// inside slot 54.
			string BBS_Draw = PicDrawSetting0.SelectedValue + "|" + StripComma(PicDrawSetting1.Text) + "|" + PicDrawSetting2.SelectedValue + "|" + PicDrawSetting3.SelectedValue + "|" + StripComma(PicDrawSetting4.Text) + "|" + StripComma(PicDrawSetting5.Text);
			stb.Append(BBS_Draw + ",");
			stb.Append(BBS_Setting55.SelectedValue + ",");
			stb.Append(BBS_Setting56.SelectedValue + ",");
			stb.Append(BBS_Setting57.SelectedValue + ",");
			stb.Append(StripComma(BBS_Setting58.Text) + ",");
			stb.Append(BBS_Setting59.SelectedValue + ",");
			stb.Append(StripComma(BBS_Setting60.Text) + ",");
			stb.Append(BBS_Setting61.SelectedValue + ",");
			stb.Append(StripComma(BBS_Setting62.Text) + ",");
			stb.Append(BBS_Setting63.SelectedValue + ",");
			stb.Append(BBS_Setting64.SelectedValue + ",");
			stb.Append(StripComma(BBS_Setting65.Text) + ",");
			stb.Append(BBS_Setting66.SelectedValue + ",");
			stb.Append(BBS_Setting67.SelectedValue + ",");
			stb.Append(StripComma(BBS_Setting68.Text) + ",");
			stb.Append(StripComma(BBS_Setting69.Text) + ",");
			stb.Append(BBS_Setting70.SelectedValue + ",");
			stb.Append(BBS_Setting71.SelectedValue + ",");
			stb.Append(BBS_Setting72.SelectedValue + ",");
			stb.Append(StripComma(BBS_Setting73.Text) + ",");
			// Slots 74 to 100 are read straight from the form. A field that is not posted becomes
			// an empty slot through StripComma, so the total stays at 101 slots whether or not the
			// skin provides those fields.
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting74"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting75"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting76"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting77"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting78"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting79"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting80"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting81"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting82"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting83"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting84"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting85"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting86"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting87"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting88"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting89"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting90"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting91"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting92"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting93"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting94"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting95"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting96"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting97"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting98"]) + ",");
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting99"]) + ",");
			// The final slot has no trailing comma, so the section does not end with an extra
			// empty slot.
			stb.Append(StripComma(HttpContext.Current.Request.Form["BBS_Setting100"]));
			string BBS_Copyright2 = BBS_Copyright.Text;
			string BBS_Stop2 = BBS_Stop.Text;
			string UpdataString = CreateInfoString.Replace("#", "") + "#" + stb.ToString().Replace("#", "") + "#" + BBS_Copyright2.Replace("#", "") + "#" + Globals.Globals.ValviNixBBSInfo.BBS_Regwords.Replace("#", "") + "#" + Globals.Globals.ValviNixBBSInfo.BBS_Upload.Replace("#", "") + "#" + BBS_Stop2.Replace("#", "");
			stb = null;
			Data.Admin.ValviNixBBSInfo BBSInfo = new Data.Admin.ValviNixBBSInfo();
			// The whole string goes to the data layer in a single call, and its bool result
			// decides what happens next.
			bool Result = BBSInfo.BBS_Setting(UpdataString);
			BBSInfo = null;
			// On success, Response.Redirect sends the browser to the message page with
			// MessageType=1 and a success text, ending the current response. On false, no message
			// is shown and the page renders again with the posted values.
			if(Result)
				HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=更新论坛基本信息成功！");
		}

		/// <summary>
		/// Keeps a text value inside one comma slot. Null, as from a missing form field, becomes
		/// "", and otherwise every comma is removed, so "1,000" becomes "1000". '#' is left in
		/// place here because it is removed later, when the sections are joined.
		/// </summary>
		private static string StripComma(string value)
		{
			return value == null ? "" : value.Replace(",", "");
		}
		#endregion
	}
}
