/*
 * Renders the board's ranking page of users. It first checks the current user's group setting and
 * redirects users who lack access. When the skin is initialized, it reads the sort order and page
 * number from the query string, fetches one page of ranked users and binds them to a repeater. It
 * then sets up the pager and a header message. As each repeater item is created, its QQ and
 * homepage fields are rewritten into HTML icons and links, or into a placeholder when empty.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ValviNix.Config;
using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;

namespace ValviNix.BBS.Controls
{
	public class ValviNixTopList : ChildControls
	{
		private string skinFileName = "ValviNixTopList.ascx";

		private System.Web.HttpRequest Request = System.Web.HttpContext.Current.Request;
		private System.Web.HttpResponse Response = System.Web.HttpContext.Current.Response;

		private string controlName="ValviNixTopList";
		private byte orders=1;
		private int currentPage=1;
		/// <summary>
		/// Page size comes from entry [32,1] of the shared board settings table and is parsed when
		/// the control is constructed. The same value drives both the data query and the pager.
		/// </summary>
		private int pageSize=int.Parse(ValviNix.BBS.Globals.Globals.ValviNixBBSInfo[32,1]);

		private string qq="oicq.gif";

		private string homePage="homepage.gif";

		#region 主要属性
		/// <summary>
		/// 控件 ID
		/// </summary>
		public string ControlName
		{
			set
			{
				controlName=value;
			}
		}

		/// <summary>
		/// QQ图片
		/// </summary>
		public string QQ
		{
			set
			{
				qq=value;
			}
		}

		/// <summary>
		/// HomePage图片
		/// </summary>
		public string HomePage
		{
			set
			{
				homePage=value;
			}
		}
		#endregion

		/// <summary>
		/// 重载 CreateChildControls 方法
		/// </summary>
		protected override void CreateChildControls()
		{
			//判断权限
			//检测用户是否登陆
			ValviNixUsers valvinixUsers=new ValviNixUsers();
			ValviNixUser valvinixUser=valvinixUsers.GetUser;
			valvinixUsers=null;

			// A "0" in entry 1 of the user group settings denies the page. Response.Redirect ends
			// the response, so such a user never reaches the binding code.
			if(valvinixUser.UserGroupSetting[1]=="0")
			{
				valvinixUser=null;
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=您没有查看本页的权限，请<a href=\"ValviNixLogin.aspx\">登陆</a>或者联系管理员。");	
			}
			valvinixUser=null;

			//判断指定皮肤文件名字
			//方法一：在代码中指定皮肤
			if(SkinFileName==null) SkinFileName=skinFileName;

			base.CreateChildControls();
		}

		/// <summary>
		/// 重载 InitializeSkin
		/// </summary>
		/// <param name="skin"></param>
		protected override void InitializeSkin(Control skin)
		{
			//检查 Orders
			if(Request.QueryString["Orders"]==null||Request.QueryString["Orders"]==""||!ValviNix.Config.Config.ValviNixIsInteger(Request.QueryString["Orders"]))
			{
				// Orders falls back to 1 when it is absent, empty or not an integer. The same
				// value selects the drop-down item, goes into the query and is carried in the
				// pager URL.
				orders=1;
			}
			else
			{
				orders=byte.Parse(Request.QueryString["Orders"]);
			}

			//检查 Page
			if(Request.QueryString["Page"]==null||Request.QueryString["Page"]==""||!ValviNix.Config.Config.ValviNixIsInteger(Request.QueryString["Page"]))
			{
				currentPage=1;
			}
			else
			{
				currentPage=int.Parse(Request.QueryString["Page"]);
			}

			//设置排序下拉列表框
			System.Web.UI.WebControls.DropDownList ordersControl=(DropDownList)skin.FindControl("Orders");
			// Selects the first drop-down item whose value equals the order, then stops. If none
			// matches, the list keeps its default selection. Every item value must parse as a
			// byte.
			for(int i=0;i<ordersControl.Items.Count;i++)
			{
				if(byte.Parse(ordersControl.Items[i].Value)==orders)
				{
					ordersControl.Items[i].Selected=true;
					break;
				}
			}

			//取得数据绑定的集合
			ValviNix.BBS.Components.ValviNixVoters sc=ValviNix.BBS.Globals.Globals.IHDLabBBS.ValviNixTopList(orders,currentPage,pageSize);

			// The repeater is looked up by controlName, so a ControlName set on the control must
			// match the repeater's ID in the skin. The handler is attached before DataBind so that
			// it sees every bound item.
			Repeater rp=(Repeater)skin.FindControl(controlName);
			rp.ItemCreated+=new RepeaterItemEventHandler(repeater_ItemCreated);			
			rp.DataSource=sc;
			rp.DataBind();

			//设置分页
			ValviNixSplitPage MyValviNixSplitPage=(ValviNixSplitPage)skin.FindControl("MyValviNixSplitPage");		
			MyValviNixSplitPage.TotalRec=sc.VoterCount;
			MyValviNixSplitPage.CurrentPage=currentPage;
			MyValviNixSplitPage.PageSize=pageSize;
			// The pager links carry Orders, so moving between pages keeps the chosen sort.
			MyValviNixSplitPage.FileUrl="ValviNixTopList.aspx?Orders="+orders;

			sc=null;
			//设置特殊信息
			System.Web.UI.WebControls.Literal messageShow=(Literal)skin.FindControl("MessageShow");
			// The header shows board-wide user and post totals by replacing the two placeholders
			// in a fixed template.
			messageShow.Text=" &gt;&gt; <b>排行榜<b> &lt;&lt;<br><br> 总注册用户数： {$UserCount$} 人  发贴总数： {$PostCount$} 篇".Replace("{$UserCount$}",ValviNix.BBS.Globals.Globals.ValviNixBBSInfo.UserCount.ToString()).Replace("{$PostCount$}",ValviNix.BBS.Globals.Globals.ValviNixBBSInfo.PostCount.ToString());
		}

		protected void repeater_ItemCreated(object sender, RepeaterItemEventArgs e)
		{
			//处理集合
			ValviNixUserTopList userTopicList=(ValviNixUserTopList)e.Item.DataItem;
			// DataItem is set only while the repeater is data-bound; items rebuilt from view state
			// have none and are left alone. ItemCreated fires before the item binds, so the
			// template shows the rewritten values.
			if(userTopicList!=null)
			{
				if(userTopicList.QQ=="")
				{
					userTopicList.QQ="没有";
				}
				else
				{
					// For the profile link, the QQ value is URL-encoded and then
					// attribute-encoded. Inside the alt text it is attribute-encoded again, so its
					// characters cannot end either attribute.
					userTopicList.QQ="<a href=\"http://search.tencent.com/cgi-bin/friend/user_show_info?ln="+HttpUtility.HtmlAttributeEncode(HttpUtility.UrlEncode(userTopicList.QQ))+"\" target=_blank><img src=\""+ValviNix.BBS.Globals.ValviNixSkin.GetImages()+qq+"\" alt=\"" + HttpUtility.HtmlAttributeEncode("查看 QQ:{$QQ$} 的资料".Replace("{$QQ$}",userTopicList.QQ)) + "\" border=0 ></a>";

				}
				if(userTopicList.HomePage=="")
				{
					userTopicList.HomePage="没有";
				}
				else if(IsWebLink(userTopicList.HomePage))
				{
					// Only values that pass IsWebLink become links. Any other value, such as one
					// with a mailto or script scheme, falls through and is shown as HTML-encoded
					// text.
					userTopicList.HomePage="<a href=\""+HttpUtility.HtmlAttributeEncode(userTopicList.HomePage.Trim())+"\" target=_blank><img src=\""+ValviNix.BBS.Globals.ValviNixSkin.GetImages()+homePage+"\" border=0 ></a>";
				}
				else
				{
					userTopicList.HomePage=HttpUtility.HtmlEncode(userTopicList.HomePage);
				}
			}
		
		}

		private static bool IsWebLink(string url)
		{
			// An absolute URI counts as a link only when its scheme is http or https. A value that
			// is not an absolute URI counts only when it contains no colon.
			string value=url.Trim();
			Uri uri;
			if(Uri.TryCreate(value,UriKind.Absolute,out uri))
			{
				return uri.Scheme==Uri.UriSchemeHttp||uri.Scheme==Uri.UriSchemeHttps;
			}
			return value.IndexOf(':')<0;
		}
	}
}
