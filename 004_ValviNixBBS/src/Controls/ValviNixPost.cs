/*
 * Renders and processes the forum's posting form for new topics, votes, replies, quick replies and
 * edits, with postMode choosing the branch at every stage. CreateChildControls resolves the forum,
 * the current user, the topic and any target post from the request, and checks edit rights, before
 * the skin is built. InitializeSkin then binds the skin's controls and, on first load, fills them
 * for the mode. On postback it wires Submit_Click, which is also reached through the "Save"
 * postback event. Submit_Click checks the captcha, login and group rights, runs CheckPost, builds
 * a ValviNixSavePost for the data layer, updates the user's daily record and redirects to
 * ValviNixMessage.aspx. Every rejection also ends in a redirect there, with several reasons joined
 * by '$'.
 */
using System;
using System.Diagnostics;

using System.Data.SqlClient;

using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;

using ValviNix.BBS.Controls;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Components;
using ValviNix.Config;
using ValviNix.Editor;
using ValviNix.BBS.Enum;
using ValviNix.UBB;

namespace ValviNix.BBS.Controls
{
    /// <summary>
    /// 文章发表控件
    /// </summary>
    public class ValviNixPost : ChildControls, IPostBackEventHandler, IPostBackDataHandler
    {
        /// <summary>
        /// 获取或设置发表文章的模式
        /// </summary>
        public PostMode PostMode
        {
            // The property is write-only. It must be set before child controls are created,
            // because CreateChildControls, InitializeSkin and Submit_Click all branch on postMode.
            set { postMode = value; }
        }

        /// <summary>
        /// Request and Response are taken from HttpContext.Current when the control is constructed,
        /// so an instance can only be created while a request is being served.
        /// </summary>
        private HttpRequest Request = HttpContext.Current.Request;
        private HttpResponse Response = HttpContext.Current.Response;

        /// <summary>
        /// Used as the skin only when the page has not set SkinFileName itself.
        /// </summary>
        private string skinFileName = "ValviNixPost.ascx";
        private ValviNixForum valvinixForum = null;
        private ValviNixUser user = null;
        private Components.ValviNixTopicList valvinixTopic = null;
        private PostMode postMode = PostMode.Post;
        /// <summary>
        /// Filled only by CheckPost from the PostID query value. In Reply mode it becomes the
        /// ParentID, and zero means the reply is attached to the topic itself.
        /// </summary>
        private int postID = 0;
        /// <summary>
        /// The post named by the PostID query value. In Reply mode it is the post being quoted, and
        /// in Edit mode it is the post being changed. It stays null in the other modes.
        /// </summary>
        private ValviNixSavePost editPost = null;

        #region 控件绑定

        /// <summary>
        /// May be missing from a skin, which is why it is the one looked-up control that is
        /// null-checked before use.
        /// </summary>
        private DropDownDissertation MyTopicMode = null;
        private Literal LitActionName = null;
        private TextBox UserName = null;//用户名
        private TextBox UserPassword = null;//密码
        private TextBox Title = null;//帖子主题
        private DropDownList TopicType = null;//主题类型
        private ValviNixEditor MyValviNixEditor = null;
        private DropDownList IsEmail = null;
        private CheckBox IsSign = null;//是否使用签名
        private CheckBox LockTopic = null;//是否锁定主题
        private CheckBox TopTopic = null;//是否指定主题
        private CheckBox AllTopTopic = null;//是否全局置顶
        private Button Submit = null;//提交按钮
        private Label ShowCode = null;//动态密码
        private TextBox InputCode = null;//输入验证码
        private Image ShowCodeImg = null;//验证码显示
        /// <summary>
        /// Looked up only outside Quick mode, so it stays null for quick replies and is only
        /// touched on non-Quick paths.
        /// </summary>
        private DropDownList AlowExt = null;//附件类型
        private Literal LitVoteOption = null;//投票选项

        #endregion

        #region 控件载入事件

        /// <summary>
        /// 构造函数
        /// </summary>
        public ValviNixPost()
        {
        }

        /// <summary>
        /// Load 事件
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        /// <summary>
        /// PreRender 事件
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // Registers the control for postback data handling and ties client postbacks that
            // carry the argument "Save" to this control. RaisePostBackEvent then turns such a
            // postback into OnSaveClick.
            Page.RegisterRequiresPostBack(this);
            Page.GetPostBackEventReference(this, "Save");
            base.OnPreRender(e);

        }

        /// <summary>
        /// UnLoad 事件
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            base.OnUnload(e);
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~ValviNixPost()
        {
            valvinixForum = null;
            user = null;
            valvinixTopic = null;
            editPost = null;
        }

        #endregion


