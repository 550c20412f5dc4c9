/*
 * Serves control texts from a language XML file, flattened into a Hashtable keyed by three-part
 * names and kept in ValviNixCache under CacheName. GetString goes through GetLanguage, which loads
 * the file via LoadLanguage only when the cache holds nothing under CacheName and then returns the
 * cached object rather than the table it just built.
 */
using System;
using System.Xml;
using ValviNix.ValviNixCache;
using System.Collections;
using System.Web;

namespace ValviNix.XML.Language
{
	/// <summary>
	/// Language texts for the controls.
	/// </summary>
	public class Controls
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
			// A null resolver stops Load from fetching external DTDs or entities named in the
			// file.
			doc.XmlResolver = null;
			try
			{
				// MapPath resolves the virtual path through HttpContext.Current, so this must run
				// inside a current request.
				doc.Load(HttpContext.Current.Server.MapPath(strLanguagePath));
			}
			catch
			{
				// Any load error, such as a missing file or malformed XML, is rethrown as this
				// exception naming the mapped path; the original error is dropped.
				throw(new Exception(string.Format("Can't Load The XML Document:{0}",HttpContext.Current.Server.MapPath(strLanguagePath))));
			}

			//any secondNode
			foreach(XmlNode node in doc.SelectSingleNode("LanguagePack").ChildNodes)
			{
				foreach(XmlNode seondNode in node.ChildNodes)
				{
					foreach(XmlNode currentNode in seondNode.ChildNodes)
					{
						// Only comment nodes are skipped; every other child at this depth must
						// carry a name attribute.
						if (currentNode.NodeType!=XmlNodeType.Comment)
						{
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
			doc=null;
			//Insert Cache
			ValviNixCache.ValviNixCache.AddCache(target,CacheName,strLanguagePath);
		}
	}
}
