/*
 * Edits the CSS style list stored in a skin record, and only for the EditCss admin action.
 * CreateChildControls validates the SkinID query value, finds the skin in the global skin
 * collection and sets canLoad before the base class loads the skin file. InitializeSkin then binds
 * a repeater to rows parsed from the skin's 'skincss' string and wires the Submit button. On
 * submit, the posted name, picture and body fields are rebuilt into the same '|'- and
 * '@'-delimited string and saved through Skin_EditCss, and the user is then redirected to the
 * message page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using ValviNix.Config;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;

namespace ValviNix.BBS.Controls.Admin 
{
	/// <summary>
	/// 本Web自定义控件对编辑模板Css风格进行处理
	/// </summary>
	public class ValviNix_EditCss : AdminBase
	{
        /// <summary>
        /// 声明皮肤文件
        /// </summary>
		private string skinFileName="ValviNix_EditCss.ascx";
        /// <summary>
        /// 声明CONTROL列表
        /// </summary>
		private string controlName="ValviNix_EditCss";

        /// <summary>
        /// 声明请求集合对象
        /// </summary>
		private HttpRequest Request=HttpContext.Current.Request;
        /// <summary>
        /// 声明响应集合对象
        /// </summary>
		private HttpResponse Response=HttpContext.Current.Response;
		/// <summary>
		/// Hashtable for the requested skin, taken from the global collection and read for its
		/// 'SkinName', 'skincss' and 'skinid' keys.
		/// </summary>
		private System.Collections.Hashtable valvinixSkin=null;
		private bool canLoad=false;
		private Button Submit =null;

		/// <summary>
/// 实现析构方法
/// </summary>
		~ValviNix_EditCss()
		{
			valvinixSkin=null;
		}
		/// <summary>
        /// 设置CONTROL列表
        /// </summary>
		public string ControlName
		{
			set{controlName=value;}
		}

		/// <summary>
        /// 动态生成子控件方法
        /// </summary>
		protected override void CreateChildControls()
		{
			if(Globals.Admin.ActionType()==ActionType.EditCss)
			{
				Visible=true;
				// Response.Redirect ends the request by default, so int.Parse below runs only
				// after the SkinID check passes.
				if(Request.QueryString["SkinID"]==null || Request.QueryString["SkinID"]=="" 
					|| !Config.Config.ValviNixIsInteger(Request.QueryString["SkinID"]))
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请指定正确的参数。"); 
				valvinixSkin=(System.Collections.Hashtable)Globals.Globals.ValviNixSkinCollection[int.Parse(Request.QueryString["SkinID"])];
				if(valvinixSkin==null)
					Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=请输入正确的模板参数，系统中不存在此模板的数据！");
				// canLoad tells InitializeSkin that valvinixSkin was found.
				canLoad=true;

				// A skin file already set by the page takes priority over this control's default.
				if(SkinFileName==null)
					SkinFileName=skinFileName;
				base.CreateChildControls();
			}
			else Visible=false;
		}

		protected override void InitializeSkin(System.Web.UI.Control skin)
		{
			if(canLoad)
			{
				Literal SkinName=(Literal)skin.FindControl("SkinName");
				SkinName.Text=(string)valvinixSkin["SkinName"];
				Repeater MyRepeater=(Repeater)skin.FindControl(controlName);
				MyRepeater.DataSource=DataSource();
				MyRepeater.DataBind();
				MyRepeater.Dispose();
				MyRepeater=null;
				Page.RegisterOnSubmitStatement("OnSubmit","SubmitData();");
				Submit=(Button)skin.FindControl("Submit");
				Submit.Click+=new EventHandler(Submit_Click);
			}
		}

		private DataTable DataSource()
		{
			DataTable MyTable=new DataTable();			
			DataRow MyRow=null;
			DataColumn MyDataColumn=null;				
			
			MyDataColumn=new DataColumn();
			MyDataColumn.DataType=System.Type.GetType("System.Int32");
			MyDataColumn.ColumnName="StyleID";
			MyTable.Columns.Add(MyDataColumn);
			
			MyDataColumn=new DataColumn();
			MyDataColumn.DataType=System.Type.GetType("System.String");
			MyDataColumn.ColumnName="StyleName";
			MyTable.Columns.Add(MyDataColumn);
			
			MyDataColumn=new DataColumn();
			MyDataColumn.DataType=System.Type.GetType("System.String");
			MyDataColumn.ColumnName="StylePic";
			MyTable.Columns.Add(MyDataColumn);
			
			MyDataColumn=new DataColumn();
			MyDataColumn.DataType=System.Type.GetType("System.String");
			MyDataColumn.ColumnName="StyleBody";
			MyTable.Columns.Add(MyDataColumn);
			MyDataColumn=null;
			
			string[] CssList=Convert.ToString(valvinixSkin["skincss"]).Split(new char[]{'|'},StringSplitOptions.RemoveEmptyEntries);
			string[] CssInfo=null;
			for(int i=0;i<CssList.Length;i++)
			{
				CssInfo=CssList[i].Split('@');
				MyRow=MyTable.NewRow();
				MyRow["StyleID"]=i+1;
				MyRow["StyleName"]=CssInfo[0];
				MyRow["StylePic"]=CssInfo[1];
				MyRow["StyleBody"]=CssInfo[2];
				MyTable.Rows.Add(MyRow);
			}
			MyRow=null;
			CssInfo=null;
			return MyTable;
		}

		private void Submit_Click(object sender, EventArgs e)
		{
			// Names and pictures arrive comma-joined and have '|' and '@' stripped so they cannot
			// split the stored format. Bodies have only '@' stripped and are split on '|' rather
			// than on commas.
			string[] StyleName=Request.Form["StyleName"].Replace("|","").Replace("@","").Split(',');
			string[] StylePic=Request.Form["StylePic"].Replace("|","").Replace("@","").Split(',');
			string[] StyleBody=Request.Form["StyleBody"].Replace("@","").Split('|');
			
			// The three arrays are indexed in parallel below, so differing lengths are rejected
			// first.
			if(StyleName.Length!=StylePic.Length || StyleName.Length!=StyleBody.Length || StylePic.Length!=StyleBody.Length)			
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=图片路径或Css内容不能为空,若要删除Css风格请选取删除选项。");
						
			string csslist="";
			for(int i=0;i<StyleName.Length;i++)
			{
				// A style with any empty field is left out, so blanking a row's fields drops that
				// style from the saved list.
				if(StyleName[i]!="" && StylePic[i]!="" && StyleBody[i]!="")
				{
					if(csslist=="")
						csslist=StyleName[i]+"@"+StylePic[i]+"@"+StyleBody[i];
					else
						csslist=csslist+"|"+StyleName[i]+"@"+StylePic[i]+"@"+StyleBody[i];
				}
			}

			Data.Admin.ValviNixSkin Submits=new Data.Admin.ValviNixSkin();
			// A false result is reported as some styles still being in use, with the deletion
			// aborted.
			bool IsTrue=Submits.Skin_EditCss((int)valvinixSkin["skinid"],csslist);
			Submits=null;
			if(IsTrue)
				Response.Redirect("ValviNix_Message.aspx?MessageType=1&Messages=编辑ID号为"+Request.QueryString["SkinID"]+"的模板Css成功。");
			else
				Response.Redirect("ValviNix_Message.aspx?MessageType=0&Messages=部分Css风格风格正被使用，删除被中止，请在版块取消选择再进行删除。");
		}
	}
}
