/*
 * Builds each admin control's UI from a skin user control. CreateChildControls loads the skin
 * named by SkinFileName and passes it to the subclass's InitializeSkin, which looks up controls
 * and wires events. It then adds the skin as a child. Subclasses set SkinFileName before calling
 * the base method, because a null name throws SkinIsNullException.
 */
using System;
using System.Web;
using System.Web.UI;
using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Data.Admin;

namespace ValviNix.BBS.Controls.Admin
{
	[ParseChildren(true)]
	public abstract class AdminParentControls : Control , INamingContainer
	{
		private string skinFilename      = null;
		protected HttpRequest Request    = HttpContext.Current.Request;
		protected HttpResponse Response  = HttpContext.Current.Response;
		public string SkinFileName
		{
			get {return skinFilename;}
			set {skinFilename = value;}
		}

		protected abstract void InitializeSkin(Control skin);

		protected override void CreateChildControls()
		{
			Control skin	= this.LoadSkin();
			InitializeSkin(skin);
			this.Controls.Add(skin);
		}

		protected Control LoadSkin()
		{
			if(SkinFileName == null)
			{
				throw new SkinIsNullException("必须指定模板名称！");
			}
			
			Control myskin;
			try
			{
				// The admintemplate folder is tried first. If anything in that lookup or load
				// throws, the skin is loaded from "Template/" instead, and a second failure
				// propagates to the caller.
				myskin = this.Page.LoadControl(ValviNixSkins.GetSkin["admintemplate"].ToString() + SkinFileName);
			}
			catch
			{
				try
				{
					myskin = this.Page.LoadControl("Template/" + SkinFileName);
				}
				catch(Exception p)
				{
					throw p;
				}
			}
			
			return myskin;
		}
	}

	/// <summary>
	/// 后台子控件的基类，与 AdminParentControls 相同
	/// </summary>
	public abstract class AdminBase : AdminParentControls {}
}