        /// <summary>
        /// 创建子控件
        /// </summary>
        protected override void CreateChildControls()
        {
            //载入版面
            ForumContext fc = new ForumContext();
            // ForumContext supplies the forum for the current request. A null result redirects,
            // and Response.Redirect(url) ends the request, so later code can treat valvinixForum
            // as present.
            valvinixForum = fc.ValviNixForum;
            fc = null;
            if (valvinixForum == null)
            {
                HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=没有找到你所需要的版面。");
            }

            //载入用户
            ValviNixUsers m_user = new ValviNixUsers();
            // The user comes from ValviNixUsers.GetUser. Throughout this control a UserID of 0 is
            // treated as a visitor who is not logged in.
            user = m_user.GetUser;
            m_user = null;

            //判断参数
            if (postMode == PostMode.Reply || postMode == PostMode.Quick)
            {
                // Replies and quick replies need the topic, both for its title and for the
                // PostTable that holds its posts.
                TopicContext tc = new TopicContext();
                valvinixTopic = tc.ValviNixTopic;
                tc = null;
                if (valvinixTopic == null)
                {
                    HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=系统中暂时不存在你要查找的主题。");
                }
                // In Reply mode a PostID is optional and names the post to quote. It is looked up
                // in the topic's own PostTable, and a non-integer or unknown ID redirects with an
                // error.
                if (postMode == PostMode.Reply && Request.QueryString["PostID"] != null && Request.QueryString["PostID"] != "")
                {
                    if (!Config.Config.ValviNixIsInteger(Request.QueryString["PostID"]))
                    {
                        HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=请指定正确的参数。");
                    }
                    else
                    {
                        editPost = Globals.Globals.IHDLabBBS.ValviNixPost(valvinixTopic.PostTable, int.Parse(Request.QueryString["PostID"]));
                        if (editPost == null)
                        {
                            HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=系统中暂时不存在你要查找的帖子。");
                        }
                    }
                }
            }
            else if (postMode == PostMode.Edit)
            {
                //载入用户
                if (user.UserID == 0)
                {
                    // Editing needs a logged-in user, so a visitor is redirected before any topic
                    // or post lookup happens.
                    Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=您没有查看本页的权限，请<a href=\"ValviNixLogin.aspx\">登陆</a>或者联系管理员。");
                }

                TopicContext tc = new TopicContext();
                valvinixTopic = tc.ValviNixTopic;
                tc = null;
                if (valvinixTopic == null)
                {
                    HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=系统中暂时不存在你要查找的主题。");
                }
                // Unlike Reply, Edit requires a PostID, and it must be an integer.
                if (Request.QueryString["PostID"] == null || Request.QueryString["PostID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["PostID"]))
                {
                    HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=请指定正确的参数。");
                }
                else
                {
                    editPost = Globals.Globals.IHDLabBBS.ValviNixPost(valvinixTopic.PostTable, int.Parse(Request.QueryString["PostID"]));
                    if (editPost == null)
                    {
                        HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=系统中暂时不存在你要查找的帖子。");
                    }
                }

                //判断发帖的用户是不是本人。
                bool CanEdit = false;
                // Own post: whether the author may edit follows UserGroupSetting[15] alone.
                // Authors who are not Master, SuperForumMaster or ForumMaster also face a time
                // limit in minutes from ValviNixBBSInfo[34, 1]. For example, with a limit of "30",
                // a post published 45 minutes ago gives TotalMinutes 45 > 30, which redirects.
                if (editPost.UserID == user.UserID)
                {
                    if (user.UserGroupSetting[15] == "1")
                        CanEdit = true;
                    else
                        CanEdit = false;

                    //判断发贴时间限制
                    TimeSpan ts = new TimeSpan();
                    ts = DateTime.Now.Subtract(editPost.PublicTime);
                    if (!user.Master && !user.SuperForumMaster && !user.ForumMaster && (ts.TotalMinutes > int.Parse(Globals.Globals.ValviNixBBSInfo[34, 1])))
                    {
                        Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=您编辑帖子权限的时限已过，请在" + Globals.Globals.ValviNixBBSInfo[34, 1] + "分钟内编辑帖子。");
                    }
                }
                else
                {
                    // Someone else's post: edit is granted by UserGroupSetting[29] == "1" for the
                    // three master roles or for UserGroupID > 3. When FoundUserPer is set, [29]
                    // alone decides, even for masters. After that, for a post whose Layer is below
                    // 4, a user whose UserGroupID is smaller than Layer is refused. For example,
                    // Layer 2 and group 1 ends with CanEdit false.
                    if (user.Master || user.SuperForumMaster || user.ForumMaster)
                        if (user.UserGroupSetting[29] == "1")
                            CanEdit = true;
                    if (user.UserGroupID > 3 && user.UserGroupSetting[29] == "1")
                        CanEdit = true;
                    if (user.FoundUserPer && user.UserGroupSetting[29] == "1")
                        CanEdit = true;
                    else if (user.FoundUserPer && user.UserGroupSetting[29] == "0")
                        CanEdit = false;

                    //判断发贴的用户组
                    if (editPost.Layer < 4)
                    {
                        if (user.UserGroupID < editPost.Layer)
                        {
                            CanEdit = false;
                        }
                    }
                }
                // Any path that leaves CanEdit false, including an own post whose
                // UserGroupSetting[15] is not "1", ends here with the no-permission message.
                if (!CanEdit)
                {
                    Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=您没有查看本页的权限，请<a href=\"ValviNixLogin.aspx\">登陆</a>或者联系管理员。");
                }
            }

            // The default skin name is filled in first, so base.CreateChildControls has a name to
            // use. All the redirects above happen before it is called.
            if (SkinFileName == null)
            {
                SkinFileName = skinFileName;
            }

            base.CreateChildControls();
        }

