/*
 * Guards an attachment download. It checks the FileID parameter, loads the current forum and user,
 * and compares the user's totals with thresholds from the forum's settings. It then looks up the
 * stored file name and redirects the browser to the upload path plus that name. Every failed check
 * redirects to the message page, which ends the request.
 */
namespace ValviNix.BBS.Controls
{
	#region 引用命名空间
	using System;
	using System.Web;
	using System.Web.UI;
	using ValviNix.BBS.Enum;
	using ValviNix.BBS.Globals;
	using ValviNix.BBS.Components;
	using ValviNix.Config;
	#endregion

	/// <summary>
	/// 查看附件控件
	/// </summary>
	public class ValviNixViewFile : UserControl
	{
		public ValviNixViewFile()
		{}

		#region ASP系统控件的创建

		protected override void CreateChildControls()
		{
			CreateDownFilePage();

			base.CreateChildControls();
		}

		#endregion

		/// <summary>
		/// 加载下载附件页面

		/// </summary>
		private void CreateDownFilePage()
		{
			//检查指定参数
			CheckRequest();

			//获取当前版面对象
			ForumContext Context = new ForumContext();
			ValviNixForum Forum = Context.ValviNixForum;
			Context=null;

			if(Forum == null)
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=系统中不存在你指定的版面，请返回指定正确的参数。");

			//获取当前用户对象
			ValviNixUsers Users = new ValviNixUsers();
			ValviNixUser user = Users.GetUser;
			Users=null;

			if(user.UserID == 0)
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=你没有下载论坛附件的权限，请登陆后再执行此操作。");
			// Forum_Setting[43] holds '|'-separated thresholds read by position: 0 posts, 1
			// experience, 2 money, 3 CP, 4 power, 5 best topics, 6 maximum deleted topics, 7
			// minutes since registration, 8 uploads.
			string[] param = Forum.Forum_Setting[43].Split(new char[]{'|'});

			// Checks 0 to 7 all run and append their texts, so one redirect reports every
			// shortfall. For example, "10|0|0|0|0|0|0|1440|0" with a user who has 5 posts and
			// registered two hours ago fails both the post and the registration checks.
			bool refused = false;
			string Message = "";

			//发帖数
			if(user.UserPostNum < int.Parse(param[0]))
			{
				refused=true;
				Message = "你的发帖数达不到下载此附件的要求。";
			}

			//积分
			if(user.UserExperience < int.Parse(param[1]))
			{
				if(Message == "")
				{
					refused=true;
					Message = "你的积分达不到下载此附件的要求。";
				}
				else
				{
					refused=true;
					Message += "你的积分达不到下载此附件的要求。";
				}
			}

			//金钱
			if(user.UserMoney < int.Parse(param[2]))
			{
				if(Message == "")
				{
					refused=true;
					Message = "你的金钱达不到下载此附件的要求。";
				}
				else
				{
					refused=true;
					Message += "你的金钱达不到下载此附件的要求。";
				}
				
			}

			//魅力
			if(user.UserCP < int.Parse(param[3]))
			{
				if(Message == "")
				{
					refused=true;
					Message = "你的魅力达不到下载此附件的要求。";
				}
				else
				{
					refused=true;
					Message += "你的魅力达不到下载此附件的要求。";
				}
			}

			//威望
			if(user.UserPower < int.Parse(param[4]))
			{
				if(Message == "")
				{
					refused=true;
					Message = "你的威望达不到下载此附件的要求。";
				}
				else
				{
					refused=true;
					Message += "你的威望达不到下载此附件的要求。";
				}
			}

			//精华贴
			if(user.UserBestTopic < int.Parse(param[5]))
			{
				if(Message == "")
				{
					refused=true;
					Message = "你的精华帖达不到下载此附件的要求。";
				}
				else
				{
					refused=true;
					Message += "你的精华帖达不到下载此附件的要求。";
				}
			}

			//被删贴数
			if(int.Parse(param[6]) > 0)
			{
				// A threshold of 0 disables the deleted-topic limit; above 0, the user fails only
				// by exceeding it.
				if(user.UserDelTopic > int.Parse(param[6]))
				{
					if(Message == "")
					{
						refused=true;
						Message = "你的被删帖子数超过了下载此附件的要求。";
					}
					else
					{
						refused=true;
						Message += "你的被删帖子数超过了下载此附件的要求。";
					}
				}
			}

			//在线时间
			TimeSpan span = new TimeSpan();
			// Age is measured from registration and compared in total minutes.
			span = DateTime.Now - user.UserRegTime;
			if(span.TotalMinutes < double.Parse(param[7]))
			{
				if(Message == "")
				{
					refused=true;
					Message = "你的注册时间达不到下载此附件的要求。";
				}
				else
				{
					refused=true;
					Message += "你的注册时间达不到下载此附件的要求。";
				}				
			}

			if(refused) Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages="+Message);
			
			//上传附件数
			if(Globals.IHDLabBBS.CountUserUpLoad(user.UserID) < int.Parse(param[8]))
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=你的上传文件数达不到下载此附件的要求。");

			//获取上传附件的保存路径

			string uploadPath = Globals.ValviNixBBSInfo[50,1];
			user = null;//释放
			Forum = null;//释放

			//获取附件文件名
			string FileName = Globals.IHDLabBBS.GetFileNameByID(int.Parse(Request.QueryString["FileID"]));
			// An empty name means no attachment has this ID.
			if(FileName == "")
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=系统中不存在你要下载的附件，请指定正确的附件参数。");
			// The browser fetches the file directly from the upload path joined with the stored
			// name.
			Response.Redirect(uploadPath + FileName);
		}

		/// <summary>
		/// 检查页面参数

		/// </summary>
		private void CheckRequest()
		{
			// Runs before anything else, so the later parse of FileID only sees values that passed
			// ValviNixIsInteger.
			if(Request.QueryString["FileID"] == null || Request.QueryString["FileID"] == "" || !Config.ValviNixIsInteger(Request.QueryString["FileID"]))
				Response.Redirect("ValviNixMessage.aspx?MessageType=0&Messages=请指定正确的参数。");
		}
	}
}
