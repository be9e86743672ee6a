using System;
using System.Reflection;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using log4net;  

namespace FeedExpress 
{
	/// <summary>
	/// File-backed ICache keyed by each cacheable's cacheKey, holding one dictionary of entries per
	/// key.
	/// </summary>
	public class FeedCache : ICache
	{
		private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		private Uri mCacheUri;
		private Hashtable mInternalCache;
		
		/// <summary>
		/// Utilises a Hashtable class to govern a hierarchical set of entries based on the objKey 
		/// parameter in subsequent method calls.
		/// </summary>
		public FeedCache(Uri uri) 
		{
			// Only file URIs are accepted because load and save go through LocalPath.
			if(!uri.IsFile) throw new NotSupportedException("Only supports File based caching. Received the following Uri: " + uri.ToString());
			mCacheUri = uri;
			loadCache();
		}
	
		/// <summary>
		/// Retrieves a collection of items related to a specific key
		/// </summary>
		/// <param name="objKey">The key to retrieve values for.</param>
		/// <returns>The collection of values which was stored for the key.</returns>
		public ICollection getAll(ICacheable objKey)
		{
			lock (this) 
			{
				// A missing key is added as an empty Hashtable, so the returned collection is
				// never null.
				ICollection itemList = (ICollection)mInternalCache[objKey.cacheKey];
				if( itemList == null ) 
				{
					itemList = new Hashtable();
					 mInternalCache.Add(objKey.cacheKey, itemList);
				}
				return itemList;
			}
		}
	
		/// <summary>
		/// Adds a hashtable of items (objects) for a specific subscription supplied in subscriptionObj. 
		/// Only entries that don't exist already are added to the cache.
		/// </summary>
		/// <param name="subscriptionObj">the key to add the collection for.</param>
		/// <param name="objects">the collection of values.</param>
		/// <returns>true if the update of the cache contained new FeedEntries; false if updated feed contained no new entries</returns>
		public bool updateAll(ICacheable subscriptionObj, ICollection objects)
		{
			bool hasAddedEntries = false;
			lock (this) 
			{
				// Entries are merged by key; an entry already cached under the same key is kept
				// and never replaced by the newer copy.
				IDictionary cachedFeedEntries = (IDictionary)mInternalCache[subscriptionObj.cacheKey];
				if( cachedFeedEntries == null ) 
				{
					cachedFeedEntries = new Hashtable();
					mInternalCache.Add(subscriptionObj.cacheKey, cachedFeedEntries);
				}
				
				// The key object must be a Subscription and the collection an IDictionary keyed by
				// string, or these casts throw.
				Subscription subscriptionToUpdate = (Subscription) subscriptionObj;
				IDictionary updatedFeedEntries = (IDictionary) objects;

				
				foreach(string key in updatedFeedEntries.Keys) {
					if(!cachedFeedEntries.Contains(key)) {
						if(log.IsDebugEnabled) log.Debug("Added new Feed to Cache for subscription (" + subscriptionToUpdate.url + "). Feed: " + ((ICacheable)updatedFeedEntries[key]).cacheKey);
						hasAddedEntries = true;
						cachedFeedEntries.Add(key, updatedFeedEntries[key]);
					}
				}  			
				// True only if at least one key was new; an empty update returns false.
				return hasAddedEntries;
			}
		}
	
		/// <summary>
		/// Removes a set of the items (objects) for a specific subscription supplied in objKey parameter.
		/// </summary>
		/// <param name="objKey">the key to remove the collection for.</param>
		public void remove(ICacheable objKey)
		{
			lock(this) {
				// Removing an unknown key does nothing.
				mInternalCache.Remove(objKey.cacheKey);
			}
		}
	
		/// <summary>
		/// Clears a set of the items (objects) for a specific subscription supplied in objKey parameter.
		/// </summary>
		/// <param name="objKey">the key of the collection to clear</param>
		public void clear(ICacheable objKey)
		{
			// A key that has never been added has nothing to clear.
			lock(this) {
				IDictionary entries = (IDictionary)mInternalCache[objKey.cacheKey];
				if(entries != null)
					entries.Clear();
			}
		}
	
		/// <summary>
		/// Removes the item from the collection of added items related to the key.
		/// </summary>
		/// <param name="objKey">the key</param>
		/// <param name="objValue">the value we'll remove.</param>
		public void remove(ICacheable objKey, ICacheable objValue)
		{
			// Throws if the subscription key is absent; a missing entry key is ignored.
			lock (this) 
			{
				((IDictionary)mInternalCache[objKey.cacheKey]).Remove(objValue.cacheKey);	
			}
		}
	
		/// <summary>
		/// Clears all cached entries.
		/// </summary>
		public void clear()
		{
			lock (this) 
			{
				mInternalCache.Clear();
			}
		}

		/// <summary>
		/// Loads the cache from an ISerializable file
		/// </summary>
		public void loadCache() 
		{
			lock (this) 
			{
				if(log.IsDebugEnabled) log.Debug("loading Cache from " + mCacheUri.ToString());

				// A missing file yields an empty cache; an unreadable one is logged, deleted and
				// replaced with an empty cache, losing its entries.
				if (File.Exists(mCacheUri.LocalPath)) 
				{
					try
					{
						IFormatter formatter = new BinaryFormatter();
						using (Stream stream = new FileStream(mCacheUri.LocalPath, FileMode.Open))
						{
							// Callers here lock the instance, so the table needs no synchronized
							// wrapper, which Mono can't serialize at the next save.
							mInternalCache = (Hashtable)formatter.Deserialize(stream);
						}
					} 
					catch (Exception ex) 
					{
						log.Error("FeedCache (" + mCacheUri.ToString() + ") is corrupted. Deleting the old cache", ex);

						// Delete the old cache
						try 
						{
							File.Delete(mCacheUri.LocalPath);
						} 
						catch (Exception ex2) 
						{
							// A failed delete is only logged; the empty cache is used anyway and
							// the next save overwrites the file.
							log.Debug("Deletion of Feed Cache file " + mCacheUri.ToString() + " failed.", ex2);
						}
						mInternalCache = new Hashtable();
					}
				} 
				else 
				{
					if(log.IsDebugEnabled) log.Debug("Cache file " + mCacheUri.ToString() + " didn't exist, creating default cache");
					mInternalCache = new Hashtable();
				}
				if(log.IsDebugEnabled) log.Debug("Done loading cache");
			}
		}
	
		/// <summary>
		/// Saves the cache to an ISerializable file
		/// </summary>
		public void saveCache()
		{
			lock (this) 
			{
				if(log.IsDebugEnabled) log.Debug("saving Cache to " + mCacheUri.ToString());

				try 
				{
					IFormatter formatter = new BinaryFormatter();
					// FileMode.Create truncates first; a failure mid-write is logged, not thrown,
					// and may leave a partial file.
					using (Stream stream = new FileStream(mCacheUri.LocalPath, FileMode.Create))
					{
						formatter.Serialize(stream, mInternalCache);
					}
				}
				catch (Exception ex)
				{
					log.Error("Failed to save cache", ex);
				}
				if(log.IsDebugEnabled) log.Debug("Done saving Cache");
			}
		}
		
		/// <summary>
		/// Property for cache uri
		/// </summary>
		/// <returns>The uri containing the filename of the cache.</returns>
		public Uri cacheUri
		{
			get { return mCacheUri; }
		}
	}
}
