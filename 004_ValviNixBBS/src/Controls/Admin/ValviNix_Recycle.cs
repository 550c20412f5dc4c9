/*
 * Shows an admin recycle bin for forum topics. It lists recycled topics from one chosen table one
 * page at a time, and lets the admin restore or permanently delete the selected topics, or empty
 * the whole bin. CreateChildControls picks the skin file before the base class loads it.
 * InitializeSkin then finds the skin's controls, fills the list only on a first request, and wires
 * the three buttons. Each restore or delete handler works out the table name with the same rules
 * as the listing, cleans the posted TopicID list, calls the data layer and redirects to a message
 * page.
 */
using System;
using System.Data.OleDb;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
	
namespace ValviNix.BBS.Controls.Admin
{
	public class ValviNix_Recycle:AdminBase
	{
		/// <summary>
		/// Changes the ID that InitializeSkin uses to find the Repeater, so it has to be set before
		/// the skin is initialized.
		/// </summary>
		public string ControlName{set{controlName=value;}}
		/// <summary>
		/// Used only when SkinFileName has not been assigned from outside.
		/// </summary>
		private string skinFileName="ValviNix_Recycle.ascx";
		#region Request,Response对象
			/// <summary>
			/// Both are read from the current HTTP context when the control is constructed, so the
			/// control can only be created during a request.
			/// </summary>
			HttpRequest Request=System.Web.HttpContext.Current.Request;
			HttpResponse Response=System.Web.HttpContext.Current.Response;
		#endregion

		#region UI Design
		private string controlName="ValviNix_Recycle";
		private System.Web.UI.WebControls.Literal ShowValviNix=null;
		private System.Web.UI.WebControls.Button Submit=null;
		private System.Web.UI.WebControls.Button Delete=null;
		private System.Web.UI.WebControls.Button Clear=null;
		private ValviNixSplitPage MyValviNixSplitPage=null;
		private System.Web.UI.WebControls.Repeater repeater=null;
		#endregion

		#region 构造函数
		public  ValviNix_Recycle()
		{
			
		}


		#endregion	

		#region 皮肤载入
				protected override void CreateChildControls()
				{
					if(SkinFileName==null)
						SkinFileName=skinFileName;
					
					// This must run after SkinFileName is set, so that the base class loads the
					// chosen file.
					base.CreateChildControls();		
				}

			protected override void InitializeSkin(Control skin)
			{
				// Each ID must exist in the skin with the type it is cast to, because ShowValue
				// and the click handlers use these fields without checking them.
				ShowValviNix=(Literal)skin.FindControl("ShowValviNix");
				Submit=(Button)skin.FindControl("Submit");
				Delete=(Button)skin.FindControl("Delete");
				Clear=(Button)skin.FindControl("Clear");
				MyValviNixSplitPage=(ValviNixSplitPage)skin.FindControl("MyValviNixSplitPage");
				repeater=(Repeater)skin.FindControl(controlName);
				// The list is built only on a first load. A postback runs one of the button
				// handlers, and each of them ends by redirecting.
				if(!Page.IsPostBack)
					ShowValue();
					
				// The handlers are attached on every request, postbacks included, so that the
				// button click events can reach them.
				Submit.Click+=new System.EventHandler(this.Submit_Click);
				Delete.Click+=new System.EventHandler(this.Delete_Click);
				Clear.Click+=new System.EventHandler(this.Clear_Click);		
			}
		#endregion

		#region ShowValue
			void ShowValue()
			{
							
				System.Collections.ArrayList hdlablists=ValviNix.BBS.Globals.Globals.IHDLabBBS.ValviNixList();
				ValviNix.BBS.Components.ValviNixList hdlablist=null;
				foreach(object o in hdlablists)
				{
					  hdlablist=(ValviNix.BBS.Components.ValviNixList)o; 
					  // Each table adds one link to the literal's existing text. A table named X
					  // with readme R adds " | <a
					  // href=\"ValviNix_Recycle.aspx?TableName=X\">帖子R</a>".
					  ShowValviNix.Text=ShowValviNix.Text+" | <a href=\"ValviNix_Recycle.aspx?TableName="+hdlablist.ValviNixName+"\">帖子"+hdlablist.ValviNixReadme+"</a>";
				}
				hdlablist=null;
				hdlablists=null;
					
				int currentPage=1;
				// A missing or non-numeric Page value makes int.Parse throw, and the page falls
				// back to 1. Zero or a negative value is raised to 1 by the next check.
				try
				{currentPage=int.Parse(Request.QueryString["Page"]);}
				catch
				{currentPage=1;}
				if(currentPage<1)
					currentPage=1;
						
				string ValviNixName="";
				if((Request.QueryString["TableName"]==null)||(Request.QueryString["TableName"]==""))
					ValviNixName="ValviNixTopic";
				else
				{
					// The name is lowercased first, so the checks below compare against lowercase
					// literals. Only "valvinixtopic", or "valvinixbbs" followed by text that
					// ValviNixIsInteger accepts, is kept. For example "ValviNixBBS2" becomes
					// "valvinixbbs2". Anything else falls back to "ValviNixTopic".
					ValviNixName=Request.QueryString["TableName"].ToLower();
					// Single quotes are stripped before any of the name checks run.
					ValviNixName=ValviNixName.Replace("'","");
					if(ValviNixName!="valvinixtopic")
					{
						if(ValviNixName.Length<6)
							ValviNixName="ValviNixTopic";
						else
						{
							if(!(ValviNixName.StartsWith("valvinixbbs")))
								ValviNixName="ValviNixTopic";
							else
							{
								// Replace removes every occurrence of "valvinixbbs", not just the
								// leading one.
								string Temp=ValviNixName.Replace("valvinixbbs","");
								if(!Config.Config.ValviNixIsInteger(Temp))
									ValviNixName="ValviNixTopic";
							}
						}
					}
				}
						
				// The page size comes from ValviNixBBSInfo[32,1]. The pager below reads the same
				// entry, so the query and the pager agree on rows per page.
				ValviNix.BBS.Components.ValviNixTopicCollection topics=ValviNix.BBS.Globals.Globals.IHDLabBBS.ValviNix_Recycle(ValviNixName,currentPage,int.Parse(ValviNix.BBS.Globals.Globals.ValviNixBBSInfo[32,1]));
				// The same topics collection also supplies the pager's total through TopicCount.
				repeater.DataSource=topics;
				repeater.DataBind();
				repeater.Dispose();
		
							
				MyValviNixSplitPage.CurrentPage=currentPage;
				MyValviNixSplitPage.PageSize=int.Parse(ValviNix.BBS.Globals.Globals.ValviNixBBSInfo[32,1]);
				MyValviNixSplitPage.TotalRec=topics.TopicCount;
				// The pager's links carry the checked table name, so moving to another page stays
				// on the same table.
				MyValviNixSplitPage.FileUrl="ValviNix_Recycle.aspx?TableName="+ValviNixName;
			}
		#endregion

