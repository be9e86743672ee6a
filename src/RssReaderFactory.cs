using System;
using System.Collections;
using System.Configuration;
using System.Xml;
using System.Reflection;
using System.Web;
using log4net;

namespace FeedExpress {
	/// <summary>
	/// Process-wide singleton holding the reader types named in the reader configuration file,
	/// keyed by name.
	/// </summary>
	public class RssReaderFactory {
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    private IDictionary rssReaders;
    /// <summary>
    /// Built during static initialisation, so a bad configuration file surfaces as a type
    /// initialisation failure on first use.
    /// </summary>
    private static RssReaderFactory self = new RssReaderFactory();

    /// <summary>
    /// Singelton implementation
    /// </summary>
    private RssReaderFactory() {
      rssReaders = new Hashtable();

      string rssReaderConfig = ConfigurationSettings.AppSettings.Get("ReaderConfigFile");
      // The configured value is appended directly to the application base directory, so it must be
      // a relative path without a leading separator.
      Uri xmlFileUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + rssReaderConfig);
      readConfiguration(xmlFileUri);
    }
    
    public static RssReaderFactory getInstance() {
      return self;
    }

    /// <summary>
    /// read RSS Reader definitions from an xml file
    /// </summary>
    /// <param name="uri">
    /// The uri to the xml file to read from
    /// </param>
    public void readConfiguration(Uri uri) {
      try {
        XmlDocument document = XmlUtils.loadXml(uri);
        XmlNodeList configuratedReaders = document.SelectNodes("//FeedExpress/RssReaders/RssReader");

        foreach(XmlNode node in configuratedReaders) {
          string name = XmlUtils.getAttributeValue(node, "name", "");
          string className = XmlUtils.getAttributeValue(node, "type", "");

          // Passing true makes an unknown type name throw here instead of returning null; the type
          // must have a public parameterless constructor and implement IRssReader.
          Type type = Type.GetType(className, true);
          IRssReader reader = (IRssReader)Activator.CreateInstance(type);

          // A repeated name throws, and the catch below then aborts the whole load, leaving only
          // the readers added before it.
          rssReaders.Add(name, reader);
        }
      } catch (Exception e) {
        throw new Exception("Error reading RssReader configuration from uri '" + uri.ToString() + "'", e);
      }
    }

    /// <summary>
    /// Obtain the actual RSS reader supporting the specified RSS channel
    /// </summary>
    /// <param name="document">
    /// The document that want to read from
    /// </param>
    /// <returns>
    /// IRssReader implementation supporting the specified channel
    /// </returns>
    public IRssReader getReader(XmlDocument document) {
      // Hashtable order is unspecified, so when several readers accept one document which one is
      // returned is not fixed; canRead checks should not overlap.
      foreach(IRssReader reader in rssReaders.Values) {
        if (reader.canRead(document)) {
          return reader;
        }
      }
      throw new NotSupportedException("Couldn't find a RssReader that supports the requested RSS format");
    }
	}
}