        /// <summary>
        /// 初始化皮肤
        /// </summary>
        /// <param name="skin"></param>
        protected override void InitializeSkin(Control skin)
        {
            // Each lookup casts by ID, so the skin must contain controls with these IDs and types.
            // Apart from MyTopicMode and AlowExt, the controls found here are used below without a
            // null check.
            LitActionName = (Literal)skin.FindControl("LitActionName");
            UserName = (TextBox)skin.FindControl("UserName");
            UserPassword = (TextBox)skin.FindControl("UserPassword");
            Title = (TextBox)skin.FindControl("Title");
            TopicType = (DropDownList)skin.FindControl("TopicType");
            MyValviNixEditor = (ValviNix.Editor.ValviNixEditor)skin.FindControl("MyValviNixEditor");
            IsEmail = (DropDownList)skin.FindControl("IsEmail");
            IsSign = (CheckBox)skin.FindControl("IsSign");
            LockTopic = (CheckBox)skin.FindControl("LockTopic");
            TopTopic = (CheckBox)skin.FindControl("TopTopic");
            AllTopTopic = (CheckBox)skin.FindControl("AllTopTopic");
            Submit = (Button)skin.FindControl("Submit");
            ShowCode = (Label)skin.FindControl("ShowCode");
            InputCode = (TextBox)skin.FindControl("InputCode");
            ShowCodeImg = (Image)skin.FindControl("ShowCodeImg");
            LitVoteOption = (Literal)skin.FindControl("LitVoteOption");
            MyTopicMode = (DropDownDissertation)skin.FindControl("MyTopicMode");

            // The editor's support files are expected under the SystemRoot application setting,
            // followed by "ValviNixEditor/".
            MyValviNixEditor.SupportFolder = ValviNix.XML.ValviNixXML.AppSettings("SystemRoot") + "ValviNixEditor/";
            if (postMode != PostMode.Quick)
            {
                AlowExt = (DropDownList)skin.FindControl("AlowExt");
            }
            // The topic-mode selector is shown only when starting a new topic or vote, and is
            // hidden for replies, quick replies and edits.
            if (postMode != PostMode.Post && postMode != PostMode.Vote && MyTopicMode != null)
            {
                MyTopicMode.Visible = false;
            }

            // Defaults are filled only on the first request. On postback the controls keep their
            // posted values, and only the Submit click handler is attached (in the else branch).
            if (!Page.IsPostBack)
            {
                //非快速回复
                if (postMode != PostMode.Quick)
                {
                    // When Forum_Setting[17] is "1", the editor starts in HTML mode and a script
                    // defines eventobject from this control's ClientID. Underscores become colons
                    // and any "::" becomes ":_", so "P_x" gives "P:x" and "P__x" gives "P::x",
                    // then "P:_x".
                    if (valvinixForum.Forum_Setting[17] == "1")
                    {
                        MyValviNixEditor.StartMode = EditorMode.HtmlEditMode;
                        Page.RegisterClientScriptBlock("meName", "<script language=\"javascript\"> var eventobject = '" + this.ClientID.Replace("_", ":").Replace("::", ":_") + "';</script>");
                    }
                    else
                    {
                        MyValviNixEditor.StartMode = EditorMode.QuickMode;
                    }

                    //附件类型
                    string[] FileExt = valvinixForum.Forum_Setting[25].Split('|');
                    for (int j = 0; j < FileExt.Length; j++)
                    {
                        System.Web.UI.WebControls.ListItem newItem = new System.Web.UI.WebControls.ListItem(FileExt[j], FileExt[j]);
                        AlowExt.Items.Add(newItem);
                    }

                    //合集
                    bool CanUploadFile = false;
                    if ((user.Master || user.SuperForumMaster || user.ForumMaster) && user.UserGroupSetting[47] == "1")
                    {
                        CanUploadFile = true;
                    }
                    else
                    {
                        if (user.FoundUserPer && user.UserGroupSetting[47] == "1")
                            CanUploadFile = true;
                        else if (user.FoundUserPer && user.UserGroupSetting[47] == "0")
                            CanUploadFile = false;
                    }
                    if (!CanUploadFile)
                    {
                        TopicType.Visible = false;
                    }
                }

                //动态验证码
                if (valvinixForum.Forum_Setting[48] == "1")
                {
                    string urlDirectory = Page.TemplateSourceDirectory;
                    // Appends a slash unless the first '/' is also the last character. For
                    // example, "/bbs" becomes "/bbs/", while "/" is left as it is.
                    if (urlDirectory.IndexOf("/") != urlDirectory.Length - 1) urlDirectory += "/";
                    ShowCodeImg.ImageUrl = urlDirectory + "ValviNixGetCode.aspx";
                }
                else
                {
                    ShowCode.Visible = false;
                    InputCode.Visible = false;
                    ShowCodeImg.Visible = false;
                }

                // A logged-in user sees their own name and eight asterisks, both disabled. The
                // password box is switched to single-line so that the asterisks are visible as
                // text. Visitors get "Guest" and editable fields, which Submit_Click uses to log
                // them in.
                if (user.UserID > 0)
                {
                    UserName.Text = user.UserName;
                    UserPassword.Text = "********";
                    UserName.Enabled = false;
                    UserPassword.Enabled = false;
                    UserPassword.TextMode = TextBoxMode.SingleLine;
                }
                else
                {
                    UserName.Text = "Guest";
                    UserPassword.Text = "********";
                }
                // Sets the heading for each mode. For Vote, LitVoteOption shows Forum_Setting[24],
                // the same value that caps how many vote options Submit_Click keeps.
                switch (postMode)
                {
                    case PostMode.Post:
                        {
                            LitActionName.Text = "发布新帖";
                            break;
                        }
                    case PostMode.Vote:
                        {
                            LitActionName.Text = "发布新投票";
                            LitVoteOption.Text = valvinixForum.Forum_Setting[24];
                            break;
                        }
                    case PostMode.Reply:
                        {
                            LitActionName.Text = "回复帖子";
                            // Reply mode may prefill a quote of editPost. See ShowReplyQuote.
                            ShowReplyQuote();
                            break;
                        }
                    case PostMode.Edit:
                        {
                            LitActionName.Text = "编辑帖子";
                            // Editing hides the lock and pin options, because Submit_Click only
                            // applies them to new topics and votes. ShowValue then loads the
                            // stored post.
                            AllTopTopic.Visible = false;
                            TopTopic.Visible = false;
                            LockTopic.Visible = false;
                            ShowValue();
                            break;
                        }
                    case PostMode.Quick:
                        {
                            LitActionName.Text = "快速回复";
                            // Quick replies get no quote, only the "Re:" title.
                            Title.Text = "Re:" + valvinixTopic.Title;
                            break;
                        }
                }
            }
            else
            {
                // The handler is attached only on postback, which is when the button's click event
                // can be raised.
                Submit.Click += new EventHandler(Submit_Click);
            }
        }

        #region 加载默认信息

        /// <summary>
        /// 载入默认信息
        /// </summary>
        private void ShowValue()
        {
            // Copies the stored post into the form. The topic type is shown only when the post's
            // TopicID matches the loaded topic. IsSign == 1 ticks the box, and IsEmail is selected
            // by its numeric value as a string.
            if (editPost != null)
            {
                Title.Text = editPost.Title;
                MyValviNixEditor.Text = editPost.Content;
                if (valvinixTopic.TopicID == editPost.TopicID)
                    TopicType.SelectedValue = valvinixTopic.TopicType.ToString();
                if (editPost.IsSign == 1)
                    IsSign.Checked = true;
                else
                    IsSign.Checked = false;
                IsEmail.SelectedValue = editPost.IsEmail.ToString();
            }
        }

        #endregion

        /// <summary>
        /// 回复的时候加载内容
        /// </summary>
        private void ShowReplyQuote()
        {
            // The quote is inserted only when Action equals "quote" (case-insensitive) and a
            // PostID loaded editPost. Every other case fills in only the "Re:" title.
            if (Request.QueryString["Action"] == null || Request.QueryString["Action"] == "" || Request.QueryString["Action"].ToLower() != "quote" || editPost == null)
            {
                Title.Text = "Re:" + valvinixTopic.Title;
            }
            else
            {
                Title.Text = "Re:" + valvinixTopic.Title;

                // A post with IsLocked above zero is quoted as a fixed masking notice instead of
                // its text. The replacement is made on editPost before it reaches the editor.
                if (editPost.IsLocked > 0)
                    editPost.Content = "================================<br><FONT color=#00008b>该用户发言已被管理员屏蔽</font><br>================================";

                // Builds a [Quote] block. Its header carries the quoted author and
                // PublicTime.ToString() in place of {$UserName$} and {$PublicTime$}, and the post
                // content follows on its own line, with a closing [/Quote] on the next line.
                MyValviNixEditor.Text = "[Quote]" + "[B]以下是引用[i]{$UserName$}在{$PublicTime$}[/i]的发言：[/b]".Replace("{$UserName$}", editPost.UserName).Replace("{$PublicTime$}", editPost.PublicTime.ToString()) + "\r\n" + editPost.Content + "\r\n[/Quote]";
            }
        }

