/*
 * Tests the main window by starting FeedExpressMainForm, subscribing it to feeds written to files,
 * and calling its event handlers by name as its menus would. Controls and state are read through
 * their field names. Every test begins with TestSupport.freshInstall, so each start sees only what
 * that test saves. Closing runs the exit path that saves subscriptions, cache and configuration,
 * as the exit test checks. Refreshes and the browser's page arrive later, so the tests wait for
 * them with TestSupport.pumpUntil.
 */
using System;
using System.IO;
using System.Windows.Forms;
using FeedExpress;
using FeedExpress.UI;
using Microsoft.Win32;
using Xunit;

namespace FeedExpress.Tests
{
	/// <summary>
	/// The jobs of the main window, run through its own handlers as its menus call them.
	/// </summary>
	public class MainFormTests
	{
		/// <summary>
		/// DoEvents runs the messages queued while the window was shown, so whatever the form
		/// posted during start-up is done before a test looks at it.
		/// </summary>
		private static FeedExpressMainForm start()
		{
			FeedExpressMainForm form = new FeedExpressMainForm();
			form.Show();
			Application.DoEvents();
			return form;
		}

		/// <summary>
		/// Subscribes the running form to a feed file and refreshes it.
		/// </summary>
		private static Subscription subscribe(FeedExpressMainForm form, string name, string title, params string[] entries)
		{
			// The title is set on the subscription as well as in the feed, so the node text can be
			// predicted before the refresh.
			Subscription subscription = SubscriptionFactory.getInstance().createIsolatedSubscription(TestSupport.writeFeed(name, "2.0", title, entries));
			subscription.channelInformation.title = title;
			TestSupport.field<SubscriptionManager>(form, "manager").addSubscription(subscription);
			Assert.Null(TestSupport.refresh(subscription));
			TreeNode node = nodeOf(form, subscription);
			// A node shows the title with unread and total counts, and every new entry starts
			// unread: a feed titled Reading with two entries waits for Reading (2/2).
			TestSupport.pumpUntil(() => node.Text == title + " (" + entries.Length + "/" + entries.Length + ")");
			return subscription;
		}

		private static TreeNode nodeOf(FeedExpressMainForm form, Subscription subscription)
		{
			// Only the direct children of the root Subscriptions node are searched, matched by the
			// cache key in their Tag; null means there is no node, which the delete test relies
			// on.
			foreach(TreeNode node in TestSupport.field<TreeView>(form, "SubscriptionTree").Nodes[0].Nodes)
				if((string)node.Tag == subscription.cacheKey)
					return node;
			return null;
		}

		[Fact]
		public void startOpensAUsableWindowOnAFreshInstall()
		{
			TestSupport.freshInstall();
			FeedExpressMainForm form = start();
			TreeView tree = TestSupport.field<TreeView>(form, "SubscriptionTree");
			Assert.Equal("Subscriptions", tree.Nodes[0].Text);
			// The window must start with these layout sizes, and the error window stays hidden
			// until a refresh fails.
			Assert.Equal(200, tree.Width);
			Assert.Equal(112, TestSupport.field<ListView>(form, "feedView").Height);
			Assert.False(TestSupport.field<RefreshErrorForm>(form, "statusForm").Visible);
			form.Close();
		}

		[Fact]
		public void exitSavesSubscriptionsFeedCacheAndConfigurationForTheNextStart()
		{
			TestSupport.freshInstall();
			FeedExpressMainForm form = start();
			Subscription subscription = subscribe(form, "exit", "Kept channel", "Kept entry");
			// Turning start-up refresh off makes the second start show only what was saved at
			// exit.
			TestSupport.field<ApplicationConfiguration>(form, "appConfig").refreshAllOnStartup = false;
			form.Close();
			// Closing releases the tray icon (disposing drops its Icon); left to the finalizer, it kept the process running.
			Assert.Null(TestSupport.field<NotifyIcon>(form, "mainNotifyIcon").Icon);

			// The next run loads the saved cache and saves it again at its exit.
			new FeedCache(CacheFactory.getInstance().getCacheHandler().cacheUri).saveCache();
			// After one more load and save, a fresh load must still find the single entry, so the
			// saved cache survives a round trip.
			Assert.Equal(1, new FeedCache(CacheFactory.getInstance().getCacheHandler().cacheUri).getAll(subscription).Count);
			form = start();
			Assert.False(TestSupport.field<ApplicationConfiguration>(form, "appConfig").refreshAllOnStartup);
			// With start-up refresh off, the 1/1 count comes from the reloaded subscriptions and
			// cache.
			Assert.Equal("Kept channel (1/1)", nodeOf(form, subscription).Text);
			form.Close();
		}

