/*
 * Loads one board's advanced settings into a skinned admin form and saves the edited form back as
 * a single comma-separated string. CreateChildControls picks the skin file. InitializeSkin binds
 * each named control from that skin, then either fills the controls from the board's stored
 * setting array on the first request or, on postback, hooks the save button. ShowValue and
 * Submit_Click walk the same field positions, so adding, removing or reordering a field means
 * changing both methods and the skin together. The save passes the string, the ForumID query value
 * and a chosen scope to the admin data layer, then redirects to the message page when that call
 * reports success.
 */
namespace ValviNix.BBS.Controls.Admin
{
    using System;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    using ValviNix.BBS.Components;
    using ValviNix.BBS.Enum;

    /// <summary>
    /// Admin control that shows one board's advanced options and saves them back. The options live
    /// in one comma-separated string, read as the indexed array ValviNixForum.Forum_Setting.
    /// ShowValue (load) and Submit_Click (save) must agree on each index.
    /// </summary>
    public class ValviNix_ForumSetting : AdminBase
    {
        /// <summary>
        /// Each field holds the skin control whose ID matches its name, and the number in the name
        /// is the position of the value it edits in the setting string. Names ending in _0 to _8
        /// edit the nine '|' separated parts of positions 42 and 43. Positions 59 to 70 have no
        /// field here and are read from the raw post instead. SaveType is not part of the string;
        /// it picks the scope value passed with the save.
        /// </summary>
        private System.Web.UI.WebControls.RadioButtonList SaveType = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting0 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting1 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting2 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting3 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting4 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting5 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting6 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting7 = null;
        private System.Web.UI.WebControls.CheckBoxList Forum_Setting8 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting9 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting10 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting11 = null;
        private System.Web.UI.WebControls.DropDownList Forum_Setting12 = null;
        private System.Web.UI.WebControls.DropDownList Forum_Setting13 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting14 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting15 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting16 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting17 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting18 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting19 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting20 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting21 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting22 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting23 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting24 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting25 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting26 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting27 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting31 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting32 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting33 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting34 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting35 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting36 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting37 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting38 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting39 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting40 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting41 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting42_0 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting42_1 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting42_2 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting42_3 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting42_4 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting42_5 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting42_6 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting42_7 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting42_8 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting43_0 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting43_1 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting43_2 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting43_3 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting43_4 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting43_5 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting43_6 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting43_7 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting43_8 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting44 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting45 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting46 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting47 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting48 = null;
        private System.Web.UI.WebControls.DropDownList Forum_Setting49 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting50 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting51 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting52 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting53 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting54 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting55 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting56 = null;
        private System.Web.UI.WebControls.RadioButtonList Forum_Setting57 = null;
        private System.Web.UI.WebControls.TextBox Forum_Setting58 = null;
        private System.Web.UI.WebControls.Button Submit = null;

        /// <summary>
        /// Nested skin control whose DissertationName, DissertationPic and DissertationID
        /// properties supply positions 28, 29 and 30 of the saved string.
        /// </summary>
        private ValviNix_DissertationList MyValviNix_DissertationList = null;
        /// <summary>
        /// Default skin file, used only when no SkinFileName was assigned before the child controls
        /// are built.
        /// </summary>
        private string skinFileName = "ValviNix_ForumSetting.ascx";

        public ValviNix_ForumSetting()
        {
        }

        /// <summary>
        /// The skin file name has to be set before base.CreateChildControls runs. A SkinFileName
        /// assigned earlier is left as is, so another skin with the same control IDs can be used
        /// instead.
        /// </summary>
        protected override void CreateChildControls()
        {
            if (SkinFileName == null) SkinFileName = skinFileName;
            base.CreateChildControls();
        }