        /// <summary>
        /// 提交发贴
        /// </summary>
        /// <param name="sender">发送者</param>
        /// <param name="e">参数</param>
        private void Submit_Click(object sender, EventArgs e)
        {
            // Failures accumulate in message, joined by '$', and Cancel records that at least one
            // check failed. Most groups of checks redirect once at their end rather than at the
            // first failure.
            string message = "";
            bool Cancel = false;

            //1.检查动态验证码
            if (valvinixForum.Forum_Setting[48] == "1")
            {
                // An empty code always fails. A match clears Session["GetCode"], so one generated
                // code can pass only once. On failure, the captcha message is carried into the
                // login or permission checks that follow.
                if (InputCode.Text.Trim() == "" || InputCode.Text.Trim() != (string)System.Web.HttpContext.Current.Session["GetCode"])
                {
                    Cancel = true;
                    message = "验证码错误，请输入正确的验证码。";
                }
                else
                    System.Web.HttpContext.Current.Session["GetCode"] = null;
            }
            //2.检查用户是否登陆
            if (user.UserID == 0)
            {
                // A visitor must supply both a name and a password. Each missing field adds its
                // own message, which is redirected together with any captcha error.
                if (UserName.Text.Trim() == "")
                {
                    Cancel = true;
                    message = "请输入您的用户名！";
                }
                if (UserPassword.Text.Trim() == "")
                {
                    Cancel = true;
                    if (message == "")
                        message = "请输入您的密码！";
                    else
                        message += "$请输入您的密码！";
                }
                if (Cancel)
                {
                    HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=" + message);
                }
                else
                {
                    // The visitor is logged in from the form fields. The name goes through
                    // CheckStr, the password is hashed with Config.MD5, and cookies are left unset
                    // and the user not hidden before ValviNixLogin runs.
                    user.UserName = Config.Config.CheckStr(UserName.Text.Trim());
                    user.UserPassword = Config.Config.MD5(UserPassword.Text.Trim(), 1, true);
                    user.UserCookies = UserCookies.NotSet;
                    user.UserHidden = 0;

                    switch (Globals.Globals.IHDLabBBS.ValviNixLogin(user, 1))
                    {
                        //成功登陆
                        case BBS.Enum.LoginStatus.Success:
                            // After a successful login the user is reloaded, so the permission
                            // checks below use the logged-in account's group settings, not the
                            // visitor's.
                            ValviNixUsers checkUser = new ValviNixUsers();
                            checkUser.CheckUserTure();
                            user = checkUser.GetUser;
                            checkUser = null;
                            break;
                        //此用户名不存在
                        case BBS.Enum.LoginStatus.UserIsNotFound:
                            HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=系统中不存在此用户名，请到注册页面注册此ID。");
                            break;
                        //密码错误
                        case BBS.Enum.LoginStatus.PasswordError:
                            HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=密码错误，请输入正确的密码登陆论坛。");
                            break;
                        //用户被锁定
                        case BBS.Enum.LoginStatus.UserIsLocked:
                            HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=您的用户名已经被锁定，请联系管理员解除锁定。");
                            break;
                    }
                }
            }

            //3.检查发贴的状态
            ValviNixSavePost postData = null;
            // postData and voteData stay null while a check is failing. The redirect after the
            // switch ends the request before either one is used.
            ValviNixVote voteData = null;
            switch (postMode)
            {
                // New topics need UserGroupSetting[4] to be anything other than "0".
                case PostMode.Post:
                    {
                        //判断用户组
                        if (user.UserGroupSetting[4] == "0")
                        {
                            Cancel = true;
                            if (message == "")
                                message = "您没有足够的权限在本版面发布新帖。";
                            else
                                message += "$您没有足够的权限在本版面发布新帖。";
                        }
                        if (!Cancel)
                            postData = new ValviNixSavePost();
                    }
                    break;
                // Votes need UserGroupSetting[13] to be anything other than "0".
                case PostMode.Vote:
                    {
                        //判断用户组
                        if (user.UserGroupSetting[13] == "0")
                        {
                            Cancel = true;
                            if (message == "")
                                message = "您没有足够的权限在本版面发布新投票。";
                            else
                                message += "$您没有足够的权限在本版面发布新投票。";
                        }
                        if (!Cancel)
                            postData = new ValviNixSavePost();
                    }
                    break;
                case PostMode.Reply:
                    {
                        // Replying to a topic whose author name matches the user's is governed by
                        // UserGroupSetting[5]. Replying to anyone else's topic is governed by [6].
                        // A topic with IsLocked == 1 refuses replies in either case.
                        if (valvinixTopic.UserName == user.UserName)
                        {
                            if (user.UserGroupSetting[5] == "0")
                            {
                                Cancel = true;
                                if (message == "")
                                    message = "您没有足够的权限在本版面回复自己的主题。";
                                else
                                    message += "$您没有足够的权限在本版面回复自己的主题。";
                            }
                        }
                        else
                        {
                            if (user.UserGroupSetting[6] == "0")
                            {
                                Cancel = true;
                                if (message == "")
                                    message = "您没有足够的权限在本版面回复他人的主题。";
                                else
                                    message += "$您没有足够的权限在本版面回复他人的主题。";
                            }
                        }
                        if (valvinixTopic.IsLocked == 1)
                        {
                            Cancel = true;
                            if (message == "")
                                message = "此主题已经被管理员锁定，你没有回复的权限。";
                            else
                                message += "$此主题已经被管理员锁定，你没有回复的权限。";
                        }
                        if (!Cancel)
                        {
                            postData = new ValviNixSavePost();
                            // The reply's TopicID comes straight from the query string. ParentID
                            // is decided later, in the save switch, from postID.
                            postData.TopicID = int.Parse(Request.QueryString["TopicID"]);
                        }
                    }
                    break;
                //编辑帖子
                case PostMode.Edit:
                    {
                        // Edit rights were already settled in CreateChildControls, so this branch
                        // only adds any earlier captcha or login failure to the outcome.
                        if (!Cancel)
                            postData = new ValviNixSavePost();
                    }
                    break;
                case PostMode.Quick:
                    {
                        // The same checks as Reply. Here ParentID is fixed to the topic, so a
                        // quick reply always hangs off the topic itself.
                        if (valvinixTopic.UserName == user.UserName)
                        {
                            if (user.UserGroupSetting[5] == "0")
                            {
                                Cancel = true;
                                if (message == "")
                                    message = "您没有足够的权限在本版面回复自己的主题。";
                                else
                                    message += "$您没有足够的权限在本版面回复自己的主题。";
                            }
                        }
                        else
                        {
                            if (user.UserGroupSetting[6] == "0")
                            {
                                Cancel = true;
                                if (message == "")
                                    message = "您没有足够的权限在本版面回复他人的主题。";
                                else
                                    message += "$您没有足够的权限在本版面回复他人的主题。";
                            }
                        }
                        if (valvinixTopic.IsLocked == 1)
                        {
                            Cancel = true;
                            if (message == "")
                                message = "此主题已经被管理员锁定，你没有回复的权限。";
                            else
                                message += "$此主题已经被管理员锁定，你没有回复的权限。";
                        }
                        if (!Cancel)
                        {
                            postData = new ValviNixSavePost();
                            postData.TopicID = int.Parse(Request.QueryString["TopicID"]);
                            postData.ParentID = postData.TopicID;
                        }
                    }
                    break;
            }
            // Permission, captcha and login failures stop here. The content checks in CheckPost
            // only run once these have all passed.
            if (Cancel)
            {
                HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=" + message);
            }

            //===========================================
            //4.检查基本信息
            CheckPost();
            //4.1.保存基本信息
            postData.UserName = user.UserName;
            // By this point CheckPost has run, and it returns only when all its checks pass. The
            // author fields come from user, which may just have been reloaded by the login above.
            postData.UserID = user.UserID;
            // The Expression value is taken as posted, from a form field outside the skin's server
            // controls.
            postData.Expression = Request.Form["Expression"];
            // The title goes through the bad-word filter. As the trailing comment notes, single
            // quotes are left for the data layer's parameters.
            postData.Title = Globals.Globals.ValviNixChkBadWords(Title.Text.Trim());//帖子标题（数据层用参数保存，不再转义单引号），滤去过滤字符
            // CheckPost has already replaced MyValviNixEditor.Text with its Html2Ubb output, so
            // this converts that result again with the same Forum_Setting[17] flag before the
            // bad-word filter runs.
            if (valvinixForum.Forum_Setting[17] == "1")
                postData.Content = ValviNix.Config.Config.Html2Ubb(MyValviNixEditor.Text.Trim(), true);//帖子内容
            else
                postData.Content = ValviNix.Config.Config.Html2Ubb(MyValviNixEditor.Text.Trim(), false);//帖子内容
            postData.Content = Globals.Globals.ValviNixChkBadWords(postData.Content);
            // The length is measured on the editor text, not on the filtered content stored in
            // postData.
            postData.Length = Config.Config.StrLength(MyValviNixEditor.Text.Trim());//帖子长度
            // IsSign is set only when the box is ticked, and is otherwise left at the
            // ValviNixSavePost default. The email-notify choice is skipped entirely for quick
            // replies.
            if (IsSign.Checked)
                postData.IsSign = 1;//使用签名
            //快速回复不保存
            if (postMode != PostMode.Quick)
                postData.IsEmail = Byte.Parse(IsEmail.SelectedValue);//回复是否Email通知
            //4.2.保存主题类型
            if (postMode == PostMode.Post || postMode == PostMode.Vote)
            {
                //4.2.1.保存主题属性
                if (LockTopic.Checked || TopTopic.Checked || AllTopTopic.Checked)
                {
                    //此用户是否有设置主题属性的权限
                    bool IsLockTopic = false, IsTopTopic = false, IsAllTopTopic = false;
                    // This block runs only for Post and Vote with at least one of the three boxes
                    // ticked. Lock, pin and global pin are each allowed by the same rule, using
                    // UserGroupSetting[18], [25] and [26] respectively: master roles with "1", or
                    // FoundUserPer deciding by the value.
                    if ((user.Master || user.SuperForumMaster || user.ForumMaster) && user.UserGroupSetting[18] == "1")
                    {
                        IsLockTopic = true;
                    }
                    else
                    {
                        if (user.FoundUserPer && user.UserGroupSetting[18] == "1")
                            IsLockTopic = true;
                        else if (user.FoundUserPer && user.UserGroupSetting[18] == "0")
                            IsLockTopic = false;
                    }
                    if ((user.Master || user.SuperForumMaster || user.ForumMaster) && user.UserGroupSetting[25] == "1")
                    {
                        IsTopTopic = true;
                    }
                    else
                    {
                        if (user.FoundUserPer && user.UserGroupSetting[25] == "1")
                            IsTopTopic = true;
                        else if (user.FoundUserPer && user.UserGroupSetting[25] == "0")
                            IsTopTopic = false;
                    }
                    if ((user.Master || user.SuperForumMaster || user.ForumMaster) && user.UserGroupSetting[26] == "1")
                    {
                        IsAllTopTopic = true;
                    }
                    else
                    {
                        if (user.FoundUserPer && user.UserGroupSetting[26] == "1")
                            IsAllTopTopic = true;
                        else if (user.FoundUserPer && user.UserGroupSetting[26] == "0")
                            IsAllTopTopic = false;
                    }

                    // A ticked box takes effect only if it is allowed. A global pin, when allowed,
                    // overrides IsTop to 3. For example, with both pin boxes ticked but only [25]
                    // allowed, IsTop is 1. When no box is ticked, IsLocked and IsTop keep their
                    // defaults.
                    if (LockTopic.Checked && IsLockTopic != false)
                        postData.IsLocked = 1;
                    else
                        postData.IsLocked = 0;
                    if (TopTopic.Checked && IsTopTopic != false)
                        postData.IsTop = 1;
                    else
                        postData.IsTop = 0;
                    if (AllTopTopic.Checked)
                    {
                        if (IsAllTopTopic != false)
                            postData.IsTop = 3;
                    }
                }

                if (postMode == PostMode.Vote)
                {
                    //4.2.2.保存投票属性
                    voteData = new ValviNixVote();
                    // Options are one per line. Any '|' typed by the user is removed, then each
                    // CRLF becomes '|' and the text is split. For example,
                    // "Red\r\nBlue\r\n\r\nGreen" gives Red, Blue, an empty entry and Green.
                    string[] VoteCollect = Request.Form["VoteContent"].Replace("|", "").Replace("\r\n", "|").Split('|');
                    int n = 0;
                    for (int j = 0; j < VoteCollect.Length; j++)
                    {
                        // Empty or single-space entries are skipped, and at most Forum_Setting[24]
                        // options are kept. With a limit of "2", the example above stores
                        // VoteContent "Red|Blue" and VoteCount "0|0", with one zero per kept
                        // option.
                        if (n > int.Parse(valvinixForum.Forum_Setting[24]) - 1)
                        {
                            break;
                        }
                        else
                        {
                            if (VoteCollect[j] != "" && VoteCollect[j] != " ")
                            {
                                if (n == 0)
                                {
                                    voteData.VoteContent = VoteCollect[j];
                                    voteData.VoteCount = "0";
                                }
                                else
                                {
                                    voteData.VoteContent = voteData.VoteContent + "|" + VoteCollect[j];
                                    voteData.VoteCount += "|" + "0";
                                }
                                n++;
                            }
                        }
                    }
                    VoteCollect = null;
                    // The five voter thresholds come from form fields that CheckPost has already
                    // checked are integers in Vote mode.
                    voteData.PostCount = int.Parse(Request.Form["UserPostCount"]);
                    voteData.UserMoney = int.Parse(Request.Form["UserMoney"]);
                    voteData.UserExperience = int.Parse(Request.Form["UserExperience"]);
                    voteData.UserPower = int.Parse(Request.Form["UserPower"]);
                    voteData.UserCP = int.Parse(Request.Form["UserCP"]);
                    // A TimeOut of "0" sets the closing time 20 years ahead. Any other value is
                    // read as a number of days, so "7" closes the vote a week from now.
                    if (Request.Form["TimeOut"] == "0")
                        voteData.TimeOut = DateTime.Now.AddYears(20);
                    else
                        voteData.TimeOut = DateTime.Now.AddDays(double.Parse(Request.Form["TimeOut"]));
                    voteData.VoteType = byte.Parse(Request.Form["VoteType"]);
                    voteData.VoterCount = 0;
                }
                // Only new topics and votes record a TopicMode, taken from the posted TopicMode
                // field.
                postData.TopicMode = byte.Parse(Request.Form["TopicMode"]);
            }

            //快速回复不保存
            if (postMode != PostMode.Quick)
            {
                //合集
                bool UploadFile = false;
                // The same rule as the one that hid TopicType in InitializeSkin. Users who were
                // not shown the list get TopicType 0, whatever was posted.
                if ((user.Master || user.SuperForumMaster || user.ForumMaster) && user.UserGroupSetting[47] == "1")
                {
                    UploadFile = true;
                }
                else
                {
                    if (user.FoundUserPer && user.UserGroupSetting[47] == "1")
                        UploadFile = true;
                    else if (user.FoundUserPer && user.UserGroupSetting[47] == "0")
                        UploadFile = false;
                }
                if (UploadFile)
                    postData.TopicType = byte.Parse(TopicType.SelectedValue);//文章属性
                else
                    postData.TopicType = 0;
            }
            //4.3.保存其他变量
            if (CheckPostPassed())
                postData.ForumID = valvinixForum.ForumID;//版面
            else
            {
                // When CheckPostPassed returns false, an edited post keeps its original forum. A
                // new post or reply is filed under ForumID 666, with its real forum ID stored in
                // IsLocked.
                if (postMode == PostMode.Edit)
                {
                    postData.ForumID = editPost.ForumID;//版面
                }
                else
                {
                    postData.ForumID = 666;
                    postData.IsLocked = valvinixForum.ForumID;
                }
            }
            // Attachment names arrive as one comma-separated form field, and each entry becomes
            // one element of UpFiles.
            if (Request.Form["UpFiles"] != null && Request.Form["UpFiles"] != "")
                postData.UpFiles = Request.Form["UpFiles"].Split(',');//附件

            // Before the edit note is appended, any earlier note matching the two patterns is
            // removed, in both its UBB form and its HTML form. This keeps repeated edits from
            // stacking notes. The new note records the editor and the current time.
            if (postMode == PostMode.Edit)
            {
                //去除已有的最后编辑信息。
                postData.Content = System.Text.RegularExpressions.Regex.Replace(postData.Content, @"\[align=right\]\[color=#000066\](.*)\[\/color\]\[\/align\]", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace);
                postData.Content = System.Text.RegularExpressions.Regex.Replace(postData.Content, @"<div align=right><font color=#000066>(.*)<\/font><\/div>", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace);

                if (postData.UserID != user.UserID)
                {
                    postData.Content = postData.Content + "\r\n[align=right][color=#000066][此贴子已经被" + user.UserName + "于" + DateTime.Now.ToString() + "编辑过][/color][/align]";
                }
                else
                {
                    postData.Content = postData.Content + "\r\n[align=right][color=#000066][此贴子已经被作者于" + DateTime.Now.ToString() + "编辑过][/color][/align]";
                }
            }

            // New posts go to the default post table. Edit replaces this with the topic's own
            // table in the save switch.
            postData.PostTable = Globals.Globals.ValviNixBBSInfo.DefaultTable;//数据表名
            //UBB标签
            IncUBB u = new IncUBB();
            // UBBCodes is derived from the final content, including any edit note just appended.
            postData.UBBCodes = u.UBBInc(postData.Content);
            u = null;
            postData.AuthorIP = Config.Config.UserTrueIP();//IP地址
            //===========================================
            //5.根据模式保存数据
            PostStatus ps = null;
            // Post and Vote use their own title as the topic title. Replies and edits take the
            // topic's title instead.
            switch (postMode)
            {
                //1.保存新帖
                case PostMode.Post:
                    {
                        postData.Topic = postData.Title;
                        ps = Globals.Globals.IHDLabBBS.ValviNixSavePost(postData);
                        break;
                    }
                //2.保存投票
                case PostMode.Vote:
                    {
                        postData.Topic = postData.Title;
                        ps = Globals.Globals.IHDLabBBS.ValviNixSavePost(postData, voteData);
                        break;
                    }
                //3.回复帖子
                case PostMode.Reply:
                    {
                        postData.Topic = valvinixTopic.Title;
                        // A quoted or targeted PostID becomes the parent. Without one, the reply
                        // attaches to the topic. For example, PostID=57 gives ParentID 57, and no
                        // PostID gives ParentID equal to TopicID.
                        if (postID == 0)
                            postData.ParentID = postData.TopicID;
                        else
                            postData.ParentID = postID;
                        ps = Globals.Globals.IHDLabBBS.ValviNixSaveReply(postData, postMode);
                        break;
                    }
                //4.快速回复
                case PostMode.Quick:
                    {
                        postData.Topic = valvinixTopic.Title;
                        ps = Globals.Globals.IHDLabBBS.ValviNixSaveReply(postData, postMode);
                        break;
                    }
                //5.保存编辑帖子
                case PostMode.Edit:
                    {
                        postData.Topic = valvinixTopic.Title;
                        // Identity fields are copied from the stored post, so the edit overwrites
                        // that post and keeps its author, best flag and forum. This replaces the
                        // ForumID chosen above and the editor's own UserID and UserName.
                        postData.ParentID = editPost.ParentID;
                        postData.PostTable = valvinixTopic.PostTable;
                        postData.TopicID = editPost.TopicID;
                        postData.PostID = editPost.PostID;
                        postData.IsBest = editPost.IsBest;
                        postData.ForumID = editPost.ForumID;
                        postData.UserID = editPost.UserID;
                        postData.UserName = editPost.UserName;
                        ps = Globals.Globals.IHDLabBBS.ValviNixEditPost(postData);
                        break;
                    }
            }
            postData = null;
            voteData = null;

            //===========================================
            //6.其他操作
            //6.1.更新今日记录
            string[] TodayList = user.UserToday;
            // This runs before ps.Success is examined, so it happens whether or not the save
            // worked. Element 2 of the '|'-separated daily record is reset, then saved through
            // UpdateUserData and UpdateUserToday.
            TodayList[2] = "0";
            user.UserToday = TodayList;
            ValviNixUsers checkToday = new ValviNixUsers();
            checkToday.UpdateUserData(user);
            checkToday = null;
            Globals.Globals.IHDLabBBS.UpdateUserToday(user.UserID, String.Join("|", TodayList));
            TodayList = null;

            //===========================================
            //7.跳转到成功地址
            byte messageType = 0;
            // Forum_Setting[27] picks the success text, with 1, 2 and 3 and a default that reuses
            // the text for 3. The same value is passed on as Redirect. messageType is 1 on success
            // and stays 0 on failure.
            byte redirectMode = byte.Parse(valvinixForum.Forum_Setting[27]);
            //成功跳转
            if (ps.Success)
            {
                messageType = 1;
                switch (redirectMode)
                {
                    case 1:
                        message = "你可以选择以下操作，否则系统将在3秒内自动转到论坛首页。";
                        break;
                    case 2:
                        message = "你可以选择以下操作，否则系统将在3秒内自动转到你所发表的版面。";
                        break;
                    case 3:
                        message = "你可以选择以下操作，否则系统将在3秒内自动转到你所发表的帖子。";
                        break;
                    default:
                        message = "你可以选择以下操作，否则系统将在3秒内自动转到你所发表的帖子。";
                        break;
                }

                //跳转回复帖子到最后一页
                if (postMode == PostMode.Quick || postMode == PostMode.Reply)
                {
                    //计算当前页码
                    int CurrentPage = 1;
                    // This finds the last page of the topic, using Forum_Setting[11] as the number
                    // of posts per page. For example, 25 replies at 10 per page gives page 3, and
                    // 20 gives page 2. Zero replies computes 0, which is raised to 1.
                    if (ps.ReplyCount % int.Parse(valvinixForum.Forum_Setting[11]) == 0)
                        CurrentPage = ps.ReplyCount / int.Parse(valvinixForum.Forum_Setting[11]);
                    else
                        CurrentPage = ps.ReplyCount / int.Parse(valvinixForum.Forum_Setting[11]) + 1;
                    if (CurrentPage < 1)
                        CurrentPage = 1;

                    // Replies also pass PostMode=1, the page number and the new PostID to the
                    // message page.
                    HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&TopicID=" + ps.TopicID + "&Redirect=" + redirectMode + "&MessageType=" + messageType + "&Title=" + message + "&PostMode=1&Page=" + CurrentPage + "&PostID=" + ps.PostID);
                }
                else
                {
                    HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&TopicID=" + ps.TopicID + "&Redirect=" + redirectMode + "&MessageType=" + messageType + "&Title=" + message);
                }
            }
            //保存失败
            else
            {
                HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&TopicID=" + ps.TopicID + "&Redirect=" + redirectMode + "&MessageType=" + messageType + "&Messages=保存失败");
            }
        }

