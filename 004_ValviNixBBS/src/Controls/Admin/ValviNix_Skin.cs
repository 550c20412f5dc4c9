/*
 * Loads the skin-management skin file on every request, regardless of the admin action. It uses a
 * file set by the page or ValviNix_Skin.ascx by default. InitializeSkin does nothing, so what is
 * shown comes entirely from the loaded skin file itself.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ValviNix.Config;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Data.Admin;
using ValviNix.BBS.Enum;

namespace ValviNix.BBS.Controls.Admin 
{
	/// <summary>
	/// 本Web自定义控件加载论坛模板管理皮肤
	/// </summary>
	public class ValviNix_Skin : AdminBase
	{
        /// <summary>
        /// 声明皮肤文件
        /// </summary>
		private string skinFileName="ValviNix_Skin.ascx";

        /// <summary>
        /// 声明请求集合对象
        /// </summary>
		private HttpRequest Request=HttpContext.Current.Request;
        /// <summary>
        /// 声明响应集合对象
        /// </summary>
		private HttpResponse Response=HttpContext.Current.Response;

     
        /// <summary>
        /// 动态生成子控件方法
        /// </summary>
		protected override void CreateChildControls()
		{
			if(SkinFileName==null)
				SkinFileName=skinFileName;
			base.CreateChildControls();
		}

		protected override void InitializeSkin(System.Web.UI.Control skin)
		{


		}

	}
}
