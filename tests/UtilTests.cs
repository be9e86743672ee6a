/*
 * Tests Util's URL launching, subscription import through SubscriptionFactory's save and load, and
 * ListViewColumnSorter's comparisons. The launch test puts small shell scripts named as the
 * programs first on PATH; each appends its name, argument count and first argument to a record
 * file, so the test sees which program got which URL. The import test saves one manager to a file
 * and loads it, checking the loaded subscriptions and that another manager stays unchanged.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using FeedExpress;
using FeedExpress.UI;
using Xunit;

namespace FeedExpress.Tests
{
	/// <summary>
	/// Opening URLs, importing subscriptions and sorting the list.
	/// </summary>
	public class UtilTests
	{
		[Fact]
		public void openInBrowserAndSendFeedbackHandTheUrlToTheProgramsFoundOnPath()
		{
			string folder = Path.Combine(TestSupport.folder, "path");
			string record = Path.Combine(folder, "opened.txt");
			Directory.CreateDirectory(folder);
			File.Delete(record);
			foreach(string program in new string[] {"IExplore.exe", "xdg-open"})
			{
				// Each script logs a line such as "xdg-open 1: <url>", where 1 is its argument
				// count.
				File.WriteAllText(Path.Combine(folder, program), "#!/bin/sh\necho \"" + program + " $#: $1\" >> \"" + record + "\"\n");
				// The scripts must be executable to be started from PATH.
				Process.Start("chmod", "+x \"" + Path.Combine(folder, program) + "\"").WaitForExit();
			}
			string mail = "mailto:feedback@feedexpress.example?Subject=FeedExpress (version 0.0.1.247) feedback";
			string oldPath = Environment.GetEnvironmentVariable("PATH");
			// The script folder goes in front, separated by a colon, so its programs are found
			// before any others.
			Environment.SetEnvironmentVariable("PATH", folder + ":" + oldPath);
			try
			{
				Util.showUrlInBrowser(TestSupport.LINK + "entry");
				// The program is started in its own process, so the message loop runs until its
				// line is written.
				TestSupport.pumpUntil(() => File.Exists(record) && File.ReadAllLines(record).Length == 1);
				Util.executeUrl(mail);
				TestSupport.pumpUntil(() => File.ReadAllLines(record).Length == 2);
			}
			finally
			{
				// PATH is restored even when a wait fails.
				Environment.SetEnvironmentVariable("PATH", oldPath);
			}
			// The mail address contains spaces, yet xdg-open must get it as one argument.
			Assert.Equal(new string[] {"IExplore.exe 1: " + TestSupport.LINK + "entry", "xdg-open 1: " + mail}, File.ReadAllLines(record));
		}

		[Fact]
		public void importReadsTheSubscriptionsOfAnotherFileAndTellsABadOne()
		{
			string held = TestSupport.writeFeed("importHeld", "2.0", "Held", "Entry");
			string other = TestSupport.writeFeed("importNew", "2.0", "New", "Entry");
			SubscriptionManager exporting = SubscriptionFactory.getInstance().createManager();
			foreach(string url in new string[] {held, other})
			{
				Subscription subscription = SubscriptionFactory.getInstance().createIsolatedSubscription(url);
				// Title and additional information are set here so the load can be shown to keep
				// them.
				subscription.channelInformation.title = "Imported " + url;
				subscription.additionalInformation = "From the other file";
				exporting.addSubscription(subscription);
			}
			Uri file = new Uri(Path.Combine(TestSupport.folder, "import.xml"));
			SubscriptionFactory.getInstance().saveSubscriptions(exporting, file);

			SubscriptionManager manager = SubscriptionFactory.getInstance().createManager();
			// This manager holds only the first URL before the import.
			manager.addSubscription(SubscriptionFactory.getInstance().createIsolatedSubscription(held));
			// Loading returns the subscriptions without adding them to the manager: the held URL
			// is still there, and the other isn't added.
			IDictionary imported = SubscriptionFactory.getInstance().loadSubscriptions(file);
			Assert.Equal(2, imported.Count);
			Assert.True(manager.hasSubscription(held));
			Assert.False(manager.hasSubscription(other));
			// The loaded dictionary is keyed by each subscription's URL.
			Assert.Equal("Imported " + other, ((Subscription)imported[other]).channelInformation.title);
			Assert.Equal("From the other file", ((Subscription)imported[other]).additionalInformation);

			string bad = Path.Combine(TestSupport.folder, "bad.xml");
			File.WriteAllText(bad, "not xml");
			// A file that isn't XML makes the load throw PersistenceException.
			Assert.Throws<PersistenceException>(() => SubscriptionFactory.getInstance().loadSubscriptions(new Uri(bad)));
		}

		[Fact]
		public void theDateColumnSortsAsDatesAndOtherColumnsAsText()
		{
			ListViewColumnSorter sorter = new ListViewColumnSorter();
			sorter.Order = SortOrder.Ascending;
			// As text, in month-first and day-first forms alike, January would come first.
			ListViewItem december = new ListViewItem(new string[] {new DateTime(2026, 12, 2).ToString(), "b"});
			ListViewItem january = new ListViewItem(new string[] {new DateTime(2027, 1, 1).ToString(), "a"});
			// Column 0 compares as dates, so 2 December 2026 comes before 1 January 2027.
			Assert.True(sorter.Compare(december, january) < 0);
			sorter.SortColumn = 1;
			// Column 1 compares as text, and "b" comes after "a".
			Assert.True(sorter.Compare(december, january) > 0);
			sorter.Order = SortOrder.Descending;
			// Descending order turns the text result around.
			Assert.True(sorter.Compare(december, january) < 0);
		}
	}
}