        /// <summary>
        /// Binds each field by control ID with a direct cast. If a control is missing from the
        /// skin, FindControl gives null and the first use of that field in ShowValue or
        /// Submit_Click throws NullReferenceException. If a control has a different type, the cast
        /// throws InvalidCastException here.
        /// </summary>
        protected override void InitializeSkin(Control skin)
        {
            SaveType = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("SaveType");
            Forum_Setting0 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting0");
            Forum_Setting1 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting1");
            Forum_Setting2 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting2");
            Forum_Setting3 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting3");
            Forum_Setting4 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting4");
            Forum_Setting5 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting5");
            Forum_Setting6 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting6");
            Forum_Setting7 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting7");
            Forum_Setting8 = (System.Web.UI.WebControls.CheckBoxList)skin.FindControl("Forum_Setting8");
            Forum_Setting9 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting9");
            Forum_Setting10 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting10");
            Forum_Setting11 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting11");
            Forum_Setting12 = (System.Web.UI.WebControls.DropDownList)skin.FindControl("Forum_Setting12");
            Forum_Setting13 = (System.Web.UI.WebControls.DropDownList)skin.FindControl("Forum_Setting13");
            Forum_Setting14 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting14");
            Forum_Setting15 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting15");
            Forum_Setting16 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting16");
            Forum_Setting17 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting17");
            Forum_Setting18 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting18");
            Forum_Setting19 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting19");
            Forum_Setting20 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting20");
            Forum_Setting21 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting21");
            Forum_Setting22 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting22");
            Forum_Setting23 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting23");
            Forum_Setting24 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting24");
            Forum_Setting25 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting25");
            Forum_Setting26 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting26");
            Forum_Setting27 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting27");
            Forum_Setting31 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting31");
            Forum_Setting32 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting32");
            Forum_Setting33 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting33");
            Forum_Setting34 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting34");
            Forum_Setting35 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting35");
            Forum_Setting36 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting36");
            Forum_Setting37 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting37");
            Forum_Setting38 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting38");
            Forum_Setting39 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting39");
            Forum_Setting40 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting40");
            Forum_Setting41 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting41");
            Forum_Setting42_0 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting42_0");
            Forum_Setting42_1 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting42_1");
            Forum_Setting42_2 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting42_2");
            Forum_Setting42_3 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting42_3");
            Forum_Setting42_4 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting42_4");
            Forum_Setting42_5 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting42_5");
            Forum_Setting42_6 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting42_6");
            Forum_Setting42_7 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting42_7");
            Forum_Setting42_8 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting42_8");
            Forum_Setting43_0 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting43_0");
            Forum_Setting43_1 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting43_1");
            Forum_Setting43_2 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting43_2");
            Forum_Setting43_3 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting43_3");
            Forum_Setting43_4 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting43_4");
            Forum_Setting43_5 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting43_5");
            Forum_Setting43_6 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting43_6");
            Forum_Setting43_7 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting43_7");
            Forum_Setting43_8 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting43_8");
            Forum_Setting44 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting44");
            Forum_Setting45 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting45");
            Forum_Setting46 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting46");
            Forum_Setting47 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting47");
            Forum_Setting48 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting48");
            Forum_Setting49 = (System.Web.UI.WebControls.DropDownList)skin.FindControl("Forum_Setting49");
            Forum_Setting50 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting50");
            Forum_Setting51 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting51");
            Forum_Setting52 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting52");
            Forum_Setting53 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting53");
            Forum_Setting54 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting54");
            Forum_Setting55 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting55");
            Forum_Setting56 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting56");
            Forum_Setting57 = (System.Web.UI.WebControls.RadioButtonList)skin.FindControl("Forum_Setting57");
            Forum_Setting58 = (System.Web.UI.WebControls.TextBox)skin.FindControl("Forum_Setting58");

            // Submit_Click reads three properties from this control, so the skin must contain it
            // under this ID.
            MyValviNix_DissertationList = (ValviNix_DissertationList)skin.FindControl("MyValviNix_DissertationList");
            Submit = (System.Web.UI.WebControls.Button)skin.FindControl("Submit");

            // On the first request the form is filled from storage. On postbacks the controls keep
            // the posted values, and ShowValue must not run again or it would overwrite the
            // admin's edits before the click handler reads them. The Click handler is attached
            // only on postback because only a postback can carry a button click.
            if (!Page.IsPostBack)
            {
                ShowValue();
            }
            else
            {
                Submit.Click += new EventHandler(Submit_Click);
            }
        }

