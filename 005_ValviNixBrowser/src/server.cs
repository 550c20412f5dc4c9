/*
 * Reports facts about the hosting server: OS and CLR versions from Environment, and local address,
 * server software and physical application path from the current request's server variables.
 */
using System;
using System.Web;

namespace ValviNix.Browser
{
	public class Server
	{
		/// <summary>
		/// Captured from HttpContext.Current when the object is constructed, so it must be created
		/// during a request.
		/// </summary>
		HttpRequest Request=HttpContext.Current.Request;

		public string OS
		{
			get
			{
				return Environment.OSVersion.ToString();
			}
		}

		public string IP
		{
			get
			{
				return Request.ServerVariables["LOCAL_ADDR"];
			}
		}

		public string CLR
		{
			get
			{
				return Environment.Version.ToString();
			}
		}

		public string ServerSoft
		{
			get
			{
				return Request.ServerVariables["SERVER_SOFTWARE"];
			}
		}

		public string PhysicalApplicationPath
		{
			get
			{
				return Request.ServerVariables["APPL_PHYSICAL_PATH"];
			}
		}
	}
}
