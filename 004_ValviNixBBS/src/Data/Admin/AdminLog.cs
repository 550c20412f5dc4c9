namespace ValviNix.BBS.Data.Admin
{
	/// <summary>
	/// 记录后台操作日志（LogType 1，操作人为当前用户）
	/// </summary>
	internal class AdminLog
	{
		internal static void Write(string content)
		{
			Components.ValviNixLog log = new Components.ValviNixLog();
			log.LogType = 1;
			log.Oobject = Config.Config.CurrentPageName();
			log.Author = new Components.ValviNixUsers().GetUser.UserName;
			log.AuthorIP = Config.Config.UserTrueIP();
			log.Content = content;
			new ValviNixLog().InsertLog(log);
		}

		/// <summary>
		/// 调用方已用 Config.CheckStr 把单引号写成两个，作为参数保存前还原
		/// </summary>
		internal static string Plain(string value)
		{
			return value == null ? "" : value.Replace("''", "'");
		}
	}
}