		[Fact]
		public void selectingAnEntryShowsItAndMarksTheEntryViewedBeforeAsRead()
		{
			TestSupport.freshInstall();
			FeedExpressMainForm form = start();
			Subscription subscription = subscribe(form, "read", "Reading", "First", "Second");
			TreeNode node = nodeOf(form, subscription);
			TestSupport.field<TreeView>(form, "SubscriptionTree").SelectedNode = node;
			ListView list = TestSupport.field<ListView>(form, "feedView");
			Assert.Equal(2, list.Items.Count);
			Assert.Equal("news", list.Items[0].SubItems[2].Text);

			list.Items[0].Selected = true;
			string subject = list.Items[0].SubItems[1].Text;
			Assert.Equal(subject, TestSupport.field<Label>(form, "subjectLabel").Text);
			Assert.Equal("Reading", TestSupport.field<Label>(form, "subscriptionLabel").Text);
			// The browser control's first child is the read-only text box that its document writes
			// into, so its Text is the HTML the form wrote.
			TextBox pane = (TextBox)TestSupport.field<Control>(form, "webBrowser").Controls[0];
			// The page arrives through the message loop after navigating, so the test pumps until
			// the entry's text appears.
			TestSupport.pumpUntil(() => pane.Text.IndexOf("About " + subject) != -1);

			list.Items[0].Selected = false;
			list.Items[1].Selected = true;
			// Moving to the second entry marks the first one read: 2 unread drops to 1, shown as
			// Reading (1/2).
			Assert.Equal("Reading (1/2)", node.Text);

			// An entry's scripts and event attributes don't reach the pane; its markup does.
			TreeNode active = nodeOf(form, subscribe(form, "active", "Active", "Script &lt;script&gt;alert(1)&lt;/script&gt;&lt;b onclick=&quot;alert(2)&quot;&gt;bold&lt;/b&gt;"));
			TestSupport.field<TreeView>(form, "SubscriptionTree").SelectedNode = active;
			list.Items[0].Selected = true;
			TestSupport.pumpUntil(() => pane.Text.IndexOf("About Script") != -1);
			// The b element survives without its onclick, and no alert call from either script
			// remains.
			Assert.Contains("<b>bold</b>", pane.Text);
			Assert.DoesNotContain("alert", pane.Text);

			// The root shows no entry, and its blank page stays blank.
			TestSupport.field<TreeView>(form, "SubscriptionTree").SelectedNode = node.Parent;
			// The handler is called directly while the root is selected, which must leave the pane
			// empty.
			TestSupport.call(form, "webBrowser_DocumentComplete", TestSupport.field<Control>(form, "webBrowser"), new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent());
			Assert.Equal("", pane.Text);
			form.Close();
		}

