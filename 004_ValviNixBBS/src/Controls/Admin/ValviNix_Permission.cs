/*
 * Drives one admin editor for a fixed list of forum permission settings, used in one of four modes
 * set through PermissionMode: a user group, a user grade within a group, a group inside one forum,
 * or one user inside one forum. During skin setup, InitializeSkin checks the request for that mode
 * and hides the control when the action or parameters do not fit. It then binds the skin's
 * controls, calls ShowText and then ShowValue to fill the page from a comma-separated settings
 * string, and wires the Submit button. On submit, Submit_Click joins the controls back into one
 * comma-separated string in the same index order and passes it to the data method for the current
 * mode. Bad input and success both end in a redirect to the message page.
 */
namespace ValviNix.BBS.Controls.Admin
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Text;
	using ValviNix.BBS.Components;
	using ValviNix.BBS.Globals;
	using Per = ValviNix.BBS.Enum.PermissionMode;
	using Action = ValviNix.BBS.Enum.ActionType;
	using Spel = ValviNix.BBS.Enum.SpecilType;

	/// <summary>
	/// Admin control whose behaviour branches on permissionMode throughout. InitializeSkin,
	/// ShowText, ShowValue and Submit_Click each switch on the same mode, so a new mode needs a
	/// case in all four.
	/// </summary>
	public class ValviNix_Permission : AdminBase
	{
        #region Properties
        /// <summary>
        /// Write-only. The host page sets it before the skin is built; otherwise the control stays
        /// in Group mode from the field default.
        /// </summary>
        public ValviNix.BBS.Enum.PermissionMode PermissionMode
        {
            set { this.permissionMode = value; }
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// Taken from HttpContext.Current when the control is constructed, so it is the request of
        /// the page that created this instance. The methods below read both this field and
        /// HttpContext.Current.Request directly.
        /// </summary>
        HttpRequest Request = HttpContext.Current.Request;
        /// <summary>
        /// Default skin, used by CreateChildControls only when the host has not set SkinFileName.
        /// </summary>
        private string skinFileName="ValviNix_Permission.ascx";
        /// <summary>
        /// Group is the mode used when the host never assigns PermissionMode.
        /// </summary>
        private Per permissionMode = Per.Group;

        /// <summary>
        /// The number in each UserGroupSetting name is its index in the comma-separated settings
        /// string. ShowValue reads index N into UserGroupSettingN, and Submit_Click writes
        /// UserGroupSettingN back at position N. Radio lists hold on/off values; the TextBox fields
        /// (8, 10, 11, 12, 44, 45, 46, 48 and 52) carry free text. All stay null until
        /// InitializeSkin finds them in the skin.
        /// </summary>
        private RadioButtonList UserGroupSetting0 = null;
        private RadioButtonList UserGroupSetting1 = null;
        private RadioButtonList UserGroupSetting2 = null;
        private RadioButtonList UserGroupSetting3 = null;
        private RadioButtonList UserGroupSetting4 = null;
        private RadioButtonList UserGroupSetting5 = null;
        private RadioButtonList UserGroupSetting6 = null;
        private RadioButtonList UserGroupSetting7 = null;
        private TextBox UserGroupSetting8 = null;
        private RadioButtonList UserGroupSetting9 = null;
        private TextBox UserGroupSetting10 = null;
        private TextBox UserGroupSetting11 = null;
        private TextBox UserGroupSetting12 = null;
        private RadioButtonList UserGroupSetting13 = null;
        private RadioButtonList UserGroupSetting14 = null;
        private RadioButtonList UserGroupSetting15 = null;
        private RadioButtonList UserGroupSetting16 = null;
        private RadioButtonList UserGroupSetting17 = null;
        private RadioButtonList UserGroupSetting18 = null;
        private RadioButtonList UserGroupSetting19 = null;
        private RadioButtonList UserGroupSetting20 = null;
        private RadioButtonList UserGroupSetting21 = null;
        private RadioButtonList UserGroupSetting22 = null;
        private RadioButtonList UserGroupSetting23 = null;
        private RadioButtonList UserGroupSetting24 = null;
        private RadioButtonList UserGroupSetting25 = null;
        private RadioButtonList UserGroupSetting26 = null;
        private RadioButtonList UserGroupSetting27 = null;
        private RadioButtonList UserGroupSetting28 = null;
        private RadioButtonList UserGroupSetting29 = null;
        private RadioButtonList UserGroupSetting30 = null;
        private RadioButtonList UserGroupSetting31 = null;
        private RadioButtonList UserGroupSetting32 = null;
        private RadioButtonList UserGroupSetting33 = null;
        private RadioButtonList UserGroupSetting34 = null;
        private RadioButtonList UserGroupSetting35 = null;
        private RadioButtonList UserGroupSetting36 = null;
        private RadioButtonList UserGroupSetting37 = null;
        private RadioButtonList UserGroupSetting38 = null;
        private RadioButtonList UserGroupSetting39 = null;
        private RadioButtonList UserGroupSetting40 = null;
        private RadioButtonList UserGroupSetting41 = null;
        private RadioButtonList UserGroupSetting42 = null;
        private RadioButtonList UserGroupSetting43 = null;
        private TextBox UserGroupSetting44 = null;
        private TextBox UserGroupSetting45 = null;
        private TextBox UserGroupSetting46 = null;
        private RadioButtonList UserGroupSetting47 = null;
        private TextBox UserGroupSetting48 = null;
        private RadioButtonList UserGroupSetting49 = null;
        private RadioButtonList UserGroupSetting50 = null;
        private RadioButtonList UserGroupSetting51 = null;
        private TextBox UserGroupSetting52 = null;
        private RadioButtonList UserGroupSetting53 = null;

        /// <summary>
        /// Its Click handler is attached only on postback, in InitializeSkin.
        /// </summary>
        private Button Submit = null;
        /// <summary>
        /// Two-item list. Item 1 selected means the settings are stored as custom settings; item 0
        /// means the group defaults are in use. Submit_Click turns it into the isCustom flag for
        /// the Grade, Forum and User modes.
        /// </summary>
        private RadioButtonList IsCustom = null;

        /// <summary>
        /// Heading literal that ShowText fills from a template. In User mode, ShowValue completes
        /// it afterwards.
        /// </summary>
        private Literal LitUserGroupName = null;
        private Label GroupNameText = null;
        private TextBox UserGroupName = null;
        private Label GroupPicText = null;
        private TextBox UserGroupPic = null;
        #endregion

        #region Page
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Applies the default skin name only when none was set, then lets the base class load the
        /// skin, which leads to InitializeSkin.
        /// </summary>
        protected override void CreateChildControls()
        {
            if(this.SkinFileName==null) this.SkinFileName=this.skinFileName;
            base.CreateChildControls();
        }

        /// <summary>
        /// Runs while the skin is loaded. It validates the request for the current mode and
        /// redirects to the message page on bad parameters. It hides the control when the action
        /// does not fit the mode. Otherwise it binds the controls and either shows the stored
        /// values (first load) or wires Submit (postback). Response.Redirect with one argument ends
        /// the request, so code after a failed check is not reached.
        /// </summary>
        protected override void InitializeSkin(Control skin)
        {
            // Stays true unless a mode branch hides the control. While false, no controls are
            // bound and nothing further happens on this request.
            bool showSettings=true;

            switch(permissionMode)
            {
                // Group mode serves two actions. Edit needs a valid UserGroupID in the query
                // string. Add needs nothing extra. Any other action hides the control.
                case Per.Group:
                    if(ValviNix.BBS.Globals.Admin.ActionType()==Action.Edit)
                    {
                        // The ID must be present, non-empty and pass ValviNixIsInteger. The later
                        // int.Parse calls on UserGroupID depend on this check having passed.
                        if(HttpContext.Current.Request.QueryString["UserGroupID"]==null || HttpContext.Current.Request.QueryString["UserGroupID"]=="" || !ValviNix.Config.Config.ValviNixIsInteger(HttpContext.Current.Request.QueryString["UserGroupID"]))
                        {
                            HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
                        }
                    }
                    else if(ValviNix.BBS.Globals.Admin.ActionType()==Action.Add)
                    {
                        // Add starts from an empty group, so no ID is required here. ShowValue
                        // loads the starting values from a fixed collection entry instead.
                        this.Visible=true;
                        showSettings=true;
                    }
                    else
                    {
                        this.Visible=false;
                        showSettings=false;
                    }
                    break;
                // Grade mode works only for the Edit action, and needs the same integer
                // UserGroupID check as Group Edit.
                case Per.Grade:
                    if(ValviNix.BBS.Globals.Admin.ActionType()!=Action.Edit)
                    {
                        this.Visible=false;
                        showSettings=false;
                    }
                    else
                    {
                        if(HttpContext.Current.Request.QueryString["UserGroupID"]==null || HttpContext.Current.Request.QueryString["UserGroupID"]=="" || !ValviNix.Config.Config.ValviNixIsInteger(HttpContext.Current.Request.QueryString["UserGroupID"]))
                        {
                            HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
                        }
                    }
                    break;
                // Forum mode takes its IDs from posted form fields, not the query string, so it is
                // active only on postback. A plain GET hides the control.
                case Per.Forum:
                    if(Page.IsPostBack)
                    {
                        // Both UserGroupID and ForumID must be present and pass the integer check.
                        // ShowText, ShowValue and Submit_Click all call int.Parse on these form
                        // values.
                        if(Request.Form["UserGroupID"]==null || Request.Form["UserGroupID"]=="" || !ValviNix.Config.Config.ValviNixIsInteger(Request.Form["UserGroupID"]) ||
                           Request.Form["ForumID"]==null || Request.Form["ForumID"]=="" || !ValviNix.Config.Config.ValviNixIsInteger(Request.Form["ForumID"]))
                        {
                            HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
                        }
                    }
                    else
                    {
                        // Hidden on first load, so the first-load branch further down never runs
                        // for Forum mode.
                        this.Visible=false;
                        showSettings=false;
                    }
                    break;
                // User mode requires the Set action and valid integer UserID and ForumID values in
                // the query string. The forum must also exist.
                case Per.User:
                    if(ValviNix.BBS.Globals.Admin.ActionType()==Action.Set)
                    {
                        if(HttpContext.Current.Request.QueryString["UserID"]==null || HttpContext.Current.Request.QueryString["UserID"]=="" || !ValviNix.Config.Config.ValviNixIsInteger(HttpContext.Current.Request.QueryString["UserID"]) ||
                            HttpContext.Current.Request.QueryString["ForumID"]==null || HttpContext.Current.Request.QueryString["ForumID"]=="" || !ValviNix.Config.Config.ValviNixIsInteger(HttpContext.Current.Request.QueryString["ForumID"]))
                        {
                            HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
                        }
                        // Runs only after the integer checks, because a failed check has already
                        // ended the request by redirect, so int.Parse gets a checked value here.
                        if(ValviNix.BBS.Components.ForumContext.ForumIsNull(int.Parse(HttpContext.Current.Request.QueryString["ForumID"])))
                        {
                            HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数，系统中暂时不存在你要查找的版面。");
                        }
                    }
                    else
                    {
                        this.Visible=false;
                        showSettings=false;
                    }
                    break;
            }
            // Each cast below assumes the skin declares a control with that ID and type. A missing
            // ID gives null, and the first member access on it throws.
            if(showSettings)
            {
                // The casts must match the field types. A skin whose UserGroupSettingN is a
                // different control type than the field throws InvalidCastException here.
                UserGroupSetting0 = (RadioButtonList)skin.FindControl("UserGroupSetting0");
                UserGroupSetting1 = (RadioButtonList)skin.FindControl("UserGroupSetting1");
                UserGroupSetting2 = (RadioButtonList)skin.FindControl("UserGroupSetting2");
                UserGroupSetting3 = (RadioButtonList)skin.FindControl("UserGroupSetting3");
                UserGroupSetting4 = (RadioButtonList)skin.FindControl("UserGroupSetting4");
                UserGroupSetting5 = (RadioButtonList)skin.FindControl("UserGroupSetting5");
                UserGroupSetting6 = (RadioButtonList)skin.FindControl("UserGroupSetting6");
                UserGroupSetting7 = (RadioButtonList)skin.FindControl("UserGroupSetting7");
                UserGroupSetting8 = (TextBox)skin.FindControl("UserGroupSetting8");
                UserGroupSetting9 = (RadioButtonList)skin.FindControl("UserGroupSetting9");
                UserGroupSetting10 = (TextBox)skin.FindControl("UserGroupSetting10");
                UserGroupSetting11 = (TextBox)skin.FindControl("UserGroupSetting11");
                UserGroupSetting12 = (TextBox)skin.FindControl("UserGroupSetting12");
                UserGroupSetting13 = (RadioButtonList)skin.FindControl("UserGroupSetting13");
                UserGroupSetting14 = (RadioButtonList)skin.FindControl("UserGroupSetting14");
                UserGroupSetting15 = (RadioButtonList)skin.FindControl("UserGroupSetting15");
                UserGroupSetting16 = (RadioButtonList)skin.FindControl("UserGroupSetting16");
                UserGroupSetting17 = (RadioButtonList)skin.FindControl("UserGroupSetting17");
                UserGroupSetting18 = (RadioButtonList)skin.FindControl("UserGroupSetting18");
                UserGroupSetting19 = (RadioButtonList)skin.FindControl("UserGroupSetting19");
                UserGroupSetting20 = (RadioButtonList)skin.FindControl("UserGroupSetting20");
                UserGroupSetting21 = (RadioButtonList)skin.FindControl("UserGroupSetting21");
                UserGroupSetting22 = (RadioButtonList)skin.FindControl("UserGroupSetting22");
                UserGroupSetting23 = (RadioButtonList)skin.FindControl("UserGroupSetting23");
                UserGroupSetting24 = (RadioButtonList)skin.FindControl("UserGroupSetting24");
                UserGroupSetting25 = (RadioButtonList)skin.FindControl("UserGroupSetting25");
                UserGroupSetting26 = (RadioButtonList)skin.FindControl("UserGroupSetting26");
                UserGroupSetting27 = (RadioButtonList)skin.FindControl("UserGroupSetting27");
                UserGroupSetting28 = (RadioButtonList)skin.FindControl("UserGroupSetting28");
                UserGroupSetting29 = (RadioButtonList)skin.FindControl("UserGroupSetting29");
                UserGroupSetting30 = (RadioButtonList)skin.FindControl("UserGroupSetting30");
                UserGroupSetting31 = (RadioButtonList)skin.FindControl("UserGroupSetting31");
                UserGroupSetting32 = (RadioButtonList)skin.FindControl("UserGroupSetting32");
                UserGroupSetting33 = (RadioButtonList)skin.FindControl("UserGroupSetting33");
                UserGroupSetting34 = (RadioButtonList)skin.FindControl("UserGroupSetting34");
                UserGroupSetting35 = (RadioButtonList)skin.FindControl("UserGroupSetting35");
                UserGroupSetting36 = (RadioButtonList)skin.FindControl("UserGroupSetting36");
                UserGroupSetting37 = (RadioButtonList)skin.FindControl("UserGroupSetting37");
                UserGroupSetting38 = (RadioButtonList)skin.FindControl("UserGroupSetting38");
                UserGroupSetting39 = (RadioButtonList)skin.FindControl("UserGroupSetting39");
                UserGroupSetting40 = (RadioButtonList)skin.FindControl("UserGroupSetting40");
                UserGroupSetting41 = (RadioButtonList)skin.FindControl("UserGroupSetting41");
                UserGroupSetting42 = (RadioButtonList)skin.FindControl("UserGroupSetting42");
                UserGroupSetting43 = (RadioButtonList)skin.FindControl("UserGroupSetting43");
                UserGroupSetting44 = (TextBox)skin.FindControl("UserGroupSetting44");
                UserGroupSetting45 = (TextBox)skin.FindControl("UserGroupSetting45");
                UserGroupSetting46 = (TextBox)skin.FindControl("UserGroupSetting46");
                UserGroupSetting47 = (RadioButtonList)skin.FindControl("UserGroupSetting47");
                UserGroupSetting48 = (TextBox)skin.FindControl("UserGroupSetting48");
                UserGroupSetting49 = (RadioButtonList)skin.FindControl("UserGroupSetting49");
                UserGroupSetting50 = (RadioButtonList)skin.FindControl("UserGroupSetting50");
                UserGroupSetting51 = (RadioButtonList)skin.FindControl("UserGroupSetting51");
                UserGroupSetting52 = (TextBox)skin.FindControl("UserGroupSetting52");
                UserGroupSetting53 = (RadioButtonList)skin.FindControl("UserGroupSetting53");
                
                // Shared controls: the custom/default switch, the group name and picture inputs
                // with their labels, the heading and the submit button.
                IsCustom = (RadioButtonList)skin.FindControl("IsCustom");
                GroupNameText = (Label)skin.FindControl("GroupNameText");
                UserGroupName = (TextBox)skin.FindControl("UserGroupName");
                GroupPicText = (Label)skin.FindControl("GroupPicText");
                UserGroupPic = (TextBox)skin.FindControl("UserGroupPic");
                LitUserGroupName = (Literal)skin.FindControl("LitUserGroupName");
                Submit = (Button)skin.FindControl("Submit");
                // The group name and picture inputs are hidden by default. They are shown again
                // only for Group mode on first load.
                GroupNameText.Visible = false;
                UserGroupName.Visible = false;
                GroupPicText.Visible = false;
                UserGroupPic.Visible = false;
                // First request: fill the heading and the current values. Postbacks skip this, so
                // the values the user posted are not overwritten, except in Forum mode below.
                if(!Page.IsPostBack)
                {
                    // Must run before ShowValue. In User mode, ShowValue fills the {$UserName$}
                    // and {$ForumName$} placeholders in the heading text that ShowText sets.
                    ShowText();
                    // Only Group and Grade get here in practice, because Forum is hidden on first
                    // load. User is handled in the else-if.
                    if(this.permissionMode!=Per.Forum && this.permissionMode!=Per.User)
                    {
                        // Name and picture can be edited only for a whole group. The
                        // custom/default switch does not apply there.
                        if(this.permissionMode==Per.Group)
                        {
                            GroupNameText.Visible = true;
                            UserGroupName.Visible = true;
                            GroupPicText.Visible = true;
                            UserGroupPic.Visible = true;
                            IsCustom.Visible = false;
                        }
                        else if(this.permissionMode==Per.Grade)
                        {
                            // For grades, IsCustom records whether the grade keeps its own
                            // settings. ShowValue selects its item from the IsShow query value.
                            IsCustom.Visible=true;
                        }
                        // Group and Grade both end in ShowValue once visibility is set.
                        ShowValue();
                    }
                    else if(this.permissionMode==Per.User)
                    {
                        // In User mode the IsCustom visibility is left as the skin defines it.
                        // ShowValue still selects one of its items.
                        ShowValue();
                    }
                }
                else
                {
                    // Event subscriptions are not kept between requests, so the handler is
                    // attached again on every postback. Without this line, clicking Submit would
                    // not reach Submit_Click.
                    Submit.Click += new EventHandler(this.Submit_Click);
                    // Forum mode gets here only on postback, so its heading and values are loaded
                    // on every postback. This includes the postback that carries the Submit click,
                    // which happens before the click handler runs.
                    if(this.permissionMode==Per.Forum)
                    {
                        ShowText();
                        ShowValue();
                    }
                }
            }
        }

        /// <summary>
        /// 显示页面文字信息
        /// </summary>
        private void ShowText()
        {
            // One '|' separated string holding five heading templates: [0] group edit, [1] grade
            // edit, [2] group within a forum, [3] user within a forum, [4] add group. The {$...$}
            // tokens are replaced with names below.
            string str="编辑论坛用户组权限 &gt;&gt; {$UserGroupName$}|编辑论坛用户等级权限 &gt;&gt; {$UserGroupName$} &gt;&gt; {$UserGradeName$}|编辑论坛用户组权限 &gt;&gt; {$ForumName$} &gt;&gt; {$UserGroupName$}|编辑用户 {$UserName$} 在 {$ForumName$} 的权限|添加新用户组";
            // Split gives exactly five entries. The switch below picks index 0 to 4 by mode and
            // action.
            string[] temp = str.Split('|');
            // Forum reaches this method only on postback and User only on first load. The mode
            // decides where the names come from: query string, forum collection or group list.
            switch(this.permissionMode)
            {
                case Per.Group:
                    if(ValviNix.BBS.Globals.Admin.ActionType()==Action.Edit)
                    {
                        // The group name comes from the query string and is HTML-encoded before it
                        // goes into the heading. For example, a name of A&B is shown as A&amp;B.
                        LitUserGroupName.Text = temp[0].Replace("{$UserGroupName$}" , HttpUtility.HtmlEncode(Request.QueryString["UserGroupName"]));
                    }
                    else
                    {
                        // Any action other than Edit uses the fixed add-group heading. In practice
                        // this is only Add, because InitializeSkin hides the control for other
                        // actions.
                        LitUserGroupName.Text = temp[4];
                    }
                    break;
                case Per.Grade:
                    // Both the group name and the grade name come from the query string, and both
                    // are HTML-encoded before replacement.
                    LitUserGroupName.Text = temp[1].Replace("{$UserGroupName$}" , HttpUtility.HtmlEncode(Request.QueryString["UserGroupName"])).Replace("{$UserGradeName$}",HttpUtility.HtmlEncode(Request.QueryString["UserGradeName"]));
                    break;
                case Per.Forum:
                    System.Collections.ArrayList arrayList;
                    BaseUserGroup userGroup=null;
                    // Forums are looked up by the key "ValviNixForum" followed by the posted
                    // ForumID, so ForumID 7 looks up "ValviNixForum7". If no entry is found, the
                    // {$ForumName$} token stays in the heading.
                    ValviNixForum forum=(ValviNixForum)ValviNix.BBS.Globals.Globals.ValviNixForumCollection["ValviNixForum" + Request.Form["ForumID"]];
                    // The template is set first, so each placeholder is replaced separately and a
                    // lookup that fails leaves only its own token.
                    LitUserGroupName.Text = temp[2];
                    if(forum!=null)
                    {
                        LitUserGroupName.Text = LitUserGroupName.Text.Replace("{$ForumName$}",forum.ForumName);
                    }
                    forum=null;
                    // Linear search through the full group list for the posted UserGroupID. The
                    // loop stops at the first match. With no match, {$UserGroupName$} is left as
                    // is.
                    arrayList = ValviNix.BBS.Globals.Globals.IHDLabBBS.ValviNixUserGroups();
                    foreach(object ob in arrayList)
                    {
                        userGroup=(BaseUserGroup)ob;

                        // The posted ID is parsed on each pass. InitializeSkin has already checked
                        // that it is an integer.
                        if(int.Parse(Request.Form["UserGroupID"])==userGroup.UserGroupID)
                        {
                            LitUserGroupName.Text = LitUserGroupName.Text.Replace("{$UserGroupName$}" , userGroup.UserGroupName);
                            break;
                        }
                    }
                    userGroup=null;
                    arrayList=null;
                    break;
                case Per.User:
                    // Only the raw template is set here. ShowValue replaces {$UserName$} and
                    // {$ForumName$} once it has loaded the user and the forum.
                    LitUserGroupName.Text=temp[3];
                    break;
            }
        }

        /// <summary>
        /// 显示设置信息
        /// </summary>
        private void ShowValue()
        {
            // Picks one comma-separated settings string for the current mode, splits it into
            // array, and copies array[0] to array[53] into the matching controls. In Grade, Forum
            // and User modes it also sets the IsCustom selection. Only the first 54 entries are
            // shown here, while Submit_Click writes 61.
            string[] array=null;
            string str;
            ValviNixUser user;
            ValviNixForum forum;
            switch(this.permissionMode)
            {
                case Per.Group:
                    if(ValviNix.BBS.Globals.Admin.ActionType()==Action.Edit)
                    {
                        // The group must exist in UserGroupCollection. Otherwise the request ends
                        // with the error redirect before the collection is indexed.
                        if(!ValviNix.BBS.Globals.Globals.UserGroupCollection.ContainsKey(int.Parse(Request.QueryString["UserGroupID"])))
                        {
                            HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
                        }
                        // Name and picture are pre-filled from the query string after passing
                        // through CheckStr, not read from the stored group.
                        UserGroupName.Text = ValviNix.Config.Config.CheckStr(Request.QueryString["UserGroupName"]);
                        UserGroupPic.Text = ValviNix.Config.Config.CheckStr(Request.QueryString["UserGroupPic"]);
                        // The stored entry's ToString() is the settings string. For example,
                        // "1,0,..." gives array[0]="1" and array[1]="0".
                        array = ValviNix.BBS.Globals.Globals.UserGroupCollection[int.Parse(Request.QueryString["UserGroupID"])].ToString().Split(',');
                    }
                    else
                    {
                        // Add has no group yet, so the form starts from the settings of the entry
                        // keyed 4 in UserGroupCollection.
                        array = ValviNix.BBS.Globals.Globals.UserGroupCollection[4].ToString().Split(',');
                    }
                    break;
                case Per.Grade:
                    if(!ValviNix.BBS.Globals.Globals.UserGroupCollection.ContainsKey(int.Parse(Request.QueryString["UserGroupID"])))
                    {
                        HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
                    }
                    array = ValviNix.BBS.Globals.Globals.UserGroupCollection[int.Parse(Request.QueryString["UserGroupID"])].ToString().Split(',');
                    // IsShow equal to "1" selects item 1 (custom). Any other value, or no value,
                    // selects item 0.
                    if(Request.QueryString["IsShow"]=="1")
                    {
                        this.IsCustom.Items[1].Selected=true;
                    }
                    else
                    {
                        this.IsCustom.Items[0].Selected=true;
                    }
                    break;
                case Per.Forum:
                    // Looks for settings stored for this group in this forum. An empty result
                    // means none are stored.
                    str=ValviNix.BBS.Globals.Globals.IHDLabBBS.GetUserSpecil(int.Parse(Request.Form["UserGroupID"]) , int.Parse(Request.Form["ForumID"]) , Spel.Group);
                    // Stored forum settings are shown as custom (item 1). Otherwise the group's
                    // general settings are shown and item 0 is selected.
                    if(str!="")
                    {
                        array = str.Split(',');
                        this.IsCustom.Items[1].Selected=true;
                    }
                    else
                    {
                        // The fallback needs the group to exist. The request ends with the error
                        // redirect before the missing key could be indexed.
                        if(!ValviNix.BBS.Globals.Globals.UserGroupCollection.ContainsKey(int.Parse(Request.Form["UserGroupID"])))
                        {
                            HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
                        }
                        array = ValviNix.BBS.Globals.Globals.UserGroupCollection[int.Parse(Request.Form["UserGroupID"])].ToString().Split(',');
                        this.IsCustom.Items[0].Selected=true;
                    }
                    break;
                case Per.User:
                    // The user must exist. A null result ends the request with the error redirect,
                    // so the user is never read when null.
                    user=ValviNix.BBS.Globals.Globals.IHDLabBBS.ValviNixUserModify(int.Parse(Request.QueryString["UserID"]));
                    if(user==null)
                    {
                        HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数，系统中暂时不存在你要查找的用户。");
                    }
                    // Same key pattern as in ShowText, built from the query-string ForumID.
                    // InitializeSkin has already checked through ForumIsNull that the forum
                    // exists.
                    forum=(ValviNixForum)ValviNix.BBS.Globals.Globals.ValviNixForumCollection["ValviNixForum" + Request.QueryString["ForumID"]];
                    // Completes the heading set by ShowText (temp[3]) with the user's name and the
                    // forum's name.
                    LitUserGroupName.Text = LitUserGroupName.Text.Replace("{$UserName$}",user.UserName).Replace("{$ForumName$}",forum.ForumName);
                    // Looks for settings stored for this user in this forum, kind Spel.User. The
                    // result is read the same way as in Forum mode.
                    str=ValviNix.BBS.Globals.Globals.IHDLabBBS.GetUserSpecil(int.Parse(Request.QueryString["UserID"]) , int.Parse(Request.QueryString["ForumID"]) , Spel.User);
                    if(str!="")
                    {
                        array = str.Split(',');
                        this.IsCustom.Items[1].Selected=true;
                    }
                    else
                    {
                        // Without custom settings, the user's own group supplies the values. If
                        // that group is missing, the request ends with the error redirect.
                        if(!ValviNix.BBS.Globals.Globals.UserGroupCollection.ContainsKey(user.UserGroupID))
                        {
                            forum=null;
                            user=null;
                            HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
                        }
                        // Item 0 marks that the values shown are the group defaults.
                        array = ValviNix.BBS.Globals.Globals.UserGroupCollection[user.UserGroupID].ToString().Split(',');
                        this.IsCustom.Items[0].Selected=true;
                    }
                    user=null;
                    forum=null;
                    break;
            }
            // array must have at least 54 entries, otherwise IndexOutOfRangeException. Each radio
            // list assumes two items. The value "1" selects item 0 and any other value selects
            // item 1. For example, array[0]="1" selects UserGroupSetting0.Items[0], and "0" or ""
            // selects Items[1].
            if(array[0]=="1") UserGroupSetting0.Items[0].Selected=true; else UserGroupSetting0.Items[1].Selected=true;
            if(array[1]=="1") UserGroupSetting1.Items[0].Selected=true; else UserGroupSetting1.Items[1].Selected=true;
            if(array[2]=="1") UserGroupSetting2.Items[0].Selected=true; else UserGroupSetting2.Items[1].Selected=true;
            if(array[3]=="1") UserGroupSetting3.Items[0].Selected=true; else UserGroupSetting3.Items[1].Selected=true;
            if(array[4]=="1") UserGroupSetting4.Items[0].Selected=true; else UserGroupSetting4.Items[1].Selected=true;
            if(array[5]=="1") UserGroupSetting5.Items[0].Selected=true; else UserGroupSetting5.Items[1].Selected=true;
            if(array[6]=="1") UserGroupSetting6.Items[0].Selected=true; else UserGroupSetting6.Items[1].Selected=true;
            if(array[7]=="1") UserGroupSetting7.Items[0].Selected=true; else UserGroupSetting7.Items[1].Selected=true;
            // Text fields take the stored string as it is, with no parsing. Index 8 must stay
            // aligned with position 8 in Submit_Click.
            UserGroupSetting8.Text = array[8];
            if(array[9]=="1") UserGroupSetting9.Items[0].Selected=true; else UserGroupSetting9.Items[1].Selected=true;
            UserGroupSetting10.Text = array[10];
            UserGroupSetting11.Text = array[11];
            UserGroupSetting12.Text = array[12];
            if(array[13]=="1") UserGroupSetting13.Items[0].Selected=true; else UserGroupSetting13.Items[1].Selected=true;
            if(array[14]=="1") UserGroupSetting14.Items[0].Selected=true; else UserGroupSetting14.Items[1].Selected=true;
            if(array[15]=="1") UserGroupSetting15.Items[0].Selected=true; else UserGroupSetting15.Items[1].Selected=true;
            if(array[16]=="1") UserGroupSetting16.Items[0].Selected=true; else UserGroupSetting16.Items[1].Selected=true;
            if(array[17]=="1") UserGroupSetting17.Items[0].Selected=true; else UserGroupSetting17.Items[1].Selected=true;
            if(array[18]=="1") UserGroupSetting18.Items[0].Selected=true; else UserGroupSetting18.Items[1].Selected=true;
            if(array[19]=="1") UserGroupSetting19.Items[0].Selected=true; else UserGroupSetting19.Items[1].Selected=true;
            if(array[20]=="1") UserGroupSetting20.Items[0].Selected=true; else UserGroupSetting20.Items[1].Selected=true;
            if(array[21]=="1") UserGroupSetting21.Items[0].Selected=true; else UserGroupSetting21.Items[1].Selected=true;
            if(array[22]=="1") UserGroupSetting22.Items[0].Selected=true; else UserGroupSetting22.Items[1].Selected=true;
            if(array[23]=="1") UserGroupSetting23.Items[0].Selected=true; else UserGroupSetting23.Items[1].Selected=true;
            if(array[24]=="1") UserGroupSetting24.Items[0].Selected=true; else UserGroupSetting24.Items[1].Selected=true;
            if(array[25]=="1") UserGroupSetting25.Items[0].Selected=true; else UserGroupSetting25.Items[1].Selected=true;
            if(array[26]=="1") UserGroupSetting26.Items[0].Selected=true; else UserGroupSetting26.Items[1].Selected=true;
            if(array[27]=="1") UserGroupSetting27.Items[0].Selected=true; else UserGroupSetting27.Items[1].Selected=true;
            if(array[28]=="1") UserGroupSetting28.Items[0].Selected=true; else UserGroupSetting28.Items[1].Selected=true;
            if(array[29]=="1") UserGroupSetting29.Items[0].Selected=true; else UserGroupSetting29.Items[1].Selected=true;
            if(array[30]=="1") UserGroupSetting30.Items[0].Selected=true; else UserGroupSetting30.Items[1].Selected=true;
            if(array[31]=="1") UserGroupSetting31.Items[0].Selected=true; else UserGroupSetting31.Items[1].Selected=true;
            if(array[32]=="1") UserGroupSetting32.Items[0].Selected=true; else UserGroupSetting32.Items[1].Selected=true;
            if(array[33]=="1") UserGroupSetting33.Items[0].Selected=true; else UserGroupSetting33.Items[1].Selected=true;
            if(array[34]=="1") UserGroupSetting34.Items[0].Selected=true; else UserGroupSetting34.Items[1].Selected=true;
            if(array[35]=="1") UserGroupSetting35.Items[0].Selected=true; else UserGroupSetting35.Items[1].Selected=true;
            if(array[36]=="1") UserGroupSetting36.Items[0].Selected=true; else UserGroupSetting36.Items[1].Selected=true;
            if(array[37]=="1") UserGroupSetting37.Items[0].Selected=true; else UserGroupSetting37.Items[1].Selected=true;
            if(array[38]=="1") UserGroupSetting38.Items[0].Selected=true; else UserGroupSetting38.Items[1].Selected=true;
            if(array[39]=="1") UserGroupSetting39.Items[0].Selected=true; else UserGroupSetting39.Items[1].Selected=true;
            if(array[40]=="1") UserGroupSetting40.Items[0].Selected=true; else UserGroupSetting40.Items[1].Selected=true;
            if(array[41]=="1") UserGroupSetting41.Items[0].Selected=true; else UserGroupSetting41.Items[1].Selected=true;
            if(array[42]=="1") UserGroupSetting42.Items[0].Selected=true; else UserGroupSetting42.Items[1].Selected=true;
            if(array[43]=="1") UserGroupSetting43.Items[0].Selected=true; else UserGroupSetting43.Items[1].Selected=true;
            UserGroupSetting44.Text = array[44];
            UserGroupSetting45.Text = array[45];
            UserGroupSetting46.Text = array[46];
            if(array[47]=="1") UserGroupSetting47.Items[0].Selected=true; else UserGroupSetting47.Items[1].Selected=true;
            UserGroupSetting48.Text = array[48];
            if(array[49]=="1") UserGroupSetting49.Items[0].Selected=true; else UserGroupSetting49.Items[1].Selected=true;
            if(array[50]=="1") UserGroupSetting50.Items[0].Selected=true; else UserGroupSetting50.Items[1].Selected=true;
            if(array[51]=="1") UserGroupSetting51.Items[0].Selected=true; else UserGroupSetting51.Items[1].Selected=true;
            UserGroupSetting52.Text = array[52];
            if(array[53]=="1") UserGroupSetting53.Items[0].Selected=true; else UserGroupSetting53.Items[1].Selected=true;
        }

        /// <summary>
        /// Rebuilds the settings string in index order and sends it, with the mode's IDs, to the
        /// data method for that mode. The data object reports success as a bool. On true the page
        /// redirects to the success message; on false no redirect happens and the page renders
        /// again.
        /// </summary>
        private void Submit_Click(object sender,EventArgs e)
        {
            // Each value is followed by a comma except the last, giving 61 fields numbered 0 to
            // 60. For example, if the first three lists hold 1, 0 and 1, the string starts
            // "1,0,1,".
            StringBuilder sb=new StringBuilder();
            sb.Append(UserGroupSetting0.SelectedValue+",");
            sb.Append(UserGroupSetting1.SelectedValue+",");
            sb.Append(UserGroupSetting2.SelectedValue+",");
            sb.Append(UserGroupSetting3.SelectedValue+",");
            sb.Append(UserGroupSetting4.SelectedValue+",");
            sb.Append(UserGroupSetting5.SelectedValue+",");
            sb.Append(UserGroupSetting6.SelectedValue+",");
            sb.Append(UserGroupSetting7.SelectedValue+",");
            sb.Append(UserGroupSetting8.Text+",");
            sb.Append(UserGroupSetting9.SelectedValue+",");
            sb.Append(UserGroupSetting10.Text+",");
            sb.Append(UserGroupSetting11.Text+",");
            sb.Append(UserGroupSetting12.Text+",");
            sb.Append(UserGroupSetting13.SelectedValue+",");
            sb.Append(UserGroupSetting14.SelectedValue+",");
            sb.Append(UserGroupSetting15.SelectedValue+",");
            sb.Append(UserGroupSetting16.SelectedValue+",");
            sb.Append(UserGroupSetting17.SelectedValue+",");
            sb.Append(UserGroupSetting18.SelectedValue+",");
            sb.Append(UserGroupSetting19.SelectedValue+",");
            sb.Append(UserGroupSetting20.SelectedValue+",");
            sb.Append(UserGroupSetting21.SelectedValue+",");
            sb.Append(UserGroupSetting22.SelectedValue+",");
            sb.Append(UserGroupSetting23.SelectedValue+",");
            sb.Append(UserGroupSetting24.SelectedValue+",");
            sb.Append(UserGroupSetting25.SelectedValue+",");
            sb.Append(UserGroupSetting26.SelectedValue+",");
            sb.Append(UserGroupSetting27.SelectedValue+",");
            sb.Append(UserGroupSetting28.SelectedValue+",");
            sb.Append(UserGroupSetting29.SelectedValue+",");
            sb.Append(UserGroupSetting30.SelectedValue+",");
            sb.Append(UserGroupSetting31.SelectedValue+",");
            sb.Append(UserGroupSetting32.SelectedValue+",");
            sb.Append(UserGroupSetting33.SelectedValue+",");
            sb.Append(UserGroupSetting34.SelectedValue+",");
            sb.Append(UserGroupSetting35.SelectedValue+",");
            sb.Append(UserGroupSetting36.SelectedValue+",");
            sb.Append(UserGroupSetting37.SelectedValue+",");
            sb.Append(UserGroupSetting38.SelectedValue+",");
            sb.Append(UserGroupSetting39.SelectedValue+",");
            sb.Append(UserGroupSetting40.SelectedValue+",");
            sb.Append(UserGroupSetting41.SelectedValue+",");
            sb.Append(UserGroupSetting42.SelectedValue+",");
            sb.Append(UserGroupSetting43.SelectedValue+",");
            sb.Append(UserGroupSetting44.Text+",");
            sb.Append(UserGroupSetting45.Text+",");
            sb.Append(UserGroupSetting46.Text+",");
            sb.Append(UserGroupSetting47.SelectedValue+",");
            sb.Append(UserGroupSetting48.Text+",");
            sb.Append(UserGroupSetting49.SelectedValue+",");
            sb.Append(UserGroupSetting50.SelectedValue+",");
            sb.Append(UserGroupSetting51.SelectedValue+",");
            sb.Append(UserGroupSetting52.Text+",");
            sb.Append(UserGroupSetting53.SelectedValue+",");
            // Fields 54 to 60 have no server control here and are read straight from the posted
            // form by name. A missing form field adds nothing, because C# concatenates null as
            // empty, so the slot becomes an empty field between commas.
            sb.Append(Request.Form["UserGroupSetting54"]+",");
            sb.Append(Request.Form["UserGroupSetting55"]+",");
            sb.Append(Request.Form["UserGroupSetting56"]+",");
            sb.Append(Request.Form["UserGroupSetting57"]+",");
            sb.Append(Request.Form["UserGroupSetting58"]+",");
            sb.Append(Request.Form["UserGroupSetting59"]+",");
            // The last field has no trailing comma. After a split, this keeps the field count at
            // 61.
            sb.Append(Request.Form["UserGroupSetting60"]);
            // Stays false if no case matches, so only a successful data call leads to the success
            // redirect.
            bool booleanValue=false;
            // A new data object is created for each click and released at the end of the method.
            ValviNix.BBS.Data.Admin.ValviNixUserGroup ValviNixUserGroup=new ValviNix.BBS.Data.Admin.ValviNixUserGroup();
            // Same mode switch as in InitializeSkin. The IDs are read from the same source, query
            // string or form, that InitializeSkin validated.
            switch(this.permissionMode)
            {
                case Per.Group:
                    if(ValviNix.BBS.Globals.Admin.ActionType()==Action.Edit)
                    {
                        // Edit stores the new string together with the name and picture, each
                        // trimmed and passed through CheckStr. The text boxes were pre-filled from
                        // the query string on first load.
                        booleanValue=ValviNixUserGroup.EditUserGroup(int.Parse(Request.QueryString["UserGroupID"]) , sb.ToString() , ValviNix.Config.Config.CheckStr(UserGroupPic.Text.Trim()) , ValviNix.Config.Config.CheckStr(UserGroupName.Text.Trim()));
                    }
                    else
                    {
                        // Add needs a non-empty name and picture, each checked after trimming.
                        // Each failed check ends the request with its own message, so later checks
                        // and the insert do not run.
                        if(UserGroupName.Text.Trim()=="")
                        {
                            HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请输入用户组名称。");
                        }
                        if(UserGroupPic.Text.Trim()=="")
                        {
                            HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请输入用户组图片。");
                        }
                        // The group is added only if CheckGroupNameVoid accepts the cleaned name.
                        // If it does not, the request ends with a message that the name already
                        // exists.
                        if(!ValviNixUserGroup.CheckGroupNameVoid(ValviNix.Config.Config.CheckStr(UserGroupName.Text.Trim())))
                        {
                            HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=您输入的用户组名称已经存在，请返回重新输入。");
                        }
                        // The insert uses the same cleaned name and picture values that were
                        // checked above.
                        booleanValue=ValviNixUserGroup.AddUserGroup(sb.ToString() , ValviNix.Config.Config.CheckStr(UserGroupPic.Text.Trim()) , ValviNix.Config.Config.CheckStr(UserGroupName.Text.Trim()));
                    }
                    break;
                case Per.Grade:
                    bool isCustom=false;
                    // Item 1 of IsCustom is read as custom. Any other state counts as not custom,
                    // including no selection.
                    if(this.IsCustom.Items[1].Selected) isCustom=true;
                    // The grade name comes from the query string through CheckStr, and ParentID is
                    // parsed from the query string here as well.
                    booleanValue=ValviNixUserGroup.Grade_Press(int.Parse(Request.QueryString["UserGroupID"]),sb.ToString(),isCustom,ValviNix.Config.Config.CheckStr(Request.QueryString["UserGradeName"]),int.Parse(Request.QueryString["ParentID"]));
                    break;
                case Per.Forum:
                    bool isCustom1=false;
                    if(this.IsCustom.Items[1].Selected) isCustom1=true;
                    // Uses the posted UserGroupID and ForumID, the same values ShowText and
                    // ShowValue used on this postback.
                    booleanValue=ValviNixUserGroup.ForumUserGroupSetting(int.Parse(Request.Form["UserGroupID"]),int.Parse(Request.Form["ForumID"]),sb.ToString(),isCustom1);
                    break;
                case Per.User:
                    bool isCustom2=false;
                    if(this.IsCustom.Items[1].Selected) isCustom2=true;
                    // Writes this user's settings for this forum, together with the flag read from
                    // IsCustom.
                    booleanValue=ValviNixUserGroup.UserCustomSetting(int.Parse(Request.QueryString["UserID"]) , int.Parse(Request.QueryString["ForumID"]) , sb.ToString() , isCustom2);
                    break;
            }
            sb=null;
            ValviNixUserGroup=null;
            // The success redirect ends the request. A false result leaves the page to render with
            // no message.
            if(booleanValue) HttpContext.Current.Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=操作成功！");
        }
        #endregion
    }
}