        /// <summary>
        /// Copies each position of the current board's setting array into its control. Two-choice
        /// radio lists select item 1 for "1" and item 0 for anything else, so a missing or
        /// unexpected value shows as the first option. Text boxes take the raw string. The array
        /// needs at least 59 entries, and positions 42 and 43 need at least nine '|' parts each,
        /// otherwise indexing throws IndexOutOfRangeException.
        /// </summary>
        private void ShowValue()
        {
            // A new ForumContext supplies the board for this request; only the board object is
            // kept, and the context reference is dropped right after.
            ForumContext forumContext = new ForumContext();
            ValviNixForum valvinixForum = forumContext.ValviNixForum;
            forumContext = null;

            // With no board found, the request goes to the message page with MessageType=0.
            // Response.Redirect(string) ends the response by throwing ThreadAbortException, so the
            // lines below never run with a null board.
            if (valvinixForum == null) HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数，系统中暂时不存在你要查找的版面。");
            string[] Forum_Setting = valvinixForum.Forum_Setting;

            // For example, stored "1" selects the second item, while "0", an empty string or any
            // other text selects the first. Submit_Click writes back the selected item's value, so
            // the second item's value has to be "1" for the setting to reload the same way.
            if (Forum_Setting[0] == "1") ((ListControl)Forum_Setting0).Items[1].Selected = true; else ((ListControl)Forum_Setting0).Items[0].Selected = true;
            if (Forum_Setting[1] == "1") ((ListControl)Forum_Setting1).Items[1].Selected = true; else ((ListControl)Forum_Setting1).Items[0].Selected = true;
            if (Forum_Setting[2] == "1") ((ListControl)Forum_Setting2).Items[1].Selected = true; else ((ListControl)Forum_Setting2).Items[0].Selected = true;
            // Text positions are copied unchanged, and Submit_Click saves whatever the admin typed
            // exactly as entered.
            Forum_Setting3.Text = Forum_Setting[3];
            if (Forum_Setting[4] == "1") ((ListControl)Forum_Setting4).Items[1].Selected = true; else ((ListControl)Forum_Setting4).Items[0].Selected = true;
            if (Forum_Setting[5] == "1") ((ListControl)Forum_Setting5).Items[1].Selected = true; else ((ListControl)Forum_Setting5).Items[0].Selected = true;
            if (Forum_Setting[6] == "1") ((ListControl)Forum_Setting6).Items[1].Selected = true; else ((ListControl)Forum_Setting6).Items[0].Selected = true;
            // Three-way list: "2" selects item 2, "1" selects item 1, and anything else selects
            // item 0.
            if (Forum_Setting[7] == "2") ((ListControl)Forum_Setting7).Items[2].Selected = true;
            else if (Forum_Setting[7] == "1") ((ListControl)Forum_Setting7).Items[1].Selected = true;
            else ((ListControl)Forum_Setting7).Items[0].Selected = true;
            // Position 8 is a '|' separated list of 0/1 flags, one per check box in order. For
            // example, "1|0|1" checks the first and third boxes and leaves the second unchanged.
            // The loop runs over the stored parts, so more parts than check box items makes
            // Items[i] throw ArgumentOutOfRangeException.
            string[] Forum_Setting8Values = Forum_Setting[8].Split(new char[] { '|' });
            for (int i = 0; i < Forum_Setting8Values.Length; i++) if (Forum_Setting8Values[i] == "1") ((ListControl)Forum_Setting8).Items[i].Selected = true;
            Forum_Setting8Values = null;
            Forum_Setting9.Text = Forum_Setting[9];
            Forum_Setting10.Text = Forum_Setting[10];
            Forum_Setting11.Text = Forum_Setting[11];

            // The stored value selects an item by position, not by value lookup. Submit_Click
            // saves SelectedValue, so the setting only round-trips if item k's value is the string
            // in case k; for example, "15" must be item 2. A value outside these seven leaves the
            // drop-down's own default selection.
            switch (Forum_Setting[12])
            {
                case "0":
                    ((ListControl)Forum_Setting12).Items[0].Selected = true;
                    break;
                case "5":
                    ((ListControl)Forum_Setting12).Items[1].Selected = true;
                    break;
                case "15":
                    ((ListControl)Forum_Setting12).Items[2].Selected = true;
                    break;
                case "30":
                    ((ListControl)Forum_Setting12).Items[3].Selected = true;
                    break;
                case "60":
                    ((ListControl)Forum_Setting12).Items[4].Selected = true;
                    break;
                case "120":
                    ((ListControl)Forum_Setting12).Items[5].Selected = true;
                    break;
                case "180":
                    ((ListControl)Forum_Setting12).Items[6].Selected = true;
                    break;
            }
            // Same mapping for "0" to "5", where the stored value equals the item index; any other
            // value selects nothing here.
            switch (Forum_Setting[13])
            {
                case "0":
                    ((ListControl)Forum_Setting13).Items[0].Selected = true;
                    break;
                case "1":
                    ((ListControl)Forum_Setting13).Items[1].Selected = true;
                    break;
                case "2":
                    ((ListControl)Forum_Setting13).Items[2].Selected = true;
                    break;
                case "3":
                    ((ListControl)Forum_Setting13).Items[3].Selected = true;
                    break;
                case "4":
                    ((ListControl)Forum_Setting13).Items[4].Selected = true;
                    break;
                case "5":
                    ((ListControl)Forum_Setting13).Items[5].Selected = true;
                    break;
            }
            Forum_Setting14.Text = Forum_Setting[14];
            if (Forum_Setting[15] == "1") ((ListControl)Forum_Setting15).Items[1].Selected = true; else ((ListControl)Forum_Setting15).Items[0].Selected = true;
            Forum_Setting16.Text = Forum_Setting[16];
            if (Forum_Setting[17] == "1") ((ListControl)Forum_Setting17).Items[1].Selected = true; else ((ListControl)Forum_Setting17).Items[0].Selected = true;
            if (Forum_Setting[18] == "1") ((ListControl)Forum_Setting18).Items[1].Selected = true; else ((ListControl)Forum_Setting18).Items[0].Selected = true;
            if (Forum_Setting[19] == "1") ((ListControl)Forum_Setting19).Items[1].Selected = true; else ((ListControl)Forum_Setting19).Items[0].Selected = true;
            Forum_Setting20.Text = Forum_Setting[20];
            Forum_Setting21.Text = Forum_Setting[21];
            Forum_Setting22.Text = Forum_Setting[22];
            Forum_Setting23.Text = Forum_Setting[23];
            Forum_Setting24.Text = Forum_Setting[24];
            Forum_Setting25.Text = Forum_Setting[25];
            Forum_Setting26.Text = Forum_Setting[26];
            // Stored "3" selects item 2 and "2" selects item 1, so here the stored value is one
            // higher than the item position. Anything else, including "1", shows item 0.
            if (Forum_Setting[27] == "3") ((ListControl)Forum_Setting27).Items[2].Selected = true;
            else if (Forum_Setting[27] == "2") ((ListControl)Forum_Setting27).Items[1].Selected = true;
            else ((ListControl)Forum_Setting27).Items[0].Selected = true;
            // Indexes 28 to 30 are not shown in this form. On save they are filled from
            // MyValviNix_DissertationList.
            if (Forum_Setting[31] == "1") ((ListControl)Forum_Setting31).Items[1].Selected = true; else ((ListControl)Forum_Setting31).Items[0].Selected = true;
            if (Forum_Setting[32] == "1") ((ListControl)Forum_Setting32).Items[1].Selected = true; else ((ListControl)Forum_Setting32).Items[0].Selected = true;
            if (Forum_Setting[33] == "1") ((ListControl)Forum_Setting33).Items[1].Selected = true; else ((ListControl)Forum_Setting33).Items[0].Selected = true;
            if (Forum_Setting[34] == "1") ((ListControl)Forum_Setting34).Items[1].Selected = true; else ((ListControl)Forum_Setting34).Items[0].Selected = true;
            if (Forum_Setting[35] == "1") ((ListControl)Forum_Setting35).Items[1].Selected = true; else ((ListControl)Forum_Setting35).Items[0].Selected = true;
            if (Forum_Setting[36] == "1") ((ListControl)Forum_Setting36).Items[1].Selected = true; else ((ListControl)Forum_Setting36).Items[0].Selected = true;
            if (Forum_Setting[37] == "1") ((ListControl)Forum_Setting37).Items[1].Selected = true; else ((ListControl)Forum_Setting37).Items[0].Selected = true;
            if (Forum_Setting[38] == "1") ((ListControl)Forum_Setting38).Items[1].Selected = true; else ((ListControl)Forum_Setting38).Items[0].Selected = true;
            if (Forum_Setting[39] == "1") ((ListControl)Forum_Setting39).Items[1].Selected = true; else ((ListControl)Forum_Setting39).Items[0].Selected = true;
            if (Forum_Setting[40] == "1") ((ListControl)Forum_Setting40).Items[1].Selected = true; else ((ListControl)Forum_Setting40).Items[0].Selected = true;
            Forum_Setting41.Text = Forum_Setting[41];
            // Position 42 is nine '|' separated texts, one per box from 42_0 to 42_8; Submit_Click
            // rebuilds it with eight '|' separators. Fewer than nine parts makes the indexing
            // throw IndexOutOfRangeException. Extra parts are ignored here and are gone after the
            // next save.
            string[] Forum_Setting42 = Forum_Setting[42].Split(new char[] { '|' });
            Forum_Setting42_0.Text = Forum_Setting42[0];
            Forum_Setting42_1.Text = Forum_Setting42[1];
            Forum_Setting42_2.Text = Forum_Setting42[2];
            Forum_Setting42_3.Text = Forum_Setting42[3];
            Forum_Setting42_4.Text = Forum_Setting42[4];
            Forum_Setting42_5.Text = Forum_Setting42[5];
            Forum_Setting42_6.Text = Forum_Setting42[6];
            Forum_Setting42_7.Text = Forum_Setting42[7];
            Forum_Setting42_8.Text = Forum_Setting42[8];
            Forum_Setting42 = null;
            // Same nine-part layout as position 42, feeding the boxes 43_0 to 43_8.
            string[] Forum_Setting43 = Forum_Setting[43].Split(new char[] { '|' });
            Forum_Setting43_0.Text = Forum_Setting43[0];
            Forum_Setting43_1.Text = Forum_Setting43[1];
            Forum_Setting43_2.Text = Forum_Setting43[2];
            Forum_Setting43_3.Text = Forum_Setting43[3];
            Forum_Setting43_4.Text = Forum_Setting43[4];
            Forum_Setting43_5.Text = Forum_Setting43[5];
            Forum_Setting43_6.Text = Forum_Setting43[6];
            Forum_Setting43_7.Text = Forum_Setting43[7];
            Forum_Setting43_8.Text = Forum_Setting43[8];
            Forum_Setting43 = null;
            if (Forum_Setting[44] == "1") ((ListControl)Forum_Setting44).Items[1].Selected = true; else ((ListControl)Forum_Setting44).Items[0].Selected = true;
            Forum_Setting45.Text = Forum_Setting[45];
            Forum_Setting46.Text = Forum_Setting[46];
            Forum_Setting47.Text = Forum_Setting[47];
            if (Forum_Setting[48] == "1") ((ListControl)Forum_Setting48).Items[1].Selected = true; else ((ListControl)Forum_Setting48).Items[0].Selected = true;

            // Item k must hold the value in case k for a saved choice to reload; for example,
            // stored "360" selects item 4. An unlisted value leaves the default selection.
            switch (Forum_Setting[49])
            {
                case "0":
                    ((ListControl)Forum_Setting49).Items[0].Selected = true;
                    break;
                case "10":
                    ((ListControl)Forum_Setting49).Items[1].Selected = true;
                    break;
                case "30":
                    ((ListControl)Forum_Setting49).Items[2].Selected = true;
                    break;
                case "60":
                    ((ListControl)Forum_Setting49).Items[3].Selected = true;
                    break;
                case "360":
                    ((ListControl)Forum_Setting49).Items[4].Selected = true;
                    break;
                case "720":
                    ((ListControl)Forum_Setting49).Items[5].Selected = true;
                    break;
                case "1440":
                    ((ListControl)Forum_Setting49).Items[6].Selected = true;
                    break;
                case "2880":
                    ((ListControl)Forum_Setting49).Items[7].Selected = true;
                    break;
            }
            Forum_Setting50.Text = Forum_Setting[50];
            if (Forum_Setting[51] == "1") ((ListControl)Forum_Setting51).Items[1].Selected = true; else ((ListControl)Forum_Setting51).Items[0].Selected = true;
            Forum_Setting52.Text = Forum_Setting[52];
            if (Forum_Setting[53] == "1") ((ListControl)Forum_Setting53).Items[1].Selected = true; else ((ListControl)Forum_Setting53).Items[0].Selected = true;
            Forum_Setting54.Text = Forum_Setting[54];
            if (Forum_Setting[55] == "1") ((ListControl)Forum_Setting55).Items[1].Selected = true; else ((ListControl)Forum_Setting55).Items[0].Selected = true;
            if (Forum_Setting[56] == "1") ((ListControl)Forum_Setting56).Items[1].Selected = true; else ((ListControl)Forum_Setting56).Items[0].Selected = true;
            if (Forum_Setting[57] == "1") ((ListControl)Forum_Setting57).Items[1].Selected = true; else ((ListControl)Forum_Setting57).Items[0].Selected = true;
            Forum_Setting58.Text = Forum_Setting[58];
            Forum_Setting = null;

            valvinixForum = null;
        }

