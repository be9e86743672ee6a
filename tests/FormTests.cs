/*
 * Tests the dialogs that the main form opens. Each test shows a dialog, sets its controls through
 * their field names, clicks its buttons with PerformClick, and then checks the dialog's results
 * and the objects it was given. The add-subscription wizard reads a feed written by
 * TestSupport.writeFeed and is checked on success, on an unreadable link and on URLs it must
 * refuse. The properties and configuration dialogs are checked to apply edits only on OK, and the
 * refresh-error and about windows for their content and closing. Each test makes its own forms and
 * closes or disposes them at the end.
 */
using System;
using System.IO;
using System.Windows.Forms;
using FeedExpress;
using FeedExpress.UI;
using Xunit;

namespace FeedExpress.Tests
{
	/// <summary>
	/// The dialogs that the main form opens, driven through their own controls.
	/// </summary>
	public class FormTests
	{
		/// <summary>
		/// Shows the wizard before typing, so that clicking Next acts as it would for a user; the
		/// caller gets the form on whatever page that click left it.
		/// </summary>
		private static AddSubscriptionForm openWizard(SubscriptionManager manager, string url)
		{
			AddSubscriptionForm form = new AddSubscriptionForm();
			form.subscriptionManager = manager;
			form.Show();
			TestSupport.field<TextBox>(form, "urlTextBox").Text = url;
			TestSupport.field<Button>(form, "nextButton").PerformClick();
			return form;
		}

		[Fact]
		public void addSubscriptionWizardReadsTheChannelOfTheFeed()
		{
			string url = TestSupport.writeFeed("wizard", "2.0", "Wizard channel", "Entry");
			AddSubscriptionForm form = openWizard(SubscriptionFactory.getInstance().createManager(), url);
			Button finish = TestSupport.field<Button>(form, "finishButton");
			// Reading the feed finishes later, so messages are pumped until Finish is enabled;
			// PerformClick on a disabled button does nothing.
			TestSupport.pumpUntil(() => finish.Enabled);

			finish.PerformClick();
			// Finish must close with OK and leave a subscription built from the feed: its URL as
			// typed and its title from the feed's channel.
			Assert.Equal(DialogResult.OK, form.DialogResult);
			Assert.Equal(url, form.subscription.url);
			Assert.Equal("Wizard channel", form.subscription.channelInformation.title);
			form.Close();
		}

		[Fact]
		public void addSubscriptionWizardShowsWhyAFeedCantBeRead()
		{
			// The wizard can't read this link, so the status label ends up with the failure text
			// and Finish stays disabled.
			AddSubscriptionForm form = openWizard(SubscriptionFactory.getInstance().createManager(), TestSupport.LINK + "feed.xml");
			Label status = TestSupport.field<Label>(form, "statusLabel");
			TestSupport.pumpUntil(() => status.Text.StartsWith("The feed couldn't be read"));
			Assert.False(TestSupport.field<Button>(form, "finishButton").Enabled);

			// Back leads from the failure to page 1, where the URL can be corrected.
			TestSupport.field<Button>(form, "backButton").PerformClick();
			Assert.Equal(1, TestSupport.field<PageNavigator>(form, "mPageNavigator").currentPageNumber);
			form.Close();
		}

		[Fact]
		public void addSubscriptionWizardRefusesAnEmptyAMalformedAndAHeldUrl()
		{
			string held = TestSupport.writeFeed("held", "2.0", "Held", "Entry");
			SubscriptionManager manager = SubscriptionFactory.getInstance().createManager();
			// Adding this feed to the manager first makes its URL the duplicate case.
			manager.addSubscription(SubscriptionFactory.getInstance().createIsolatedSubscription(held));
			// A blank URL, text that isn't a URL and a URL the manager already holds are each
			// refused: the wizard stays on page 1, shows a message and builds no subscription.
			foreach(string url in new string[] {" ", "not a url", held})
			{
				AddSubscriptionForm form = openWizard(manager, url);
				Assert.Equal(1, TestSupport.field<PageNavigator>(form, "mPageNavigator").currentPageNumber);
				Assert.NotEqual("", TestSupport.field<Label>(form, "page1MessageLabel").Text);
				Assert.Null(form.subscription);
				form.Close();
			}
		}

		/// <summary>
		/// Shows the properties dialog for a subscription and types a new title, leaving OK or
		/// Cancel to the caller.
		/// </summary>
		private static SubscriptionPropertiesForm openProperties(Subscription subscription, SubscriptionManager manager, string title)
		{
			SubscriptionPropertiesForm form = new SubscriptionPropertiesForm();
			form.subscription = subscription;
			form.subscriptionManager = manager;
			form.Show();
			TestSupport.field<TextBox>(form, "titleTextBox").Text = title;
			return form;
		}

