/*
 * Keeps one feed subscription: its url, channel information, user note, a FeedManager for its
 * items and a timer that refreshes them. The timer's interval and on/off state come from the
 * channel information and are recomputed whenever it raises UpdateSettingsChanged or is replaced
 * through the channelInformation setter. loadChannelInformationFromUri checks the url and hands
 * ThreadPoolCallback to ThreadPoolFactory. That callback downloads the document, chooses or keeps
 * an IRssReader via RssReaderFactory, installs the new channel information and reports through
 * LoadChannelInformationFromUriDone or LoadChannelInformationFailed. The url doubles as cacheKey,
 * the key SubscriptionManager stores the subscription under.
 */
using System;
using System.Collections;
using System.Threading;
using Microsoft.Win32;
using System.Reflection;
using System.Xml;
using System.Net;
using System.Timers;
using log4net;

namespace FeedExpress {
  /// <summary>
  /// Serialization keeps the url, channel information and user note; fields marked NonSerialized
  /// are left out.
  /// </summary>
  [Serializable]
  public class Subscription : ICacheable {
    /// <summary>
    /// Both events are raised on the background thread that runs ThreadPoolCallback, not on the
    /// thread that called loadChannelInformationFromUri.
    /// </summary>
    public event EventHandler LoadChannelInformationFromUriDone;
    public event EventHandler LoadChannelInformationFailed;
    
    private string mUrl;

    private ChannelInformation mChannelInfo;

    [NonSerialized]
    private FeedManager mFeedManager;

    [NonSerialized]
    IRssReader mRssReader;

    private string mAdditionalInformation = "";

    [NonSerialized]
    private System.Timers.Timer mTimer = new System.Timers.Timer();

    [NonSerialized] private static readonly ILog log
      = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    
    public Subscription() {
      // The channel information must exist before setTimer, which reads its interval and
      // frequency.
      mChannelInfo = new ChannelInformation(this);
      mChannelInfo.UpdateSettingsChanged += new EventHandler(OnUpdateSettingsChanged);
      mFeedManager = new FeedManager(this);
      mTimer.Elapsed += new ElapsedEventHandler(OnTimer);
      setTimer();
    }

    ~Subscription() {
      if (mChannelInfo != null)
        mChannelInfo.UpdateSettingsChanged -= new EventHandler(OnUpdateSettingsChanged);
      if (mTimer != null)
        mTimer.Elapsed -= new ElapsedEventHandler(OnTimer);
    }

    /// <summary>
    /// Make a subscriptions for a specific url
    /// </summary>
    /// <param name="url">
    /// the url to create the subscriptions for
    /// </param>
    public Subscription(string url) {
      mChannelInfo = new ChannelInformation(this);
      mChannelInfo.UpdateSettingsChanged += new EventHandler(OnUpdateSettingsChanged);
      mFeedManager = new FeedManager(this);
      mTimer.Elapsed += new ElapsedEventHandler(OnTimer);
      mUrl = url;
      setTimer();
    }

    /// <summary>
    /// Constructing a subscription from a channelInformation object
    /// </summary>
    /// <param name="url">
    /// the url where the channelInformation can be aquired
    /// </param>
    /// <param name="channelInformation">
    /// the channelInformation object containing the channelInformation for the specified url
    /// </param>
    /// <param name="additionalInformation">
    /// additional user information about the channel
    /// </param>
    public Subscription(string url, ChannelInformation channelInformation, string additionalInformation) : this() {
      // this() has already built and hooked a default ChannelInformation; the setter on the next
      // line swaps in the given one and resets the timer from it.
      mUrl = url;
      this.channelInformation = channelInformation;
      mAdditionalInformation = additionalInformation;
    }

    #region Timer events
    private void OnUpdateSettingsChanged(object sender, EventArgs args) {
      setTimer();
    }

    /// <summary>
    /// Sets the timer
    /// </summary>
    private void setTimer() {
      mTimer.Interval = mChannelInfo.getUpdateInterval();
      // The interval is stored even when the frequency is zero or less; in that case the timer
      // stays off, so updateFrequency 0 disables automatic refresh.
      mTimer.Enabled = (mChannelInfo.updateFrequency > 0);
    }
    #endregion

    /// <summary>
    /// Event that is called when the timer elapsed
    /// </summary>
    /// <param name="source"></param>
    /// <param name="e"></param>
    public void OnTimer(System.Object source, ElapsedEventArgs e) {
      if (log.IsDebugEnabled)
        log.Debug("Starting automatic refresh for subscription " + url);
      mFeedManager.refreshFeeds();
    }

    #region Properties
    public FeedManager feedManager {
      get { return mFeedManager; }
    }

    public IDictionary newFeedsSinceLastRefresh {
      get {
        return mFeedManager.newFeedsSinceLastRefresh;
      }
    }

    public void saveCompleteFeedCache() {
      mFeedManager.saveCompleteFeedCache();
    }

    public string url {
      get { return mUrl; }
      set { mUrl = value; }
    }

    public ChannelInformation channelInformation {
      get { return mChannelInfo; }
      set {
        mChannelInfo = value;
        // Links the new object back to this subscription and hooks its settings event before
        // recomputing the timer; value must not be null.
        mChannelInfo.subscription = this;
        mChannelInfo.UpdateSettingsChanged += new EventHandler(OnUpdateSettingsChanged);
        setTimer();
      }
    }

    public string additionalInformation {
      get { return mAdditionalInformation; }
      set { mAdditionalInformation = value; }
    }
    #endregion

