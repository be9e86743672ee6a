/*
 * Plain proxy settings held by ConnectionConfig, defaulting to an empty address on port 80.
 */
using System;

namespace FeedExpress
{ 
	[Serializable()]
	public class ProxyConfig
	{
		public string address		 = "";
		public int    port			 = 80;
		public string userName		 = "";
		public string password		 = "";
		public bool   bypassLocalAddresses = true;
		public string bypassList	 = "";
	}
}
