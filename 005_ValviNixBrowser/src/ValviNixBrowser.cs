/*
 * Works out the visiting browser's name, version and platform, or a matching crawler, from the
 * request's User-Agent header, and exposes them as read-only properties. The constructor does all
 * the work: it first tries a pipe-delimited summary cached in the session and returns early on a
 * hit. On a miss it parses the agent by its leading token (Mozilla, Opera, otherwise crawler
 * list), then stores the summary in the session. If any value stays "unknown" and the WriteAgent
 * setting is "1", the raw agent string is added once to an Access table named by the AgentDataBase
 * setting.
 */
using System;
using System.Data.OleDb;
using System.Web;

using ValviNix.XML;

namespace ValviNix.Browser
{
	/// <summary>
	/// ValviNixBrowser 获得浏览器信息。
	/// </summary>
	public class ValviNixBrowser
	{
		/// <summary>
		/// Each field starts as "unknown"; that sentinel is what later triggers logging of the
		/// agent.
		/// </summary>
		private string browser="unknown";
		private string version="unknown";
		private string platForm="unknown";
		private bool isSearch=false;

		public ValviNixBrowser()
		{
			string Agent;
			string[] strTemp;			
			string[] strVersion;
			int i;
			
			// The cached value is written below as browser|version|platForm|flag, so indexes 0 to
			// 3 follow that layout and a flag of "1" marks a crawler.
			if(HttpContext.Current.Session["ValviNixBrowser"]!=null)
			{				
				string strBrowser=Convert.ToString(HttpContext.Current.Session["ValviNixBrowser"]);
				strTemp=strBrowser.Split('|');

				browser=strTemp[0];
				version=strTemp[1];
				platForm=strTemp[2];

				if(strTemp[3]=="1") 
				{
					isSearch=true;
					return;
				}
				else
				{
					isSearch=false;
					return;
				}
			}

			Agent=HttpContext.Current.Request.UserAgent;
			
			if(Agent.StartsWith("Mozilla",StringComparison.Ordinal))//这部分进行截取浏览器代理中的浏览器类型及平台类型
			{		   
				// Fields are split on ';', so index 1 holds the engine token and index 2 the
				// platform token; two empty fields are appended so an agent with fewer semicolons
				// (e.g. Chrome's) is read as unknown instead of throwing.
				strTemp=(Agent+";;").Split(';');
			
				// Example: "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1)" gives field 1 "
				// MSIE 6.0", so version becomes "6.0".
				if(strTemp[1].IndexOf("MSIE")>-1)
				{
	  				browser="Microsoft Internet Explorer ";
	  				version=strTemp[1].Replace("MSIE","").Trim();
				
				}
				else if(strTemp.Length>4 && strTemp[4].IndexOf("Netscape")>-1)
				{
					browser="Netscape ";
					strVersion=strTemp[4].Split('/');
					version=strVersion[strVersion.Length-1];
				}
				else if(strTemp.Length>4 && strTemp[4].IndexOf("rv:")>-1)
				{
					browser="Mozilla ";	
					// Version is everything after the last colon in field 4, so any trailing text
					// in that field is kept.
					strVersion=strTemp[4].Split(':');	
					version=strVersion[strVersion.Length-1];
				}

				//获取平台
				if(strTemp[2].IndexOf("NT 5.2")>-1)
				{
					platForm="Windows 2003";				
				}
				else if(strTemp[2].IndexOf("Windows CE")>-1)
				{
					platForm="Windows CE";				
				}
				else if(strTemp[2].IndexOf("NT 5.1")>-1)
				{
					platForm="Windows XP";				
				}
				else if(strTemp[2].IndexOf("NT 5.0")>-1)
				{
					platForm="Windows 2000";				
				}
				else if(strTemp[2].IndexOf("NT 4.0")>-1)
				{
					platForm="Windows NT";				
				}
				else if(strTemp[2].IndexOf("NT")>-1)
				{
					platForm="Windows NT";				
				}
				else if(strTemp[2].IndexOf("9x")>-1)
				{
					platForm="Windows ME";				
				}
				else if(strTemp[2].IndexOf("98")>-1)
				{
					platForm="Windows 98";
				}
				else if(strTemp[2].IndexOf("95")>-1)
				{
					platForm="Windows 95";
				}
				else if(strTemp[2].IndexOf("Win32")>-1)
				{
					platForm="Win32";
				}
				else if(strTemp[2].IndexOf("Linux")>-1)
				{
					platForm="Linux";
				}
				else if(strTemp[2].IndexOf("SunOS")>-1)
				{
					platForm="SunOS";
				}
				else if(strTemp[2].IndexOf("Mac")>-1)
				{
					platForm="Mac";
				}
				else if(strTemp.Length>3)
				{
					// Both tests run, so "Linux" in field 3 overrides "NT 5.1".
					if(strTemp[3].IndexOf("NT 5.1")>-1)
					{
						platForm="Windows XP";
					}
					if(strTemp[3].IndexOf("Linux")>-1)
					{
						platForm="Linux";
					}
				}

				// Only applies when no branch above matched, so any Windows token still yields a
				// platform.
				if((strTemp[2].IndexOf("Windows")>-1)&&(platForm=="unknown"))
				{
					platForm="Windows";					
				}
			}
			else if(Agent.StartsWith("Opera",StringComparison.Ordinal))//这部分进行截取Opera浏览器代理中的浏览器类型及平台类型
			{
			
				// Example: "Opera/9.00 (Windows NT 5.1; U; en)" gives field 1 "9.00 (Windows NT
				// 5.1; U; en)", so version is "9.00" and the platform is Windows XP.
				strTemp=Agent.Split('/');
				browser="Mozilla ";
				strVersion=strTemp[1].Split(' ');
				version=strVersion[0];
				if(strTemp[1].IndexOf("NT 5.2")>-1)
				{
					platForm="Windows 2003";				
				}
				else if(strTemp[1].IndexOf("Windows CE")>-1)
				{
					platForm="Windows CE";				
				}
				else if(strTemp[1].IndexOf("NT 5.1")>-1)
				{
					platForm="Windows XP";				
				}
				else if(strTemp[1].IndexOf("NT 5.0")>-1)
				{
					platForm="Windows 2000";				
				}
				else if(strTemp[1].IndexOf("NT 4.0")>-1)
				{
					platForm="Windows NT";				
				}
				else if(strTemp[1].IndexOf("NT")>-1)
				{
					platForm="Windows NT";				
				}
				else if(strTemp[1].IndexOf("9x")>-1)
				{
					platForm="Windows ME";				
				}
				else if(strTemp[1].IndexOf("98")>-1)
				{
					platForm="Windows 98";
				}
				else if(strTemp[1].IndexOf("95")>-1)
				{
					platForm="Windows 95";
				}
				else if(strTemp[1].IndexOf("Win32")>-1)
				{
					platForm="Win32";
				}
				else if(strTemp[1].IndexOf("Linux")>-1)
				{
					platForm="Linux";
				}
				else if(strTemp[1].IndexOf("SunOS")>-1)
				{
					platForm="SunOS";
				}
				else if(strTemp[1].IndexOf("Mac")>-1)
				{
					platForm="Mac";
				}
				else if(strTemp.Length>3)
				{
					if(strTemp[3].IndexOf("NT 5.1")>-1)
					{
						platForm="Windows XP";
					}
					if(strTemp[3].IndexOf("Linux")>-1)
					{
						platForm="Linux";
					}
				}
			}
			else //这部分进行代理中来访的搜索引擎
			{
				string strSearchAgent;
				string[] arrSearchAgent;

				strSearchAgent="Google,Isaac,Webdup,SurveyBot,Baiduspider,ia_archiver,P.Arthur,FAST-WebCrawler,Java,Microsoft-ATL-Native,TurnitinBot,WebGather,Sleipnir";
				arrSearchAgent=strSearchAgent.Split(',');

				// The first name in list order that occurs anywhere in the agent wins, e.g. an
				// agent containing "Googlebot" gives platForm "GoogleSearcher".
				for(i=0;i<arrSearchAgent.Length;i++)
				{
					if(Agent.IndexOf(arrSearchAgent[i])>-1)
					{						
						platForm=arrSearchAgent[i]+"Searcher";	
						isSearch=true;
						break;
					}
				}
			}

			if(isSearch)
			{
				// Blanking these for crawlers keeps the "unknown" check below from logging them
				// unless no platform is known.
				browser="";
				version="";
				HttpContext.Current.Session["ValviNixBrowser"]=browser+"|"+version+"|"+platForm+"|1";
			}
			else
			{
				// The session is written before any database work, so later requests in the same
				// session skip parsing and logging even if the insert below throws.
				HttpContext.Current.Session["ValviNixBrowser"]=browser+"|"+version+"|"+platForm+"|0";
			}

			if((browser=="unknown" || version=="unknown" || platForm=="unknown")) 
			{				
				if(ValviNixXML.AppSettings("WriteAgent")!=null && ValviNixXML.AppSettings("WriteAgent")=="1")
				{
					//进行获取未知浏览器数据
                    Agent = HttpContext.Current.Request.UserAgent;
					OleDbConnection conn;
					// The database path comes from the AgentDataBase setting, resolved against the
					// application root by MapPath.
					conn=new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source="+HttpContext.Current.Server.MapPath(ValviNixXML.AppSettings("AgentDataBase")));
					OleDbCommand com;

					try
					{
						conn.Open();

						// OleDb binds "?" parameters by position, so the "@Agent" name is not used
						// for matching.
						com=new OleDbCommand("Select AgentID From [ValviNixAgent] Where ValviNixAgent=?",conn);
						com.Parameters.AddWithValue("@Agent",Agent);

						object agentID=com.ExecuteScalar();
						// Only inserts when no row with a positive AgentID exists, keeping each
						// agent string once.
						if(agentID==null || agentID==DBNull.Value || Convert.ToInt32(agentID)<=0)
						{
							com=new OleDbCommand("Insert Into [ValviNixAgent] (ValviNixAgent) Values (?)",conn);
							com.Parameters.AddWithValue("@Agent",Agent);
							com.ExecuteNonQuery();
						}
						com.Dispose();
					}
					finally
					{
						// The connection is closed even when a query throws; the exception still
						// leaves the constructor.
						conn.Close();
					}
				}
			}			
		}

		/// <summary>
		/// IE, Netscape and Mozilla names end with a space, so Browser + Version reads as one
		/// string.
		/// </summary>
		public string Browser
		{
			get
			{
				return browser;
			}
		}

		public string Version
		{
			get
			{
				return version;
			}
		}

		public string PlatForm
		{
			get
			{
				return platForm;
			}
		}

		public bool IsSearch
		{
			get
			{
				return isSearch;
			}
		}
	}
}