        #region 过滤非法字符

        /// <summary>
        /// 过滤非法字符
        /// </summary>
        private void CheckPost()
        {
            //过滤非合法字符
            string message = "";
            // Collects every content problem before one redirect at the end, so the method returns
            // to Submit_Click only when all checks pass.
            bool Cancel = false;

            //检查主题长度
            if (postMode != PostMode.Quick && postMode != PostMode.Edit)
            {
                // A title is required only when starting a topic or vote. Its length limit in
                // Forum_Setting[14], counted by Config.StrLength, applies in every mode, but only
                // when the emptiness check passed.
                if (Title.Text.Trim() == "")
                {
                    Cancel = true;
                    message = "帖子标题不能为空，请返回输入帖子标题。";
                }
            }
            if (!Cancel)
            {
                if (Config.Config.StrLength(Title.Text.Trim()) > int.Parse(valvinixForum.Forum_Setting[14]))
                {
                    Cancel = true;
                    message = "帖子主题长度不能大于<b>" + valvinixForum.Forum_Setting[14] + "</b>个字节。";
                }
            }
            //检查内容长度
            if (valvinixForum.Forum_Setting[17] == "1")
                MyValviNixEditor.Text = Config.Config.Html2Ubb(MyValviNixEditor.Text, true);
            else
                MyValviNixEditor.Text = Config.Config.Html2Ubb(MyValviNixEditor.Text, false);
            // The editor text was just replaced with its Html2Ubb form, and it is that result that
            // is measured. Only the first failing check is reported: empty, shorter than
            // Forum_Setting[16], or longer than Forum_Setting[20].
            if (MyValviNixEditor.Text.Trim() == "")
            {
                Cancel = true;
                if (message == "")
                    message = "帖子内定不能为空，请返回输入帖子内容。";
                else
                    message += "$帖子内定不能为空，请返回输入帖子内容。";
            }
            else if (Config.Config.StrLength(MyValviNixEditor.Text.Trim()) < int.Parse(valvinixForum.Forum_Setting[16]))
            {
                Cancel = true;
                if (message == "")
                    message = "帖子内定长度不能小于<b>" + valvinixForum.Forum_Setting[16] + "</b>个字节。";
                else
                    message = message + "$帖子内定长度不能小于<b>" + valvinixForum.Forum_Setting[16] + "</b>个字节。";
            }
            else if (Config.Config.StrLength(MyValviNixEditor.Text.Trim()) > int.Parse(valvinixForum.Forum_Setting[20]))
            {
                Cancel = true;
                if (message == "")
                    message = "帖子内定长度不能大于<b>" + valvinixForum.Forum_Setting[20] + "</b>个字节。";
                else
                    message = message + "$帖子内定长度不能大于<b>" + valvinixForum.Forum_Setting[20] + "</b>个字节。";
            }
            // A positive Forum_Setting[23] sets the minimum number of seconds between posts,
            // counted from user.LastPostTime. For example, with "30", a last post 12 seconds ago
            // is rejected. A value of "0" turns the check off.
            if (int.Parse(valvinixForum.Forum_Setting[23]) > 0)
            {
                TimeSpan ts = new TimeSpan();
                ts = DateTime.Now - user.LastPostTime;
                if (ts.TotalSeconds < int.Parse(valvinixForum.Forum_Setting[23]))
                {
                    Cancel = true;
                    if (message == "")
                        message = "本版面限制<b>" + valvinixForum.Forum_Setting[23] + "秒</b>内不能重复发帖。";
                    else
                        message = message + "$本版面限制<b>" + valvinixForum.Forum_Setting[23] + "秒</b>内不能重复发帖。";
                }
            }
            //发布投票
            if (postMode == PostMode.Vote)
            {
                // The option text must be non-empty. Only an empty string is caught here, not a
                // missing field. All five voter thresholds must also pass ValviNixIsInteger.
                if (Request.Form["VoteContent"] == "")
                {
                    Cancel = true;
                    if (message == "")
                        message = "投票项目不能为空，请返回输入投票项目。";
                    else
                        message += "$投票项目不能为空，请返回输入投票项目。";
                }
                if (!Config.Config.ValviNixIsInteger(Request.Form["UserPostCount"]) || !Config.Config.ValviNixIsInteger(Request.Form["UserMoney"]) || !Config.Config.ValviNixIsInteger(Request.Form["UserExperience"]) || !Config.Config.ValviNixIsInteger(Request.Form["UserCP"]) || !Config.Config.ValviNixIsInteger(Request.Form["UserPower"]))
                {
                    Cancel = true;
                    if (message == "")
                        message = "请输入正确的文章、金钱、积分、魅力、威望等限制条件。";
                    else
                        message += "$请输入正确的文章、金钱、积分、魅力、威望等限制条件。";
                }
            }
            //发布快速回复或者回复帖子
            if (postMode != PostMode.Post && postMode != PostMode.Vote)
            {
                // Reply, Quick and Edit all need an integer TopicID. A PostID is optional, but
                // must be an integer when present, and is then stored in postID for the reply's
                // ParentID.
                if (Request.QueryString["TopicID"] == null || Request.QueryString["TopicID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["TopicID"]))
                {
                    Cancel = true;
                    if (message == "")
                        message = "系统中暂时不存在你要查找的主题。";
                    else
                        message += "$系统中暂时不存在你要查找的主题。";
                }
                if (Request.QueryString["PostID"] != null && Request.QueryString["PostID"] != "")
                {
                    if (!Config.Config.ValviNixIsInteger(Request.QueryString["PostID"]))
                    {
                        Cancel = true;
                        if (message == "")
                            message = "请指定正确的参数。";
                        else
                            message += "$请指定正确的参数。";
                    }
                    else
                    {
                        postID = int.Parse(Request.QueryString["PostID"]);
                    }
                }
            }
            if (Cancel)
            {
                HttpContext.Current.Response.Redirect("ValviNixMessage.aspx?ForumID=" + valvinixForum.ForumID + "&MessageType=0&Messages=" + message);
            }
        }

        /// <summary>
        /// 检查是否提交到待审核版面
        /// </summary>
        private bool CheckPostPassed()
        {
            // Decides whether a post goes straight into its forum, which is the true result. The
            // checks run in order. UserGroupSetting[53] == "1" passes at once. Otherwise
            // Forum_Setting[19] == "1" holds every post back. Otherwise, when Forum_Setting[53] ==
            // "1", Forum_Setting[54] is used as a '|'-separated word list.
            if (user.UserGroupSetting[53] == "1")
            {
                return true;
            }
            else if (valvinixForum.Forum_Setting[19] == "1")
            {
                return false;
            }
            else if (valvinixForum.Forum_Setting[53] == "1")
            {
                // An empty list, or "0", lets everything through.
                if (valvinixForum.Forum_Setting[54] == "" || valvinixForum.Forum_Setting[54] == "0")
                {
                    return true;
                }
                else
                {
                    // Blank entries are skipped. Any other entry found in the editor text or the
                    // title holds the post back, and the match is case-sensitive. For example,
                    // with "ab|cd", a title containing "cd" returns false.
                    string[] CheckError = valvinixForum.Forum_Setting[54].Split('|');
                    for (int j = 0; j < CheckError.Length; j++)
                        if (CheckError[j].Trim() != "")
                            if (MyValviNixEditor.Text.Trim().IndexOf(CheckError[j]) > -1 || Title.Text.Trim().IndexOf(CheckError[j]) > -1)
                                return false;
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        #endregion


        #region IPostBackEventHandler 成员


        /// <summary>
        /// The argument is written to the request trace. Only "Save" is acted on, and it runs the
        /// same Submit_Click as the button. Any other argument is ignored.
        /// </summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            HttpContext.Current.Trace.Write("PostBackEvent", eventArgument);

            switch (eventArgument)
            {
                case "Save": OnSaveClick(EventArgs.Empty);
                    break;
            }

        }

        #endregion


        /// <summary>
        /// This is virtual, so a subclass can run its own code around the save that a "Save"
        /// postback starts.
        /// </summary>
        protected virtual void OnSaveClick(EventArgs e)
        {
            this.Submit_Click(this, e);
        }

        #region IPostBackDataHandler 成员


        public void RaisePostDataChangedEvent()
        {
        }

        /// <summary>
        /// Returning false means the page never calls RaisePostDataChangedEvent. The control's
        /// fields read their posted values directly.
        /// </summary>
        public bool LoadPostData(string postDataKey, System.Collections.Specialized.NameValueCollection postCollection)
        {
            return false;
        }

        #endregion
    }
}
