/*
 * Builds the HTML for this forum's topic-category links and puts it in the Literal's Text. The
 * current forum's settings 28, 29 and 30 hold pipe-separated lists of names, image URLs and
 * TopicMode values. Entries are matched by index. Each link opens the topic list filtered by that
 * mode, and the link for the mode in the query is highlighted.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;
using ValviNix.XML;
using ValviNix.Config;
using ValviNix.BBS.Components;
using ValviNix.BBS.Data;
using ValviNix.BBS.Globals;
using ValviNix.BBS.Enum;
namespace ValviNix.BBS.Controls
{
	/// <summary>
	/// 显示论坛公告的控件。
	/// </summary>
	public class ValviNixShowDissertation :Literal
	{
		private string separator = " ";
		private SeparatorMode mode = SeparatorMode.Text;
		private HttpRequest Request = HttpContext.Current.Request;
		private string defaultText = "本版专题：";

		/// <summary>
		///	分隔符
		/// </summary>
		public string Separator
		{
			set{separator = value;}
		}

		/// <summary>
		///	分隔符图片模式
		/// </summary>
		public SeparatorMode SeparatorMode
		{
			set{mode = value;}
		}

		/// <summary>
		///	默认显示文本
		/// </summary>
		public string DefaultText
		{
			set{defaultText = value;}
		}
		
		public ValviNixShowDissertation()
		{
		}
		
		protected override void CreateChildControls()
		{
			ValviNixForum valvinixForum = null;
			ForumContext forumContext = new ForumContext();
			valvinixForum = forumContext.ValviNixForum;
			forumContext = null;
			// An empty setting 28 leaves Text unchanged. Settings 29 and 30 must have at least as
			// many entries as setting 28, or the indexing fails.
			if(valvinixForum.Forum_Setting[28] != "")
			{
				// In picture mode the Separator value is taken as an image URL and wrapped in an
				// img tag.
				if(mode == SeparatorMode.Picture) separator = "<img border=\"0\" src=\"" + separator + "\" align=\"absmiddle\">";
				
				string[] str = valvinixForum.Forum_Setting[28].Split('|');
				string[] img = valvinixForum.Forum_Setting[29].Split('|');
				string[] modes= valvinixForum.Forum_Setting[30].Split('|');
				StringBuilder sb = new StringBuilder();
				sb.Append(this.defaultText);
				for(int i=0;i<str.Length;i++)
				{
					// This branch runs only while nothing has been appended, which happens only
					// when DefaultText is empty. Otherwise every entry, the first included, is
					// preceded by the separator.
					if(sb.Length == 0)
					{
						if(img[i] != "")	sb.Append("<img border=\"0\" align=\"absmiddle\" src=\"" + img[i] + "\">");
						sb.Append("<a href=\"ValviNixTopicList.aspx?ForumID=" + valvinixForum.ForumID.ToString() + "&TopicMode=" + modes[i] + "\">");
						// Compares the query TopicMode with this entry's mode so that the active
						// category is wrapped in the FontClass1 font.
						if(Request.QueryString["TopicMode"] == modes[i]) sb.Append("<font class=\"FontClass1\">");
						sb.Append(str[i]);
						if(Request.QueryString["TopicMode"] == modes[i]) sb.Append("</font>");
						sb.Append("</a>");
					}
					else
					{
						sb.Append(separator);
						if(img[i] != "")	sb.Append("<img border=\"0\" align=\"absmiddle\" src=\"" + img[i] + "\">");
						sb.Append("<a href=\"ValviNixTopicList.aspx?ForumID=" + valvinixForum.ForumID.ToString() + "&TopicMode=" + modes[i] + "\">");
						if(Request.QueryString["TopicMode"] == modes[i]) sb.Append("<font class=\"FontClass1\">");
						sb.Append(str[i]);
						if(Request.QueryString["TopicMode"] == modes[i]) sb.Append("</font>");
						sb.Append("</a>");
					}
				}
				Text = sb.ToString();
				sb.Remove(0,sb.Length);
				sb = null;
			}
			base.CreateChildControls();
			valvinixForum = null;
		}
	}
}
