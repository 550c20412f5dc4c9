/*
 * Sends one message to every member of a chosen audience and deletes messages in bulk by
 * recipient, age or text. SendSms counts the audience, then reads it in pages of 50 rows. For each
 * recipient it inserts a message row, rebuilds the user's UserSmsList from CountUserSms and
 * NewSmsID, and refreshes the cached user. Both public methods end with a type-1 admin log entry.
 */
using System;
using System.Data;
using System.Data.OleDb;
using ValviNix.BBS.Components;
using ValviNix.BBS.Enum;
using ValviNix.Config;


namespace ValviNix.BBS.Data.Admin
{
	/// <summary>
	/// Admin data access for bulk private messages. Each one is delivered as a row in ValviNixSms,
	/// and the recipient's UserSmsList summary is refreshed.
	/// </summary>
	public class ValviNixSms:BaseData
	{
		#region SendSms(string title,string content,byte incept,string text)
		/// <summary>
		/// The incept value selects the audience. 1 and any unlisted value mean logged-in rows of
		/// ValviNixOnline. 2, 3 and 4 mean UserGroupID 7, 3 and 1. 5 means UserGroupID below 4, and
		/// 6 means every user. The text argument is used only in the log message. The sender is the
		/// current user.
		/// </summary>
		public void SendSms(string title,string content,byte incept,string text)
		{

			string sqlStr="";
			string sqlStr_rc="";
			switch(incept)
			{
				case 1:
					sqlStr="Select UserName,UserID From ValviNixOnline Where UserID>0";
					sqlStr_rc="Select Count(*) From ValviNixOnline Where UserID>0";
					break;
				case 2:
					sqlStr="Select UserName,UserID From ValviNixUser Where UserGroupID=7 Order By UserID Desc";
					sqlStr_rc="Select Count(*) From ValviNixUser Where UserGroupID=7";
					break;
				case 3:
					sqlStr="Select UserName,UserID From ValviNixUser Where UserGroupID=3 Order By UserID Desc";
					sqlStr_rc="Select Count(*) From ValviNixUser Where UserGroupID=3";
					break;
				case 4:
					sqlStr="Select UserName,UserID From ValviNixUser Where UserGroupID=1 Order By UserID Desc";
					sqlStr_rc="Select Count(*) From ValviNixUser Where UserGroupID=1";
					break;
				case 5:
					sqlStr="Select UserName,UserID From ValviNixUser Where UserGroupID<4 Order By UserID Desc";
					sqlStr_rc="Select Count(*) From ValviNixUser Where UserGroupID<4";
					break;
				case 6:
					sqlStr="Select UserName,UserID From ValviNixUser Order By UserID Desc";
					sqlStr_rc="Select Count(*) From ValviNixUser";
					break;
				default:
					sqlStr="Select UserName,UserID From ValviNixOnline Where UserID>0";
					sqlStr_rc="Select Count(*) From ValviNixOnline Where UserID>0";
					break;
			}
            Components.ValviNixUsers user_BLL = new Components.ValviNixUsers();
			Components.ValviNixUser user=user_BLL.GetUser;
			user_BLL=null;
			int totalRecord=0;
			int pagecount=1;
			object obj=ExecuteScalar(sqlStr_rc);
			if(obj==null||obj.ToString()==""||!Config.Config.ValviNixIsInteger(obj.ToString()))totalRecord=0;else totalRecord=(int)obj;
			// Rounds up to whole pages of 50. For example, 120 recipients give 3 pages, 100 give
			// 2, and 0 give none, so nothing is sent but the log entry is still written.
			if((totalRecord%50)==0)pagecount=totalRecord/50;else pagecount=(totalRecord/50)+1;
			
			for(int i=1;i<=pagecount;i++)
			{
				// The page query repeats the audience SELECT with the same ordering, so the pages
				// follow the order given by UserID Desc.
				DataSet ds=DataSet(sqlStr,"TempUserList",i,50);
				DataRow dr=null;
				string userSmsList;
				for (int j=0;j<ds.Tables["TempUserList"].Rows.Count;j++)
				{
					dr=ds.Tables["TempUserList"].Rows[j];
					ExecuteNonQuery("Insert Into ValviNixSms (Author,Incept,SmsTitle,SmsContent,SendTime,IsRead,IsSend,IsDel) Values ('"+SqlText(user.UserName)+"','"+SqlText((string)dr[0])+"','"+SqlText(title)+"','"+SqlText(content)+"',Now(),"+0+","+1+","+0+")");
					// Built after the insert so the new message is included. The format is unread
					// count, newest unread SmsID and user name separated by '|', for example
					// "3|812|name".
					userSmsList=CountUserSms((string)dr[0]).ToString()+"|"+NewSmsID((string)dr[0]).ToString()+"|"+(string)dr[0];
					ExecuteNonQuery("Update ValviNixUser Set UserSmsList='"+SqlText(userSmsList)+"' Where UserID="+dr[1].ToString());
					Components.ValviNixUsers.UpdateCacheUser((string)dr[0],CacheUserMode.Add);
				}
				dr=null;
				ds.Clear();
				ds.Dispose();
				ds=null;
			}
			ValviNixLog log_BLL=new ValviNixLog();
			Components.ValviNixLog log=new ValviNix.BBS.Components.ValviNixLog();
			log.LogType=1;
			log.PostID=0;
			log.ForumID=0;
			log.Oobject=ValviNix.Config.Config.CurrentPageName();
			log.Author=user.UserName;
			log.AuthorIP=ValviNix.Config.Config.UserTrueIP();
			log.Content="给"+text+"发送短消息成功。";
			log_BLL.InsertLog(log);
			log=null;
			log_BLL=null;
			user=null;
		}
		#endregion