		#region 还原
		private void Submit_Click(object sender, System.EventArgs e)
		{
			if((Request.Form["TopicID"]==null)||(Request.QueryString["TopicID"]==""))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

			string ValviNixName="";
			// Uses the same table-name rules as ShowValue. All three copies must stay the same, or
			// listing, restore and delete could act on different tables.
			if((Request.QueryString["TableName"]==null)||(Request.QueryString["TableName"]==""))
				ValviNixName="ValviNixTopic";
			else
			{
				ValviNixName=Request.QueryString["TableName"].ToLower();
				ValviNixName=ValviNixName.Replace("'","");
				if(ValviNixName!="valvinixtopic")
				{
					if(ValviNixName.Length<6)
						ValviNixName="ValviNixTopic";
					else
					{
						if(!(ValviNixName.StartsWith("valvinixbbs")))
							ValviNixName="ValviNixTopic";
						else
						{
							string Temp=ValviNixName.Replace("valvinixbbs","");
							if(!Config.Config.ValviNixIsInteger(Temp))
								ValviNixName="ValviNixTopic";
						}
					}
				}
			}
            // Gives null when the posted list is missing or any item in it is not an integer, and
            // the request then goes to the error message.
            string TopicID=ValviNixTopicIDList(Request.Form["TopicID"]);
            if(TopicID==null)
            {
                Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
                return;
            }
            // Both the cleaned ID list and the checked table name are passed to the data layer.
            ValviNix.BBS.Globals.Globals.IHDLabBBS.RestoreRecycle(TopicID,ValviNixName);

			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=还原帖子成功。");
		}

		#endregion
			
		#region 删除
		private void Delete_Click(object sender, System.EventArgs e)
		{
			if((Request.Form["TopicID"]==null)||(Request.QueryString["TopicID"]==""))
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");

			string ValviNixName="";
			if((Request.QueryString["TableName"]==null)||(Request.QueryString["TableName"]==""))
				ValviNixName="ValviNixTopic";
			else
			{
				ValviNixName=Request.QueryString["TableName"].ToLower();
				ValviNixName=ValviNixName.Replace("'","");
				if(ValviNixName!="valvinixtopic")
				{
					if(ValviNixName.Length<6)
						ValviNixName="ValviNixTopic";
					else
					{
						if(!(ValviNixName.StartsWith("valvinixbbs")))
							ValviNixName="ValviNixTopic";
						else
						{
							string Temp=ValviNixName.Replace("valvinixbbs","");
							if(!Config.Config.ValviNixIsInteger(Temp))
								ValviNixName="ValviNixTopic";
						}
					}
				}
			}
			string TopicID=ValviNixTopicIDList(Request.Form["TopicID"]);
			if(TopicID==null)
			{
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。");
				return;
			}
	// Works on the same ID list and table name as restore, but removes the topics for good.
	ValviNix.BBS.Globals.Globals.IHDLabBBS.DeleteRecycle(TopicID,ValviNixName);

			Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=删除帖子成功。");
		}

		#endregion

		#region 清空回收站
			private void Clear_Click(object sender, System.EventArgs e)
			{
				// ClearRecycle takes no table name, so it ignores the TableName query value.
				ValviNix.BBS.Globals.Globals.IHDLabBBS.ClearRecycle();
				Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=清空回收站帖子成功。");
			}
		#endregion

		/// <summary>
		/// Splits on commas, trims each part and rewrites it as a plain integer. For example " 3,
		/// 17" becomes "3,17". Input such as "3,x", or an empty string (Split gives one empty part
		/// that fails TryParse), returns null.
		/// </summary>
		private static string ValviNixTopicIDList(string ids)
		{
			if(ids==null)
				return null;
			string[] parts=ids.Split(',');
			for(int i=0;i<parts.Length;i++)
			{
				int id;
				if(!int.TryParse(parts[i].Trim(),out id))
					return null;
				parts[i]=id.ToString();
			}
			return string.Join(",",parts);
		}

	}
}
