/*
 * Abstract base like BaseControls, except that the skin name is used as given, with no table
 * lookup, and the skin is loaded from the "template" plus "childtemplate" folders. Subclasses bind
 * their fields in InitializeSkin before the skin is added as a child.
 */
using System;
using System.Web;
using System.Web.UI;
using ValviNix.BBS.Components;

namespace ValviNix.BBS.Controls
{
    /// <summary>
    /// 读取BaseControls的摘要说明。
    /// </summary>
    [ParseChildren(true)]
    public abstract class ChildControls:Control, INamingContainer
    {
        private String skinFilename=null;

        public string SkinFileName
        {
            get{ return skinFilename;  }
            set{ skinFilename=value; }
        }
	
        protected override void CreateChildControls()
        {
            Control Skin = LoadSkin();
            InitializeSkin(Skin);
            Controls.Add(Skin);
        }

        //读取模板文件
        protected Control LoadSkin()
        {	
            // Throws when no name is set; load errors from the path below pass to the caller.
            if(SkinFileName	== null) 
                throw new SkinIsNullException("必须指定模板名称！"); 

            Control Skin;
            try
            {	
                Skin=((TemplateControl)Page).LoadControl(ValviNixSkins.GetSkin["template"].ToString()+ValviNixSkins.GetSkin["childtemplate"].ToString()+SkinFileName);
            }
            catch(Exception e)
            {
                throw e;	//模板文件不存在，不处理直接抛出异常。
            }

            return Skin;
        }
   
        //此抽象方法必须实现
        protected abstract void InitializeSkin(Control Skin);
    }
}
