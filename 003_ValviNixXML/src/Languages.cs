/*
 * Provides language strings and the list of available languages, both read from XML under
 * LanguagePath and held in ValviNixCache. GetString and GetLanguage flatten the file
 * LanguagePath+Language into a Hashtable cached under CacheName, loaded only when that cache entry
 * is empty. GetSupportLanguage separately reads LanguagePath plus "Languages.xml" into a
 * name-to-key collection cached under LanguageCacheName.
 */
using System;
using System.Xml;
using System.Collections.Specialized;
using ValviNix.ValviNixCache;
using System.Collections;
using System.Web;

namespace ValviNix.XML
{
	/// <summary>
	/// Summary description for Languages.
	/// </summary>
	public class Languages
	{
		public static string LanguagePath;
		public static string Language;
		public static string LanguageCacheName;
		public static string CacheName;
		/// <summary>
		/// Get Language Item
		/// </summary>
		public static string GetString(string node,string secNode,string name)
		{
			// Every call goes through GetLanguage, so the XML file is read only when the cache
			// entry is empty.
			Hashtable table = GetLanguage();
			if (table[node+"_"+secNode+"_"+name]==null)
				throw (new Exception("Value not found in The Xml for: "+name));
			return (string)table[node+"_"+secNode+"_"+name];
		}
		/// <summary>
		/// Get Language Hash Table
		/// </summary>
		public static Hashtable GetLanguage()
		{
			if (ValviNixCache.ValviNixCache.ObjectIsNull(CacheName))
			{
					
			
				Hashtable target =new Hashtable();
				LoadLanguage(target);
			}
			return (Hashtable)ValviNixCache.ValviNixCache.ReadObject(CacheName);
			
		}
		private static void  LoadLanguage(Hashtable target)
		{
			string strLanguagePath=LanguagePath+Language;
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			try
			{
				doc.Load(HttpContext.Current.Server.MapPath(strLanguagePath));
			}
			catch
			{
				throw(new Exception(string.Format("Can't Load The XML Document:{0}",HttpContext.Current.Server.MapPath(strLanguagePath))));
			}

			//any secondNode
			foreach(XmlNode node in doc.SelectSingleNode("LanguagePack").ChildNodes)
			{
				foreach(XmlNode seondNode in node.ChildNodes)
				{
					foreach(XmlNode currentNode in seondNode.ChildNodes)
					{
						if (currentNode.NodeType!=XmlNodeType.Comment)
						{
							// An existing key is overwritten instead of re-added, since
							// Hashtable.Add throws on a duplicate key.
							if (target[node.Name+"_"+seondNode.Name+"_"+currentNode.Attributes["name"].Value] == null)
							{
								target.Add(node.Name+"_"+seondNode.Name+"_"+currentNode.Attributes["name"].Value, currentNode.InnerText);
							}
							else
							{
								target[node.Name+"_"+seondNode.Name+"_"+currentNode.Attributes["name"].Value]=currentNode.InnerText;
							}
						}
					}
				}
			}
			//Insert Cache
			ValviNixCache.ValviNixCache.AddCache(target,CacheName,strLanguagePath);
		}

		/// <summary>
		/// Get What Languages Support
		/// </summary>
		public static NameValueCollection  GetSupportLanguage()
		{
			// The list is built only when the cache has nothing under LanguageCacheName.
			if (ValviNixCache.ValviNixCache.ObjectIsNull(LanguageCacheName))
			{
				// Fixed file name: with LanguagePath "~/lang/" this maps "~/lang/Languages.xml",
				// whatever Language holds.
				string strLanguagePath=LanguagePath+"Languages.xml";
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				try
				{
					doc.Load(HttpContext.Current.Server.MapPath(strLanguagePath));
				}
				catch
				{
					throw(new Exception(string.Format("Can't Load The XML Document:{0}",HttpContext.Current.Server.MapPath(strLanguagePath))));
				}

				NameValueCollection target=new NameValueCollection();
				foreach(XmlNode node in doc.SelectSingleNode("LanguagePack").ChildNodes)
				{
					// Each non-comment child adds name to key, e.g. <l name="English" key="k1"/>
					// gives "English" to "k1"; a repeated name keeps both keys, which the
					// collection returns comma-joined as "k1,k2".
					if (node.NodeType!=XmlNodeType.Comment)
						target.Add(node.Attributes["name"].Value,node.Attributes["key"].Value);
				}
				
				doc=null;
				//Insert Cache
				ValviNixCache.ValviNixCache.AddCache(target,LanguageCacheName,strLanguagePath);
			}
			return (NameValueCollection)ValviNixCache.ValviNixCache.ReadObject(LanguageCacheName);
			
		}
	}
}
