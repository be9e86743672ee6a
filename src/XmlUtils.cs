using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using log4net;

namespace FeedExpress
{
	/// <summary>
	/// Some utility functions for doing common functions with XML
	/// </summary>
	public class XmlUtils
	{
		/// <summary>A handle to our log4net logging logger</summary>
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>Do we use a proxy server or not for the communication?</summary>
		public static bool useProxy = false;

		/// <summary>Web proxy Configuration or null if no proxy server should be used!</summary>
		public static WebProxy webProxySetting = null;

		/// <summary>Timeout on the network communication in milliseconds</summary>
		public static int timeOutMilliseconds = 60000; // default: 60 seconds.

		/// <summary>Proxy credentials if needed, or null if no proxy credentials are used at all</summary>
		public static NetworkCredential proxyCredentials = null;
		
		/// <summary>
		/// Load an XML document from a Uri. That Uri can either be a file (local storage)
		/// or web resource (http URL)
		/// </summary>
		/// <param name="uri">Where our XML document can be found</param>
		/// <returns>Our XML document</returns>
		public static XmlDocument loadXml(Uri uri)
		{
			XmlDocument document = new XmlDocument();
			// With no resolver, Load won't fetch DTDs or external entities the document points at.
			document.XmlResolver = null;
                        // File URIs are read from disk directly and skip the proxy and timeout
                        // settings.
                        if (uri.IsFile)
                        {
                            if (log.IsDebugEnabled) log.Debug("Loading XML from " + uri.LocalPath);
                            document.Load(uri.LocalPath);
                        }
                        else
                        {
                            if (log.IsDebugEnabled) log.Debug("Loading XML from " + uri.ToString());

		            WebRequest request = createWebRequest(uri);

		            // Throws WebException on an HTTP error or after timeOutMilliseconds; loadXml
		            // lets it propagate.
		            WebResponse response = request.GetResponse();

		            Stream stream = response.GetResponseStream();
		
		            try
		            {
		                // Load reads the whole stream here, so the response can be closed straight
		                // after.
		                document.Load(stream);
		            }
		            finally
		            {
		                // An open response holds one of the host's few connections, also when
		                // the document can't be read.
		                response.Close();
		            }
                        }

			return document;
		}


		/// <summary>
		/// Create a new webRequest based on the Uri given as parameter and 
		/// all the settings in this class.
		/// </summary>
		/// <param name="uri">Where to communicate</param>
		/// <returns>A newly constructed WebRequest</returns>
		public static WebRequest createWebRequest(Uri uri)
		{			
			// The URI scheme picks the request type; an unsupported scheme throws
			// NotSupportedException.
			WebRequest request = WebRequest.Create(uri);

			// When useProxy is true, webProxySetting must be set: the debug log and credential
			// step read it.
			if (useProxy)  // A proxy server is used? If so configure it...
			{
				if (log.IsDebugEnabled) log.Debug("Creating new WebRequest for Uri " + uri.ToString() + " over proxy server " + webProxySetting.Address);

				// Credentials go onto the shared static proxy, so a later null leaves earlier
				// credentials in place.
				if (proxyCredentials != null)
					webProxySetting.Credentials = proxyCredentials;

				request.Proxy = webProxySetting;
			}
			else
			{
				// Proxy is left untouched here, so the framework's default proxy still applies.
				if (log.IsDebugEnabled) log.Debug("Creating new WebRequest for Uri " + uri.ToString());
			}

			// Covers GetResponse in loadXml; 60000 ms, one minute, unless changed.
			request.Timeout = timeOutMilliseconds;
			
			return request;
		}

		/// <summary>
		/// Save a modified XML document to somewhere
		/// </summary>
		/// <param name="document">What to save</param>
		/// <param name="uri">Where to save it, currently only file supported</param>
		public static void saveXml(XmlDocument document, Uri uri)
		{
			// Save replaces an existing file at LocalPath; any non-file URI throws
			// NotSupportedException.
			if (uri.IsFile) document.Save(uri.LocalPath);
			else throw new NotSupportedException("Saving to " + uri + " is not supported at the moment");
		}
		
		
		/// <summary>
		/// Do a lookup and return inner text of a named node
		/// </summary>
		/// <param name="root">A node that should be searched</param>
		/// <param name="xpath">An xpath selection, can return several nodes but only first will be selected</param>
		/// <returns>Value of that node</returns>
        public static string getNodeText(XmlNode root, string xpath, XmlNamespaceManager nsmgr)
		{
			// Prefixed names in xpath resolve only through nsmgr; only the first match is used.
			XmlNode node = root.SelectSingleNode(xpath, nsmgr);

			// A missing node logs an error and yields an empty string, the same as an empty
			// element.
			if (node == null) 
				{ log.Error("ERROR: getNodeText with namespace manager xpath query: " + xpath + " failed"); return ""; }
			else 
				return node.InnerText;
		}

