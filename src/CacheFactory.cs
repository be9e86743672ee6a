using System;
using System.Configuration;
using System.Reflection;
using log4net;  

namespace FeedExpress 
{
	/// <summary>
	/// Provides an implementation of a singleton which governs the concrete caching 
	/// implementation. 
	/// </summary>
	public class CacheFactory
	{
		/// <summary>
		/// Logger is named after the declaring type, resolved by reflection.
		/// </summary>
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Created eagerly at type initialization, so configuration errors in the constructor
		/// surface as a type initialization failure on first use.
		/// </summary>
		private static CacheFactory self = new CacheFactory();
		private ICache mCache = null;

		/// <summary>
		/// Private constructor which initializes the internal cache handler.
		/// The concrete cache class and the fully qualified filename of the cache is read from configuration file.
		/// this approach could easily be extended to include parameters.
		/// </summary>
		private CacheFactory()
		{
			// Both app settings must be present; a missing handler makes Type.GetType return null
			// and CreateInstance throw.
			string configCacheUri = ConfigurationSettings.AppSettings.Get("CacheUri");
			string configCacheHandler = ConfigurationSettings.AppSettings.Get("CacheHandler");
			string configCacheUriPath = AppDomain.CurrentDomain.BaseDirectory + configCacheUri;

			if(log.IsDebugEnabled) log.Debug("CacheURIPath: " + configCacheUriPath);

			// we need to resolve the relative path so we create a URI we can pass to the provider.
			Uri cacheUri = new Uri(configCacheUriPath); 

			// The handler type must implement ICache and expose a public constructor taking a
			// single Uri.
			mCache = (ICache)Activator.CreateInstance(Type.GetType(configCacheHandler), new object[] { cacheUri });
		}

		/// <summary>
		/// Implements the singleton access.
		/// returns a reference to this singleton object
		/// </summary>
		/// <returns>cacheProvider singleton.</returns>
		public static CacheFactory getInstance() 
		{
			return self;
		}

		/// <summary>
		/// Returns a cache handler. The cache handler is an exported method from this singleton.
		/// </summary>
		/// <returns>A concrete cache provider.</returns>
		public ICache getCacheHandler() 
		{ 
			// The same handler instance is returned on every call.
			return mCache;
		}
	}
}
