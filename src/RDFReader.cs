/*
 * Reads RSS 1.0 documents. canRead accepts a root in the RDF syntax namespace that has no version
 * attribute. readFeeds turns each item into a FeedEntry keyed by link, and readInformation fills
 * ChannelInformation from the channel element. Both methods bind the RSS 1.0 namespace to the
 * __defns prefix, because an unprefixed name in an XPath query only matches elements in no
 * namespace.
 */
using System;
using System.Collections;
using System.Xml;
using System.Reflection;
using log4net;

namespace FeedExpress
{
	public class RDFReader : IRssReader
	{
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public RDFReader()
		{
		}

		public bool canRead(XmlDocument document) 
		{
			// A version attribute marks the RSS 0.9x and 2.0 formats, so its presence rules this
			// reader out.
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
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager (document.NameTable);
			namespaceManager.AddNamespace ("dc", "http://purl.org/dc/elements/1.1/");
			namespaceManager.AddNamespace ("sy", "http://purl.org/rss/1.0/modules/syndication/");
			namespaceManager.AddNamespace ("admin", "http://webns.net/mvcb/");
			namespaceManager.AddNamespace ("rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
			// The manager's default namespace is not applied to unprefixed XPath names, so queries
			// use the __defns binding on the next line instead.
			namespaceManager.AddNamespace (String.Empty, "http://purl.org/rss/1.0/");
			namespaceManager.AddNamespace ("__defns", "http://purl.org/rss/1.0/");
			// The leading // matches items anywhere in the document, not only inside the channel
			// element.
			XmlNodeList nodeList = document.DocumentElement.SelectNodes ("//__defns:item", namespaceManager);
			IDictionary newFeeds = new Hashtable (nodeList.Count);
			foreach (XmlNode node in nodeList) 
			{
				FeedEntry feedEntry = new FeedEntry();
				feedEntry.title = XmlUtils.getNodeText (node, "__defns:title", namespaceManager);
				feedEntry.description = XmlUtils.getNodeText (node, "__defns:description", namespaceManager);
				feedEntry.link = XmlUtils.getNodeText (node, "__defns:link", namespaceManager);
				feedEntry.publicationDate = XmlUtils.getNodeDateTime (node, "dc:date", namespaceManager);
				feedEntry.subject = XmlUtils.getNodeText (node, "dc:subject", namespaceManager);
				feedEntry.creator = XmlUtils.getNodeText (node, "dc:creator", namespaceManager);
				// The guid is built from the link, so an item's identity is its link.
				feedEntry.rssGuid = new FeedEntry.RssGuid (feedEntry.link, true);
				// Entries are keyed by link. Two items with the same link are kept as one entry,
				// the last of them.
				newFeeds [feedEntry.link] = feedEntry;
			}
			return newFeeds;
		}

		public ChannelInformation readInformation (XmlDocument document) 
		{
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager (document.NameTable);
			namespaceManager.AddNamespace ("dc", "http://purl.org/dc/elements/1.1/");
			namespaceManager.AddNamespace ("sy", "http://purl.org/rss/1.0/modules/syndication/");
			namespaceManager.AddNamespace ("admin", "http://webns.net/mvcb/");
			namespaceManager.AddNamespace ("rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
			namespaceManager.AddNamespace (String.Empty, "http://purl.org/rss/1.0/");
			namespaceManager.AddNamespace ("__defns", "http://purl.org/rss/1.0/");
			ChannelInformation information = new ChannelInformation();
			XmlElement documentElement = document.DocumentElement;
			// If there is no channel element, channel is null and the generatorAgent lookup below
			// throws.
			XmlElement channel = (XmlElement)documentElement.SelectSingleNode ("//__defns:channel", namespaceManager);
			information.title = XmlUtils.getNodeText (channel, "__defns:title", namespaceManager);
			information.link = XmlUtils.getNodeText (channel, "__defns:link", namespaceManager);
			information.description = XmlUtils.getNodeText (channel, "__defns:description", namespaceManager);
			information.language = XmlUtils.getNodeText (channel, "__defns:language", namespaceManager);
			information.creator = XmlUtils.getNodeText (channel, "dc:creator", namespaceManager);
			information.date = XmlUtils.getNodeDateTime (channel, "dc:date", namespaceManager);
			// generatorAgent is read from its rdf:resource attribute, not from its text.
			XmlNode generatorAgentNode = channel.SelectSingleNode ("admin:generatorAgent", namespaceManager);
			information.generatorAgent = XmlUtils.getAttributeValue (generatorAgentNode, "resource", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
			// The update schedule is fixed at every hour from now; the sy elements are not read,
			// although their prefix is registered.
			information.updatePeriod = ChannelInformation.UpdatePeriodEnum.Hour;
			information.updateFrequency = 1;
			information.updateBase = DateTime.Now;
			// Downloads the channel's web page to extract a style block; this returns "" on any
			// failure.
			information.cssStyle = HTMLUtils.readChannelHTMLCSS (information.link);
			return information;
		}
	}
}
