/*
 * Writes a one-line count of who is online, per section when a current section exists and
 * site-wide otherwise, then appends a zero-size hidden iframe. The counts come from the Online
 * call with a Count action. The {$...$} placeholders in the chosen template are filled by plain
 * string Replace. Both templates can be replaced through their setters, and a placeholder missing
 * from a custom template is simply never filled.
 */
namespace ValviNix.BBS.Controls
{
	using System;
	using System.Web.UI;
	using ValviNix;
	using ValviNix.BBS.Components;
	
	public class ValviNixOnline : UserControl
	{
		/// <summary>
		/// The {$AllOnline$}, {$UserOnline$} and {$GuestOnline$} placeholders are replaced in
		/// CreateChildControls. The setter lets a page supply its own text.
		/// </summary>
		private string onlineStr = "目前论坛上总共有 <b>{$AllOnline$}</b> 人在线，其中注册会员 <b>{$UserOnline$}</b> 人，访客 <b>{$GuestOnline$}</b> 人。";
		public string OnlineStr
		{
			set { onlineStr = value; }
		}
		/// <summary>
		/// Used only when a current section exists. It also takes {$ForumName$} and {$TodayPost$}.
		/// </summary>
		private string forumOnlineStr = "论坛总共有 <b>{$AllOnline$}</b> 人在线，其中{$ForumName$}上共有注册会员 <b>{$UserOnline$}</b> 人，访客 <b>{$GuestOnline$}</b> 人。今日帖子<b><font color=\"FontClass1\">{$TodayPost$}</font></b>。";
		public string ForumOnlineStr
		{
			set { forumOnlineStr = value; }
		}

		public ValviNixOnline()
		{
		}

        protected override void CreateChildControls()
		{
			ValviNixOnlineCollection onlineCollection = null;
			ValviNixUsers valvinixUsers = new ValviNixUsers();
			//取得当前版块
			ForumContext forumContext = new ForumContext();
			ValviNixForum valvinixForum = forumContext.ValviNixForum;
			forumContext = null;
			string stCollection = "";
			if (valvinixForum != null)
			{
				//如果存在版块，输出给特定版块在线用户统计
				//取得版块在线数据
				onlineCollection = Globals.Globals.IHDLabBBS.Online (BBS.Enum.OnlineAction.Count, 0, valvinixForum.ForumID);
				stCollection = forumOnlineStr;
				//解析统计结果
				stCollection = stCollection.Replace ("{$ForumName$}", valvinixForum.ForumName);
				// In the section case AllOnline is used as returned. The user and guest figures
				// come from the section-specific ForumUserOnline and ForumGuestOnline properties
				// rather than UserOnline and GuestOnline.
				stCollection = stCollection.Replace ("{$AllOnline$}", onlineCollection.AllOnline.ToString ()).Replace ("{$GuestOnline$}", onlineCollection.ForumGuestOnline.ToString ()).Replace ("{$UserOnline$}", onlineCollection.ForumUserOnline.ToString ());
				stCollection = stCollection.Replace ("{$TodayPost$}", valvinixForum.TodayPost.ToString ());
			}
			else
			{
				//如果不存在版块，输出总的在线用户统计
				//取得所有人的在统计
				onlineCollection = Globals.Globals.IHDLabBBS.Online (BBS.Enum.OnlineAction.Count, 0, 0);
				stCollection = onlineStr;
				//解析统计结果
				stCollection = stCollection.Replace ("{$AllOnline$}", onlineCollection.AllOnline.ToString ()).Replace ("{$GuestOnline$}", onlineCollection.GuestOnline.ToString ()).Replace ("{$UserOnline$}", onlineCollection.UserOnline.ToString ());
			}
			// The statistic text was already built, so the collection is no longer needed for the
			// iframe choice below.
			onlineCollection = null;

			//显示统计结果
			this.Controls.Add (new LiteralControl (stCollection));
			// The hidden frame requests ValviNixOnline.aspx with Action=1 only when site setting
			// 44 or 45 is "1". ForumID 0 is used outside a section. Otherwise the frame is written
			// with an empty src.
			if (Globals.Globals.ValviNixBBSInfo[44,1] == "1" || Globals.Globals.ValviNixBBSInfo[45,1] == "1")
				if (valvinixForum == null)
					this.Controls.Add (new LiteralControl ("<iframe name=\"OnlineHiddenFrame\" src=\"ValviNixOnline.aspx?Action=1&ForumID=0\" width=\"0\" height=\"0\"></iframe>"));
				else
					this.Controls.Add (new LiteralControl ("<iframe name=\"OnlineHiddenFrame\" src=\"ValviNixOnline.aspx?Action=1&ForumID=" + valvinixForum.ForumID + "\" width=\"0\" height=\"0\"></iframe>"));
			else 
				this.Controls.Add (new LiteralControl ("<iframe name=\"OnlineHiddenFrame\" src=\"\" width=\"0\" height=\"0\"></iframe>"));
			valvinixForum = null;
			valvinixUsers = null;
			base.CreateChildControls ();
		}
	}
}
