/*
 * Reads RSS 2.0 documents whose channel has both a webMaster and a managingEditor element. Each
 * method binds the root's default namespace to the __defns prefix, so that XPath queries can
 * address elements in that namespace. Items without a title get one cut from their description.
 * Items without a link fall back to their guid, and items with neither are skipped. The channel's
 * update interval is given in minutes from its ttl element.
 */
using System;
using System.Collections;
using System.Xml;
using System.Reflection;
using log4net;

namespace FeedExpress
{
	public class Rss20RadioLandReader : IRssReader
	{
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public Rss20RadioLandReader()
		{
		}

		public bool canRead(XmlDocument document) 
		{
			// Takes the default namespace in scope on the root element.
			string defaultURI = document.DocumentElement.GetNamespaceOfPrefix("");
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager(document.NameTable);
			namespaceManager.AddNamespace(String.Empty, defaultURI);
			namespaceManager.AddNamespace("__defns", defaultURI);	

			XmlNode versionNode = document.DocumentElement.Attributes.GetNamedItem ("version");
			// A version of "2.0" alone is not enough; both channel elements below must also be
			// present.
			if (versionNode != null && versionNode.InnerText == "2.0") 
			{ 
				// RSS 2.0 radio land
				XmlNode webMaster = document.DocumentElement.SelectSingleNode("//__defns:channel/__defns:webMaster", namespaceManager);
				XmlNode managingEditor = document.DocumentElement.SelectSingleNode("//__defns:channel/__defns:managingEditor", namespaceManager); 
				if(webMaster != null && managingEditor != null)
					return true;
				else
					return false;
			} 
			else
				return false;
		}

		public IDictionary readFeeds(XmlDocument document) 
		{
			// rss version=2.0 radioLand
			string defaultURI = document.DocumentElement.GetNamespaceOfPrefix("");
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager(document.NameTable);
			namespaceManager.AddNamespace(String.Empty, defaultURI);
			namespaceManager.AddNamespace("__defns", defaultURI);	
			// Anchored at an rss root element in the bound namespace, so only items directly under
			// rss/channel are read.
			XmlNodeList nodeList = document.SelectNodes ("//__defns:rss/__defns:channel/__defns:item", namespaceManager);
			IDictionary newFeeds = new Hashtable (nodeList.Count);
			foreach (XmlNode node in nodeList) 
			{
				FeedEntry feedEntry = new FeedEntry();
				feedEntry.title = XmlUtils.getNodeText (node, "__defns:title", namespaceManager);
				feedEntry.description = XmlUtils.getNodeText (node, "__defns:description", namespaceManager);

				// A missing title is replaced by the description with its tags removed and its
				// entities decoded, cut to 100 characters plus "...". A 250-character description
				// gives a 103-character title.
				if(feedEntry.title == "")
				{
					feedEntry.title = HTMLUtils.deHTMLify(feedEntry.description);
					if(feedEntry.title.Length > 100)
						feedEntry.title = feedEntry.title.Substring(0, 100) + "...";
				}

				feedEntry.link = XmlUtils.getNodeText (node, "__defns:link", namespaceManager);
				feedEntry.publicationDate = XmlUtils.getNodeDateTime (node, "__defns:pubDate", namespaceManager);
				feedEntry.subject = "";
				// Unlike the older readers, the guid comes from the item's own guid element rather
				// than from its link.
				feedEntry.rssGuid = new FeedEntry.RssGuid (XmlUtils.getNodeText (node, "__defns:guid", namespaceManager), true);

				// When the link is empty, the guid text stands in as both the key and the link.
				if(feedEntry.link == "" && feedEntry.rssGuid.guid != "")
					feedEntry.link = feedEntry.rssGuid.guid;

				// An entry with neither link nor guid can't be keyed and is skipped with a log
				// entry. Entries that repeat a link are kept as one, the last of them.
				if(feedEntry.link != "")
					newFeeds [feedEntry.link] = feedEntry;
				else
					log.Error ("Error adding entry " + feedEntry.ToString() + " since link is empty");
			}
			return newFeeds;
		}

		public ChannelInformation readInformation (XmlDocument document) 
		{
			string defaultURI = document.DocumentElement.GetNamespaceOfPrefix("");
			XmlNamespaceManager namespaceManager = new XmlNamespaceManager(document.NameTable);
			namespaceManager.AddNamespace(String.Empty, defaultURI);
			namespaceManager.AddNamespace("__defns", defaultURI);	

			ChannelInformation information = new ChannelInformation();
			XmlElement rssChannel = document.DocumentElement;
			information.title = XmlUtils.getNodeText (rssChannel, "//__defns:title", namespaceManager);
			information.link = XmlUtils.getNodeText (rssChannel, "//__defns:link", namespaceManager);
			information.description = XmlUtils.getNodeText (rssChannel, "//__defns:description", namespaceManager);
			// Language is left empty and not read from the document.
			information.language = "";
			information.creator = XmlUtils.getNodeText (rssChannel, "//__defns:managingEditor", namespaceManager);
			information.rights = XmlUtils.getNodeText (rssChannel, "//__defns:copyright", namespaceManager);
			information.date = XmlUtils.getNodeDateTime (rssChannel, "//__defns:lastBuildDate", namespaceManager);
			information.generatorAgent = XmlUtils.getNodeText (rssChannel, "//__defns:generator", namespaceManager);
			information.errorReportsTo = XmlUtils.getNodeText (rssChannel, "//__defns:webMaster", namespaceManager);
			// Minute is paired with ttl, which gives its value as a count of minutes.
			information.updatePeriod = ChannelInformation.UpdatePeriodEnum.Minute;
			information.updateFrequency = XmlUtils.getNodeIntegerValue (rssChannel, "//__defns:ttl", namespaceManager);
			information.updateBase = DateTime.Now;
			information.cssStyle = HTMLUtils.readChannelHTMLCSS(information.link);
			return information;
        }
	}
}