        /// <summary>
        /// Rebuilds the whole setting string from the form in position order 0 to 70 and saves it.
        /// The board lookup only confirms the current board exists; the stored array is not read.
        /// Every position, including those the form does not display, therefore comes from the
        /// posted controls or request fields.
        /// </summary>
        private void Submit_Click(object sender, System.EventArgs e)
        {
            ForumContext forumContext = new ForumContext();
            ValviNixForum valvinixForum = forumContext.ValviNixForum;
            forumContext = null;

            // Same existence check as in ShowValue; the redirect ends the request before anything
            // is saved.
            if (valvinixForum == null) HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数，系统中暂时不存在你要查找的版面。");
            valvinixForum = null;
            // Each value is followed by a comma, so its place in this sequence is its index when
            // the string is split on commas again. A text value containing ',' adds an extra part
            // and shifts every later position on the next load. A '|' inside the parts of
            // positions 8, 42 or 43 does the same within that position.
            StringBuilder Forum_Setting = new System.Text.StringBuilder();
            // A RadioButtonList with nothing selected returns an empty SelectedValue. That is
            // stored as an empty field and reloads as the first item.
            Forum_Setting.Append(((ListControl)Forum_Setting0).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting1).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting2).SelectedValue + ",");
            Forum_Setting.Append(Forum_Setting3.Text + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting4).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting5).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting6).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting7).SelectedValue + ",");
            // Always writes exactly 24 flags joined by '|', the first without a leading separator.
            // For example, boxes 0 and 2 checked gives "1|0|1" followed by 21 more "|0". The check
            // list therefore needs at least 24 items, or Items[i] throws
            // ArgumentOutOfRangeException, and items past the 24th are not saved.
            for (int i = 0; i < 24; i++)
            {
                if (i == 0)
                {
                    if (((ListControl)Forum_Setting8).Items[i].Selected) Forum_Setting.Append("1");
                    else Forum_Setting.Append("0");
                }
                else
                {
                    if (((ListControl)Forum_Setting8).Items[i].Selected) Forum_Setting.Append("|1");
                    else Forum_Setting.Append("|0");
                }
            }
            // Closes position 8, since the loop itself adds no trailing comma.
            Forum_Setting.Append(",");
            Forum_Setting.Append(Forum_Setting9.Text + ",");
            Forum_Setting.Append(Forum_Setting10.Text + ",");
            Forum_Setting.Append(Forum_Setting11.Text + ",");
            // Drop-down positions save the selected item's value. The item values have to be the
            // strings ShowValue matches, such as "15" for item 2 of position 12.
            Forum_Setting.Append(((ListControl)Forum_Setting12).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting13).SelectedValue + ",");
            Forum_Setting.Append(Forum_Setting14.Text + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting15).SelectedValue + ",");
            Forum_Setting.Append(Forum_Setting16.Text + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting17).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting18).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting19).SelectedValue + ",");
            Forum_Setting.Append(Forum_Setting20.Text + ",");
            Forum_Setting.Append(Forum_Setting21.Text + ",");
            Forum_Setting.Append(Forum_Setting22.Text + ",");
            Forum_Setting.Append(Forum_Setting23.Text + ",");
            Forum_Setting.Append(Forum_Setting24.Text + ",");
            Forum_Setting.Append(Forum_Setting25.Text + ",");
            Forum_Setting.Append(Forum_Setting26.Text + ",");
            // The selected item's value is stored as is; on reload, ShowValue recognises only "2"
            // and "3" as anything other than the first item.
            Forum_Setting.Append(((ListControl)Forum_Setting27).SelectedValue + ",");
            // Positions 28 to 30 come from the nested list control in name, picture, ID order, not
            // from the form fields ShowValue fills.
            Forum_Setting.Append(MyValviNix_DissertationList.DissertationName + ",");
            Forum_Setting.Append(MyValviNix_DissertationList.DissertationPic + ",");
            Forum_Setting.Append(MyValviNix_DissertationList.DissertationID + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting31).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting32).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting33).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting34).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting35).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting36).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting37).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting38).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting39).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting40).SelectedValue + ",");
            Forum_Setting.Append(Forum_Setting41.Text + ",");
            // Position 42 is rebuilt as nine texts with '|' between them and a comma only after
            // the ninth, matching the split in ShowValue.
            Forum_Setting.Append(Forum_Setting42_0.Text + "|");
            Forum_Setting.Append(Forum_Setting42_1.Text + "|");
            Forum_Setting.Append(Forum_Setting42_2.Text + "|");
            Forum_Setting.Append(Forum_Setting42_3.Text + "|");
            Forum_Setting.Append(Forum_Setting42_4.Text + "|");
            Forum_Setting.Append(Forum_Setting42_5.Text + "|");
            Forum_Setting.Append(Forum_Setting42_6.Text + "|");
            Forum_Setting.Append(Forum_Setting42_7.Text + "|");
            Forum_Setting.Append(Forum_Setting42_8.Text + ",");
            Forum_Setting.Append(Forum_Setting43_0.Text + "|");
            Forum_Setting.Append(Forum_Setting43_1.Text + "|");
            Forum_Setting.Append(Forum_Setting43_2.Text + "|");
            Forum_Setting.Append(Forum_Setting43_3.Text + "|");
            Forum_Setting.Append(Forum_Setting43_4.Text + "|");
            Forum_Setting.Append(Forum_Setting43_5.Text + "|");
            Forum_Setting.Append(Forum_Setting43_6.Text + "|");
            Forum_Setting.Append(Forum_Setting43_7.Text + "|");
            Forum_Setting.Append(Forum_Setting43_8.Text + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting44).SelectedValue + ",");
            Forum_Setting.Append(Forum_Setting45.Text + ",");
            Forum_Setting.Append(Forum_Setting46.Text + ",");
            Forum_Setting.Append(Forum_Setting47.Text + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting48).SelectedValue + ",");
            // Position 49 stores its selected value; for example, "1440" when item 6 is chosen,
            // which ShowValue maps back to item 6.
            Forum_Setting.Append(((ListControl)Forum_Setting49).SelectedValue + ",");
            Forum_Setting.Append(Forum_Setting50.Text + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting51).SelectedValue + ",");
            Forum_Setting.Append(Forum_Setting52.Text + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting53).SelectedValue + ",");
            Forum_Setting.Append(Forum_Setting54.Text + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting55).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting56).SelectedValue + ",");
            Forum_Setting.Append(((ListControl)Forum_Setting57).SelectedValue + ",");
            Forum_Setting.Append(Forum_Setting58.Text + ",");
            // Positions 59 to 70 are read directly from posted inputs named Forum_Setting59 to
            // Forum_Setting70, not from server controls, and ShowValue never sets them. An input
            // absent from the post gives null, which concatenates as an empty string and leaves an
            // empty field.
            Forum_Setting.Append(HttpContext.Current.Request.Form["Forum_Setting59"] + ",");
            Forum_Setting.Append(HttpContext.Current.Request.Form["Forum_Setting60"] + ",");
            Forum_Setting.Append(HttpContext.Current.Request.Form["Forum_Setting61"] + ",");
            Forum_Setting.Append(HttpContext.Current.Request.Form["Forum_Setting62"] + ",");
            Forum_Setting.Append(HttpContext.Current.Request.Form["Forum_Setting63"] + ",");
            Forum_Setting.Append(HttpContext.Current.Request.Form["Forum_Setting64"] + ",");
            Forum_Setting.Append(HttpContext.Current.Request.Form["Forum_Setting65"] + ",");
            Forum_Setting.Append(HttpContext.Current.Request.Form["Forum_Setting66"] + ",");
            Forum_Setting.Append(HttpContext.Current.Request.Form["Forum_Setting67"] + ",");
            Forum_Setting.Append(HttpContext.Current.Request.Form["Forum_Setting68"] + ",");
            Forum_Setting.Append(HttpContext.Current.Request.Form["Forum_Setting69"] + ",");
            // The last position gets no trailing comma, so the string has 71 comma-separated
            // fields, positions 0 to 70.
            Forum_Setting.Append(HttpContext.Current.Request.Form["Forum_Setting70"]);

            // Current is kept when SaveType has no selection or a value other than "0" to "4"; the
            // switch below otherwise picks the matching SaveType member to pass with the string.
            ValviNix.BBS.Enum.SaveType saveType = ValviNix.BBS.Enum.SaveType.Current;

            switch (((ListControl)SaveType).SelectedValue)
            {
                case "0":
                    saveType = ValviNix.BBS.Enum.SaveType.Current;
                    break;
                case "1":
                    saveType = ValviNix.BBS.Enum.SaveType.All;
                    break;
                case "2":
                    saveType = ValviNix.BBS.Enum.SaveType.SameChild;
                    break;
                case "3":
                    saveType = ValviNix.BBS.Enum.SaveType.SameClass;
                    break;
                case "4":
                    saveType = ValviNix.BBS.Enum.SaveType.AllSame;
                    break;
            }

            // The target board ID comes from the ForumID query value. Convert.ToInt32 returns 0
            // when the value is missing and throws FormatException when it is not a number.
            ValviNix.BBS.Data.Admin.ValviNixForum valvinixForum_Data = new ValviNix.BBS.Data.Admin.ValviNixForum();
            bool booReturn = valvinixForum_Data.Forum_Setting(Forum_Setting.ToString(), System.Convert.ToInt32(HttpContext.Current.Request.QueryString["ForumID"]), saveType);
            valvinixForum_Data = null;
            Forum_Setting = null;
            // Only a true result redirects to the message page with MessageType=1. On false the
            // handler returns and the page renders again, with the posted values still in the
            // controls.
            if (booReturn) HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=成功对版面进行高级设置！");
        }
    }
}