		/// <summary>
		/// Do a lookup and return inner text of a named node
		/// </summary>
		/// <param name="root">A node that should be searched</param>
		/// <param name="xpath">An xpath selection, can return several nodes but only first will be selected</param>
		/// <returns>Value of that node</returns>
		public static string getNodeText(XmlNode root, string xpath)
		{
			XmlNode node = root.SelectSingleNode(xpath);

			if (node == null) 
				{ log.Error("ERROR: getNodeText xpath query: " + xpath + " failed"); return ""; }
			else 
				return node.InnerText;
		}

		/// <summary>
		/// Do a lookup and convert a string value to DateTime
		/// </summary>
		/// <param name="root">A node that should be searched</param>
		/// <param name="xpath">An xpath selection, can return several nodes but only first will be selected</param>
        /// <param name="nsmgr">A namespace manager which is needed to handle namespaces in the xpath query</param>
		/// <returns>Value of that node as DateTime, DateTime.Now if conversion failed</returns>
        public static DateTime getNodeDateTime(XmlNode root, string xpath, XmlNamespaceManager nsmgr)
		{
            string value = getNodeText(root, xpath, nsmgr);

			// Fallback when parsing fails: a missing node's empty text fails DateTime.Parse, so
			// absence reads as the current time.
			DateTime result = DateTime.Now;

			try 
			{
				// Parses with the current culture, so the text must follow its date format.
				result = DateTime.Parse(value);
			}
			catch (Exception exp)
			{
                log.Error("ERROR: getNodeDateTime for value " + value + ": " + exp.StackTrace);
			}

			return result;
		}

		/// <summary>
		/// Do a lookup and convert a string value to DateTime
		/// </summary>
		/// <param name="root">A node that should be searched</param>
		/// <param name="xpath">An xpath selection, can return several nodes but only first will be selected</param>
		/// <returns>Value of that node as DateTime, DateTime.Now if conversion failed</returns>
		public static DateTime getNodeDateTime(XmlNode root, string xpath)
		{
			string value = getNodeText(root, xpath);

			DateTime result = DateTime.Now;

			try 
			{
				result = DateTime.Parse(value);
			}
			catch (Exception exp)
			{
				log.Error("ERROR: getNodeDateTime for value " + value + ": " + exp.StackTrace);
			}

			return result;
		}

		/// <summary>
		/// Do a lookup and convert a string value to integer
		/// </summary>
		/// <param name="root">A node that should be searched</param>
		/// <param name="xpath">An xpath selection, can return several nodes but only first will be selected</param>
        /// <param name="nsmgr">A namespace manager which is needed to handle namespaces in the xpath query</param>
        /// <returns>Value of that node as integer, 0 if conversion failed</returns>
        public static int getNodeIntegerValue(XmlNode root, string xpath, XmlNamespaceManager nsmgr)
		{
            string value = getNodeText(root, xpath, nsmgr);

			// Returned unchanged when parsing fails, so missing, non-numeric and out-of-range text
			// all read as 0.
			int result = 0;

			try 
			{
				// int.Parse also fails past Int32 range, e.g. "3000000000" raises
				// OverflowException and gives 0.
				result = int.Parse(value);
			}
			catch (Exception exp)
			{
				log.Error("ERROR: getNodeIntegerValue for value " + value + " : " + exp.StackTrace);
			}

			return result;
		}

		/// <summary>
		/// Do a lookup and convert a string value to integer
		/// </summary>
		/// <param name="root">A node that should be searched</param>
		/// <param name="xpath">An xpath selection, can return several nodes but only first will be selected</param>
		/// <returns>Value of that node as integer, 0 if conversion failed</returns>
		public static int getNodeIntegerValue(XmlNode root, string xpath)
		{
			string value = getNodeText(root, xpath);

			int result = 0;

			try 
			{
				result = int.Parse(value);
			}
			catch (Exception exp)
			{
				log.Error("ERROR: getNodeIntegerValue for value " + value + " : " + exp.StackTrace);
			}

			return result;
		}

