using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using FeedExpress;
using Xunit;

// The program's factories are process-wide singletons over one set of files, and its forms
// share one display: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FeedExpress.Tests
{
	/// <summary>
	/// Feed files, waits and access to the forms' designer fields for the tests.
	/// </summary>
	internal static class TestSupport
	{
		/// <summary>
		/// Channel and entry links point at a closed port of this machine, so reading a channel's
		/// CSS fails at once.
		/// </summary>
		internal const string LINK = "http://127.0.0.1:9/";

		internal static string folder
		{
			get
			{
				string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "feeds");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Writes a feed of the given format ("0.91", "0.92", "1.0", "2.0" or "radioland") and
		/// returns its file URI. Each entry's description is "About " and its title.
		/// </summary>
		internal static string writeFeed(string name, string format, string title, params string[] entries)
		{
			StringBuilder items = new StringBuilder();
			foreach(string entry in entries)
			{
				string link = LINK + Uri.EscapeDataString(entry);
				string item = "<title>" + entry + "</title><link>" + link + "</link><description>About " + entry + "</description>";
				if(format == "1.0")
					items.Append("<item rdf:about=\"" + link + "\">" + item + "<dc:date>2026-12-01T10:00:00Z</dc:date><dc:subject>news</dc:subject></item>");
				else if(format == "2.0")
					items.Append("<item>" + item + "<dc:date>2026-12-01T10:00:00Z</dc:date><dc:subject>news</dc:subject><guid isPermaLink=\"true\">" + link + "</guid></item>");
				else if(format == "radioland")
					items.Append("<item>" + item + "<pubDate>Tue, 01 Dec 2026 10:00:00 GMT</pubDate><guid>" + link + "</guid></item>");
				else
					items.Append("<item>" + item + "</item>");
			}
			string channel = "<title>" + title + "</title><link>" + LINK + "</link><description>Channel " + title + "</description>";
			string xml;
			if(format == "1.0")
				xml = "<rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\" xmlns=\"http://purl.org/rss/1.0/\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\">"
					+ "<channel rdf:about=\"" + LINK + "\">" + channel + "</channel>" + items + "</rdf:RDF>";
			else if(format == "radioland")
				xml = "<rss version=\"2.0\"><channel>" + channel + "<managingEditor>editor@example.org</managingEditor><webMaster>web@example.org</webMaster><ttl>60</ttl>" + items + "</channel></rss>";
			else
				xml = "<rss version=\"" + format + "\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\"><channel>" + channel + items + "</channel></rss>";
			string path = Path.Combine(folder, name + ".xml");
			File.WriteAllText(path, xml);
			return new Uri(path).ToString();
		}

		/// <summary>
		/// Answers every request to the port, on a thread of its own, until the server is closed.
		/// </summary>
		internal static HttpListener serve(int port, Action<HttpListenerContext> answer)
		{
			HttpListener server = new HttpListener();
			server.Prefixes.Add("http://*:" + port + "/");
			server.Start();
			new Thread(delegate()
			{
				try
				{
					while(true)
						answer(server.GetContext());
				}
				catch(Exception)
				{}
			}).Start();
			return server;
		}

		/// <summary>
		/// The feed file's text with a line break after it, which the XML reader leaves unread.
		/// </summary>
		internal static byte[] servedFeed(string name)
		{
			return Encoding.UTF8.GetBytes(File.ReadAllText(new Uri(writeFeed(name, "2.0", "Served", "Entry")).LocalPath) + "\n");
		}

		internal static void send(HttpListenerContext context, byte[] body)
		{
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		/// <summary>
		/// Refreshes the subscription and waits for its end; returns the failure, or null.
		/// </summary>
		internal static NetEventArg refresh(Subscription subscription)
		{
			NetEventArg failure = null;
			ManualResetEvent done = new ManualResetEvent(false);
			EventHandler onDone = delegate { done.Set(); };
			EventHandler onFailed = delegate(object source, EventArgs args) { failure = (NetEventArg)args; done.Set(); };
			subscription.feedManager.RefreshDone += onDone;
			subscription.feedManager.RefreshFailed += onFailed;
			subscription.feedManager.refreshFeeds();
			Assert.True(done.WaitOne(20000), "refresh of " + subscription.url + " didn't end");
			subscription.feedManager.RefreshDone -= onDone;
			subscription.feedManager.RefreshFailed -= onFailed;
			return failure;
		}

		/// <summary>
		/// Runs the form's message loop until the condition holds.
		/// </summary>
		internal static void pumpUntil(Func<bool> condition)
		{
			DateTime end = DateTime.Now.AddSeconds(20);
			while(!condition() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			Assert.True(condition(), "condition not met in time");
		}

		internal static T field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		internal static object call(object owner, string name, params object[] arguments)
		{
			foreach(MethodInfo method in owner.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance))
				if(method.Name == name && method.GetParameters().Length == arguments.Length)
					return method.Invoke(owner, arguments);
			throw new MissingMethodException(owner.GetType().Name, name);
		}

		/// <summary>
		/// Clicks a menu item or button handler by its name, as a click of the user would.
		/// </summary>
		internal static void click(object form, string handler)
		{
			call(form, handler, form, EventArgs.Empty);
		}

		/// <summary>
		/// Removes the files that a run of the program leaves, as on a fresh install.
		/// </summary>
		internal static void freshInstall()
		{
			foreach(string name in new string[] {"FeedExpress.cfg", "Subscriptions.xml", "FeedCache.dat"})
				File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name));
		}
	}
}
