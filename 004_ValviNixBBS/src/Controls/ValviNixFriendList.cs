/*
 * Shows and edits the signed-in user's friend list. CreateChildControls loads the user and sends
 * guests to the message page. On an Add action it adds the friend named in the query string;
 * otherwise it reads the page and group from the query string and loads the skin. InitializeSkin
 * binds one page of friends on first load, or wires the five buttons on postback, whose handlers
 * call the board data layer and redirect to the message page. Response.Redirect(url) ends the
 * request, so lines after it do not run.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using ValviNix.Config;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls
{
	public class ValviNixFriendList : ChildControls
	{
		#region 控件属性

		/// <summary>
		/// Repeater名称
		/// </summary>
		public string ControlName
		{
			set{controlName=value;}
		}
		/// <summary>
		/// QQ图片地址
		/// </summary>
		public string QQ
		{
			set{qq=value;}
		}
		/// <summary>
		/// 主页图片地址
		/// </summary>
		public string HomePage
		{
			set{homePage=value;}
		}
		#endregion

		#region GlobalsParamters
		private string skinFileName="ValviNixFriendList.ascx";
		private string controlName="ValviNixFriendList";
		private int currentPage=1;
		/// <summary>
		/// Page size is cell [32,1] of the board info table, parsed when the control is created.
		/// </summary>
		private int pageSize=int.Parse(Globals.Globals.ValviNixBBSInfo[32,1]);
		/// <summary>
		/// 0 when the query string names no group; passed to the list call, the group drop-down and
		/// the pager URL.
		/// </summary>
		private byte fGroupID=0;

		private ValviNixUser user=null;
		#endregion

		#region GlobalsFile

		private HttpRequest Request=HttpContext.Current.Request;
		private HttpResponse Response=HttpContext.Current.Response;

		#endregion

		#region GlobalsControl

		/// <summary>
		/// Image file names under the skin image folder, used for the QQ and home page links in
		/// each row.
		/// </summary>
		private string qq="oicq.gif";
		private string homePage="homepage.gif";

		#region Controls
		private Button Submit_Move=null;
		private Button Submit_Delete=null;
		private Button Submit_Clear=null;
		private Button Submit_Add=null;
		private Button Submit_Group=null;

		private DropDownFriendGroups MyMoveDropDownFriendGroups=null;
		private DropDownFriendGroups MyAddDropDownFriendGroups=null;
		private DropDownFriendGroups MyDropDownFriendGroups=null;
		private ValviNix.BBS.Controls.ValviNixSplitPage MyValviNixSplitPage=null;

		private TextBox FriendName=null;
		private TextBox FriendGroups=null;
		#endregion

		#endregion

		public ValviNixFriendList()
		{
		}

		~ValviNixFriendList()
		{
			user=null;
		}

		#region CreateChildControls
		protected override void CreateChildControls()
		{
			ValviNixUsers hdu=new ValviNixUsers();
			user=hdu.GetUser;
			hdu=null;

			#region 无权限
			// Guests have UserID 0; the redirect ends the request, so nothing below runs for them.
			if(user.UserID==0)
			{
				user=null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有查看本页的权限，请<a href=\"ValviNixLogin.aspx\">登陆</a>或者联系管理员。");
			}
			#endregion

			// An Add action never loads the skin, because Friend_Add ends in a redirect on every
			// path.
			if(Globals.Action.ActionType()==Enum.ActionType.Add)
			{
				this.Visible=false;
				Friend_Add();
			}
			else
			{
				CheckRequest();

				if(SkinFileName==null)
					SkinFileName=skinFileName;

				base.CreateChildControls();
			}
		}
		#endregion

		#region InitializeSkin
		/// <summary>
		/// Controls are found by ID, so the skin must hold buttons, text boxes, drop-downs, a
		/// repeater and a pager with these IDs.
		/// </summary>
		protected override void InitializeSkin(Control skin)
		{
			Submit_Move=(Button)skin.FindControl("Submit_Move");
			Submit_Delete=(Button)skin.FindControl("Submit_Delete");
			Submit_Clear=(Button)skin.FindControl("Submit_Clear");
			Submit_Add=(Button)skin.FindControl("Submit_Add");
			Submit_Group=(Button)skin.FindControl("Submit_Group");

			FriendName=(TextBox)skin.FindControl("FriendName");
			FriendGroups=(TextBox)skin.FindControl("FriendGroups");

			// The list is bound only on first load; on postback the button handlers are wired
			// instead and they redirect rather than re-render.
			if(!Page.IsPostBack)
			{
				ValviNixCollection hdc=Globals.Globals.IHDLabBBS.ValviNixFriendList(user.UserID,currentPage,pageSize,fGroupID);

				Repeater rp=(Repeater)skin.FindControl(controlName);
				// The handler is attached before DataBind so it runs for each row and rewrites
				// that row's friend object before its fields are bound.
				rp.ItemCreated+=new RepeaterItemEventHandler(repeater_ItemCreated);
				rp.DataSource=hdc;
				rp.DataBind();
				rp.Dispose();
				rp=null;

				MyMoveDropDownFriendGroups=(DropDownFriendGroups)skin.FindControl("MyMoveDropDownFriendGroups");
				MyAddDropDownFriendGroups=(DropDownFriendGroups)skin.FindControl("MyAddDropDownFriendGroups");
				MyDropDownFriendGroups=(DropDownFriendGroups)skin.FindControl("MyDropDownFriendGroups");
				FriendGroups.Text=user.UserFriendGroup;
				MyDropDownFriendGroups.SelectValue=fGroupID;

				MyValviNixSplitPage=(ValviNixSplitPage)skin.FindControl("MyValviNixSplitPage");
				MyValviNixSplitPage.FileUrl="ValviNixFriendList.aspx?FGroupID="+fGroupID;
				MyValviNixSplitPage.CurrentPage=currentPage;
				MyValviNixSplitPage.PageSize=pageSize;
				MyValviNixSplitPage.TotalRec=hdc.Counts;

				hdc=null;
			}
			else
			{
				Submit_Move.Click+=new EventHandler(Submit_Move_Click);
				Submit_Delete.Click+=new EventHandler(Submit_Delete_Click);
				Submit_Clear.Click+=new EventHandler(Submit_Clear_Click);
				Submit_Add.Click+=new EventHandler(Submit_Add_Click);
				Submit_Group.Click+=new EventHandler(Submit_Group_Click);
			}
		}
		#endregion

		#region CheckRequest
		/// <summary>
		/// Page and FGroupID fall back to 1 and 0 when missing, empty or rejected by
		/// ValviNixIsInteger; ?Page=abc gives page 1.
		/// </summary>
		private void CheckRequest()
		{
			if(Request.QueryString["Page"]==null || Request.QueryString["Page"]=="" || ! Config.Config.ValviNixIsInteger(Request.QueryString["Page"]))
				currentPage=1;
			else
				currentPage=int.Parse(Request.QueryString["Page"]);

			if(Request.QueryString["FGroupID"]==null || Request.QueryString["FGroupID"]=="" || ! Config.Config.ValviNixIsInteger(Request.QueryString["FGroupID"]))
				fGroupID=0;
			else
				fGroupID=byte.Parse(Request.QueryString["FGroupID"]);
		}
		#endregion

		#region 添加用户为好友
		/// <summary>
		/// Requires a FriendName that names an existing user other than the current one (compared
		/// lowercase after CheckStr), then stores the friend and redirects with success, or with
		/// the already-listed message when AddValviNixFriend returns false.
		/// </summary>
		private void Friend_Add()
		{
			if(Request.QueryString["FriendName"]==null || Request.QueryString["FriendName"]=="")
			{
				user=null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
			}

			if(!Globals.Globals.IHDLabBBS.CheckUserVoid(Config.Config.CheckStr(Request.QueryString["FriendName"]),"",Enum.CheckUserMode.UserName))
			{
				user=null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数，系统中不存在你要查找的用户！");
			}

			if(user.UserName.ToLower()==Config.Config.CheckStr(Request.QueryString["FriendName"].ToLower()))
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您不能添加您自己为好友。");

			Components.ValviNixFriend hdf=new Components.ValviNixFriend();
			hdf.FriendName=Config.Config.CheckStr(Request.QueryString["FriendName"]);
			hdf.UserName=user.UserName;
			hdf.UserID=user.UserID;
			hdf.PassedTime=System.DateTime.Now;
			// Friends added by link go to group 1, the first name in the user's group list.
			hdf.FGroupID=1;
			bool flag=Globals.Globals.IHDLabBBS.AddValviNixFriend(hdf);
			hdf=null;

			if(flag)
				Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=添加论坛好友成功。");
			else
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您所选择的好友已经存在于您的好友列表中。");
		}
		#endregion

		#region ItemCreated
		/// <summary>
		/// Turns each row's raw QQ and HomePage values into display HTML and fills FriendGroup from
		/// the user's comma-separated group names; empty values show the text 没有.
		/// </summary>
		private void repeater_ItemCreated(object sender,RepeaterItemEventArgs e)
		{
			string friendgroup=user.UserFriendGroup;
			string[] strarray=friendgroup.Split(new char[]{','});
			Components.ValviNixFriend hdf=(Components.ValviNixFriend)e.Item.DataItem;
			if(hdf!=null)
			{
				// The QQ number is URL-encoded for the query string and then attribute-encoded for
				// the HTML, in that order.
				if(hdf.QQ=="")
					hdf.QQ="没有";
				else
					hdf.QQ="<a href=\"http://search.tencent.com/cgi-bin/friend/user_show_info?ln="+HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(hdf.QQ))+"\" target=_blank><img src=\""+Globals.ValviNixSkin.GetImages()+this.qq+"\" alt=\"查看 QQ:"+HttpUtility.HtmlAttributeEncode(hdf.QQ)+" 的资料\" border=0 ></a>";

				// Values that IsLinkableUrl accepts become an image link with the URL
				// attribute-encoded; others appear as encoded text only.
				if(hdf.HomePage=="")
					hdf.HomePage="没有";
				else if(IsLinkableUrl(hdf.HomePage))
					hdf.HomePage="<a href=\""+HttpUtility.HtmlAttributeEncode(hdf.HomePage)+"\" target=_blank><img src=\""+Globals.ValviNixSkin.GetImages()+this.homePage+"\" border=0 ></a>";
				else
					hdf.HomePage=HttpUtility.HtmlEncode(hdf.HomePage);

				// FGroupID is 1-based into the group names: with "A,B,C", ID 2 gives B. An ID past
				// the list, such as 5 with three names, falls back to the second name and ID 2.
				if(hdf.FGroupID>strarray.Length)
				{
					hdf.FriendGroup=strarray[1];
					hdf.FGroupID=2;
				}
				else
					hdf.FriendGroup=strarray[hdf.FGroupID-1];
			}
			hdf=null;
		}

		/// <summary>
		/// A value without a colon has no scheme and passes as a relative or bare link; otherwise
		/// it must parse as an absolute URI with an http, https or ftp scheme, so home.html passes
		/// and a mailto: value fails.
		/// </summary>
		private static bool IsLinkableUrl(string url)
		{
			if(url.IndexOf(':')<0)
				return true;
			Uri uri;
			if(!Uri.TryCreate(url.Trim(),UriKind.Absolute,out uri))
				return false;
			return uri.Scheme==Uri.UriSchemeHttp || uri.Scheme==Uri.UriSchemeHttps || uri.Scheme==Uri.UriSchemeFtp;
		}
		#endregion

		#region Submit_Move_Click
		/// <summary>
		/// Moves the friends listed in the FriendID form field to the group posted as MoveGroupID;
		/// a missing or empty FriendID goes to the error message.
		/// </summary>
		private void Submit_Move_Click(object sender,EventArgs e)
		{
			if(Request.Form["FriendID"]==null || Request.Form["FriendID"]=="")
			{
				user=null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
			}

			Globals.Globals.IHDLabBBS.EditValviNixFriend(user.UserID,byte.Parse(Request.Form["MoveGroupID"]),Request.Form["FriendID"].Replace("'",""));

			Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=移动好友成功。");
		}
		#endregion

		#region Submit_Clear_Click
		private void Submit_Clear_Click(object sender,EventArgs e)
		{
			Globals.Globals.IHDLabBBS.ClearFriend(user.UserID);
			Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=清空好友列表成功。");
		}
		#endregion

		#region Submit_Delete_Click
		private void Submit_Delete_Click(object sender,EventArgs e)
		{
			if(Request.Form["FriendID"]==null || Request.Form["FriendID"]=="")
			{
				user=null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数！");
			}

			Globals.Globals.IHDLabBBS.DelValviNixFriend(Request.Form["FriendID"].Replace("'",""),user.UserID);

			Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=删除好友成功。");
		}
		#endregion

		#region Submit_Add_Click
		/// <summary>
		/// Adds up to five comma-separated names, all into the group posted as AddFGroupID. Each
		/// name must exist and differ from the user's own; the first failure redirects, so names
		/// handled before it stay added. "a,b,c,d,e,f" adds a to e and ignores f.
		/// </summary>
		private void Submit_Add_Click(object sender,EventArgs e)
		{
			if(FriendName.Text.Trim()=="")
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请输入要添加的好友ID。");
			
			bool flag=false;
			string friendname=FriendName.Text.Trim().Replace("'","");
			string[] friendNames=friendname.Split(new char[]{','});
			for(int i=0;i<friendNames.Length;i++)
			{
				// Stops after index 4, the fifth name.
				if(i>4)
				{
					break;
				}
				if(!Globals.Globals.IHDLabBBS.CheckUserVoid(Config.Config.CheckStr(friendNames[i].Trim()),"",Enum.CheckUserMode.UserName))
				{
					user=null;
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数，系统中不存在你要查找的用户！");
				}
				if(user.UserName.ToLower()==Config.Config.CheckStr(friendNames[i].Trim().ToLower()))
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您不能添加您自己为好友。");

				Components.ValviNixFriend hdf=new Components.ValviNixFriend();
				hdf.FriendName=Config.Config.CheckStr(friendNames[i].Trim());
				hdf.UserName=user.UserName;
				hdf.UserID=user.UserID;
				hdf.PassedTime=System.DateTime.Now;
				hdf.FGroupID=byte.Parse(Request.Form["AddFGroupID"]);
				flag=Globals.Globals.IHDLabBBS.AddValviNixFriend(hdf);
				hdf=null;
				if(!flag)
					Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您所选择的好友已经存在于您的好友列表中。");
			}

			if(flag)
				Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=添加论坛好友成功。");

		}
		#endregion
		
		#region Submit_Group_Click
		/// <summary>
		/// Saves the typed comma-separated group names. At least three are required, and the number
		/// kept is capped by user group setting 48: with a cap of 4, "A,B,C,D,E" is saved as
		/// "A,B,C,D".
		/// </summary>
		private void Submit_Group_Click(object sender,EventArgs e)
		{
			string friendgroup=FriendGroups.Text.Trim();
			string[] strarray=friendgroup.Split(new char[]{','});
			if(strarray.Length<3)
			{
				strarray=null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=必须保留系统默认的三个好友分组，但你可以进行更名操作。");
			}
		
			string friendgroups="";

			for(int i=0;i<strarray.Length;i++)
			{
				if(i>int.Parse(user.UserGroupSetting[48])-1)
				{
					break;
				}
				if(friendgroups=="")
					friendgroups=strarray[i];
				else
					friendgroups=friendgroups+","+strarray[i];
			}

			// CheckStr runs on the joined string after the cap is applied.
			friendgroups=Config.Config.CheckStr(friendgroups);
			Globals.Globals.IHDLabBBS.EditUserFriendGroups(user.UserID,user.UserName,friendgroups);
			
			Response.Redirect("ValviNixMessage.aspx?MessageType=1&Messages=编辑用户好友分组成功。");
		}
		#endregion
	}
}