		/// <summary>
		/// Do a lookup and return an attribute value as a string
		/// </summary>
		/// <param name="root">A node that should be searched</param>
		/// <param name="attributeName">Unique name of the attribute</param>
		/// <param name="namespaceUri">And it's namespace uri, needed for more complex documents</param>
		/// <returns>A string representing the attribute value</returns>
		public static string getAttributeValue(XmlNode node, string attributeName, string namespaceUri)
		{
			if (node == null) { log.Error("ERROR: Node was empty for getAttributeValue attributeName " + attributeName + " for nameSpaceURI '" + namespaceUri + "'"); return ""; }

			// The name must match within namespaceUri; unprefixed attributes are in no namespace.
			XmlNode subNode = node.Attributes.GetNamedItem(attributeName, namespaceUri);

			if (subNode == null) 
				{ log.Error("ERROR: getAttributeValue attributeName " + attributeName + " for nameSpaceURI '" + namespaceUri + "' failed"); return ""; }
			else 
				return subNode.InnerText;
		}

		/// <summary>
		/// Do a lookup and return an attribute value as a booleans
		/// </summary>
		/// <param name="root">A node that should be searched</param>
		/// <param name="attributeName">Unique name of the attribute</param>
		/// <param name="namespaceUri">And it's namespace uri, needed for more complex documents</param>
		/// <returns>A boolean representing the attribute value</returns>
		public static bool getAttributeBoolValue(XmlNode node, string attributeName, string namespaceUri)
		{
			if (node == null) { log.Error("ERROR: Node was empty for getAttributeValue attributeName " + attributeName + " for nameSpaceURI '" + namespaceUri + "'"); return false; }

			XmlNode subNode = node.Attributes.GetNamedItem(attributeName, namespaceUri);

			// bool.Parse takes only True or False in any case; text like 1 or yes throws, unlike a
			// missing attribute.
			if (subNode == null) 
				{ log.Error("ERROR: getAttributeValue attributeName " + attributeName + " for nameSpaceURI '" + namespaceUri + "' failed"); return false; }
			else 
				return bool.Parse(subNode.InnerText);
		}



		/// <summary>
		/// Add an attribute to a node
		/// </summary>
		/// <param name="node">To what node to add</param>
		/// <param name="attrName">Attribute name</param>
		/// <param name="attrValue">Value to set for the attribute</param>
		public static void addAttribute(XmlNode node, string attrName, string attrValue)
		{
			// Created by the node's own document, since nodes from another document can't be
			// attached.
			XmlAttribute attribute = node.OwnerDocument.CreateAttribute(attrName);

			attribute.InnerText = attrValue;

			// SetNamedItem replaces an attribute of the same name, so repeated calls never
			// duplicate it.
			node.Attributes.SetNamedItem(attribute);
		}
	
		/// <summary>
		/// Add a new node to the node given as parameter and then set the text value
		/// of that node. This is a common operation, thus we provide a different
		/// method call for it.
		/// </summary>
		/// <param name="node">To what node to add</param>
		/// <param name="nodeName">What the new node should be called</param>
		/// <param name="nodeValue">What the new nodes InnerText should be set to</param>
		public static XmlElement addTextNode(XmlNode node, string nodeName, string nodeValue)
		{
			XmlElement result = addNode(node, nodeName);
			// InnerText stores the value as text, escaping markup characters such as & and <.
			result.InnerText = nodeValue;
			
			return result;
		}

		/// <summary>
		/// Add a new node to the node given as parameter.
		/// </summary>
		/// <param name="node">To what node to add</param>
		/// <param name="nodeName">What the new node should be called</param>
		/// <returns>The node created</returns>
		public static XmlElement addNode(XmlNode node, string nodeName)
		{
			// node must belong to a document; an XmlDocument itself has a null OwnerDocument, so
			// select an element first.
			XmlElement newElement = node.OwnerDocument.CreateElement(nodeName);

			// Appended last, so elements keep the order they were added in.
			node.AppendChild(newElement);

			return newElement;
		}

        /// <summary>
        /// Add a new node to the node defined in the XPath statement given as parameter.
        /// </summary>
        /// <param name="document">Document on what we shold do the selection</param>
        /// <param name="xpath">To what node to add</param>
        /// <param name="nodeName">What the new node should be called</param>
        /// <returns>The node created</returns>
        public static XmlElement addNode(XmlDocument document, string xpath, string nodeName)
        {
            XmlNode selectedNode = document.SelectSingleNode(xpath);

            // A plain Exception, not PersistenceException, when the xpath matches nothing.
            if (selectedNode == null) throw new Exception("XPath query didn't result in a node");

            return addNode(selectedNode, nodeName);
        }
    }
}
