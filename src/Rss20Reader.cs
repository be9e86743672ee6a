/*
 * Recognizes RSS 2.0 documents and turns them into feed entries and channel information. canRead
 * accepts a document only when its root carries version "2.0", declares no default namespace and
 * has no channel/skipHours or channel/managingEditor element anywhere. RssReaderFactory.getReader
 * returns the first registered reader that accepts. readFeeds maps each rss/channel/item to a
 * FeedEntry, and readInformation fills a ChannelInformation from the first matching elements in
 * the document; both bind the same prefixes so their dc:, sy: and admin: paths resolve.
 */
using System;
using System.Collections;
using System.Xml;
using System.Web;
using System.Reflection;
using System.Runtime.Remoting;
using log4net;

namespace FeedExpress {
  public class Rss20Reader : IRssReader {
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    public Rss20Reader() {
    }

    public bool canRead(XmlDocument document) {
      XmlNode versionAttrNode = document.DocumentElement.Attributes.GetNamedItem("version");
      // GetNamespaceOfPrefix("") yields the default namespace, or an empty string when the root
      // declares none, so a root with an xmlns attribute fails the test below.
      string rootNs = document.DocumentElement.GetNamespaceOfPrefix("");
      if (versionAttrNode != null && versionAttrNode.InnerText == "2.0" && rootNs == "") {
        XmlNode skipHoursNode = document.DocumentElement.SelectSingleNode("//channel/skipHours");
        XmlNode managingEditorNode = document.DocumentElement.SelectSingleNode("//channel/managingEditor");
        // A version 2.0 document that has either element is still refused, so getReader moves on
        // to the next registered reader.
        if (skipHoursNode == null && managingEditorNode == null) {
          return true;
        } else {
          return false;
        }
      } else {
        return false;
      }
    }

    /// <summary>
    /// Returns items keyed by their link; items with the same link, or with none, are kept as one
    /// entry, the last of them.
    /// </summary>
    public System.Collections.IDictionary readFeeds(XmlDocument document) {
      // XPath steps with a prefix such as dc:date fail unless that prefix is bound here; of these
      // bindings, this method uses only dc.
      XmlNamespaceManager nsMgr = new XmlNamespaceManager(document.NameTable);
      nsMgr.AddNamespace("dc", "http://purl.org/dc/elements/1.1/");
      nsMgr.AddNamespace("sy", "http://purl.org/rss/1.0/modules/syndication/");
      nsMgr.AddNamespace("admin", "http://webns.net/mvcb/");
      nsMgr.AddNamespace("rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
      nsMgr.AddNamespace("content", "http://purl.org/rss/1.0/modules/content/");

      // The absolute path matches only items under an rss root; a document without one yields an
      // empty dictionary.
      XmlNodeList items = document.SelectNodes("//rss/channel/item");
      System.Collections.IDictionary collection = new Hashtable(items.Count);
      foreach (XmlNode item in items) {
        FeedEntry feedEntry = new FeedEntry();
        feedEntry.title = XmlUtils.getNodeText(item, "title");
        feedEntry.description = XmlUtils.getNodeText(item, "description");
        feedEntry.link = XmlUtils.getNodeText(item, "link");
        feedEntry.publicationDate = XmlUtils.getNodeDateTime(item, "dc:date", nsMgr);
        feedEntry.subject = XmlUtils.getNodeText(item, "dc:subject", nsMgr);

        XmlNode feedGuidNode = item.SelectSingleNode("guid");
        if(feedGuidNode != null){
          feedEntry.rssGuid.guid = feedGuidNode.InnerText;
          feedEntry.rssGuid.isPermaLink = XmlUtils.getAttributeBoolValue(feedGuidNode, "isPermaLink", "");
        } else {
          // The entry is still stored, with whatever rssGuid the new FeedEntry starts with.
          log.Error("Couldn't read Feed GUID");
        }
        collection[feedEntry.link] = feedEntry;
      }
      return collection;
    }

    public ChannelInformation readInformation(XmlDocument document) {
      XmlNamespaceManager nsMgr = new XmlNamespaceManager(document.NameTable);
      nsMgr.AddNamespace("dc", "http://purl.org/dc/elements/1.1/");
      nsMgr.AddNamespace("sy", "http://purl.org/rss/1.0/modules/syndication/");
      nsMgr.AddNamespace("admin", "http://webns.net/mvcb/");
      nsMgr.AddNamespace("rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
      nsMgr.AddNamespace("content", "http://purl.org/rss/1.0/modules/content/");

      ChannelInformation info = new ChannelInformation();

      // This is the root element, not the channel, and each "//" path below searches the whole
      // document and takes the first match in document order, so a channel whose title element
      // follows its items gets the first item's title.
      XmlElement channel = document.DocumentElement;

      info.title = XmlUtils.getNodeText(channel, "//title");
      info.link = XmlUtils.getNodeText(channel, "//link");
      info.description = XmlUtils.getNodeText(channel, "//description");
      info.language = XmlUtils.getNodeText(channel, "//dc:language", nsMgr);
      info.creator = XmlUtils.getNodeText(channel, "//dc:creator", nsMgr);
      info.rights = XmlUtils.getNodeText(channel, "//dc:rights", nsMgr);
      info.date = XmlUtils.getNodeDateTime(channel, "//dc:date", nsMgr);
      XmlNode node = channel.SelectSingleNode("//admin:generatorAgent", nsMgr);
      info.generatorAgent = XmlUtils.getAttributeValue(node, "resource", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
      node = channel.SelectSingleNode("//admin:errorReportsTo", nsMgr);
      info.errorReportsTo = XmlUtils.getAttributeValue(node, "resource", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");

      // syndication updating
      string update = XmlUtils.getNodeText(channel, "//sy:updatePeriod", nsMgr);
      info.updatePeriod = ChannelInformation.updatePeriodStringToEnum(update);
      // When reading the value throws, the catch logs the raw text and falls back to a frequency
      // of 15; for example, a value of "hourly" ends up as 15.
      try {
        info.updateFrequency = XmlUtils.getNodeIntegerValue(channel, "//sy:updateFrequency", nsMgr);
      }
      catch (Exception e)
      {
        log.Error("Couldn't read updateFrequency element. Value: " + XmlUtils.getNodeText(channel, "//sy:updateFrequency", nsMgr), e);
        // If we can't read the Frequency element, default to 15.
        info.updateFrequency = 15;
      }
      info.updateBase = XmlUtils.getNodeDateTime(channel, "//sy:updateBase", nsMgr);
      // Runs after link is set, since the style is derived from the channel link.
      info.cssStyle = HTMLUtils.readChannelHTMLCSS(info.link);

      return info;
    }
  }
}