    #region ICacheable
		public string cacheKey {
			// Changing url after the subscription is added to a SubscriptionManager leaves it
			// stored under the old key.
			get { return mUrl; }
		}
		#endregion

    #region overloaded Equals, HashCode and ToString
    /// <summary>
    /// Two subscriptions are equal when url, user note and channel information (compared with
    /// ChannelInformation.Equals) all match; feeds and timer are ignored.
    /// </summary>
    public override bool Equals(object obj) {
      if (obj is Subscription) {
        Subscription subscription = (Subscription)obj;
        if (subscription.additionalInformation == additionalInformation &&
            subscription.channelInformation.Equals(channelInformation) &&
            subscription.url == url) {
          return true;  
        }
      }
      return false;
    }

    public override int GetHashCode() {
      // Combines the same three fields as Equals, so equal subscriptions hash alike; each field
      // must be non-null here.
      int hash = 17;
      hash = 37 * hash + additionalInformation.GetHashCode();
      hash = 37 * hash + channelInformation.GetHashCode();
      hash = 37 * hash + url.GetHashCode();
      return hash;
    }

    public override string ToString() {
      string temp = "AdditionalInformation: " + additionalInformation + "\r\n";
      temp += "ChannelInformation: " + channelInformation + "\r\n";
      temp += "Url: " + url;
      return temp;
    }
    #endregion

    /// <summary>
    /// Loads the channelinformation from the specified url
    /// </summary>
    public void loadChannelInformationFromUri() {
      if (url == null || url == "") {
        throw new Exception("No url set");
      }
      // A malformed url throws UriFormatException here, on the calling thread, before any work is
      // queued.
      Uri uri = new Uri(url);

      if (log.IsDebugEnabled)
        log.Debug("<--- loadChannelInformationFromUri Start. Url: " + url + " --->");

      ThreadStart callBack = new ThreadStart(ThreadPoolCallback);
      // Returns at once; the outcome reaches callers only through the two events.
      ThreadPoolFactory.getInstance().queueUserWorkItem(callBack, null, mUrl);

      if (log.IsDebugEnabled)
        log.Debug("<--- Request Pooled. Url: " + url + " --->");
    }

    #region Search
    public IDictionary search(string searchFor) {
      return mFeedManager.search(searchFor);
    }
    #endregion

    #region Wait Callback
    private void ThreadPoolCallback() {
      if (log.IsDebugEnabled)
        log.Debug("<--- Handling Request for Url: " + url + " --->");
      Uri uri = new Uri(url);
      // Get XML document
      XmlDocument document = null;
      // Any load failure raises LoadChannelInformationFailed with the exception and ends the
      // callback; WebException is caught separately so that its Status can be logged.
      try {
        document = XmlUtils.loadXml(uri);
      } catch (WebException e) {
        if (log.IsDebugEnabled)
          log.Debug("<--- Url: " + url + ": Failed to get XML document. Reason: " + e.Status + " --->", e);
        if (LoadChannelInformationFailed != null)
          LoadChannelInformationFailed(this, new NetEventArg(e));
        return;
      } catch (Exception ex) {
        if (log.IsDebugEnabled)
          log.Debug("<--- Url: " + url + ": Failed to get XML document. Reason: " + ex.Message + " --->", ex);
        if (LoadChannelInformationFailed != null)
          LoadChannelInformationFailed(this, new NetEventArg(ex));
        return;
      }
      if (log.IsDebugEnabled)
        log.Debug("<--- Url: " + url + ": Got XML document --->");

      // Get the correct RssReader
      if (mRssReader == null) {
        try {
          mRssReader = RssReaderFactory.getInstance().getReader(document);
        } catch (NotSupportedException e) {
          if (log.IsDebugEnabled)
            log.Debug("<--- Url: " + url + ": Couldn't find a RssReader for the RSS format --->", e);
          if (LoadChannelInformationFailed != null)
            LoadChannelInformationFailed(this, new NetEventArg(e));
          return;
        }
        if (log.IsDebugEnabled)
          log.Debug("<--- Url: " + url + ": Got RssReader (" + mRssReader.GetType().FullName + ") for the first time --->");
      }
      // If the document format has changed on we need to get a new RSSReader
      else if (!mRssReader.canRead(document)) {
        if (log.IsDebugEnabled)
          log.Debug("<--- Url: " + url + ": RssReader (" + mRssReader.GetType().FullName + ") couldn't read rss format --->");
        try {
          mRssReader = RssReaderFactory.getInstance().getReader(document);
        } catch(NotSupportedException e) {
          if (log.IsDebugEnabled)
            log.Debug("<--- Url: " + url + ": RssReader (" + mRssReader.GetType().FullName + ") couldn't find a RssReader for the RSS format --->", e);
          if (LoadChannelInformationFailed != null)
            LoadChannelInformationFailed(this, new NetEventArg(e));
          return;
        }
        if (log.IsDebugEnabled)
          log.Debug("<--- Url: " + url + ": Got new RssReader (" + mRssReader.GetType().FullName + ") --->");
      }

      // set new channel information
      channelInformation = mRssReader.readInformation(document);
      // The setter above has already reset the timer, so handlers see both the new information and
      // the new interval.
      if (LoadChannelInformationFromUriDone != null)
        LoadChannelInformationFromUriDone(this, EventArgs.Empty);
      if (log.IsDebugEnabled)
        log.Debug("<--- loadChannelInformationFromUri Done. Url: " + url + " --->");
    }
    #endregion
  } // End of class
} // End of namespace
