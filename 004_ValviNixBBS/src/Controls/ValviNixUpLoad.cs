/*
 * Renders a file-upload form as a server control and handles its postback, in one of two modes:
 * forum attachment or user avatar. CreateChildControls checks the current user's rights and daily
 * counters, builds either an error message or a file input, a button and a result literal, and
 * wires Submit_Click. Submit_Click validates the posted file, saves it under a unique name, and
 * for attachments records it and may stamp a text or image watermark. It then writes a script that
 * passes the stored name to functions on the parent page. The child controls must exist before the
 * click handler runs, since it reads and hides them.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.IO;
using System.Drawing;
using Image = System.Drawing.Image;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Collections;

using ValviNix.Config;
using ValviNix.BBS.Enum;
using ValviNix.BBS.Components;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Design;

namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// INamingContainer gives the file input and button IDs under this control's own prefix, so
	/// several instances on one page post back to the right handler.
	/// </summary>
	[
		ToolboxData("<{0}:ValviNixUpLoad runat=\"server\"></{0}:ValviNixUpLoad>"),
		Designer(typeof(ValviNixUpLoadDesigner)),
		ParseChildrenAttribute(true)
	]
	public class ValviNixUpLoad : Control , INamingContainer
	{
		/// <summary>
		/// Defaults to the attachment flow, so a page that never sets Mode gets forum-attachment
		/// checks and storage.
		/// </summary>
		private UpLoadMode mode = UpLoadMode.Post;
        /// <summary>
        /// Virtual base folder for saved files, taken from the global settings table at
        /// construction; the FilePath setter can replace it.
        /// </summary>
        private string filePath = Globals.Globals.ValviNixBBSInfo[50,1];
		/// <summary>
		/// Write-only; it must be set before CreateChildControls runs, because both that method and
		/// Submit_Click branch on it.
		/// </summary>
		public UpLoadMode Mode
		{
			set
			{
				mode = value;
			}
		}
		/// <summary>
		/// Write-only; later code joins this value directly with subfolder and file names.
		/// </summary>
		public string FilePath
		{
			set
			{
				filePath = value;
                // Appends a slash unless the first slash in the value is also its last character,
                // so a value such as a folder name with no slash becomes a folder path.
                if(filePath.IndexOf("/") != filePath.Length-1)
                    filePath += "/";
			}
		}
        /// <summary>
        /// Pipe-separated watermark settings read once per instance: index 1 holds the text or
        /// watermark image path, index 2 the position code and index 5 a dollar-separated font
        /// spec.
        /// </summary>
        private string[] PicDrawSetting = Globals.Globals.ValviNixBBSInfo[54,1].Split('|');

		/// <summary>
		/// These three stay null until CreateChildControls builds them; Submit_Click dereferences
		/// them, so it can only run after a successful build.
		/// </summary>
		private HtmlInputFile myFile = null;
		private Button Submit = null;
        private Literal actionText = null;

        public ValviNixUpLoad()
		{
		}
		/// <summary>
		/// Builds the form in each request, including postbacks, so the button exists when ASP.NET
		/// raises its Click event.
		/// </summary>
		protected override void CreateChildControls() 
		{
			// Holds the message of whichever check failed last; only one message is shown even if
			// several checks fail.
			string sTemp = "";
			bool bError = false;

            ValviNixUsers iUser = new ValviNixUsers();
            ValviNixUser user = iUser.GetUser;
            iUser = null;
            // Attachment mode requires a resolvable forum, an upload right in the user's group
            // settings and two counters below their limits.
            if(mode == UpLoadMode.Post)
            {
                ForumContext iBBS = new ForumContext();
                ValviNixForum forum = iBBS.ValviNixForum;
                iBBS = null;
                if(forum == null)
                {
                    bError = true;
			        sTemp = "请指定正确的参数。";
                }
                forum = null;

                // Group setting 9 equal to "0" blocks the upload outright; the counter checks run
                // only when it is not "0".
                if(user.UserGroupSetting[9] == "0")
                {
                    bError = true;
                    sTemp = "您没有查看本页的权限，请<a href=\"ValviNixLogin.aspx\">登陆</a>或者联系管理员。";

                }
                else
                {
                    // UserToday is a string array whose items 1 and 2 are counters; item 1 is
                    // compared with group setting 11 and item 2 with group setting 10, and each
                    // must stay below its limit.
                    string[] today = user.UserToday;
                    if(int.Parse(today[1]) >= int.Parse(user.UserGroupSetting[11]))
                    {
                        bError = true;
                        sTemp = "今日已经达到最大上传数！";
                    }
                    else if(int.Parse(today[2]) >= int.Parse(user.UserGroupSetting[10]))
                    {
                        bError = true;
                        sTemp = "本次已经达到最大上传数！";
                    }
                }

                // The table is always added in attachment mode, holding either the error text or
                // the three input controls.
                Table table = new Table();
                TableRow row = new TableRow();
                TableCell cell = new TableCell();

                if(bError)
                    cell.Text = sTemp;

                else
                {
                    myFile = new HtmlInputFile();
                    Submit = new Button();
                    Submit.Text = "上 传";
                    actionText = new Literal();
                    cell.Controls.Add(myFile);
                    cell.Controls.Add(Submit);
                    cell.Controls.Add(actionText);
                }
                row.Cells.Add(cell);
                table.Rows.Add(row);
                Controls.Add(table);
            }
            else if(mode == UpLoadMode.Face)
            {
                // Global setting 19 gates avatar uploads: "0" blocks everyone, "2" blocks a user
                // whose ID is 0, and "1" or any other value allows the upload.
                switch(Globals.Globals.ValviNixBBSInfo[19,1])
                {
                    case "0":
                        bError = true;
                        sTemp = "上传头像功能已关闭。";
                        break;
                    case "1":
                        break;
                    case "2":
                        if(user.UserID == 0)
                        {
                            bError = true;
                            sTemp = "上传头像功能只对会员开放。";
                        }
                        break;
                    default:
                        break;
                }

                // When avatar upload is blocked, nothing at all is added, so the control renders
                // empty and Submit stays null.
                if(!bError)
                {
                    Table table = new Table();
                    TableRow row = new TableRow();
                    TableCell cell = new TableCell();

                    if(bError)
                        cell.Text = sTemp;

                    else
                    {
                        myFile = new HtmlInputFile();
                        Submit = new Button();
                        Submit.Text = "上 传";
                        actionText = new Literal();
                        cell.Controls.Add(myFile);
                        cell.Controls.Add(Submit);
                        cell.Controls.Add(actionText);
                    }
                    row.Cells.Add(cell);
                    table.Rows.Add(row);
                    Controls.Add(table);
                }
            }


			base.CreateChildControls();
            user = null;
			// The handler is attached only when a button was built, so a blocked form never
			// reaches Submit_Click.
			if(Submit != null) Submit.Click += new EventHandler(Submit_Click);
		}

		/// <summary>
		/// Runs the validation chain in order, keeping the last failure message, then either shows
		/// that message or saves the file, and finally hides the input and button in every case.
		/// </summary>
		private void Submit_Click(object sender, System.EventArgs e)
		{
			string fileExt = "";
            string tempString = "";
            bool bError = false;

            ValviNixUsers iUser = new ValviNixUsers();
            ValviNixUser user = iUser.GetUser;

			ForumContext iBBS = new ForumContext();
			ValviNixForum forum = iBBS.ValviNixForum;
			iBBS = null;

            // An empty FileName means no file was chosen in the browser; ContentLength zero is
            // checked next for an empty or failed post.
            if(myFile.PostedFile.FileName == "")
            {
                bError = true;
                tempString = "上传的文件名不能为空，[<a href=# onclick=history.go(-1)>重新上传</a>]";
            }
            else if(myFile.PostedFile.ContentLength <= 0)
            {
                bError = true;
                tempString = "上传的文件格式不正确，[<a href=# onclick=history.go(-1)>重新上传</a>]";
            }
            else if(mode == UpLoadMode.Post)
            {
                // Group setting 12 is a size limit in kilobytes; for example 200 allows up to
                // 204800 bytes.
                if(myFile.PostedFile.ContentLength > int.Parse(user.UserGroupSetting[12])*1024)
                {
                    bError = true;
                    tempString = "上传的文件大小超过了限制，[<a href=# onclick=history.go(-1)>重新上传</a>]";
                }
                else
                {
                    // Takes the part after the last backslash, then after the last dot; for
                    // "C:\docs\photo.JPG" that gives "JPG", while a name with no dot keeps its
                    // whole name as the extension.
                    fileExt = myFile.PostedFile.FileName;
                    fileExt = fileExt.Substring(fileExt.LastIndexOf("\\")+1);
                    fileExt = fileExt.Substring(fileExt.LastIndexOf(".")+1);
                    if(!CheckFileExt(fileExt))
                    {
                        bError = true;
                        tempString = "上传的文件格式不正确，[<a href=# onclick=history.go(-1)>重新上传</a>]";
                    }
                }
            }
            else if(myFile.PostedFile.ContentLength > int.Parse(Globals.Globals.ValviNixBBSInfo[20,1])*1024)
            {
                bError = true;
                tempString = "上传的文件大小超过了限制，[<a href=# onclick=history.go(-1)>重新上传</a>]";
            }

            else if(user.UserPostNum < int.Parse(Globals.Globals.ValviNixBBSInfo[25,1]) && !user.Master && (Globals.Globals.ValviNixBBSInfo[66,1] == "0" || Globals.Globals.ValviNixBBSInfo[66,1] == "2"))
            {
                bError = true;
                tempString = "你的发帖数还不够上传自定义头像。";
            }
            else
            {
                fileExt = myFile.PostedFile.FileName;
                fileExt = fileExt.Substring(fileExt.LastIndexOf("\\")+1);
                fileExt = fileExt.Substring(fileExt.LastIndexOf(".")+1);
                // Only extensions that CheckFileType classes as pictures (type 1) are accepted as
                // avatars.
                if(CheckFileType(fileExt) != 1)
                {
                    bError = true;
                    tempString = "上传的文件格式不正确，[<a href=# onclick=history.go(-1)>重新上传</a>]";
                }
                // This age check runs even after a failed type check, so its message replaces the
                // format message when both fail.
                if(!user.Master)
                {
                    TimeSpan ts = default(TimeSpan);
                    ts = DateTime.Now - user.UserRegTime;
                    // Account age is cut to whole days; an account 2.9 days old counts as 2 and is
                    // compared with global setting 65, but only when setting 66 is "0" or "1".
                    if((int)ts.TotalDays < int.Parse(Globals.Globals.ValviNixBBSInfo[65,1]))
                        if(Globals.Globals.ValviNixBBSInfo[66,1] == "0" || Globals.Globals.ValviNixBBSInfo[66,1] == "1")
                    {
                        bError = true;
                        tempString = "你的注册时间还不够上传自定义头像。";
                    }
                }
            }

            if(bError)
                actionText.Text = tempString;

            else
            {
                if(mode == UpLoadMode.Post)
                {
					// The stored name is relative to filePath: a year-month folder, a timestamp
					// with a random suffix, then the extension; the loop builds new names until
					// none exists on disk.
					string fileName = GetDirectory()+GetFileName()+"."+fileExt;
					bool flag = Exists(filePath+fileName);
					while(flag)
					{
						fileName = GetDirectory()+GetFileName()+"."+fileExt;
						flag = Exists(filePath+fileName);
					}

					try
					{
						// MapPath turns the virtual path into a physical one; the original upload
						// is saved first and any watermark later overwrites it in place.
						myFile.PostedFile.SaveAs(Config.Config.MapPath(filePath+fileName));
						ValviNixUpFile upFile = new ValviNixUpFile();
						upFile.ForumID = forum.ForumID;
						upFile.UserID = user.UserID;
						upFile.UserName = user.UserName;
						upFile.FileName = fileName;
						upFile.FileType = CheckFileType(fileExt);
						upFile.FileSize = myFile.PostedFile.ContentLength;
						upFile.FileFlag = 4;
						upFile.UpLoadTime = DateTime.Now;
						upFile.FileExt = fileExt;
						// The data layer's return value becomes FileID, which is what non-picture
						// attachments are referred to by in the inserted tag.
						upFile.FileID = Globals.Globals.IHDLabBBS.ValviNixUpLoadFile(upFile);
                        
                        // Watermarking applies only to pictures, and a GIF that IsGif reports as
                        // animatable is left untouched; the else pairs with the inner if, so a
                        // still GIF is stamped.
                        bool bDo = false;
                        if(upFile.FileType == 1)
                            if(upFile.FileExt.ToLower() == "gif" && IsGif(filePath+fileName))
                                bDo = false;
                            else
                                bDo = true;

                        if(bDo)
                        {
                            // Reads the setting again from globals instead of the field; "2" draws
                            // the image watermark, "1" draws text, and any other value draws
                            // nothing.
                            string[] aDrawSetting = Globals.Globals.ValviNixBBSInfo[54,1].Split('|');
                            if(aDrawSetting[0] == "2")
                                ValviNixImageDraw(filePath+fileName,upFile.FileExt);
                            else if(aDrawSetting[0] == "1")
                                ValviNixTextDraw(filePath+fileName,upFile.FileExt);
                        }
                        // Type 5 files are inserted into the parent editor by numeric ID, every
                        // other type by the stored relative file name; AddFileToHidden also
                        // receives the extension.
                        if(upFile.FileType == 5)
						    HttpContext.Current.Response.Write("<script language=\"javascript\">parent.AddFile('[upload="+upFile.FileExt+"]"+upFile.FileID.ToString()+"[/upload]');\r\n parent.AddFileToHidden('"+upFile.FileExt+"');</script>");
                        else
						    HttpContext.Current.Response.Write("<script language=\"javascript\">parent.AddFile('[upload="+upFile.FileExt+"]"+fileName+"[/upload]');\r\n parent.AddFileToHidden('"+upFile.FileExt+"');</script>");

                        // Two result messages split on '|': index 0 has placeholders for today's
                        // count and the forum ID, index 1 reports that the per-visit limit is
                        // reached.
                        string[] temps = "文件上传成功,目前今天总共上传了{$NowUpLoad$}个附件 [<a href=\"ValviNixPostUpLoad.aspx?ForumID={$ForumID$}\">继续上传</a> ]|文件上传成功，本次已达到上传数上限。".Split('|');
                        string[] today = user.UserToday;
                        // Both counters are raised by one before the check, so a limit of 3 on
                        // item 2 switches to the limit message on the third upload.
                        today[1] = Convert.ToString(int.Parse(today[1])+1);
                        today[2] = Convert.ToString(int.Parse(today[2])+1);
                        if(int.Parse(today[2]) >= int.Parse(user.UserGroupSetting[10]))
                            actionText.Text = temps[1];
                        else
                            actionText.Text = temps[0].Replace("{$NowUpLoad$}",today[1]).Replace("{$ForumID$}",HttpUtility.UrlEncode(HttpContext.Current.Request.QueryString["ForumID"]));

                        // The updated counters are saved to storage as a pipe-joined string and
                        // also written back into the cached user object, so later checks in
                        // CreateChildControls see the new values.
                        Globals.Globals.IHDLabBBS.UpdateUserToday(user.UserID,String.Join("|",today));
                        user.UserToday = today;
                        iUser.UpdateUserData(user);
                        today = null;
                        temps = null;
						upFile = null;
					}
					catch(Exception e1)
					{
						// Any failure during saving, recording or watermarking lands here, after
						// the file may already be on disk, and the counters are then not updated.
						actionText.Text =  e1.ToString();
					}
                }
                else if(mode == UpLoadMode.Face)
                {
                    // Avatar names keep the full virtual path and prefix the user ID; they get no
                    // month folder and no database record.
                    string imageName = filePath+user.UserID+"_"+GetFileName()+"."+fileExt;
					bool flag = Exists(imageName);
					while(flag)
					{
                        imageName = filePath+user.UserID+"_"+GetFileName()+"."+fileExt;
						flag = Exists(imageName);
					}
					try
					{
						myFile.PostedFile.SaveAs(Config.Config.MapPath(imageName));
                        // The parent page receives the full virtual path through AddFace.
                        HttpContext.Current.Response.Write("<script language=\"javascript\">parent.AddFace('"+imageName+"');</script>");
                        actionText.Text = "上传头像成功";
					}
					catch(Exception e1)
					{
						actionText.Text =  e1.Message;
					}
                }
            }
            user = null;
            iUser = null;
            forum = null;
			// Hidden after both success and error, so another upload needs a fresh page load.
			myFile.Visible = false;
			Submit.Visible = false;
		}


		/// <summary>
		/// Rejects server-side script extensions first, then accepts only extensions in the forum's
		/// pipe-separated list at setting 25; both comparisons ignore case.
		/// </summary>
		private bool CheckFileExt(string fileExt)
		{
			fileExt = fileExt.ToLower();
			if(fileExt == "aspx" || fileExt == "asp" || fileExt == "asax" || fileExt == "asa" || fileExt == "ascx" || fileExt == "php" || fileExt == "php3" || fileExt == "php4")
            {
                return false;
            }

			ForumContext iBBS = new ForumContext();
			ValviNixForum forum = iBBS.ValviNixForum;
			iBBS = null;

			string[] extArray = forum.Forum_Setting[25].Split('|');
			for(int ii=0;ii<extArray.Length;ii++)
			{
				if(extArray[ii].ToLower() == fileExt)
				{
					forum = null;
					extArray = null;
					return true;
				}
			}
			forum = null;
			return false;
		}

		/// <summary>
		/// Year, month, day, hour, minute and second are joined without padding, so month 1 day 12
		/// and month 11 day 2 both give 112; the random suffix from Config keeps names apart, and
		/// the callers' Exists loops catch any clash.
		/// </summary>
		private string GetFileName()
		{
			string sTemp = "";
			sTemp = DateTime.Now.Year.ToString() +
				DateTime.Now.Month.ToString() +
				DateTime.Now.Day.ToString() +
				DateTime.Now.Hour.ToString() +
				DateTime.Now.Minute.ToString() +
				DateTime.Now.Second.ToString() +
				Config.Config.Random();
			return sTemp;
		}
		/// <summary>
		/// Returns a "year-month/" folder name relative to filePath and creates the physical folder
		/// when it is missing; if creation fails, the error goes to actionText and the name is
		/// still returned, so the later save fails.
		/// </summary>
		private string GetDirectory()
		{
			string sTemp = DateTime.Now.Year +"-"+ DateTime.Now.Month;
			string tempPath = filePath+sTemp;
            if(!Directory.Exists(Config.Config.MapPath(tempPath)))
			{
				try
				{
					DirectoryInfo d = Directory.CreateDirectory(Config.Config.MapPath(tempPath));
					d.Create();
				}
				catch(Exception err)
				{
					actionText.Text = err.Message;
				}
			}
			sTemp = sTemp + "/";
			return sTemp;
		}

		/// <summary>
		/// Expects a virtual path and checks the mapped physical file.
		/// </summary>
		private bool Exists(string fileName)
		{
			if(File.Exists(Config.Config.MapPath(fileName)))
				return true;
			return false;
		}

		/// <summary>
		/// Maps an extension, case-insensitively, to a type code: 1 picture, 2 Flash, 3 music, 4
		/// movie, 5 any other file; the hashtable only turns the name into an index for the switch.
		/// </summary>
		private byte CheckFileType(string fileExt)
		{
			Hashtable ht = new Hashtable(44,0.5f);
			ht.Add("gif",0);
			ht.Add("jpg",1);
			ht.Add("jpeg",2);
			ht.Add("png",3);
			ht.Add("bmp",4);
			ht.Add("tif",5);
			ht.Add("iff",6);
            ht.Add("swf",7);
            ht.Add("swi",8);
            ht.Add("mid",9);
            ht.Add("wav",10);
            ht.Add("mp3",11);
            ht.Add("rmi",12);
            ht.Add("cda",13);
            ht.Add("avi",14);
            ht.Add("mpg",15);
            ht.Add("mpeg",16);
            ht.Add("ra",17);
            ht.Add("ram",18);
            ht.Add("wov",19);
            ht.Add("asf",20);

			fileExt = fileExt.ToLower();
			object typeIndex = ht[fileExt];
			if(typeIndex == null)
				return 5;
			switch((int)typeIndex)
			{
				case 0:// gif Picture;
					return 1;
				case 1:// jpg Picture;
					return 1;
				case 2:// jpeg Picture;
					return 1;
				case 3:// png Picture;
					return 1;
				case 4:// bmp Picture;
					return 1;
				case 5:// tif Picture;
					return 1;
				case 6:// iff Picture;
					return 1;
                case 7:// swf Flash
                    return 2;
                case 8:// swi Flash
                    return 2;
                case 9:// mid Music
                    return 3;
                case 10:// wav Music
                    return 3;
                case 11:// mp3 Music
                    return 3;
                case 12:// rmi Music
                    return 3;
                case 13:// cda Music
                    return 3;
                case 14:// avi Movie
                    return 4;
                case 15:// mpg Movie
                    return 4;
                case 16:// mpeg Movie
                    return 4;
                case 17:// ra Movie
                    return 4;
                case 18:// ram Movie
                    return 4;
                case 19:// wov Movie
                    return 4;
                case 20:// asf Movie
                    return 4;
				default:// Attach Files;
					return 5;
			}
		}
        
        /// <summary>
        /// Stamps PicDrawSetting[1] as text on the saved image, shrinking the font until it fits,
        /// and leaves the file unchanged if the image is under 30 by 10 pixels or the text never
        /// fits.
        /// </summary>
        private void ValviNixTextDraw(string fileName,string fileExt)
        {
            Image OldImage = Image.FromFile(Config.Config.MapPath(fileName));
            int OldWidth = OldImage.Width;
            int OldHeight = OldImage.Height;

            if(OldWidth < 30 || OldHeight < 10)
            {
                OldImage.Dispose();
                OldImage = null;
            }
            else
            {
                // The image is redrawn onto a 24-bit RGB bitmap at 72 dpi, so any transparency in
                // the source is lost in the stamped file.
                Bitmap Temp = new Bitmap(OldWidth,OldHeight,PixelFormat.Format24bppRgb);
                Temp.SetResolution(72,72);
                Graphics temp_g = Graphics.FromImage(Temp);
                temp_g.SmoothingMode = SmoothingMode.AntiAlias;
                temp_g.DrawImage(OldImage,new Rectangle(0,0,OldWidth,OldHeight),0,0,OldWidth,OldHeight,GraphicsUnit.Pixel);
                // Font spec items are name, size, style code, hex colour without '#', and alpha;
                // the style codes 0, 1, 2, 4 and 8 match the FontStyle values.
                string[] dFont = PicDrawSetting[5].Split('$');
                Font nFont = null;
                switch(int.Parse(dFont[2]))
                {
                    case 0:
                        nFont = new Font(dFont[0],int.Parse(dFont[1]),FontStyle.Regular);
                        break;
                    case 1:
                        nFont = new Font(dFont[0],int.Parse(dFont[1]),FontStyle.Bold);
                        break;
                    case 2:
                        nFont = new Font(dFont[0],int.Parse(dFont[1]),FontStyle.Italic);
                        break;
                    case 4:
                        nFont = new Font(dFont[0],int.Parse(dFont[1]),FontStyle.Strikeout);
                        break;
                    case 8:
                        nFont = new Font(dFont[0],int.Parse(dFont[1]),FontStyle.Underline);
                        break;
                    default:
                        nFont = new Font(dFont[0],int.Parse(dFont[1]),FontStyle.Regular);
                        break;
                }
                
                SizeF stringRealSize = new SizeF();
                stringRealSize = temp_g.MeasureString(PicDrawSetting[1],nFont);
                if((int)stringRealSize.Width > OldWidth || (int)stringRealSize.Height > OldHeight)
                {
                    // Tries sizes from one below the configured size down to 4 and stops at the
                    // first that fits; with size 20, it tests 19, 18 and so on.
                    for(int i=int.Parse(dFont[1])-1;i>3;i--)
                    {
                        switch(int.Parse(dFont[2]))
                        {
                            case 0:
                                nFont = new Font(dFont[0],i,FontStyle.Regular);
                                break;
                            case 1:
                                nFont = new Font(dFont[0],i,FontStyle.Bold);
                                break;
                            case 2:
                                nFont = new Font(dFont[0],i,FontStyle.Italic);
                                break;
                            case 4:
                                nFont = new Font(dFont[0],i,FontStyle.Strikeout);
                                break;
                            case 8:
                                nFont = new Font(dFont[0],i,FontStyle.Underline);
                                break;
                            default:
                                nFont = new Font(dFont[0],i,FontStyle.Regular);
                                break;
                        }
                        stringRealSize = temp_g.MeasureString(PicDrawSetting[1],nFont);
                        if((int)stringRealSize.Width <= OldWidth && (int)stringRealSize.Height <= OldHeight)
                            break;
                    }
                }
                // When even size 4 does not fit, everything is disposed and the file on disk stays
                // as it was uploaded.
                if((int)stringRealSize.Width > OldWidth || (int)stringRealSize.Height > OldHeight)
                {
                    nFont.Dispose();
                    nFont = null;
                    temp_g.Dispose();
                    temp_g = null;
                    Temp.Dispose();
                    Temp = null;
                    OldImage.Dispose();
                    OldImage = null;
                }
                else
                {
                    StringFormat drawFormat = new StringFormat();
                    // Position 4 centres the text horizontally, 0 and 2 anchor its left edge, and
                    // the rest anchor its right edge at the draw point.
                    if(int.Parse(PicDrawSetting[2]) == 4)
                        drawFormat.Alignment = StringAlignment.Center;
                    else if(int.Parse(PicDrawSetting[2]) == 0 || int.Parse(PicDrawSetting[2]) == 2)
                        drawFormat.Alignment = StringAlignment.Near;
                    else
                        drawFormat.Alignment = StringAlignment.Far;
                    // Positions 2, 3 and other codes anchor the bottom of the text at the point;
                    // 0, 1 and 4 anchor its top.
                    if(int.Parse(PicDrawSetting[2]) != 0 && int.Parse(PicDrawSetting[2]) != 1 && int.Parse(PicDrawSetting[2]) != 4)
                        drawFormat.LineAlignment = StringAlignment.Far;

                    int x=0,y=0;
                    PointF drawPoint; 

                    // Margins are 5 percent of each side; on a 400 by 300 image, position 3 gives
                    // (380, 285), so the text ends at x 380 with its bottom at y 285.
                    switch(int.Parse(PicDrawSetting[2]))
                    {
                        case 0:
                            x = (int)(OldWidth * 0.05);
                            y = (int)(OldHeight * 0.05);
                            drawPoint = new PointF(x, y); 
                            break;
                        case 1:
                            x = (OldWidth - (int)(OldWidth * 0.05));
                            y = (int)(OldHeight * 0.05);
                            drawPoint = new PointF(x, y); 
                            break;
                        case 2:
                            x = (int)(OldWidth * 0.05);
                            y = (OldHeight - (int)(OldHeight * 0.05));
                            drawPoint = new PointF(x, y); 
                            break;
                        case 3:
                            x = (OldWidth - (int)(OldWidth * 0.05));
                            y = (OldHeight - (int)(OldHeight * 0.05));
                            drawPoint = new PointF(x, y); 
                            break;
                        case 4:
                            x = (int)(OldWidth/2);
                            y = (int)(OldHeight/2);
                            drawPoint = new PointF(x, y); 
                            break;
                        default:
                            x = (OldWidth - (int)(OldWidth * 0.05));
                            y = (OldHeight - (int)(OldHeight * 0.05));
                            drawPoint = new PointF(x, y); 
                            break;
                    }
                    // The alpha from dFont[4] is combined with the parsed colour, so 128 draws the
                    // text half transparent.
                    SolidBrush drawBrush = new SolidBrush(Color.FromArgb(int.Parse(dFont[4]),System.Drawing.ColorTranslator.FromHtml("#"+dFont[3]))); 

                    temp_g.DrawString(PicDrawSetting[1],nFont,drawBrush,drawPoint,drawFormat); 
                    // The source image is disposed before saving to the same path, because an
                    // image loaded with Image.FromFile keeps its file locked.
                    OldImage.Dispose();
                    OldImage = Temp;
                    OldImage.Save(Config.Config.MapPath(fileName),GetImageFormat(fileExt));
                    OldImage.Dispose();
                    OldImage = null;
                    drawBrush.Dispose();
                    drawBrush = null;
                    nFont.Dispose();
                    nFont = null;
                    temp_g.Dispose();
                    temp_g = null;
                    Temp.Dispose();
                    Temp = null;
                }
            }
        }

        /// <summary>
        /// Overlays the watermark image named in PicDrawSetting[1]; a watermark that cannot be
        /// loaded, or one larger than the upload in either dimension, leaves the file unchanged.
        /// </summary>
        private void ValviNixImageDraw(string fileName,string fileExt)
        {

            Image iWaterMark = null;
            try
            {
                iWaterMark = Image.FromFile(Config.Config.MapPath(PicDrawSetting[1]));
            }
            catch
            {
                return;
            }
            Image OldImage = Image.FromFile(Config.Config.MapPath(fileName));
            int OldWidth = OldImage.Width;
            int OldHeight = OldImage.Height;

            if(OldWidth < iWaterMark.Width || OldHeight < iWaterMark.Height)
            {
                iWaterMark.Dispose();
                iWaterMark = null;
                OldImage.Dispose();
                OldImage = null;
            }
            else
            {
                Bitmap Temp = new Bitmap(OldWidth,OldHeight,PixelFormat.Format24bppRgb);
                Temp.SetResolution(72,72);
                Graphics temp_g = Graphics.FromImage(Temp);
                temp_g.SmoothingMode = SmoothingMode.AntiAlias;
                temp_g.DrawImage(OldImage,new Rectangle(0,0,OldWidth,OldHeight),0,0,OldWidth,OldHeight,GraphicsUnit.Pixel);
       
                Bitmap img = new Bitmap(Temp); 
                img.SetResolution(OldImage.HorizontalResolution, OldImage.VerticalResolution); 
                Graphics g = Graphics.FromImage(img); 

                ImageAttributes imgAttrs = new ImageAttributes();
                ColorMap colorMap = new ColorMap();
                // Opaque pure green in the watermark is remapped to fully transparent, so it acts
                // as a cut-out colour.
                colorMap.OldColor = Color.FromArgb(255, 0, 255, 0);
                colorMap.NewColor = Color.FromArgb(0,0, 0, 0);
                ColorMap[] remapTable = {colorMap};

                imgAttrs.SetRemapTable(remapTable, ColorAdjustType.Bitmap); 
                // The 0.3 in the alpha row scales every remaining watermark pixel to 30 percent
                // opacity.
                float[][] colorMatrixElements = {	new float[] {1.0f, 0.0f, 0.0f, 0.0f, 0.0f},
					new float[] {0.0f, 1.0f, 0.0f, 0.0f, 0.0f},
					new float[] {0.0f, 0.0f, 1.0f, 0.0f, 0.0f},
					new float[] {0.0f, 0.0f, 0.0f, 0.3f, 0.0f},
					new float[] {0.0f, 0.0f, 0.0f, 0.0f, 1.0f}
				};
                ColorMatrix wmMatrix = new ColorMatrix(colorMatrixElements);
                imgAttrs.SetColorMatrix(wmMatrix,ColorMatrixFlag.Default,ColorAdjustType.Bitmap);
                int x=0;
                int y=0;
                // Same 5 percent margins as the text stamp, but the watermark's own size is
                // subtracted; a 100 by 50 mark on 400 by 300 at position 3 lands at (280, 235),
                // and at position 4 at (150, 125).
                switch(int.Parse(PicDrawSetting[2]))
                {
                    case 0:
                        x = (int)(OldWidth * 0.05);
                        y = (int)(OldHeight * 0.05);
                        break;
                    case 1:
                        x = (OldWidth - (int)(OldWidth * 0.05)-iWaterMark.Width);
                        y = (int)(OldHeight * 0.05);
                        break;
                    case 2:
                        x = (int)(OldWidth * 0.05);
                        y = (OldHeight - (int)(OldHeight * 0.05)-iWaterMark.Height);
                        break;
                    case 3:
                        x = (OldWidth - (int)(OldWidth * 0.05)-iWaterMark.Width);
                        y = (OldHeight - (int)(OldHeight * 0.05)-iWaterMark.Height);
                        break;
                    case 4:
                        x = (int)(OldWidth/2 - iWaterMark.Width/2);
                        y = (int)(OldHeight/2 - iWaterMark.Height/2);
                        break;
                    default:
                        x = (OldWidth - (int)(OldWidth * 0.05)-iWaterMark.Width);
                        y = (OldHeight - (int)(OldHeight * 0.05)-iWaterMark.Height);
                        break;
                }
                g.DrawImage(iWaterMark, new Rectangle(x,y,iWaterMark.Width,iWaterMark.Height), 0,0,iWaterMark.Width,iWaterMark.Height, GraphicsUnit.Pixel,imgAttrs); 
                iWaterMark.Dispose();
                iWaterMark = null;
                OldImage.Dispose();
                // The source is disposed before saving over its own file, since Image.FromFile
                // holds that file open.
                OldImage = img;
                OldImage.Save(Config.Config.MapPath(fileName),GetImageFormat(fileExt));
                OldImage.Dispose();
                OldImage = null;
                temp_g.Dispose();
                temp_g = null;
                Temp.Dispose();
                Temp = null;
                img.Dispose();
                img = null;
                g.Dispose();
                g = null;
            }
        }
        /// <summary>
        /// Maps an extension to the save format; any extension not in the table, such as tif or
        /// iff, is saved as Gif.
        /// </summary>
        private ImageFormat GetImageFormat(string fileExt)
        {
            Hashtable ht = new Hashtable(22,0.5f);
            ht.Add("bmp",0);
            ht.Add("gif",1);
            ht.Add("jpg",2);
            ht.Add("jpeg",3);
            ht.Add("png",4);
            ht.Add("icon",5);
            ht.Add("emf",6);
            ht.Add("exif",7);
            ht.Add("tiff",8);
            ht.Add("wmf",9);
            object formatIndex = ht[fileExt.ToLower()];
            if(formatIndex == null)
                return ImageFormat.Gif;
            switch((int)formatIndex)
            {
                case 0:
                    return ImageFormat.Bmp;
                case 1:
                    return ImageFormat.Gif;
                case 2:
                    return ImageFormat.Jpeg;
                case 3:
                    return ImageFormat.Jpeg;
                case 4:
                    return ImageFormat.Png;
                case 5:
                    return ImageFormat.Icon;
                case 6:
                    return ImageFormat.Emf;
                case 7:
                    return ImageFormat.Exif;
                case 8:
                    return ImageFormat.Tiff;
                case 9:
                    return ImageFormat.Wmf;
                default:
                    return ImageFormat.Gif;
            }
        }

        /// <summary>
        /// Returns whether the image can animate, not whether its extension is gif; the caller
        /// checks the extension separately.
        /// </summary>
        private bool IsGif(string fileName)
        {
            Image iImage = Image.FromFile(Config.Config.MapPath(fileName));
            bool bResult = ImageAnimator.CanAnimate(iImage);
            iImage.Dispose();
            iImage = null;
            return bResult;
        }
	}
}
