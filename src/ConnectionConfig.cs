/*
 * Connection settings serialized as part of ApplicationConfiguration: proxy details in a
 * ProxyConfig that is kept even while useProxy is false, and a timeout whose default is 60000.
 */
using System;

namespace FeedExpress 
{ 
	/// <summary>
	/// Summary description for ConnectionConfig.
	/// </summary>
	[Serializable()]
	public class ConnectionConfig
	{
		private ProxyConfig mProxyConfig = new ProxyConfig();
		private bool mUseProxy = false;
		private int mConnctionTimeout = 60000;

		public ConnectionConfig() {}

		public ProxyConfig proxyConfig 
		{ 
			get { return mProxyConfig; } 
			set { mProxyConfig = value; } 
		}

		public bool useProxy 
		{ 
			get { return mUseProxy; } 
			set { mUseProxy = value; } 
		}

		public int connectionTimeout 
		{ 
			get { return mConnctionTimeout; } 
			set { mConnctionTimeout = value; } 
		}
	}
}