		[Fact]
		public void markReadAndUnreadUpdateTheEntriesAndTheUnreadCounts()
		{
			TestSupport.freshInstall();
			FeedExpressMainForm form = start();
			TreeNode first = nodeOf(form, subscribe(form, "mark1", "First", "One", "Two"));
			TreeNode second = nodeOf(form, subscribe(form, "mark2", "Second", "Three"));
			TreeView tree = TestSupport.field<TreeView>(form, "SubscriptionTree");
			tree.SelectedNode = first;
			TestSupport.field<ListView>(form, "feedView").Items[0].Selected = true;

			// Only the selected entry is marked: First goes from 2 unread to 1.
			TestSupport.click(form, "feedViewMarkFeedAsRead_Click");
			Assert.Equal("First (1/2)", first.Text);
			// With First selected, marking all reaches only its entries, so 1 unread drops to 0.
			TestSupport.click(form, "mainMenuMarkAllSubcriptionFeedsAsRead_Click");
			Assert.Equal("First (0/2)", first.Text);
			tree.SelectedNode = tree.Nodes[0];
			// With the root selected, marking all reaches every subscription, so Second drops from
			// 1 unread to 0.
			TestSupport.click(form, "mainMenuMarkAllSubcriptionFeedsAsRead_Click");
			Assert.Equal("Second (0/1)", second.Text);
			// Marking all as unread from the root restores every count: 2/2 and 1/1.
			TestSupport.click(form, "treeMenuMarkAllsubscriptionFeedsAsUnread_Click");
			Assert.Equal("First (2/2)", first.Text);
			Assert.Equal("Second (1/1)", second.Text);
			form.Close();
		}

		[Fact]
		public void deleteRemovesTheSubscriptionItsNodeAndItsCachedEntries()
		{
			TestSupport.freshInstall();
			FeedExpressMainForm form = start();
			Subscription subscription = subscribe(form, "delete", "Deleted", "Gone");
			TestSupport.field<TreeView>(form, "SubscriptionTree").SelectedNode = nodeOf(form, subscription);

			// Deleting must remove the subscription from the manager, its node from the tree and
			// its entries from the cache.
			TestSupport.click(form, "mainMenuDeleteSubscription_Click");
			Assert.False(TestSupport.field<SubscriptionManager>(form, "manager").hasSubscription(subscription.url));
			Assert.Null(nodeOf(form, subscription));
			Assert.Equal(0, CacheFactory.getInstance().getCacheHandler().getAll(subscription).Count);
			form.Close();
		}

		[Fact]
		public void aFailedRefreshIsListedAndShowsTheErrorsWindowOnlyWhileTheSettingIsOn()
		{
			TestSupport.freshInstall();
			FeedExpressMainForm form = start();
			RefreshErrorForm errors = TestSupport.field<RefreshErrorForm>(form, "statusForm");
			ListView errorList = TestSupport.field<ListView>(errors, "errorListView");
			// This link can't be fetched, so every refresh of it fails.
			Subscription subscription = SubscriptionFactory.getInstance().createIsolatedSubscription(TestSupport.LINK + "unreachable.xml");
			subscription.channelInformation.title = "Unreachable";
			// With the setting off, the failure is listed but the window stays hidden.
			TestSupport.field<ApplicationConfiguration>(form, "appConfig").showErrorScreenOnError = false;
			// Showing the new subscription refreshes it, as it has no entries yet.
			TestSupport.field<SubscriptionManager>(form, "manager").addSubscription(subscription);
			TestSupport.pumpUntil(() => errorList.Items.Count == 1);
			Assert.False(errors.Visible);
			Assert.Equal("Unreachable", errorList.Items[0].SubItems[1].Text);

			TestSupport.field<ApplicationConfiguration>(form, "appConfig").showErrorScreenOnError = true;
			// Refreshing all with the setting on adds a second row and shows the window.
			TestSupport.click(form, "mainMenuRefreshAllSubscriptions_Click");
			TestSupport.pumpUntil(() => errorList.Items.Count == 2);
			Assert.True(errors.Visible);

			// A subscription deleted before the window handles its failure is still listed.
			System.Threading.ManualResetEvent failed = new System.Threading.ManualResetEvent(false);
			// The event may be raised on another thread, so a ManualResetEvent carries the signal
			// to the test thread, which waits up to 20000 ms.
			TestSupport.field<SubscriptionManager>(form, "manager").RefreshFailed += delegate { failed.Set(); };
			TestSupport.click(form, "mainMenuRefreshAllSubscriptions_Click");
			Assert.True(failed.WaitOne(20000));
			TestSupport.field<TreeView>(form, "SubscriptionTree").SelectedNode = nodeOf(form, subscription);
			// WaitOne doesn't pump messages, so the deletion happens before the window handles the
			// failure; pumping afterwards must still give a third row.
			TestSupport.click(form, "mainMenuDeleteSubscription_Click");
			TestSupport.pumpUntil(() => errorList.Items.Count == 3);
			form.Close();
		}

