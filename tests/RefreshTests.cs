/*
 * Drives refreshes of isolated subscriptions over feed files and a local HTTP server, and checks
 * the reader picked for each format, the entries kept in the feed manager and the cache, the
 * exception a failed refresh reports, the channel's update timer, searches across a manager and a
 * channel page's CSS. TestSupport.refresh starts each refresh and blocks until RefreshDone or
 * RefreshFailed, so every assertion after it sees a finished refresh. The tests share the
 * process-wide factories and the feeds folder.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;
using FeedExpress;
using Xunit;

namespace FeedExpress.Tests
{
	/// <summary>
	/// Refreshes through FeedManager, the readers that RssReaderFactory picks, and the feed cache.
	/// </summary>
	public class RefreshTests
	{
		/// <summary>
		/// Every subscription here comes from the process-wide factory's createIsolatedSubscription
		/// for the given URL.
		/// </summary>
		private static Subscription create(string url)
		{
			return SubscriptionFactory.getInstance().createIsolatedSubscription(url);
		}

		[Theory]
		[InlineData("0.91", typeof(Rss091Reader))]
		[InlineData("0.92", typeof(Rss092Reader))]
		[InlineData("1.0", typeof(RDFReader))]
		[InlineData("2.0", typeof(Rss20Reader))]
		[InlineData("radioland", typeof(Rss20RadioLandReader))]
		public void refreshReadsEachFormatWithItsReaderIntoTheCache(string format, Type readerType)
		{
			// An entry that repeats a link is kept once.
			string url = TestSupport.writeFeed("format" + format, format, "Channel " + format, "First entry", "Second entry", "Second entry");
			Subscription subscription = create(url);
			Assert.Null(TestSupport.refresh(subscription));

			Assert.IsType(readerType, subscription.feedManager.rssReader);
			Assert.Equal(2, CacheFactory.getInstance().getCacheHandler().getAll(subscription).Count);
			// Entries are looked up by link, built as writeFeed builds it: LINK plus the escaped
			// title, so "First entry" becomes "First%20entry".
			FeedEntry entry = (FeedEntry)subscription.feedManager.feeds[TestSupport.LINK + "First%20entry"];
			Assert.Equal("First entry", entry.title);
			Assert.Equal("About First entry", entry.description);
			// Loads the feed again and reads its channel with the reader the refresh chose;
			// writeFeed was given "Channel " plus the format as the channel title.
			ChannelInformation information = subscription.feedManager.rssReader.readInformation(XmlUtils.loadXml(new Uri(url)));
			Assert.Equal("Channel " + format, information.title);
			// The channel information of each format can be kept in a hash table.
			Assert.True(new Hashtable {{information, url}}.ContainsKey(information));
		}

		/// <summary>
		/// The same file is written twice, first with one entry and then with two, so the second
		/// refresh has exactly one new entry.
		/// </summary>
		[Fact]
		public void aSecondRefreshWithOneMoreEntryReportsNewFeedsAndTheUnreadCount()
		{
			Subscription subscription = create(TestSupport.writeFeed("grows", "2.0", "Growing", "Old entry"));
			Assert.Null(TestSupport.refresh(subscription));
			((FeedEntry)subscription.feedManager.feeds[TestSupport.LINK + "Old%20entry"]).isRead = true;
			ManualResetEvent reported = new ManualResetEvent(false);
			// The handler is attached only after the first refresh, so only the second refresh can
			// set it; the event is awaited with a 5-second limit.
			subscription.feedManager.NewFeeds += delegate { reported.Set(); };

			TestSupport.writeFeed("grows", "2.0", "Growing", "Old entry", "New entry");
			Assert.Null(TestSupport.refresh(subscription));
			Assert.True(reported.WaitOne(5000));
			Assert.Equal(2, subscription.feedManager.feeds.Count);
			// Two entries with the old one marked read leave one unread, so the read flag must
			// survive the second refresh.
			Assert.Equal(1, subscription.feedManager.getUnreadCount());
		}

		[Fact]
		public void aRefreshThatCantReadItsFeedRaisesRefreshFailedWithTheReason()
		{
			NetEventArg missing = TestSupport.refresh(create(new Uri(Path.Combine(TestSupport.folder, "missing.xml")).ToString()));
			Assert.Contains("missing.xml", missing.exception.Message);

			// LINK points at port 9 of this machine, which is closed, so the read fails with a
			// WebException.
			NetEventArg unreachable = TestSupport.refresh(create(TestSupport.LINK + "feed.xml"));
			Assert.IsType<System.Net.WebException>(unreachable.exception);

			// A page that is XML-free of any feed format makes the refresh fail with
			// NotSupportedException.
			string page = Path.Combine(TestSupport.folder, "page.html");
			File.WriteAllText(page, "<html><body>No feed here</body></html>");
			NetEventArg unknown = TestSupport.refresh(create(new Uri(page).ToString()));
			Assert.IsType<NotSupportedException>(unknown.exception);

			// A malformed address fails each refresh, the second one too.
			Subscription malformed = create("feeds.example/rss");
			Assert.IsType<UriFormatException>(TestSupport.refresh(malformed).exception);
			Assert.IsType<UriFormatException>(TestSupport.refresh(malformed).exception);
		}

		[Fact]
		public void repeatedRefreshesOfAFeedServedOverHttpAllFinish()
		{
			byte[] feed = TestSupport.servedFeed("served");
			byte[] broken = new byte[feed.Length / 2];
			Array.Copy(feed, broken, broken.Length);
			// Random.Next excludes its upper bound, so the port lies between 20000 and 29999.
			int port = new Random().Next(20000, 30000);
			HttpListener server = TestSupport.serve(port, delegate(HttpListenerContext context)
			{
				// Requests for /broken.xml get the first half of the feed's bytes, which cuts the
				// XML off and makes the refresh fail with an XmlException; any other path gets the
				// whole feed.
				TestSupport.send(context, context.Request.RawUrl == "/broken.xml" ? broken : feed);
			});
			try
			{
				// A host serves only two connections at once to one client, also after feeds that
				// can't be read.
				Subscription cut = create("http://127.0.0.1:" + port + "/broken.xml");
				// Three failed refreshes and then four good ones exceed two connections, so a
				// refresh that kept its connection open would make a later one hang until
				// TestSupport.refresh's 20-second wait fails.
				for(int refresh = 0; refresh < 3; refresh++)
					Assert.IsType<XmlException>(TestSupport.refresh(cut).exception);
				Subscription subscription = create("http://127.0.0.1:" + port + "/feed.xml");
				for(int refresh = 0; refresh < 4; refresh++)
					Assert.Null(TestSupport.refresh(subscription));
				// The served feed has the single entry "Entry", so four refreshes still hold one.
				Assert.Equal(1, subscription.feedManager.feeds.Count);
			}
			finally
			{
				// Closing the listener makes the serving thread's GetContext throw, which ends its
				// loop.
				server.Close();
			}
		}

		[Fact]
		public void loadingTheChannelInformationRunsTheTimerOnTheChannelsUpdatePeriod()
		{
			// This channel's ttl says 60 minutes.
			Subscription subscription = create(TestSupport.writeFeed("timed", "radioland", "Timed", "Entry"));
			// The handler is attached before loading starts, so the done event can't be missed.
			ManualResetEvent loaded = new ManualResetEvent(false);
			subscription.LoadChannelInformationFromUriDone += delegate { loaded.Set(); };
			subscription.loadChannelInformationFromUri();
			Assert.True(loaded.WaitOne(20000));
			// The timer is a private field, read by reflection.
			System.Timers.Timer timer = TestSupport.field<System.Timers.Timer>(subscription, "mTimer");
			Assert.True(timer.Enabled);
			// A ttl of 60 minutes is 60 * 60 * 1000 = 3,600,000 milliseconds.
			Assert.Equal(60 * 60 * 1000.0, timer.Interval);
			// Disabling the timer keeps it from firing during later tests.
			timer.Enabled = false;
		}

		[Fact]
		public void searchAllFindsEntriesByTitleAndDescriptionAcrossSubscriptionsEachTime()
		{
			SubscriptionManager manager = SubscriptionFactory.getInstance().createManager();
			foreach(Subscription subscription in new Subscription[] {
				create(TestSupport.writeFeed("searchA", "2.0", "A", "Green apple", "Banana")),
				create(TestSupport.writeFeed("searchB", "0.91", "B", "Apple pie", "Cherry"))})
			{
				Assert.Null(TestSupport.refresh(subscription));
				manager.addSubscription(subscription);
			}

			// "APPLE" matches "Green apple" in the 2.0 feed and "Apple pie" in the 0.91 feed, so
			// the search ignores case and spans both subscriptions.
			Assert.Equal(2, manager.searchAll("APPLE").feedManager.feeds.Count);
			// "about cherry" appears only in the description "About Cherry", so descriptions are
			// searched too.
			Subscription found = manager.searchAll("about cherry");
			Assert.Equal(1, found.feedManager.feeds.Count);
			// Cancel removes the results from the cache before the next search.
			CacheFactory.getInstance().getCacheHandler().remove(found);
			Assert.Equal(2, manager.searchAll("apple").feedManager.feeds.Count);
		}

		[Fact]
		public void theChannelCssComesFromTheStyleBlockOrTheStylesheetOfItsPage()
		{
			string styled = Path.Combine(TestSupport.folder, "styled.html");
			File.WriteAllText(styled, "<html><head><style type=\"text/css\">p { color: red }</style></head></html>");
			// A style block in the page comes back as it stands.
			Assert.Equal("<style type=\"text/css\">p { color: red }</style>", HTMLUtils.readChannelHTMLCSS(new Uri(styled).ToString()));

			string linked = Path.Combine(TestSupport.folder, "linked.html");
			File.WriteAllText(linked, "<html><head><link rel=\"stylesheet\" href=\"site.css\"></head></html>");
			File.WriteAllText(Path.Combine(TestSupport.folder, "site.css"), "h1 { color: blue }");
			// A linked stylesheet is read relative to the page and wrapped in a style element.
			Assert.Equal("<style type=\"text/css\">h1 { color: blue }</style>", HTMLUtils.readChannelHTMLCSS(new Uri(linked).ToString()));

			// LINK's port is closed, so reading its page fails and yields an empty string.
			Assert.Equal("", HTMLUtils.readChannelHTMLCSS(TestSupport.LINK));
		}
	}
}