		#region Delete(string keyWord,bool notRead,byte action)
		/// <summary>
		/// Action 1 deletes sent messages addressed to keyWord. Action 2 deletes messages older
		/// than keyWord days, and only read ones unless notRead is true. Action 3 matches keyWord
		/// in the title when notRead is true and in the content otherwise. A non-integer day count
		/// or any other action deletes nothing, but a log entry is still written.
		/// </summary>
		public void Delete(string keyWord,bool notRead,byte action)
		{
			string sqlStr="";
			switch(action)
			{
				case 1:
					sqlStr="Delete From ValviNixSms Where Incept='"+SqlText(keyWord)+"' And IsSend=1";
					ExecuteNonQuery(sqlStr);
					break;
				case 2:
					if(!Config.Config.ValviNixIsInteger(keyWord))break;
					if(notRead)
						sqlStr="Delete From ValviNixSms Where Datediff('d',SendTime,Now())>"+keyWord;
					else
						sqlStr="Delete From ValviNixSms Where Datediff('d',SendTime,Now())>"+keyWord+" And IsRead=1";
					ExecuteNonQuery(sqlStr);
					break;
				case 3:
					if(notRead)
						sqlStr="Delete From ValviNixSms Where SmsTitle Like '%"+SqlText(keyWord)+"%'";
					else
						sqlStr="Delete From ValviNixSms Where SmsContent Like '%"+SqlText(keyWord)+"%'";
					ExecuteNonQuery(sqlStr);
					break;
			}
			Components.ValviNixUsers user_BLL=new Components.ValviNixUsers();
			Components.ValviNixUser user=user_BLL.GetUser;
			user_BLL=null;
			ValviNixLog log_BLL=new ValviNixLog();
			Components.ValviNixLog log=new ValviNix.BBS.Components.ValviNixLog();
			log.LogType=1;
			log.PostID=0;
			log.ForumID=0;
			log.Oobject=ValviNix.Config.Config.CurrentPageName();
			log.Author=user.UserName;
			log.AuthorIP=ValviNix.Config.Config.UserTrueIP();
			log.Content="删除论坛短消息成功。";
			log_BLL.InsertLog(log);
			log=null;
			log_BLL=null;
			user=null;
		}
		#endregion

		#region CountUserSms(string Incept)
		/// <summary>
		/// Counts unread, sent messages for one recipient. The name goes in through an OleDb
		/// parameter rather than SqlText.
		/// </summary>
		internal int CountUserSms(string Incept)
		{
			string sqlStr="Select Count (*) From ValviNixSms Where Incept=@Incept And IsRead=0 And IsSend=1";
			return (int)ExecuteScalar(MakeInParam("@Incept",OleDbType.VarChar,50,Incept),sqlStr,false);
		}
		#endregion

		#region NewSmsID(string Incept)
		/// <summary>
		/// Returns the highest unread, sent SmsID for the recipient, or 0 when there is none
		/// because Max yields DBNull.
		/// </summary>
		internal int NewSmsID(string Incept)
		{
			int SmsID=0;
			string sqlStr="Select Max(SmsID) From ValviNixSms Where Incept=@Incept And IsRead=0 And IsSend=1";
			object obj=ExecuteScalar(MakeInParam("@Incept",OleDbType.VarChar,50,Incept),sqlStr,false);
			if(obj==null||obj.ToString()==""){SmsID=0;}
			else{SmsID=int.Parse(obj.ToString());}
			obj=null;
			return SmsID;
		}
		#endregion

		#region SqlText(string text)
		/// <summary>
		/// Doubles single quotes so title, content and names stay inside their quoted literals.
		/// Null becomes an empty string.
		/// </summary>
		private static string SqlText(string text)
		{
			if(text==null)return "";
			return text.Replace("'","''");
		}
		#endregion
	}
}
