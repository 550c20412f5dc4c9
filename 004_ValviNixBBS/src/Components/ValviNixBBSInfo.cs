using System;

namespace ValviNix.BBS.Components
{
	/// <summary>
	/// 论坛基本信息：ValviNixBBSInfo 表的一行（缓存键 "GetDefaultInfo"），由数据层填写。
	/// </summary>
	public class ValviNixBBSInfo
	{
		private string bbs_Setting = "";
		private string bbs_BadWords = "";
		private string[][] sections = null;

		/// <summary>
		/// BBS_Setting 列："基本信息#设置#版权#注册禁用名#上传#论坛暂停说明"
		/// </summary>
		public string BBS_Setting
		{
			get { return bbs_Setting; }
			set { bbs_Setting = value == null ? "" : value; sections = null; }
		}

		/// <summary>
		/// BBS_BadWords 列："脏字1|脏字2,替换1|替换2"
		/// </summary>
		public string BBS_BadWords
		{
			get { return bbs_BadWords; }
			set { bbs_BadWords = value == null ? "" : value; sections = null; }
		}

		/// <summary>
		/// [i,0]、[i,1]、[i,2]：BBS_Setting 第 0、1、2 段按逗号拆开后的第 i 项；
		/// [i,3]：BBS_BadWords 按逗号拆开后的第 i 项（0 脏字，1 替换）。不存在的项为 ""。
		/// </summary>
		public string this[int i, int j]
		{
			get
			{
				string[][] s = sections;
				if (s == null)
				{
					string[] parts = bbs_Setting.Split('#');
					s = new string[4][];
					for (int k = 0; k < 3; k++)
						s[k] = k < parts.Length ? parts[k].Split(',') : new string[0];
					s[3] = bbs_BadWords.Split(',');
					sections = s;
				}
				if (j < 0 || j > 3 || i < 0 || i >= s[j].Length) return "";
				return s[j][i];
			}
		}

		public string Copyright { get { return Section(2); } }
		public string BBS_Regwords { get { return Section(3); } }
		public string BBS_Upload { get { return Section(4); } }
		public string BBS_ForumStop { get { return Section(5); } }

		private string Section(int n)
		{
			string[] parts = bbs_Setting.Split('#');
			return n < parts.Length ? parts[n] : "";
		}

		/// <summary>
		/// BBS_Ads 列按 '$' 拆开（8 项）
		/// </summary>
		public string[] BBS_Ads { get; set; } = new string[8] { "", "", "", "", "", "", "", "" };
		/// <summary>
		/// BBS_UserSetting 列按逗号拆开（18 项）
		/// </summary>
		public string[] BBS_UserSetting { get; set; } = new string[0];
		/// <summary>
		/// 论坛虚拟根路径，Cookie 的 Path
		/// </summary>
		public string BBS_Cookies { get; set; } = "/";
		/// <summary>
		/// 限制 IP，'|' 分隔
		/// </summary>
		public string BBS_LockIP { get; set; } = "";
		public int SkinID { get; set; }
		public int StyleID { get; set; }
		public string DefaultTable { get; set; } = "";
		public int TopicCount { get; set; }
		public int PostCount { get; set; }
		public int TodayCount { get; set; }
		public int UserCount { get; set; }
		public string LastUser { get; set; } = "";
		/// <summary>
		/// 总置顶主题 ID，逗号分隔
		/// </summary>
		public string TopTopicList { get; set; } = "";
		/// <summary>
		/// LastPostInfo 列按 '$' 拆开（8 项，[6] 为时间）
		/// </summary>
		public string[] LastPostInfo { get; set; }
		public int MaxOnline { get; set; }
		public DateTime MaxOnlineDate { get; set; }
		public int MaxPostCount { get; set; }
		public DateTime MaxPostCountDate { get; set; }
	}
}