		[Fact]
		public void aSavedProxyTimeoutAndWindowsStartReachTheNextStart()
		{
			TestSupport.freshInstall();
			// Next's upper bound is exclusive, so the port falls in 30000 to 39999; a random
			// choice lowers the chance of clashing with a port already in use.
			int port = new Random().Next(30000, 40000);
			byte[] feed = TestSupport.servedFeed("proxied");
			string login = "Basic " + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes("reader:secret"));
			// A request to the proxy names the whole URL; one to this host itself names its path.
			System.Net.HttpListener proxy = TestSupport.serve(port, delegate(System.Net.HttpListenerContext context)
			{
				// A request sent straight to this host carries only a path and is served. A
				// proxied request carries the full URL and is served only with Basic credentials
				// built from the configured user name and password.
				if(context.Request.RawUrl.StartsWith("/") || context.Request.Headers["Proxy-Authorization"] == login)
					TestSupport.send(context, feed);
				else
				{
					// Anything else gets 407 with a Basic challenge, so the client must answer
					// with the proxy credentials to get the feed.
					context.Response.StatusCode = 407;
					context.Response.AddHeader("Proxy-Authenticate", "Basic realm=\"proxy\"");
					context.Response.Close();
				}
			});
			ApplicationConfiguration config = new ApplicationConfiguration();
			config.refreshAllOnStartup = false;
			config.startOnWindowsStartup = true;
			config.connectionConfig.connectionTimeout = 5000;
			config.connectionConfig.useProxy = true;
			config.connectionConfig.proxyConfig.address = "127.0.0.1";
			config.connectionConfig.proxyConfig.port = port;
			config.connectionConfig.proxyConfig.userName = "reader";
			config.connectionConfig.proxyConfig.password = "secret";
			config.connectionConfig.proxyConfig.bypassList = "bypassed\\.example";
			// The configuration is saved before start, so the form must read it back and hand the
			// time-out and proxy settings to XmlUtils.
			ApplicationConfigurationFactory.saveConfiguration(config);
			try
			{
				FeedExpressMainForm form = start();
				Assert.Equal(5000, XmlUtils.timeOutMilliseconds);
				// The proxy address is built from the saved address and port.
				Assert.Equal(new Uri("http://127.0.0.1:" + port + "/"), XmlUtils.webProxySetting.Address);
				// feeds.example isn't in the bypass list, so this load goes through the proxy,
				// which answers with the feed titled Served.
				Assert.Equal("Served", XmlUtils.loadXml(new Uri("http://feeds.example/feed.xml")).SelectSingleNode("//channel/title").InnerText);
				// Local addresses and those of the bypass list bypass the proxy.
				Assert.True(XmlUtils.webProxySetting.IsBypassed(new Uri("http://bypassed.example/feed.xml")));
				// The loopback address bypasses the proxy, so this request reaches the listener
				// directly, with a path.
				Assert.Equal("Served", XmlUtils.loadXml(new Uri("http://127.0.0.1:" + port + "/feed.xml")).SelectSingleNode("//channel/title").InnerText);
				// The value named FeedExpress under the Run key holds the executable path, which
				// starts the program with Windows.
				RegistryKey run = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run");
				Assert.Equal(Application.ExecutablePath, run.GetValue("FeedExpress"));
				form.Close();
			}
			finally
			{
				// The XmlUtils settings are static and the Run entry lives in the registry; both
				// outlive the form, so they are reset here to keep them out of other tests.
				proxy.Close();
				XmlUtils.useProxy = false;
				XmlUtils.proxyCredentials = null;
				XmlUtils.timeOutMilliseconds = 60000;
				RegistryUtil.removeProgramFromRun("FeedExpress");
			}
		}
	}
}
