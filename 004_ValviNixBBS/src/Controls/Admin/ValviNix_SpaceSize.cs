/*
 * Measures the disk use of the forum's folders and shows each as a megabyte figure and a bar
 * scaled to 400 pixels against the total. CreateChildControls builds the skin only when the
 * current action is SpaceSize and otherwise hides the control. InitializeSkin normalises the
 * configured site root and sums each folder with the recursive GetDirectorySize. It takes the
 * program-file size as what the named folders leave of the total, then fills the skin's images and
 * literals, with ImageWidth turning each size into a bar width.
 */
namespace ValviNix.BBS.Controls.Admin
{	
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	public class ValviNix_SpaceSize : AdminBase
	{
		private string skinFileName = "ValviNix_SpaceSize.ascx";
		/// <summary>
		/// This is the database folder under the site root, and the DataBase setter can replace it.
		/// The value is appended directly to the root, so it needs a trailing slash.
		/// </summary>
		private string dataBase = "DataBase/";

		Image DllSize = null;
		Image AspxSize = null;
		Image DataSize = null;
		Image BackDataSize = null;
		Image SkinSize = null;
		Image LanguageSize = null;
		Image UpLoadFaceSize = null;
		Image UpLoadFileSize = null;
		Image TotalSize = null;

		Literal ShowDllSize = null;
		Literal ShowAspxSize = null;
		Literal ShowDataSize = null;
		Literal ShowBackDataSize = null; 
		Literal ShowSkinSize = null; 
		Literal ShowLanguageSize = null; 
		Literal ShowUpLoadFaceSize = null; 
		Literal ShowUpLoadFileSize = null;
		Literal ShowTotalSize = null;

		public string DataBase
		{
			set
			{
				dataBase = value;
			}
		}

		protected override void CreateChildControls() 
		{
			if (ValviNix.BBS.Globals.Action.ActionType() == ValviNix.BBS.Enum.ActionType.SpaceSize)	//不是 SpaceSize 则不执行 Controls
			{
				if (SkinFileName == null)
					SkinFileName = skinFileName;
			
				base.CreateChildControls();
			}
			else
			{
				this.Visible = false;
			}
		}

		protected override void InitializeSkin(Control skin)
		{
			string sSystemRoot = ValviNix.XML.ValviNixXML.AppSettings("SystemRoot");

			if (sSystemRoot.EndsWith("/") == false)
				sSystemRoot = sSystemRoot + "/" ;

			if (sSystemRoot.StartsWith("/") == false)
				sSystemRoot = "/" + sSystemRoot;

			// Root normalisation turns "bbs" into "/bbs/" and an empty setting into "/", and the
			// replace collapses any doubled slash.
			sSystemRoot = sSystemRoot.Replace("//","/");

			float AllFileSize = this.GetDirectorySize(ValviNix.Config.Config.MapPath(sSystemRoot));	//获取文件总大小
			float Dll = this.GetDirectorySize(ValviNix.Config.Config.MapPath("/bin/")) / 1024 / 1024;	//获取 Dll
			AllFileSize = (AllFileSize / 1024) / 1024;
			// When the root is a subfolder, /bin/ lies outside it, so the DLL size is added to the
			// total. At "/" the DLLs are already inside the root, and adding them would count them
			// twice.
			if (sSystemRoot != "/")
				AllFileSize += Dll;

			// Each folder below is measured in bytes and divided twice by 1024 to give megabytes;
			// a folder that does not exist contributes 0.
			float Source = this.GetDirectorySize(ValviNix.Config.Config.MapPath(sSystemRoot + dataBase)) / 1024 / 1024;	//获取 Database
			float BackSourceFile = this.GetDirectorySize(ValviNix.Config.Config.MapPath(sSystemRoot + ValviNix.XML.ValviNixXML.AppSettings("DataBackUp"))) / 1024 / 1024;	//获取 DatabaseBackUp
			float SkinFile = this.GetDirectorySize(ValviNix.Config.Config.MapPath(sSystemRoot + "ValviNixSkin/")) / 1024 / 1024;	//获取 ValviNixSkin
			float LanguagesFile = this.GetDirectorySize(ValviNix.Config.Config.MapPath(sSystemRoot + "Languages/")) / 1024 / 1024;	//获取 Languages
			float UpLoadFile = this.GetDirectorySize(ValviNix.Config.Config.MapPath(sSystemRoot + "UpLoadFace/")) / 1024 / 1024;	//获取 UpLoadFace
			float SubscribeFile = this.GetDirectorySize(ValviNix.Config.Config.MapPath(sSystemRoot + "UpLoadFile/")) / 1024 / 1024;	//获取 UpLoadFile
			// Program files are the remainder. For example, a 50 MB total with 2 MB of DLLs, 30 MB
			// of database and 8 MB in the other folders leaves 10 MB.
			float CodeFile = AllFileSize - Dll - Source - BackSourceFile - SkinFile - LanguagesFile - UpLoadFile - SubscribeFile;	//获取 aspx 程序文件大小
			
			string ImageUrl = sSystemRoot + "admin/Images/bar3.gif";
			DllSize = (Image)skin.FindControl("DllSize");
			AspxSize = (Image)skin.FindControl("AspxSize");
			DataSize = (Image)skin.FindControl("DataSize");
			BackDataSize = (Image)skin.FindControl("BackDataSize");
			SkinSize = (Image)skin.FindControl("SkinSize");
			LanguageSize = (Image)skin.FindControl("LanguageSize");
			UpLoadFaceSize = (Image)skin.FindControl("UpLoadFaceSize");
			UpLoadFileSize = (Image)skin.FindControl("UpLoadFileSize");
			TotalSize = (Image)skin.FindControl("TotalSize");

			ShowDllSize = (Literal)skin.FindControl("ShowDllSize");
			ShowAspxSize = (Literal)skin.FindControl("ShowAspxSize");
			ShowDataSize = (Literal)skin.FindControl("ShowDataSize");
			ShowBackDataSize = (Literal)skin.FindControl("ShowBackDataSize");
			ShowSkinSize = (Literal)skin.FindControl("ShowSkinSize");
			ShowLanguageSize = (Literal)skin.FindControl("ShowLanguageSize");
			ShowUpLoadFaceSize = (Literal)skin.FindControl("ShowUpLoadFaceSize");
			ShowUpLoadFileSize = (Literal)skin.FindControl("ShowUpLoadFileSize");
			ShowTotalSize = (Literal)skin.FindControl("ShowTotalSize");

			DllSize.ImageUrl = ImageUrl;
			AspxSize.ImageUrl = ImageUrl;
			DataSize.ImageUrl = ImageUrl;
			BackDataSize.ImageUrl = ImageUrl;
			SkinSize.ImageUrl = ImageUrl;
			LanguageSize.ImageUrl = ImageUrl;
			UpLoadFaceSize.ImageUrl = ImageUrl;
			UpLoadFileSize.ImageUrl = ImageUrl;
			TotalSize.ImageUrl = ImageUrl;
			
			DllSize.Width = Unit.Pixel(this.ImageWidth(Dll, AllFileSize));
			AspxSize.Width = Unit.Pixel(this.ImageWidth(CodeFile, AllFileSize));
			DataSize.Width = Unit.Pixel(this.ImageWidth(Source, AllFileSize));
			BackDataSize.Width = Unit.Pixel(this.ImageWidth(BackSourceFile, AllFileSize));
			SkinSize.Width = Unit.Pixel(this.ImageWidth(SkinFile, AllFileSize));
			LanguageSize.Width = Unit.Pixel(this.ImageWidth(LanguagesFile, AllFileSize));
			UpLoadFaceSize.Width = Unit.Pixel(this.ImageWidth(UpLoadFile, AllFileSize));
			UpLoadFileSize.Width = Unit.Pixel(this.ImageWidth(SubscribeFile, AllFileSize));
			// The total bar is fixed at the full 400 pixels that ImageWidth scales to.
			TotalSize.Width = Unit.Pixel(400);

			// Figures are shown unrounded, in the float's default string form.
			ShowDllSize.Text = Convert.ToString(Dll) + " MB";
			ShowAspxSize.Text = Convert.ToString(CodeFile) + " MB";
			ShowDataSize.Text = Source.ToString() + " MB";
			ShowBackDataSize.Text = BackSourceFile.ToString() + " MB";
			ShowSkinSize.Text = Convert.ToString(SkinFile) + " MB";
			ShowLanguageSize.Text = LanguagesFile.ToString() + " MB";
			ShowUpLoadFaceSize.Text = Convert.ToString(UpLoadFile) + " MB";
			ShowUpLoadFileSize.Text = SubscribeFile.ToString() + " MB";
			ShowTotalSize.Text = AllFileSize.ToString() + " MB";
		}

		/// <summary>
		/// Adds the byte lengths of all files in the directory and, through recursive calls, of
		/// every subdirectory below it. A path that does not exist yields 0.
		/// </summary>
		private float GetDirectorySize(string path)	//获取当前目录的大小（递归获取）
		{
			if (!System.IO.Directory.Exists(path))
				return 0f;

			//目录的总大小
			float tolength = 0;	
			//一个目录信息对象
			System.IO.DirectoryInfo dinfo = new System.IO.DirectoryInfo(path);
			//目录中的文件列表           
			foreach (System.IO.FileInfo fsinfo in dinfo.GetFiles())
			{
				tolength += fsinfo.Length;
			}
			//子目录列表
			System.IO.DirectoryInfo[ ] dsinfos = dinfo.GetDirectories();
			if (dsinfos.Length > 0)
			{
				for (int i = 0; i < dsinfos.Length; i++)
				{  
					tolength += this.GetDirectorySize((dsinfos[i]).FullName);
				}
			}
			return tolength;
		}
		
		/// <summary>
		/// Scales current against total onto a 400-pixel bar, so 5 of 20 MB gives 100.
		/// Convert.ToInt32 rounds to the nearest integer. A result of 0, such as 1 of 1000 MB
		/// giving 0.4, is raised to 1 so every bar stays visible.
		/// </summary>
		public int ImageWidth(float current, float total)
		{
			int returnValue = Convert.ToInt32(current * 400 / total);
			if (returnValue == 0)
			{
				returnValue = 1;
			}
			return returnValue;
		}
	}
}
