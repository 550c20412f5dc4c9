/*
 * Adds or edits a forum notice. For Add or Edit actions, CreateChildControls loads the current
 * user and redirects those without the matching group permission. It then reads the current forum
 * ID and loads the skin. InitializeSkin hides the control for any other action. Otherwise, on
 * first load it preselects the forum and, for Edit, fills the fields from the stored notice; on
 * postback it wires Submit_Click, which validates and saves. Response.Redirect ends the request,
 * so nothing after a failed check runs.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.BBS.Controls;
using ValviNix.BBS.Components;
using ValviNix.BBS.Enum;


namespace ValviNix.BBS.Controls
{
    public class ValviNixNotice : ChildControls
    {
        #region 声明变量
        private string skinFileName = "ValviNixNotice.ascx";
        private ValviNixForum valvinixForum = null;
        private ValviNixUser user = null;
        private int forumID = 0;

        private System.Web.HttpRequest Request = HttpContext.Current.Request;
        private System.Web.HttpResponse Response = HttpContext.Current.Response;

        private DropDownForum MyDropDownForum = null;
        private System.Web.UI.WebControls.TextBox NTitle = null;
        private System.Web.UI.WebControls.TextBox NContent = null;
        private System.Web.UI.WebControls.Button Submit = null;
        #endregion

        /// <summary>
        /// The finalizer only drops two references and releases nothing else.
        /// </summary>
        ~ValviNixNotice()
        {
            user = null;
            valvinixForum = null;
        }

        protected override void CreateChildControls()
        {
            ValviNixUsers hdlabusers = new ValviNixUsers();
            user = hdlabusers.GetUser;
            hdlabusers = null;

            // For adding, users with Master, ForumMaster or SuperForumMaster need group setting
            // 31, while users with FoundUserPer need setting 32. Actions other than Add or Edit
            // skip this check, and InitializeSkin then hides the control.
            if(Globals.Action.ActionType() == ActionType.Add)
            {
                bool Flag = false;
                if((user.Master || user.ForumMaster || user.SuperForumMaster) && user.UserGroupSetting[31]== "1")
                    Flag = true;
                else if(user.FoundUserPer && user.UserGroupSetting[32] == "1")
                    Flag = true;
                else
                    Flag = false;
                if(!Flag)
                {
                    user = null;
                    Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有查看本页的权限，请<a href=\"ValviNixLogin.aspx\">登陆</a>或者联系管理员。");
                }
            }
            else if(Globals.Action.ActionType() == ActionType.Edit)
            {
                // For editing, both the master flags and FoundUserPer require group setting 32.
                bool Flag = false;
                if((user.Master || user.ForumMaster || user.SuperForumMaster) && user.UserGroupSetting[32]== "1")
                    Flag = true;
                else if(user.FoundUserPer && user.UserGroupSetting[32] == "1")
                    Flag = true;
                else
                    Flag = false;
                if(!Flag)
                {
                    user = null;
                    Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有查看本页的权限，请<a href=\"ValviNixLogin.aspx\">登陆</a>或者联系管理员。");
                }
            }

            // forumID stays 0 when no forum is in context, and ShowText then preselects 0.
            ForumContext forumContext = new ForumContext();
            valvinixForum = forumContext.ValviNixForum;
            forumContext = null;
            if(valvinixForum != null)
                forumID = valvinixForum.ForumID;
            
            if(this.SkinFileName == null) 
                this.SkinFileName = this.skinFileName;

            base.CreateChildControls();
        }

        protected override void InitializeSkin(Control skin)
        {
            // Hiding here happens before any field lookup, so ShowText and ShowValue never run
            // with unset controls.
            if(Globals.Action.ActionType() != ActionType.Add && Globals.Action.ActionType() != ActionType.Edit)
            {
                this.Visible = false;
                return;
            }

            MyDropDownForum =(DropDownForum) skin.FindControl("MyDropDownForum");
            NTitle =(System.Web.UI.WebControls.TextBox) skin.FindControl("NTitle");
            NContent =(System.Web.UI.WebControls.TextBox) skin.FindControl("NContent");
            Submit =(System.Web.UI.WebControls.Button) skin.FindControl("Submit");

            if(!this.Page.IsPostBack) 
			{
				ShowText();
				// ShowValue runs after ShowText, so the stored notice's forum replaces the context
				// forum in the drop-down.
				if(Globals.Action.ActionType() == ActionType.Edit)
					ShowValue();
			}
			else
				Submit.Click += new System.EventHandler(Submit_Click);
        }

        #region 私有方法
        private void ShowText()
        {
            MyDropDownForum.SelectValue = forumID;
        }

        private void ShowValue()
        {
            // NoticeID must be present and pass ValviNixIsInteger. The user goes to the error page
            // otherwise, or when no notice has that ID.
            if(Request.QueryString["NoticeID"] == null || Request.QueryString["NoticeID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["NoticeID"]))
                Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");

            ValviNix.BBS.Components.ValviNixNotice valvinixNotice = Globals.Globals.IHDLabBBS.GetValviNixNotice(Int32.Parse(Request.QueryString["NoticeID"]));
            if(valvinixNotice==null)
                Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=系统中暂时不存在你要查找的公告·");

            MyDropDownForum.SelectValue = valvinixNotice.ForumID;
            NTitle.Text = valvinixNotice.NTitle ;
            NContent.Text = valvinixNotice.NContent ;
            valvinixNotice = null;
        }

        private void Submit_Click(object sender, System.EventArgs e)
        {
            bool isVoid = false;
            string messageBody = "";

            // Both checks always run, so an empty title and an empty content give two '$'-joined
            // messages.
            if(NTitle.Text.Trim() == "") 
            {
                isVoid = true;
                messageBody = "公告标题不能为空，请输入公告标题。";
            }

            if(NContent.Text.Trim() == "") 
            {
                isVoid = true;
                if(messageBody == "")
                    messageBody = "公告内容不能为空，请输入公告内容。";
                else
                    messageBody = messageBody + "$公告内容不能为空，请输入公告内容。";
            }

            if(isVoid)
                Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=" + messageBody);

            ValviNix.BBS.Components.ValviNixNotice valvinixNotice = new ValviNix.BBS.Components.ValviNixNotice();
            valvinixNotice.NTitle = NTitle.Text.Trim();//数据层用参数保存，不再转义单引号
            valvinixNotice.NContent = NContent.Text.Trim();
            valvinixNotice.UserName = user.UserName;
            valvinixNotice.UserID = user.UserID;
            // The forum comes from the posted ForumID field, not from the forum in context.
            valvinixNotice.ForumID = Int32.Parse(Request.Form["ForumID"]);

            // The Add branch has no braces; its inner if/else is a single statement, so the
            // following else-if belongs to this outer Add check.
            if(Globals.Action.ActionType() == ActionType.Add )
				if(Globals.Globals.IHDLabBBS.AddValviNixNotice(valvinixNotice) ) 
				{
					valvinixNotice = null;
					Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=发布论坛公告成功。");
                }
				else
				{
					valvinixNotice = null;
                    Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
				}
            else if(Globals.Action.ActionType() == ActionType.Edit )
            {
                // Edit needs a valid NoticeID from the query string again, because the notice to
                // update is identified only by it.
                if(Request.QueryString["NoticeID"] == null || Request.QueryString["NoticeID"] == "" || !Config.Config.ValviNixIsInteger(Request.QueryString["NoticeID"]))
                {
                    valvinixNotice = null;
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
                }
                valvinixNotice.NoticeID = Int32.Parse(Request.QueryString["NoticeID"]);
                // A false result from the add or edit call is reported with the generic
                // wrong-parameter message.
                if(Globals.Globals.IHDLabBBS.EditValviNixNotice(valvinixNotice) )
				{
					valvinixNotice = null;
					Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=编辑论坛公告成功。");
				}
				else
                {
					valvinixNotice = null;
                    Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
                }
            }
            else
            {
				valvinixNotice = null;
                Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
            }
        }
        #endregion
    }
}
