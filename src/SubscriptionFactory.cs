using System;
using System.Collections;
using System.Configuration;
using System.Reflection;
using System.IO;
using log4net;

namespace FeedExpress {
  /// <summary>
  /// Factory for Subscriptions and SubscriptionManager
  /// </summary>
  public class SubscriptionFactory {
    /// <summary>
    /// Singleton whose constructor fixes the subscription file location from the SubscriptionFile
    /// application setting.
    /// </summary>
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private IPersister persister;
    private static SubscriptionFactory self = new SubscriptionFactory();
    private Uri mDefaultSubscriptionFileUri;

    /// <summary>
    /// Singelton implementation
    /// </summary>
    private SubscriptionFactory() {
      persister = new XMLSubscriptionPersister();
      string configurationFile = ConfigurationSettings.AppSettings.Get("SubscriptionFile");
      // As with the reader configuration, the setting is concatenated onto the base directory and
      // must be relative.
      mDefaultSubscriptionFileUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + configurationFile);
    }

    public static SubscriptionFactory getInstance() {
      return self;
    }

    /// <summary>
    /// Creates a new subscription based on a subscription uri
    /// </summary>
    /// <param name="subscriptionUri">The url of the subscription</param>
    /// <returns>
    /// Instance of the Subscription object
    /// </returns>
    public Subscription createIsolatedSubscription(string subscriptionUri) {
      return new Subscription(subscriptionUri);
    }

    public Uri defaultSubscriptonFileUri {
      get { return mDefaultSubscriptionFileUri; }
    }

    /// <summary>
    /// Create a new subscription manager, that is not registered in the manager list
    /// </summary>
    /// <returns>
    /// An instance of the new subscription manager
    /// </returns>
    public SubscriptionManager createManager() {
      return new SubscriptionManager();
    }

    /// <summary>
    /// Load subscriptions from the default Uri into the specified manager
    /// </summary>
    /// <param name="manager">
    /// the destination manager for the subscriptions
    /// </param>
    public void loadSubscriptionsFromDefault(SubscriptionManager manager) {
      // Assigning replaces the manager's whole set, firing removal events for the old
      // subscriptions and add events for the new ones.
      manager.subscriptions = internalLoadSubscriptionFromDefault();
    }

    /// <summary>
    /// Create and load subscriptions from the default Uri into a new manager
    /// </summary>
    /// <returns>
    /// A subscriptionmanager containing the feed subscription read from the default Uri
    /// </returns>
    public SubscriptionManager loadSubscriptionsFromDefault() {
      // The internal loader returns an empty table rather than null when the file is absent, so
      // the null branch is reached only if the persister itself yields null.
      IDictionary subs = internalLoadSubscriptionFromDefault();
      if (subs != null) {
        if (log.IsDebugEnabled)
          log.Debug("Load subscriptions from default");
        return new SubscriptionManager(subs);
      } else {
        if (log.IsDebugEnabled)
          log.Debug("Load subscriptions from default (no such file) => Creating an empty manager");
        return createManager();
      }
    }

    /// <summary>
    /// Loads all subscriptions from the default Uri
    /// </summary>
    private IDictionary internalLoadSubscriptionFromDefault() {
      // A missing file is not an error: the first run starts with no subscriptions.
      if (File.Exists(mDefaultSubscriptionFileUri.LocalPath)) {
        if (log.IsDebugEnabled)
          log.Debug("Load subscriptions from default (internal)");
        return loadSubscriptions(mDefaultSubscriptionFileUri);
      } else {
        if (log.IsDebugEnabled)
          log.Debug("Load subscriptions from default internal (no such file)");
        return new Hashtable();
      }
    }

    /// <summary>
    /// Writes all subscription to the default subscription uri
    /// </summary>
    /// <param name="manager"></param>
    public void saveSubscriptionsToDefault(SubscriptionManager manager) {
      if (log.IsDebugEnabled)
        log.Debug("Save subscriptions to default");
      saveSubscriptions(manager, mDefaultSubscriptionFileUri);
    }

    /// <summary>
    /// Loads all subscription contained in the specified uri
    /// </summary>
    /// <param name="uri">
    /// The uri to load the subscriptions from
    /// </param>
    /// <returns>
    /// An IDictionary containing the loaded subscriptions
    /// </returns>
    public IDictionary loadSubscriptions(Uri uri) {
      if (log.IsDebugEnabled)
        log.Debug("Loading subscriptions from " + uri.ToString());
      // The persister's result is cast directly; a non-dictionary return throws
      // InvalidCastException here.
      IDictionary subscriptions = (IDictionary)persister.readAll(uri);
      if (log.IsDebugEnabled)
        log.Debug("Done loading subscriptions from " + uri.ToString());
      return subscriptions;
    }

    /// <summary>
    /// Save subscription in the specified manager to the specified uri
    /// </summary>
    /// <param name="manager">
    /// The SubscriptionManager containing the subscriptions to save
    /// </param>
    /// <param name="uri">
    /// The target uri to save the subscriptions to
    /// </param>
    public void saveSubscriptions(SubscriptionManager manager, Uri uri) {
      if (log.IsDebugEnabled)
        log.Debug("Saving subscriptions to " + uri.ToString());
      // Overwrites whatever is stored at the uri with the manager's current subscriptions.
      persister.saveAll(manager.subscriptions, uri);
      if (log.IsDebugEnabled)
        log.Debug("Done saving subscriptions to " + uri.ToString());
    }
  } // End of class
} // End of namespace