		[Fact]
		public void subscriptionPropertiesOkAppliesAndSavesTheEditsAndCancelDoesNot()
		{
			// Starts from a fresh install, so the absence of a subscription file after Cancel
			// shows that nothing was saved.
			TestSupport.freshInstall();
			SubscriptionManager manager = SubscriptionFactory.getInstance().createManager();
			Subscription subscription = SubscriptionFactory.getInstance().createIsolatedSubscription(TestSupport.writeFeed("properties", "2.0", "Properties", "Entry"));
			subscription.channelInformation.title = "Before";
			manager.addSubscription(subscription);

			SubscriptionPropertiesForm form = openProperties(subscription, manager, "Cancelled");
			TestSupport.field<Button>(form, "cancelButton").PerformClick();
			form.Close();
			// Cancel must leave the title as Before and write no subscription file.
			Assert.Equal("Before", subscription.channelInformation.title);
			Assert.False(File.Exists(SubscriptionFactory.getInstance().defaultSubscriptonFileUri.LocalPath));

			form = openProperties(subscription, manager, "After");
			TestSupport.field<TextBox>(form, "additionalInformationTextBox").Text = "In the title bar";
			// Index 2 of the period list is the Day period, as the check after OK shows.
			TestSupport.field<ComboBox>(form, "updatePeriodComboBox").SelectedIndex = 2;
			TextBox frequency = TestSupport.field<TextBox>(form, "updateFrequencyTextBox");
			// -3 is rewritten to 0 as it is typed, so a negative frequency never reaches the
			// subscription.
			frequency.Text = "-3";
			Assert.Equal("0", frequency.Text);
			frequency.Text = "3";
			TestSupport.field<Button>(form, "okButton").PerformClick();
			form.Close();

			Assert.Equal(ChannelInformation.UpdatePeriodEnum.Day, subscription.channelInformation.updatePeriod);
			Assert.Equal(3, subscription.channelInformation.updateFrequency);
			// The saved file is loaded back and looked up by URL, so the checks prove that OK both
			// applied the edits and saved them.
			Subscription saved = (Subscription)SubscriptionFactory.getInstance().loadSubscriptions(SubscriptionFactory.getInstance().defaultSubscriptonFileUri)[subscription.url];
			Assert.Equal("After", saved.channelInformation.title);
			Assert.Equal("In the title bar", saved.additionalInformation);
		}

		[Fact]
		public void refreshErrorsAreListedAndClosingOnlyHidesTheWindow()
		{
			ApplicationConfiguration configuration = new ApplicationConfiguration();
			RefreshErrorForm form = new RefreshErrorForm();
			form.applicationConfiguration = configuration;
			form.Show();
			CheckBox showOnError = TestSupport.field<CheckBox>(form, "showOnErrorCheckBox");
			// The option starts checked, and unchecking it writes false into the configuration at
			// once, with no OK step.
			Assert.True(showOnError.Checked);
			showOnError.Checked = false;
			Assert.False(configuration.showErrorScreenOnError);

			// Each error becomes one row, with the channel title in sub-item 1 and the message in
			// sub-item 2.
			form.addError("Broken channel", "Connection refused");
			ListView errors = TestSupport.field<ListView>(form, "errorListView");
			Assert.Equal("Broken channel", errors.Items[0].SubItems[1].Text);
			Assert.Equal("Connection refused", errors.Items[0].SubItems[2].Text);

			// Close only hides the window, so Show brings it back with its rows intact; Dispose is
			// what frees it at the end.
			form.Close();
			Assert.False(form.Visible);
			form.Show();
			Assert.True(form.Visible);
			TestSupport.field<Button>(form, "clearButton").PerformClick();
			Assert.Equal(0, errors.Items.Count);
			form.Dispose();
		}

		[Fact]
		public void aboutShowsTheTitleAndVersionOfTheProgram()
		{
			// The labels hold their text without the form being shown.
			AboutForm form = new AboutForm();
			Assert.Equal("FeedExpress RSS Feed Aggregator", TestSupport.field<Label>(form, "titleLabel").Text);
			Assert.Equal("Version 0.0.1.247", TestSupport.field<Label>(form, "versionLabel").Text);
			form.Dispose();
		}

		[Fact]
		public void configurationOkWritesTheControlsBackAndCancelDoesNot()
		{
			ApplicationConfiguration configuration = new ApplicationConfiguration();
			// Cancel runs first and OK second, on the same configuration. After Cancel the
			// start-up refresh option is still true, after OK it is false, and the checks after
			// the loop see only what OK wrote.
			foreach(string button in new string[] {"cancelButton", "okButton"})
			{
				ConfigurationForm form = new ConfigurationForm();
				form.applicationConfiguration = configuration;
				form.Show();
				TestSupport.field<CheckBox>(form, "refreshOnStartupCheckBox").Checked = false;
				TestSupport.field<ComboBox>(form, "newFeedSoundsComboBox").SelectedIndex = 2;
				TestSupport.field<TextBox>(form, "defaultCSSTextBox").Text = "body { margin: 0 }";
				TextBox timeout = TestSupport.field<TextBox>(form, "connectionTimeOutTextBox");
				// Text that isn't a number is put back to the value shown before: 60 for the
				// time-out, 80 for the proxy port.
				timeout.Text = "soon";
				Assert.Equal("60", timeout.Text);
				timeout.Text = "30";
				TextBox port = TestSupport.field<TextBox>(form, "proxyPortTextBox");
				port.Text = "proxy";
				Assert.Equal("80", port.Text);
				TestSupport.field<Button>(form, button).PerformClick();
				form.Close();
				Assert.Equal(button == "cancelButton", configuration.refreshAllOnStartup);
			}
			// Sound index 2 maps to the Advanced beeps.
			Assert.Equal(ApplicationConfiguration.Beeps.Advanced, configuration.playBeep);
			Assert.Equal("body { margin: 0 }", configuration.lookAndFeelConfig.browserViewConfig.browserCSSContent);
			// The time-out is typed in seconds and stored in milliseconds, so 30 becomes 30000.
			Assert.Equal(30000, configuration.connectionConfig.connectionTimeout);
		}
	}
}
