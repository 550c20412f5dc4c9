/*
 * Describes one uploaded attachment as a mutable data object: file, forum and user IDs, names, a
 * type, a size, readme text, download and view counters, a flag, an upload time and display
 * fields. Every accessor stores its value unchecked. Strings start empty, except PostID.
 */
using System;
using ValviNix.Config;

namespace ValviNix.BBS.Components {
	/// <summary>
	/// HDLab附件管理
	/// </summary>
	public class ValviNixUpFile 
	{
		#region
		private int fileID=0;
		/// <summary>
		/// PostID is a string that starts as a single "|" rather than empty. Nothing here parses
		/// it, so code that splits or appends to it must account for that starting value.
		/// </summary>
		private string postID="|";
		private int forumID=0;
		private int userID=0;
		private string userName="";
		private string fileName="";
		private byte fileType=0;
		/// <summary>
		/// FileSize is an int, so it cannot exceed Int32.MaxValue (2,147,483,647). This class does
		/// not fix a unit for it.
		/// </summary>
		private int fileSize=0;
		private string fileReadme="";
		/// <summary>
		/// DownCount and ViewCount are plain counters. Their setters replace the value rather than
		/// increment it, so the caller must combine concurrent updates.
		/// </summary>
		private int downCount=0;
		private int viewCount=0;
		private string downUser="";
		private byte fileFlag=0;
		/// <summary>
		/// UpLoadTime defaults to the local DateTime.Now at the moment the object is constructed.
		/// </summary>
		private DateTime upLoadTime=DateTime.Now;
		private string viewName="";
		private string fileExt="";
		private string forumName="";
		#endregion

		#region
		public ValviNixUpFile()
		{}

		public int FileID
		{
			set{fileID=value;}
			get{return fileID;}
		}
		public string PostID
		{
			set{postID=value;}
			get{return postID;}
		}
		public int ForumID
		{
			set{forumID=value;}
			get{return forumID;}
		}
		public int UserID
		{
			set{userID=value;}
			get{return userID;}
		}
		public string UserName
		{
			set{userName=value;}
			get{return userName;}
		}
		public string FileName
		{
			set{fileName=value;}
			get{return fileName;}
		}
		public byte FileType
		{
			set{fileType=value;}
			get{return fileType;}
		}
		public int FileSize
		{
			set{fileSize=value;}
			get{return fileSize;}
		}
		public string FileReadme
		{
			set{fileReadme=value;}
			get{return fileReadme;}
		}
		public int DownCount
		{
			set{downCount=value;}
			get{return downCount;}
		}
		public int ViewCount
		{
			set{viewCount=value;}
			get{return viewCount;}
		}
		public string DownUser
		{
			set{downUser=value;}
			get{return downUser;}
		}
		public byte FileFlag
		{
			set{fileFlag=value;}
			get{return fileFlag;}
		}
		public DateTime UpLoadTime
		{
			set{upLoadTime=value;}
			get{return upLoadTime;}
		}
		
		public string ViewName
		{
			set{viewName=value;}
			get{return viewName;}
		}
		public string FileExt
		{
			set{fileExt=value;}
			get{return fileExt;}
		}
		public string ForumName
		{
			set{forumName=value;}
			get{return forumName;}
		}
		#endregion
	}
}
