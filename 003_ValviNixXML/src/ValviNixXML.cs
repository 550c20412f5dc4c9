/*
 * Reads single values from the application settings and from XML files given by virtual path;
 * GetXmlItem loads the whole file on each call, with no caching.
 */
using System;
using System.Xml;
using ValviNix.ValviNixCache;
using System.Web;
using System.Configuration;

namespace ValviNix.XML
{
	/// <summary>
	/// Summary description for ValviNixXML.
	/// </summary>
	public class ValviNixXML
	{
		public static string AppSettings(string Key)
		{
			// Returns null when the key is absent from appSettings.
			return ConfigurationSettings.AppSettings[Key] ;
		}
		/// <summary>
		/// Get Xml Item
		/// </summary>
		public static string GetXmlItem(string Node,string SecNode,string Path)
		{
			string xmlItem="";

			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			try
			{
				doc.Load(HttpContext.Current.Server.MapPath(Path));
			}
			catch
			{
				throw(new Exception(string.Format("Can't Load The XML Document:{0}",HttpContext.Current.Server.MapPath(Path))));
			}

			
			// Node is selected from the document and SecNode beneath it, so both must match; only
			// an element yields its InnerText, otherwise "" is returned.
			XmlNode rootNode = doc.SelectSingleNode(Node).SelectSingleNode(SecNode);
			if (rootNode.NodeType==XmlNodeType.Element)
			{
				
				xmlItem=rootNode.InnerText;
			}
			rootNode=null;
			doc=null;
			return xmlItem;
		}
	}
}
