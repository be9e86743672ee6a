using System;
using System.Collections;
using System.Reflection;
using System.Xml;
using log4net;

namespace FeedExpress {
  /// <summary>
  /// Instance of a Subscription manager
  /// </summary>
  public class SubscriptionManager {
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    #region Events
    /// <summary>
    /// Event fired when the Subscription is changed in any way
    /// </summary>
    public event EventHandler Changed;

    /// <summary>
    /// Event fired when a new feed item has been detected
    /// </summary>
    public event EventHandler NewFeeds;

    /// <summary>
    /// Event fired when a subscription are removed from the manager
    /// </summary>
    public event EventHandler SubscriptionRemoved;

    /// <summary>
    /// Event fired when a subscription are added to the manager
    /// </summary>
    public event EventHandler SubscriptionAdded;

    /// <summary>
    /// Event fired when a subscription refresh starts
    /// </summary>
    public event EventHandler RefreshStart;

    /// <summary>
    /// Event fired when a subscription refresh is done
    /// </summary>
    public event EventHandler RefreshDone;

    /// <summary>
    /// Event fired when a subscription refresh fails
    /// </summary>
    public event EventHandler RefreshFailed;
    #endregion

    /// <summary>
    /// Keyed by Subscription.cacheKey, which is the subscription url.
    /// </summary>
    private IDictionary mSubscriptions;

    /// <summary>
    /// Creates a instance if the SubscriptionManager. Do not create the instance manually -> Make use of the SubscriptionFactory
    /// </summary>
    public SubscriptionManager() {
      mSubscriptions = new Hashtable();
    }

    /// <summary>
    /// Creates a instance if the SubscriptionManager. Do not create the instance manually -> Make use of the SubscriptionFactory
    /// </summary>
    /// <param name="newSubscriptions">
    /// The IDictionary containing the subscriptions
    /// </param>
    public SubscriptionManager(IDictionary newSubscriptions) : this() {
      this.subscriptions = newSubscriptions;
    }

    public IDictionary subscriptions {
      get { return mSubscriptions; }
      // Order matters: handlers are detached from the old set before it is replaced and attached
      // to the new set afterwards, so no subscription keeps forwarding events to this manager
      // twice or after removal.
      set {
        // Initiate the removal of the subscriptions
        teardownEventHandling();
        foreach (Subscription subscription in mSubscriptions.Values) {
          if (SubscriptionRemoved!=null)
            SubscriptionRemoved(subscription, EventArgs.Empty);
        }
        // The supplied dictionary is stored as is, not copied, so later changes by the caller show
        // up here; a null value makes the loop below throw.
        mSubscriptions = value;

        // Setup the refresh events
        setupEventHandling();
        if (SubscriptionAdded != null)
          foreach (Subscription subscription in mSubscriptions.Values) {
            SubscriptionAdded(subscription, EventArgs.Empty);
          }
        if (Changed != null)
          Changed(this, EventArgs.Empty);
      }
    }

    #region Save Feeds
    public void saveFeedsToCache() {
      if (log.IsDebugEnabled)
        log.Debug("saveFeeds start");

      // Only the first subscription is told to save; the single call is relied on to write the
      // shared feed cache. With no subscriptions, the cache handler is saved directly.
      IEnumerator enumerator = mSubscriptions.Values.GetEnumerator();
      if (enumerator.MoveNext()) {
        Subscription subscription = (Subscription)enumerator.Current;
        subscription.saveCompleteFeedCache();
        if (log.IsDebugEnabled)
          log.Debug("Saving feed Cache...");
      } else {
        if (log.IsDebugEnabled)
          log.Debug("No subscriptions in FeedManager, so no Feeds saved. Forcing feed save");
        CacheFactory.getInstance().getCacheHandler().saveCache();
      }
      if (log.IsDebugEnabled)
        log.Debug("saveFeeds Done");

    }
    #endregion

