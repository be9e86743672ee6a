using System;
using System.Collections;
using System.Xml;
using System.Reflection;
using log4net;

namespace FeedExpress
{
	/// <summary>
	/// Reads RSS 1.0, the RDF form, where items are siblings of the channel instead of nested
	/// inside it.
	/// </summary>
	public class RDFReader : IRssReader
	{
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public RDFReader()
		{
		}

		public bool canRead(XmlDocument document) 
		{
			// RSS 1.0 has no version attribute. Any document with one is left to the other
			// readers.
			XmlNode versionNode = document.DocumentElement.Attributes.GetNamedItem ("version");
			if (versionNode == null) 
			{ // RSS 1.0 
				if (document.DocumentElement.NamespaceURI == "http://www.w3.org/1999/02/22-rdf-syntax-ns#")
					return true;
				else
					return false;
			} 
			else
				return false;
		}

		public IDictionary readFeeds(XmlDocument document) 
		{
			XmlNamespaceManager __namespaceManager = new XmlNamespaceManager (document.NameTable);
			__namespaceManager.AddNamespace ("dc", "http://purl.org/dc/elements/1.1/");
			__namespaceManager.AddNamespace ("sy", "http://purl.org/rss/1.0/modules/syndication/");
			__namespaceManager.AddNamespace ("admin", "http://webns.net/mvcb/");
			__namespaceManager.AddNamespace ("rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
			// XPath ignores the default namespace, so "__defns" is the prefix the queries actually
			// use for the RSS 1.0 namespace.
			__namespaceManager.AddNamespace (String.Empty, "http://purl.org/rss/1.0/");
			__namespaceManager.AddNamespace ("__defns", "http://purl.org/rss/1.0/");
			// "//" matches items anywhere, since in RDF they sit beside the channel element.
			XmlNodeList __nodeList = document.DocumentElement.SelectNodes ("//__defns:item", __namespaceManager);
			IDictionary newFeeds = new Hashtable (__nodeList.Count);
			foreach (XmlNode __node in __nodeList) 
			{
				FeedEntry feedEntry = new FeedEntry();
				feedEntry.title = XmlUtils.getNodeText (__node, "__defns:title", __namespaceManager);
				feedEntry.description = XmlUtils.getNodeText (__node, "__defns:description", __namespaceManager);
				feedEntry.link = XmlUtils.getNodeText (__node, "__defns:link", __namespaceManager);
				feedEntry.publicationDate = XmlUtils.getNodeDateTime (__node, "dc:date", __namespaceManager);
				feedEntry.subject = XmlUtils.getNodeText (__node, "dc:subject", __namespaceManager);
				feedEntry.creator = XmlUtils.getNodeText (__node, "dc:creator", __namespaceManager);
				feedEntry.rssGuid = new FeedEntry.RssGuid (feedEntry.link, true);
				// Entries are keyed by link. Two items with the same link are kept as one entry,
				// the last of them.
				newFeeds [feedEntry.link] = feedEntry;
			}
			return newFeeds;
		}

		public ChannelInformation readInformation (XmlDocument document) 
		{
			XmlNamespaceManager __namespaceManager = new XmlNamespaceManager (document.NameTable);
			__namespaceManager.AddNamespace ("dc", "http://purl.org/dc/elements/1.1/");
			__namespaceManager.AddNamespace ("sy", "http://purl.org/rss/1.0/modules/syndication/");
			__namespaceManager.AddNamespace ("admin", "http://webns.net/mvcb/");
			__namespaceManager.AddNamespace ("rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
			__namespaceManager.AddNamespace (String.Empty, "http://purl.org/rss/1.0/");
			__namespaceManager.AddNamespace ("__defns", "http://purl.org/rss/1.0/");
			ChannelInformation information = new ChannelInformation();
			XmlElement documentElement = document.DocumentElement;
			// If there is no channel element, __node is null and the generatorAgent lookup below
			// throws.
			XmlElement __node = (XmlElement)documentElement.SelectSingleNode ("//__defns:channel", __namespaceManager);
			information.title = XmlUtils.getNodeText (__node, "__defns:title", __namespaceManager);
			information.link = XmlUtils.getNodeText (__node, "__defns:link", __namespaceManager);
			information.description = XmlUtils.getNodeText (__node, "__defns:description", __namespaceManager);
			information.language = XmlUtils.getNodeText (__node, "__defns:language", __namespaceManager);
			information.creator = XmlUtils.getNodeText (__node, "dc:creator", __namespaceManager);
			information.date = XmlUtils.getNodeDateTime (__node, "dc:date", __namespaceManager);
			XmlNode __generatorAgentNode = __node.SelectSingleNode ("admin:generatorAgent", __namespaceManager);
			information.generatorAgent = XmlUtils.getAttributeValue (__generatorAgentNode, "resource", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
			// This format gives no update schedule here, so an hourly default is used.
			information.updatePeriod = ChannelInformation.UpdatePeriodEnum.Hour;
			information.updateFrequency = 1;
			information.updateBase = DateTime.Now;
			// This fetches the channel's page over the network, so reading channel details blocks
			// for the duration.
			information.cssStyle = HTMLUtils.readChannelHTMLCSS (information.link);
			return information;
		}
	}
}
