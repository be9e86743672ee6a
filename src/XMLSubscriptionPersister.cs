/*
 * Reads and writes subscriptions as an XML file rooted at FeedExpress/Subscriptions, one
 * Subscription element per entry with a url attribute, an AdditionalInformation text and a
 * ChannelInformation child holding the channel fields. readAll builds a Hashtable keyed by each
 * subscription's cacheKey, and saveAll expects the same kind of dictionary and writes its values
 * back, so the output of one fits the input of the other. Both go through XmlUtils for loading,
 * node lookups and saving.
 */
using System;
using System.Collections;
using System.Xml;

namespace FeedExpress
{
	/// <summary>
	/// Class that handles storing of subscription configurations to an XML file
	/// </summary>
	public class XMLSubscriptionPersister : IPersister
	{
		public XMLSubscriptionPersister() {}

		/// <summary>
		/// Read information from XML subscription file and insert into a collection
		/// of subscription objects
		/// </summary>
		/// <param name="uri">What file to use as source for reading information</param>
		/// <returns>All subscription objects in a collections</returns>
		public ICollection readAll(Uri uri)
		{
			// A null uri fails here, outside the try, so the caller gets this exception itself
			// rather than one wrapped as "Failed to readAll".
			if (uri == null) throw new PersistenceException("Uri isn't set");

			try
			{
				IDictionary result = new Hashtable();

				XmlDocument document = XmlUtils.loadXml(uri);

				XmlNodeList nodes = document.SelectNodes("//FeedExpress/Subscriptions/Subscription");

				foreach (XmlNode root in nodes) 
				{
					Subscription sub = new Subscription();
					// A missing url attribute or AdditionalInformation node gives an empty string,
					// because the XmlUtils getters log and return "" instead of throwing.
					sub.url = XmlUtils.getAttributeValue(root, "url", "");
					sub.additionalInformation = XmlUtils.getNodeText(root, "AdditionalInformation");

					XmlNode channel = root.SelectSingleNode("ChannelInformation");

					if (channel == null) throw new PersistenceException("Subscription for url: '" + sub.url + "' didn't contain any channel information");
					
					sub.channelInformation.creator = XmlUtils.getNodeText(channel, "Creator");
					// Dates that are missing or don't parse become the current time, and a missing
					// or non-numeric UpdateFrequency becomes 0, so a partly filled entry still
					// loads.
					sub.channelInformation.date = XmlUtils.getNodeDateTime(channel, "Date");
					sub.channelInformation.description = XmlUtils.getNodeText(channel, "Description");
					sub.channelInformation.errorReportsTo = XmlUtils.getNodeText(channel, "ErrorReportsTo");

					sub.channelInformation.generatorAgent = XmlUtils.getNodeText(channel, "GeneratorAgent");
					sub.channelInformation.language = XmlUtils.getNodeText(channel, "Language");
					sub.channelInformation.link = XmlUtils.getNodeText(channel, "Link");

					sub.channelInformation.rights = XmlUtils.getNodeText(channel, "Rights");
					sub.channelInformation.title = XmlUtils.getNodeText(channel, "Title");
					sub.channelInformation.updateBase = XmlUtils.getNodeDateTime(channel, "UpdateBase");

					sub.channelInformation.updateFrequency = XmlUtils.getNodeIntegerValue(channel, "UpdateFrequency");
					sub.channelInformation.updatePeriod = ChannelInformation.updatePeriodStringToEnum(XmlUtils.getNodeText(channel, "UpdatePeriod"));
					sub.channelInformation.cssStyle = XmlUtils.getNodeText(channel, "CSSStyle");

					// Hashtable.Add throws on a repeated key, so two entries with the same
					// cacheKey make the whole read fail.
					result.Add(sub.cacheKey, sub);
				}
				
				return result;
			}
			catch(Exception ex)
			{
                // Every failure in the loop, including the missing-channel case above, reaches the
                // caller as a PersistenceException wrapping its cause.
                throw new PersistenceException("Failed to readAll", ex);
			}			
		}

		/// <summary>
		/// Save all entries to an XML file that is defined by uri
		/// </summary>
		/// <param name="objects">Collection of objects that implements Subscription class</param>
		/// <param name="uri">Storage point</param>
		public void saveAll(ICollection objects, Uri uri)
		{
			if (uri == null) throw new PersistenceException("Uri isn't set");

			XmlDocument document = new XmlDocument();

			document.LoadXml("<FeedExpress><Subscriptions/></FeedExpress>"); // makes sure all required nodes are present

			XmlNode root = document.SelectSingleNode("//FeedExpress/Subscriptions");

			// objects must be an IDictionary whose values are Subscription objects; keys are not
			// written, and elements appear in the dictionary's enumeration order.
			for (IDictionaryEnumerator enumerator=((IDictionary)objects).GetEnumerator(); enumerator.MoveNext();) 
			{				
				Subscription sub = (Subscription) enumerator.Value;

				XmlElement subscription = XmlUtils.addNode(root, "Subscription");

				XmlUtils.addAttribute(subscription, "url", sub.url);

				XmlUtils.addTextNode(subscription, "AdditionalInformation", sub.additionalInformation);

				XmlElement channel = XmlUtils.addNode(subscription, "ChannelInformation");

				XmlUtils.addTextNode(channel, "Creator", sub.channelInformation.creator);
				// Dates are written in the current culture's default format, which DateTime.Parse
				// in readAll reads back under the same culture.
				XmlUtils.addTextNode(channel, "Date", sub.channelInformation.date.ToString());
				XmlUtils.addTextNode(channel, "Description", sub.channelInformation.description);
				XmlUtils.addTextNode(channel, "ErrorReportsTo", sub.channelInformation.errorReportsTo);

				XmlUtils.addTextNode(channel, "GeneratorAgent", sub.channelInformation.generatorAgent);
				XmlUtils.addTextNode(channel, "Language", sub.channelInformation.language);
				XmlUtils.addTextNode(channel, "Link", sub.channelInformation.link);
				
				XmlUtils.addTextNode(channel, "Rights", sub.channelInformation.rights);
				XmlUtils.addTextNode(channel, "Title", sub.channelInformation.title);
				XmlUtils.addTextNode(channel, "UpdateBase", sub.channelInformation.updateBase.ToString());

				XmlUtils.addTextNode(channel, "UpdateFrequency", sub.channelInformation.updateFrequency.ToString());
				XmlUtils.addTextNode(channel, "UpdatePeriod", ChannelInformation.updatePeriodEnumToString(sub.channelInformation.updatePeriod));
				XmlUtils.addTextNode(channel, "CSSStyle", sub.channelInformation.cssStyle);
			}

			// saveXml writes only to file URIs and throws NotSupportedException for others;
			// failures here are not wrapped in PersistenceException.
			XmlUtils.saveXml(document, uri);
		}
	}
}
