/*
 * Fetches one subscription's feed in queued background work, parses it with a reader chosen for
 * the document's format, and merges the entries into a shared cache, raising events as it goes.
 * refreshFeeds sets mIsRefreshing under a lock on this and queues ThreadPoolCallback. A second
 * call made while a refresh is running returns without queuing. The callback loads the XML, reuses
 * or replaces the reader, reads and tags the entries, and calls the cache's updateAll. Each
 * failure path clears the flag before raising RefreshFailed; success clears it before RefreshDone
 * and, when the cache reports additions, NewFeeds.
 */
using System;
using System.Collections;
using System.Threading;
using System.Xml;
using System.Reflection;
using log4net;

namespace FeedExpress
{
	public class FeedManager
	{
		/// <summary>
		/// All four events are raised from ThreadPoolCallback on the thread that runs it, with the
		/// subscription rather than this manager as sender.
		/// </summary>
		public event EventHandler RefreshStart;
		public event EventHandler RefreshDone;
		public event EventHandler NewFeeds;
		/// <summary>
		/// Carries a NetEventArg holding the exception that stopped the refresh.
		/// </summary>
		public event EventHandler RefreshFailed;

		/// <summary>
		/// Kept across refreshes and replaced only when a later document fails its canRead check.
		/// </summary>
		private IRssReader mRssReader = null;
		private ICache mCache;
		/// <summary>
		/// Synchronized because the pool thread clears it while the UI may read it. A refresh puts
		/// the reader's entries into a new synchronized table.
		/// </summary>
		private IDictionary mNewFeedsSinceLastRefresh = Hashtable.Synchronized (new Hashtable());
		private Subscription mSubscription;
		/// <summary>
		/// Read and written only under lock(this), so the check-and-set in refreshFeeds and the
		/// clears in the callback don't interleave.
		/// </summary>
		private bool mIsRefreshing = false;
		static readonly ILog log = LogManager.GetLogger (MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Lets the feeds getter set the back-references on cached entries just once; entries read
		/// later get theirs in the callback before updateAll.
		/// </summary>
		private bool hasInitializedSubscriptionReferences = false;

		public FeedManager(Subscription subscription) 
		{
			mSubscription = subscription;
			mCache = CacheFactory.getInstance().getCacheHandler();
		}

		public IDictionary feeds
		{
			get 
			{
				// Returns whatever the cache holds for this subscription, null included; the
				// back-reference pass is skipped while it is null.
				IDictionary cachedFeeds = (IDictionary)mCache.getAll (mSubscription);
				if(!this.hasInitializedSubscriptionReferences && cachedFeeds != null)
				{
					foreach(FeedEntry feed in cachedFeeds.Values)
						feed.subscription = this.mSubscription;
					this.hasInitializedSubscriptionReferences = true;
				}
				return cachedFeeds;
			}
		}

		public IDictionary newFeedsSinceLastRefresh
		{
			get {return mNewFeedsSinceLastRefresh; }
		}

		public Subscription subscription 
		{
			get {return mSubscription;}
		}

		public void saveCompleteFeedCache() {mCache.saveCache();}

		public void clearCache() {mCache.clear(mSubscription);}

		/// <summary>
		/// Counts cached entries whose isRead is false, so three entries with one read give 2; a
		/// null dictionary counts as 0.
		/// </summary>
		public int getUnreadCount()
		{
			IDictionary feeds = (IDictionary)mCache.getAll(mSubscription);
			int unread = 0;

			if(feeds == null)
				return unread;

			foreach(FeedEntry feed in feeds.Values)
			{
				if(!feed.isRead) unread++;
			}
			return unread;
		}

		/// <summary>
		/// Case-insensitive substring match. The description is tested only when the title misses,
		/// so each entry is added once under its cacheKey. An empty search string matches every
		/// entry, because IndexOf("") returns 0.
		/// </summary>
		public IDictionary search(string searchFor)
		{
			searchFor = searchFor.ToLower();

			IDictionary searchFeeds = new Hashtable();
			foreach (FeedEntry feed in feeds.Values) 
			{
				if(feed.title.ToLower().IndexOf(searchFor) != -1) 
				{
					searchFeeds.Add (feed.cacheKey, feed);
				} 
				else if(feed.description.ToLower().IndexOf(searchFor) != -1)
					searchFeeds.Add (feed.cacheKey, feed);
			}
			return searchFeeds;
		}

		/// <summary>
		/// Changes the flag on the cached entry objects themselves; saveCache is not called here.
		/// </summary>
		public void markAllAsRead()
		{
			IDictionary feeds = (IDictionary)mCache.getAll (mSubscription);
			foreach (FeedEntry feed in feeds.Values) 
			{
				feed.isRead = true;
			}
		}

		public void markAllAsUnRead()
		{
			IDictionary feeds = (IDictionary)mCache.getAll (mSubscription);
			foreach (FeedEntry feed in feeds.Values) 
			{
				feed.isRead = false;
			}
		}

		/// <summary>
		/// The flag is tested and set inside one lock, so two callers can't both queue a refresh.
		/// The method returns as soon as the work item is queued.
		/// </summary>
		public void refreshFeeds() 
		{
			lock (this) 
			{
				if (mIsRefreshing) return;
				mIsRefreshing = true;
			}
			if(log.IsDebugEnabled) 
				log.Debug ("<--- Refresh Feeds Start. Url: " + subscription.url + " --->");
			ThreadStart start = new ThreadStart (ThreadPoolCallback);
			ThreadPoolFactory.getInstance().queueUserWorkItem(start, mSubscription, mSubscription.url);
			if(log.IsDebugEnabled)
				log.Debug ("<--- Refresh Feeds Request Pooled. Url: " + subscription.url + " --->");
		}

		public bool isRefreshing 
		{
			get 
			{
				lock (this) {
					return mIsRefreshing;
				}
			}
		}

		private void ThreadPoolCallback() 
		{
			// Lowest priority keeps refreshes from competing with the thread that handles input.
			Thread.CurrentThread.Priority = ThreadPriority.Lowest;
			// Emptied before loading, so a refresh that fails leaves no new entries reported.
			mNewFeedsSinceLastRefresh.Clear();
			if(log.IsDebugEnabled)
				log.Debug ("<--- Handling Request for Url: " + subscription.url + " --->");
			
			if (RefreshStart != null)
				RefreshStart (this.mSubscription, EventArgs.Empty);

			XmlDocument doc = null;
			try 
			{
				// A malformed address fails here, as a feed that can't be read.
				Uri feedUri = new Uri(subscription.url);
				doc = XmlUtils.loadXml (feedUri);
			} 
			catch(System.Net.WebException ex)
			{
				if(log.IsDebugEnabled)
					log.Debug ("<--- Url: " + subscription.url + ": Failed to get XML document. Reason: " +ex.Status + " --->", ex);
				lock (this) {
					mIsRefreshing = false;
				}
				if(RefreshFailed != null)
					RefreshFailed (mSubscription, new NetEventArg(ex));
				return;
			} 
			catch (Exception ex)
			{
				if(log.IsDebugEnabled)
					log.Debug ("<--- Url: " + subscription.url + ": Failed to get XML document. Reason: " +ex.Message + " --->", ex);
				lock (this) {
					mIsRefreshing = false;
				}
				if(RefreshFailed != null)
					RefreshFailed (mSubscription, new NetEventArg(ex));
				return;
			}
			
			if(log.IsDebugEnabled)
				log.Debug ("<--- Url: " + subscription.url + ": Got XML document --->");
			
			// The first refresh asks the factory for a reader; later refreshes keep the current
			// one unless canRead rejects the new document. The factory throws
			// NotSupportedException when no reader fits.
			if (mRssReader == null) 
			{
				try 
				{
					mRssReader = RssReaderFactory.getInstance().getReader(doc);
				} 
				catch (NotSupportedException ex) 
				{
					if(log.IsDebugEnabled)
						log.Debug ("<--- Url: " + subscription.url + ": IRssReader (" + (mRssReader == null ? "none" : mRssReader.GetType().FullName) + ") couldn't find a IRssReader for the RSS format --->",ex);
					lock (this) {
						mIsRefreshing = false;
					}
					if(RefreshFailed != null)
						RefreshFailed (mSubscription, new NetEventArg(ex));
					return;
				}
				if(log.IsDebugEnabled)
					log.Debug ("<--- Url: " + subscription.url + ": Got IRssReader (" + mRssReader.GetType().FullName + ") for the first time --->");
			} 
			else if (!mRssReader.canRead(doc)) 
			{
				if(log.IsDebugEnabled)
					log.Debug ("<--- Url: " + subscription.url + ": IRssReader (" + mRssReader.GetType().FullName + ") couldn't read rss format --->");
				try 
				{
					mRssReader = RssReaderFactory.getInstance().getReader(doc);
				} 
				catch (NotSupportedException ex1) 
				{
					if(log.IsDebugEnabled)
						log.Debug ("<--- Url: " + subscription.url + ": IRssReader (" + mRssReader.GetType().FullName + ") couldn't find a IRssReader for the RSS format --->",ex1);
					lock (this) {
						mIsRefreshing = false;
					}
					if(RefreshFailed != null)
						RefreshFailed (mSubscription, new NetEventArg(ex1));
					return;
				}
				if(log.IsDebugEnabled)
					log.Debug ("<--- Url: " + subscription.url + ": Got new IRssReader (" + mRssReader.GetType().FullName + ") --->");
			}
			
			IDictionary newfeeds;
			bool hasAddedNew = false;
			try
			{
				newfeeds = mRssReader.readFeeds(doc);
				// The back-reference is set before updateAll, so entries stored in the cache
				// already carry it.
				foreach (FeedEntry feed in newfeeds.Values)
					feed.subscription = this.mSubscription;

				// A true result from updateAll is taken as "entries were added" and decides
				// whether NewFeeds is raised.
				if (mCache.updateAll (this.subscription, newfeeds) == true) 
				{
					hasAddedNew = true;
				}
			}
			catch (Exception ex)
			{
				if(log.IsDebugEnabled)
					log.Debug ("<--- Url: " + subscription.url + ": IRssReader (" + mRssReader.GetType().FullName + ") failed to read the feeds. Reason: " + ex.Message + " --->", ex);
				lock (this) {
					mIsRefreshing = false;
				}
				if(RefreshFailed != null)
					RefreshFailed (mSubscription, new NetEventArg(ex));
				return;
			}
			// The field gets a new table rather than being refilled. It holds everything the
			// reader returned, not only entries the cache lacked, and a caller still holding the
			// earlier table keeps the cleared one.
			this.mNewFeedsSinceLastRefresh = Hashtable.Synchronized (new Hashtable(newfeeds));
			
			if(log.IsDebugEnabled)
				log.Debug ("<--- DONE! Url: " + subscription.url + ": Got new IRssReader (" + mRssReader.GetType().FullName + ") --->");

			// Cleared before RefreshDone, so a handler can start the next refresh.
			lock (this) 
			{
				mIsRefreshing = false;
			}
			if (RefreshDone != null)
				RefreshDone (this.mSubscription, EventArgs.Empty);

			if (hasAddedNew == true && NewFeeds != null)
				NewFeeds (this.mSubscription, EventArgs.Empty);
		}

		/// <summary>
		/// Null until the first refresh has chosen a reader.
		/// </summary>
		public IRssReader rssReader
		{
			get {return mRssReader;}
		}
	}
}
