/*
 * These static helpers build the page title, skin image folder, logo and banner text. They combine
 * site info from Globals.ValviNixBBSInfo with the current forum from ForumContext, and a non-empty
 * forum value overrides the site default. Globals must have been constructed first, or the site
 * info is null.
 */
using System;
using System.Web;
using System.Data;

using ValviNix.BBS.Components;
using ValviNix.Config;
using ValviNix.XML;

namespace ValviNix.BBS.Globals
{
	/// <summary>
	/// ValviNixSkin 的摘要说明。
	/// </summary>
	public class ValviNixSkin
	{
		public static string GetTitle(string SplitStr)
		{
			string Title = Globals.ValviNixBBSInfo[0,0];
			string ActionString = HttpContext.Current.Request.ServerVariables["SCRIPT_NAME"];
			
			string[] Tmp_ActionString = ActionString.Split('/');
			ActionString = Tmp_ActionString[Tmp_ActionString.Length-1];

			// The page key is the script file name, lowercased, up to its first dot:
			// "/bbs/ValviNixList.aspx" gives "valvinixlist". That key is looked up as a page label
			// in the Controls language file.
			ActionString = ActionString.ToLower().Substring(0,ActionString.IndexOf("."));
			ActionString = XML.Language.Controls.GetString("Pages","Nomal",ActionString);

			Title += SplitStr;
			ForumContext forumcontext = new ForumContext();
			ValviNixForum hdlabforum = forumcontext.ValviNixForum;forumcontext = null;
			if (hdlabforum != null)
			{
				string Tmp_ForumName = hdlabforum.ForumName + SplitStr;
				Title += Tmp_ForumName;
			}
			hdlabforum = null;

			TopicContext TopicClass = new TopicContext();
			// With a valid topic, the title ends in the topic's title; otherwise it ends in the
			// page label. For example, "MyBBS - News - Hello".
			if (TopicClass.TopicID > 0)
			{
				ValviNixTopicList YXTopic = TopicClass.ValviNixTopic;
				if (YXTopic != null)
				{
					ActionString = Title + YXTopic.Title;
					YXTopic = null;
				}
				else
					ActionString = Title + ActionString;
			}
			else
				ActionString = Title + ActionString;
			TopicClass = null;

			// HTML is stripped because forum and topic names may contain markup.
			return Config.Config.RemoveHtml(ActionString);
		}

		public static string GetImages()
		{
			// skincss holds '@'-separated parts, and the second part is the image folder, e.g.
			// "blue@images/blue/" gives "images/blue/".
			string tmp = Convert.ToString(ValviNixSkins.GetSkin["skincss"]);
			string[] Skin = tmp.Split('@');
			return Skin[1];
		}

		public static string GetBBSConfig(int BBKeyID)
		{
			return Globals.ValviNixBBSInfo[BBKeyID,0];
		}

		public static string GetLogo()
		{
			ForumContext forumcontext = new ForumContext();
			ValviNixForum hdlabforum = forumcontext.ValviNixForum; forumcontext = null;

			if (hdlabforum == null)
				return Globals.ValviNixBBSInfo[4,0];
			else
			{
				string[] _forum = hdlabforum.Forum_Setting;hdlabforum = null;
				string Tmp_Logo = Globals.ValviNixBBSInfo[4,0];
				// A forum logo of "" or "0" falls back to the site logo in [4,0].
				if (_forum[3] == "" || _forum[3] == "0")
					Tmp_Logo=Globals.ValviNixBBSInfo[4,0];
				else
					Tmp_Logo=_forum[3];
				_forum = null;

				return Tmp_Logo;
			}
		}

		public static string GetBanner()
		{
			ForumContext forumcontext = new ForumContext();
			ValviNixForum hdlabforum = forumcontext.ValviNixForum; forumcontext = null;
			if (hdlabforum == null)
				return Globals.ValviNixBBSInfo.BBS_Ads[0];
			else
			{
				if (hdlabforum.ForumAds[0] == "")
					return Globals.ValviNixBBSInfo.BBS_Ads[0];
				else
					return hdlabforum.ForumAds[0];
			}
		}

		/// <summary>
		/// Value indexes both ad arrays: the forum's entry is used when non-empty, otherwise the
		/// site's. GetBanner() is the same with Value 0.
		/// </summary>
		public static string GetBanner(byte Value)
		{
			ForumContext forumcontext = new ForumContext();
			ValviNixForum hdlabforum = forumcontext.ValviNixForum; forumcontext = null;

			if (hdlabforum == null)
				return Globals.ValviNixBBSInfo.BBS_Ads[Value];
			else
			{
				if (hdlabforum.ForumAds[Value] == "")
					return Globals.ValviNixBBSInfo.BBS_Ads[Value];
				else
					return hdlabforum.ForumAds[Value];
			}
		}
	}
}
