/*
 * Abstract base for skinned controls. CreateChildControls maps SkinFileName through the
 * ValviNixSkins.GetSkin table, loads that user control from the template folder, lets the subclass
 * bind its fields in InitializeSkin, and then adds the loaded control as a child. SkinFileName
 * must be set before child controls are created.
 */
using System;
using System.Web;
using System.Web.UI;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls
{
    /// <summary>
    /// BaseControls 的摘要说明。
    /// </summary>
    [ParseChildren(true)]
    public abstract class BaseControls:Control, INamingContainer
    {
        private string skinFilename=null;

        public String SkinFileName
        {
            get{ return skinFilename;  }
            set{ skinFilename=value; }
        }

        protected override void CreateChildControls()
        {
            // The lookup uses the lower-cased name, and the stored value replaces the name. A null
            // name throws NullReferenceException here, before LoadSkin's own null check is
            // reached.
            if(ValviNixSkins.GetSkin.ContainsKey(SkinFileName.ToLower()))
                SkinFileName=ValviNixSkins.GetSkin[SkinFileName.ToLower()].ToString();
            else
                throw new TemplateIsNullException("模板不存在，请确定此模板文件是在你的模板文件夹下面。");

            Control Skin = LoadSkin();
            // InitializeSkin runs before the skin joins the control tree.
            InitializeSkin(Skin);
            Controls.Add(Skin);
        }

        //读取模板文件
        protected Control LoadSkin()
        {	
            if(SkinFileName == null) 
                throw new SkinIsNullException("必须指定模板名称！"); 

            Control Skin;
            try
            {	
                // The path is the "template" entry followed by the mapped name; any load error
                // propagates to the caller.
                Skin=((TemplateControl)Page).LoadControl(ValviNixSkins.GetSkin["template"] + SkinFileName);
            }
            catch(Exception e)
            {
                throw e;	//模板文件不存在，不处理直接抛出异常。
            }

            return Skin;
        }
   
        //此抽象方法必须实现
        protected abstract void InitializeSkin(Control Skin );
        protected override void OnInit(EventArgs e)
        {
            base.OnInit (e);
        }
    }
}
