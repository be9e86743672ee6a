/*
 * Reads RSS 0.91 documents, accepted only when the root's version attribute is exactly "0.91".
 * Items under rss/channel become FeedEntry objects keyed by link, each stamped with the time it
 * was read. Channel fields come from absolute paths searched across the whole document, and the
 * channel's CSS is fetched from its link.
 */
using System;
using System.Collections;
using System.Xml;
using System.Reflection;
using log4net;

namespace FeedExpress
{
	public class Rss091Reader : IRssReader
	{
		static readonly ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod().DeclaringType);

		public Rss091Reader()
		{
		}

		public bool canRead(XmlDocument document) 
		{
			XmlNode version = document.DocumentElement.Attributes.GetNamedItem("version");
			if(version != null && version.InnerText == "0.91")
				return true;
			else
				return false;
		}

		public IDictionary readFeeds(XmlDocument document) 
		{
			// The path uses no namespace manager, so it only matches rss, channel and item
			// elements in no namespace.
			XmlNodeList nodeList = document.SelectNodes("//rss/channel/item");
			IDictionary newFeeds = new Hashtable(nodeList.Count);
			foreach(XmlNode node in nodeList) 
			{
				FeedEntry feedEntry = new FeedEntry();
				feedEntry.title = XmlUtils.getNodeText(node, "title");
				feedEntry.description = XmlUtils.getNodeText(node, "description");
				feedEntry.link = XmlUtils.getNodeText(node, "link");
				// No item date is read, so each read stamps the entry with the current time.
				feedEntry.publicationDate = DateTime.Now;
				feedEntry.subject = "";
				// The guid is built from the link.
				feedEntry.rssGuid = new FeedEntry.RssGuid(feedEntry.link, true);
				// Keyed by link, so items that repeat a link, or that have none, are kept as one
				// entry: the last of them.
				newFeeds[feedEntry.link] = feedEntry;
			}
			return newFeeds;
		}
		
		public ChannelInformation readInformation (XmlDocument document) 
		{
			ChannelInformation information = new ChannelInformation();
			XmlElement rssChannel = document.DocumentElement;
			// The // path searches from the document root, so item elements with the same name can
			// also match.
			information.title = XmlUtils.getNodeText(rssChannel, "//title");
			information.link = XmlUtils.getNodeText(rssChannel, "//link");
			information.description = XmlUtils.getNodeText(rssChannel, "//description");
			information.language = XmlUtils.getNodeText(rssChannel, "//language");
			information.creator = "";
			information.rights = "";
			// The channel date comes from lastBuildDate, unlike the 0.92 reader, which uses the
			// current time.
			information.date = XmlUtils.getNodeDateTime(rssChannel, "//lastBuildDate");
			information.generatorAgent = "";
			information.errorReportsTo = "";
			information.updatePeriod = ChannelInformation.UpdatePeriodEnum.Hour;
			information.updateFrequency = 1;
			information.updateBase = DateTime.Now;
			information.cssStyle = HTMLUtils.readChannelHTMLCSS(information.link);
			return information;
        }
	}
}
