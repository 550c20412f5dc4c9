/*
 * Holds one short-message record as a mutable data object: an ID, Author and Incept strings, a
 * title, content, a send time, status bytes and display helpers such as a CSS class and a length.
 * Each property stores its value unchecked.
 */
using System;
using ValviNix.Config;

namespace ValviNix.BBS.Components {
	/// <summary>
	/// HDLab短信
	/// </summary>
	public class ValviNixSms 
	{
		#region 
		private int smsID=0 ;
		private string author="";
		private string incept="";
		private string smsTitle="";
		private string smsContent="";
		/// <summary>
		/// SendTime is set from DateTime.Now (local time) when the object is built. An instance
		/// that is never given a stored time therefore reports the moment it was created.
		/// </summary>
		private DateTime sendTime=DateTime.Now;
		private byte isRead=0 ;
		private byte isSend=0;
		private byte isDel=0;
		private string smsFlag="";
		private string userName="";
		private string cssClass="";
		/// <summary>
		/// Length is kept separately from SmsContent, and setting the content does not update it.
		/// Callers that rely on both must keep them in step.
		/// </summary>
		private int length=0;
		#endregion

		#region
		public ValviNixSms()
		{}

		public int SmsID
		{
			set{smsID=value;}
			get{return smsID;}
		}
		public string Author
		{
			set{author=value;}
			get{return author;}
		}
		public string Incept
		{
			set{incept=value;}
			get{return incept;}
		}
		public string SmsTitle
		{
			set{smsTitle=value;}
			get{return smsTitle;}
		}
		public string SmsContent
		{
			set{smsContent=value;}
			get{return smsContent;}
		}
		public DateTime SendTime
		{
			set{sendTime=value;}
			get{return sendTime;}
		}
		public byte IsRead
		{
			set{isRead=value;}
			get{return isRead;}
		}
		public byte IsSend
		{
			set{isSend=value;}
			get{return isSend;}
		}
		public byte IsDel
		{
			set{isDel=value;}
			get{return isDel;}
		}
		public string SmsFlag
		{
			set{smsFlag=value;}
			get{return smsFlag;}
		}
		public string UserName
		{
			set{userName=value;}
			get{return userName;}
		}
		public string CssClass
		{
			set{cssClass=value;}
			get{return cssClass;}
		}
		public int Length
		{
			set{length=value;}
			get{return length;}
		}
		#endregion
	}
}
