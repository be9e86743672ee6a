using System.Collections;
using System.Xml;

namespace FeedExpress
{
	/// <summary>
	/// A reader for one kind of feed document
	/// </summary>
	public interface IRssReader
	{
		/// <summary>
		/// Checked first so each document goes to a reader that understands it.
		/// </summary>
		bool canRead(XmlDocument document);

		IDictionary readFeeds(XmlDocument doc);

		ChannelInformation readInformation(XmlDocument doc);
	}
}
