/*
 * Renders a table of checkboxes, one row per forum returned by LoadAllForum. Each forum is
 * indented by its depth, and the one whose ForumID equals SelectValue is pre-ticked. All the
 * markup is written as one string before the base rendering.
 */
namespace ValviNix.BBS.Controls
{
	#region 引用命名空间
	using System.Web;
	using System.Web.UI;
	using System.Text;
	using ValviNix.BBS.Components;
	using ValviNix.BBS.Globals;
	#endregion

	/// <summary>
	/// 列出论坛树
	/// </summary>
	public class TreeListForum : UserControl
	{
		/// <summary>
		/// Form field name shared by every checkbox, so a post returns all ticked forum IDs under
		/// this one key.
		/// </summary>
		private string name = "ForumID";
		private int selectValue = 0;
		public string Name
		{
			set { name = value; }
		}
		public int SelectValue
		{
			set { selectValue = value; }
		}

		protected override void Render(HtmlTextWriter writer)
		{
			ValviNixUsers users = new ValviNixUsers();
			ValviNixUser User = users.GetUser;
			users = null;

			StringBuilder strDisplay = new StringBuilder();
			strDisplay.Append("<Table Border=\"0\" Width=\"100%\" cellspacing=\"2\" cellpadding=\"2\">\r\n");

			ValviNixForumCollection fs = Globals.IHDLabBBS.LoadAllForum();
			ValviNixForum f = null;

			foreach(object o in fs)
			{
				f = (ValviNixForum)o;
				strDisplay.Append("<tr>\r\n  <td>\r\n    ");
				string Checked = "";
				if(selectValue==f.ForumID)
					Checked = " Checked";
				strDisplay.Append("<Input type=\"CheckBox\" Value=\"" + f.ForumID + "\"" + Checked + " name=\"" + name + "\">");
				// Depth 0 gets a root mark. Depth n gets n groups of four spaces and then a branch
				// mark, e.g. depth 2 gives eight spaces before the mark.
				if(f.ForumDepth == 0)
					strDisplay.Append("╋");
				else
				{
					for(int i=1;i<=f.ForumDepth;i++)
						strDisplay.Append("&nbsp;&nbsp;&nbsp;&nbsp;");
					strDisplay.Append("├");
				}
				strDisplay.Append(f.ForumName + "\r\n    </td>\r\n  </tr>\r\n");
			}
			strDisplay.Append("</Table>");
			f = null;
			fs = null;

			writer.Write(strDisplay.ToString());

			strDisplay = null;
			User = null;

			base.Render(writer);
		}
	}
}