    #region Add, remove subscriptions
    /// <summary>
    /// Adds a subscription to the manager. The actual instance of the Subscription object are needed -> Use createIsolatedSubscription in the SubscriptionFactory
    /// </summary>
    /// <param name="subscription">
    /// the subscription object to add as a subscriptions
    /// </param>
    public void addSubscription(Subscription subscription) {
      // Throws on a duplicate url, before events are wired, so a failed add leaves no handlers
      // attached.
      mSubscriptions.Add(subscription.cacheKey, subscription);
      addEventHandling(subscription);
      if (SubscriptionAdded != null)
        SubscriptionAdded(subscription, EventArgs.Empty);
      if (Changed != null)
        Changed(this, EventArgs.Empty);
    }
    
    public Subscription addSubscription(Uri subscriptionUri) {
      return addSubscription(subscriptionUri, "");
    }

    public Subscription addSubscription(string subscriptionUrl) {
      return addSubscription(subscriptionUrl, "");
    }
    /// <summary>
    /// The string is parsed as a Uri first, so a malformed url throws UriFormatException before any
    /// network access.
    /// </summary>
    public Subscription addSubscription(string subscriptionUrl, string additionalInformation) {
      Uri subscriptionUri = new Uri(subscriptionUrl);
      return addSubscription(subscriptionUri, additionalInformation);
    }
    /// <summary>
    /// Compares the stored url string exactly; a url that differs only after Uri normalisation is
    /// not matched.
    /// </summary>
    public bool hasSubscription(string subscriptionUrl) {
      foreach(Subscription subs in mSubscriptions.Values) {
        if (subs.url == subscriptionUrl)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Add a new subscription to the manager
    /// </summary>
    /// <param name="subscriptionUri">The url of the subscription</param>
    /// <param name="additionalInformation">additional information</param>
    /// <returns>
    /// Instance of the Subscription object
    /// </returns>
    public Subscription addSubscription(Uri subscriptionUri, string additionalInformation) {
      if (log.IsDebugEnabled)
        log.Debug("<--- Url: " + subscriptionUri.ToString() + ": Start --->");

      // Get XML document from uri
      XmlDocument document = XmlUtils.loadXml(subscriptionUri);
      if (log.IsDebugEnabled)
        log.Debug("<--- Url: " + subscriptionUri.ToString() + ": Got XML document --->");

      // Get the correct RssReader
      IRssReader reader = null;
      try {
        reader = RssReaderFactory.getInstance().getReader(document);
      } catch(NotSupportedException e) {
        if (log.IsDebugEnabled)
          log.Debug("<--- Url: " + subscriptionUri.ToString() + ": couldn't find a RssReader for the RSS format --->", e);
        // Rethrowing with "throw e" resets the exception's stack trace to this line.
        throw e;
      }
      if (log.IsDebugEnabled)
        log.Debug("<--- Url: " + subscriptionUri.ToString() + ": Got RssReader (" + reader.GetType().FullName + ") for the first time --->");

      // set new channel information
      ChannelInformation information = reader.readInformation(document);
      Subscription subscription = new Subscription(subscriptionUri.ToString(),
                                                   information,
                                                   additionalInformation);
      addSubscription(subscription);
      return subscription;
    }

    /// <summary>
    /// Remove a subscription from the manager
    /// </summary>
    /// <param name="subscription"></param>
    public void removeSubscription(Subscription subscription) {
      // The cached feed items are discarded before the subscription leaves the manager, so removal
      // also loses its stored items.
      subscription.feedManager.clearCache();
      mSubscriptions.Remove(subscription.cacheKey);
      if (SubscriptionRemoved != null)
        SubscriptionRemoved(subscription, EventArgs.Empty);
      // Removal is announced before detaching handlers, so listeners still see the subscription
      // wired during the event.
      removeEventHandling(subscription);
      if (Changed != null)
        Changed(this, EventArgs.Empty);
    }
    #endregion

    #region Load, save subscriptions to default
    /// <summary>
    /// Save feed subscriptions to the default subscription file
    /// </summary>
    public void saveSubscriptionsToDefault() {
      SubscriptionFactory.getInstance().saveSubscriptionsToDefault(this);
    }

    /// <summary>
    /// Loads feed subscriptions from the default subscription file
    /// </summary>
    public void loadSubscriptionsFromDefault() {
      SubscriptionFactory.getInstance().loadSubscriptionsFromDefault(this);
    }
    #endregion

    #region incremental refresh of feeds
    /// <summary>
    /// Refreshes all all feeds in the subscription
    /// </summary>
    public void refreshAll() {
      // Refreshes run one after another on the calling thread.
      foreach(Subscription subscription in mSubscriptions.Values) {
        subscription.feedManager.refreshFeeds();
      }
    }
    #endregion

    #region Handle events
    public void clear() {
      teardownEventHandling();
      // Listeners are told about each removal before the table is emptied, while the subscriptions
      // are still enumerable.
      foreach(Subscription sub in subscriptions.Values) {
        if (SubscriptionRemoved != null)
          SubscriptionRemoved(sub, EventArgs.Empty);
      }
      mSubscriptions.Clear();
      if (Changed != null)
        Changed(this, EventArgs.Empty);
    }

    /// <summary>
    /// Method that is called when new feed items has been detected after a refresh
    /// </summary>
    private void OnNewFeeds(object source, EventArgs arg) {
      if (NewFeeds != null)
        NewFeeds(source, arg);
    }

    /// <summary>
    /// Method that is called when a refresh has started
    /// </summary>
    private void OnRefreshStart(object source, EventArgs arg) {
      if (RefreshStart != null)
        RefreshStart(source, arg);
    }

    /// <summary>
    /// Method that is called when a refresh has done
    /// </summary>
    private void OnRefreshDone(object source, EventArgs arg) {
      if (RefreshDone != null)
        RefreshDone(source, arg);
    }

    /// <summary>
    /// Method that is called when a refresh has failed
    /// </summary>
    private void OnRefreshFailed(object source, EventArgs arg) {
      if (RefreshFailed != null)
        RefreshFailed(source, arg);
    }

    /// <summary>
    /// Attaches events that should be handled
    /// </summary>
    private void setupEventHandling() {
      foreach(Subscription subscription in this.subscriptions.Values) {
        addEventHandling(subscription);
      }
    }

    /// <summary>
    /// Removes events handling
    /// </summary>
    private void teardownEventHandling() {
      foreach(Subscription subscription in this.subscriptions.Values) {
        removeEventHandling(subscription);
      }
    }

    /// <summary>
    /// Adds event handling for a subscription
    /// </summary>
    /// <param name="subscription"></param>
    private void addEventHandling(Subscription subscription) {
      subscription.feedManager.NewFeeds += new EventHandler(OnNewFeeds);
      subscription.feedManager.RefreshStart += new EventHandler(OnRefreshStart);
      subscription.feedManager.RefreshDone += new EventHandler(OnRefreshDone);
      subscription.feedManager.RefreshFailed += new EventHandler(OnRefreshFailed);
    }

    /// <summary>
    /// Removes event handling for a subscription
    /// </summary>
    /// <param name="subscription"></param>
    private void removeEventHandling(Subscription subscription) {
      subscription.feedManager.NewFeeds -= new EventHandler(OnNewFeeds);
      subscription.feedManager.RefreshStart -= new EventHandler(OnRefreshStart);
      subscription.feedManager.RefreshDone -= new EventHandler(OnRefreshDone);
      subscription.feedManager.RefreshFailed -= new EventHandler(OnRefreshFailed);
    }
    #endregion

    #region Search
    /// <summary>
    /// Collects matches into a throwaway subscription whose feed table is keyed by entry cache key;
    /// an entry found in several subscriptions appears once.
    /// </summary>
    public Subscription searchAll(string searchFor) {
      // The placeholder string is only used as a cache key and is never loaded as a Uri.
      Subscription searchSubscription = new Subscription("__searchSubscription");
      // Cleared first so results from an earlier search stored under the same key are not mixed
      // in.
      searchSubscription.feedManager.clearCache();

      
      foreach(Subscription subscription in mSubscriptions.Values) {
        IDictionary result = subscription.search(searchFor);
        if (result != null) {
          foreach(FeedEntry foundFeed in result.Values) {
            if (!searchSubscription.feedManager.feeds.Contains(foundFeed.cacheKey))
              searchSubscription.feedManager.feeds.Add(foundFeed.cacheKey, foundFeed);
          }
        }
      }
      return searchSubscription;
    }
    #endregion

  } // End if class
} // End of namespace
