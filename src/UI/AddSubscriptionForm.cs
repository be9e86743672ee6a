/*
 * Runs a two-page wizard. Page 1 checks the typed URL, and page 2 creates a standalone
 * subscription for it and loads the feed's channel information. The page methods are public and
 * nothing in this class calls them, so moving between pages goes through the PageNavigator built
 * in the constructor. The load reports back through two events on the subscription; the handlers
 * move onto the form's thread and compare the event source with the current subscription. The
 * caller must set subscriptionManager before Next is pressed and reads subscription after a
 * DialogResult of OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using FeedExpress;

namespace FeedExpress.UI
{
	/// <summary>
	/// Wizard that takes a feed's URL (page 1) and reads its channel information (page 2). On
	/// Finish, subscription holds the new, not yet added, subscription.
	/// </summary>
	public class AddSubscriptionForm : System.Windows.Forms.Form
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Set by the caller and used only for the already-subscribed check on page 1.
		/// </summary>
		private SubscriptionManager mSubscriptionManager;
		/// <summary>
		/// Replaced on each entry to page 2, so it always refers to the latest load, and the load
		/// handlers compare their event source with it.
		/// </summary>
		private Subscription mSubscription;
		private PageNavigator mPageNavigator;
		private System.Windows.Forms.Panel buttonPanel;
		private System.Windows.Forms.Button backButton;
		private System.Windows.Forms.Button nextButton;
		private System.Windows.Forms.Button finishButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Panel page1Panel;
		private System.Windows.Forms.Label urlLabel;
		private System.Windows.Forms.TextBox urlTextBox;
		private System.Windows.Forms.Label page1MessageLabel;
		private System.Windows.Forms.Panel page2Panel;
		private System.Windows.Forms.Label statusLabel;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.TextBox titleTextBox;
		private System.Windows.Forms.Label descriptionLabel;
		private System.Windows.Forms.TextBox descriptionTextBox;
		private System.Windows.Forms.Label linkLabel;
		private System.Windows.Forms.TextBox linkTextBox;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AddSubscriptionForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Hands the navigator this form, the page count and the four wizard buttons, then
			// starts on the first page.
			mPageNavigator = new PageNavigator(this, 2, backButton, nextButton, cancelButton, finishButton);
			mPageNavigator.gotoFirstPage();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonPanel = new System.Windows.Forms.Panel();
			this.backButton = new System.Windows.Forms.Button();
			this.nextButton = new System.Windows.Forms.Button();
			this.finishButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.page1Panel = new System.Windows.Forms.Panel();
			this.urlLabel = new System.Windows.Forms.Label();
			this.urlTextBox = new System.Windows.Forms.TextBox();
			this.page1MessageLabel = new System.Windows.Forms.Label();
			this.page2Panel = new System.Windows.Forms.Panel();
			this.statusLabel = new System.Windows.Forms.Label();
			this.titleLabel = new System.Windows.Forms.Label();
			this.titleTextBox = new System.Windows.Forms.TextBox();
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.descriptionTextBox = new System.Windows.Forms.TextBox();
			this.linkLabel = new System.Windows.Forms.Label();
			this.linkTextBox = new System.Windows.Forms.TextBox();
			this.buttonPanel.SuspendLayout();
			this.page1Panel.SuspendLayout();
			this.page2Panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonPanel
			// 
			this.buttonPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.backButton,
																					  this.nextButton,
																					  this.finishButton,
																					  this.cancelButton});
			this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.buttonPanel.Location = new System.Drawing.Point(0, 192);
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new System.Drawing.Size(440, 48);
			this.buttonPanel.TabIndex = 2;
			// 
			// backButton
			// 
			this.backButton.Location = new System.Drawing.Point(176, 12);
			this.backButton.Name = "backButton";
			this.backButton.Size = new System.Drawing.Size(75, 26);
			this.backButton.TabIndex = 0;
			this.backButton.Text = "< &Back";
			this.backButton.Click += new System.EventHandler(this.backButton_Click);
			// 
			// nextButton
			// 
			this.nextButton.Location = new System.Drawing.Point(256, 12);
			this.nextButton.Name = "nextButton";
			this.nextButton.Size = new System.Drawing.Size(75, 26);
			this.nextButton.TabIndex = 1;
			this.nextButton.Text = "&Next >";
			this.nextButton.Click += new System.EventHandler(this.nextButton_Click);
			// 
			// finishButton
			// 
			this.finishButton.Location = new System.Drawing.Point(256, 12);
			this.finishButton.Name = "finishButton";
			this.finishButton.Size = new System.Drawing.Size(75, 26);
			this.finishButton.TabIndex = 2;
			this.finishButton.Text = "&Finish";
			this.finishButton.Click += new System.EventHandler(this.finishButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(352, 12);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 26);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			// 
			// page1Panel
			// 
			this.page1Panel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.urlLabel,
																					 this.urlTextBox,
																					 this.page1MessageLabel});
			this.page1Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.page1Panel.Name = "page1Panel";
			this.page1Panel.Size = new System.Drawing.Size(440, 192);
			this.page1Panel.TabIndex = 0;
			// 
			// urlLabel
			// 
			this.urlLabel.AutoSize = true;
			this.urlLabel.Location = new System.Drawing.Point(16, 16);
			this.urlLabel.Name = "urlLabel";
			this.urlLabel.Size = new System.Drawing.Size(170, 14);
			this.urlLabel.TabIndex = 0;
			this.urlLabel.Text = "Enter the &URL of the feed:";
			// 
			// urlTextBox
			// 
			this.urlTextBox.Location = new System.Drawing.Point(16, 40);
			this.urlTextBox.Name = "urlTextBox";
			this.urlTextBox.Size = new System.Drawing.Size(408, 21);
			this.urlTextBox.TabIndex = 1;
			this.urlTextBox.Text = "";
			// 
			// page1MessageLabel
			// 
			this.page1MessageLabel.ForeColor = System.Drawing.Color.Red;
			this.page1MessageLabel.Location = new System.Drawing.Point(16, 72);
			this.page1MessageLabel.Name = "page1MessageLabel";
			this.page1MessageLabel.Size = new System.Drawing.Size(408, 48);
			this.page1MessageLabel.TabIndex = 2;
			// 
			// page2Panel
			// 
			this.page2Panel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this.statusLabel,
																					 this.titleLabel,
																					 this.titleTextBox,
																					 this.descriptionLabel,
																					 this.descriptionTextBox,
																					 this.linkLabel,
																					 this.linkTextBox});
			this.page2Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.page2Panel.Name = "page2Panel";
			this.page2Panel.Size = new System.Drawing.Size(440, 192);
			this.page2Panel.TabIndex = 1;
			this.page2Panel.Visible = false;
			// 
			// statusLabel
			// 
			this.statusLabel.Location = new System.Drawing.Point(16, 12);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(408, 40);
			this.statusLabel.TabIndex = 0;
			// 
			// titleLabel
			// 
			this.titleLabel.AutoSize = true;
			this.titleLabel.Location = new System.Drawing.Point(16, 60);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(30, 14);
			this.titleLabel.TabIndex = 1;
			this.titleLabel.Text = "Title:";
			// 
			// titleTextBox
			// 
			this.titleTextBox.Location = new System.Drawing.Point(104, 56);
			this.titleTextBox.Name = "titleTextBox";
			this.titleTextBox.ReadOnly = true;
			this.titleTextBox.Size = new System.Drawing.Size(320, 21);
			this.titleTextBox.TabIndex = 2;
			this.titleTextBox.Text = "";
			// 
			// descriptionLabel
			// 
			this.descriptionLabel.AutoSize = true;
			this.descriptionLabel.Location = new System.Drawing.Point(16, 88);
			this.descriptionLabel.Name = "descriptionLabel";
			this.descriptionLabel.Size = new System.Drawing.Size(64, 14);
			this.descriptionLabel.TabIndex = 3;
			this.descriptionLabel.Text = "Description:";
			// 
			// descriptionTextBox
			// 
			this.descriptionTextBox.Location = new System.Drawing.Point(104, 84);
			this.descriptionTextBox.Multiline = true;
			this.descriptionTextBox.Name = "descriptionTextBox";
			this.descriptionTextBox.ReadOnly = true;
			this.descriptionTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.descriptionTextBox.Size = new System.Drawing.Size(320, 64);
			this.descriptionTextBox.TabIndex = 4;
			this.descriptionTextBox.Text = "";
			// 
			// linkLabel
			// 
			this.linkLabel.AutoSize = true;
			this.linkLabel.Location = new System.Drawing.Point(16, 160);
			this.linkLabel.Name = "linkLabel";
			this.linkLabel.Size = new System.Drawing.Size(28, 14);
			this.linkLabel.TabIndex = 5;
			this.linkLabel.Text = "Link:";
			// 
			// linkTextBox
			// 
			this.linkTextBox.Location = new System.Drawing.Point(104, 156);
			this.linkTextBox.Name = "linkTextBox";
			this.linkTextBox.ReadOnly = true;
			this.linkTextBox.Size = new System.Drawing.Size(320, 21);
			this.linkTextBox.TabIndex = 6;
			this.linkTextBox.Text = "";
			// 
			// AddSubscriptionForm
			// 
			this.AcceptButton = this.nextButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(440, 240);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.page2Panel,
																		  this.page1Panel,
																		  this.buttonPanel});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddSubscriptionForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add Subscription";
			this.Closed += new System.EventHandler(this.AddSubscriptionForm_Closed);
			this.buttonPanel.ResumeLayout(false);
			this.page1Panel.ResumeLayout(false);
			this.page2Panel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region pages
		/// <summary>
		/// Takes the feed's URL.
		/// </summary>
		public void page1()
		{
			page2Panel.Visible = false;
			page1Panel.Visible = true;
			urlTextBox.Focus();
		}

		/// <summary>
		/// Reads the channel information of the URL from page 1. Finish is enabled once it is read.
		/// </summary>
		public void page2()
		{
			page1Panel.Visible = false;
			page2Panel.Visible = true;
			// Finish stays off until OnLoadChannelInformationFromUriDone runs for this load, so an
			// earlier result can't be finished under a new URL.
			finishButton.Enabled = false;
			// Clears values from an earlier visit so they don't show while the new feed is read.
			titleTextBox.Text = "";
			descriptionTextBox.Text = "";
			linkTextBox.Text = "";
			statusLabel.Text = "Reading the channel information of " + urlTextBox.Text.Trim() + "...";

			// A new subscription is made on every entry to page 2. For example, Back and then Next
			// makes a second one; the first keeps its handlers, but its events fail the source
			// check.
			mSubscription = SubscriptionFactory.getInstance().createIsolatedSubscription(urlTextBox.Text.Trim());
			// Handlers are attached before the load starts, so a load that ends at once is still
			// reported.
			mSubscription.LoadChannelInformationFromUriDone += new EventHandler(OnLoadChannelInformationFromUriDone);
			mSubscription.LoadChannelInformationFailed += new EventHandler(OnLoadChannelInformationFailed);
			mSubscription.loadChannelInformationFromUri();
		}
		#endregion

		/// <summary>
		/// Page 1 is left only for a well-formed URL that isn't subscribed already.
		/// </summary>
		private void nextButton_Click(object sender, System.EventArgs e)
		{
			string url = urlTextBox.Text.Trim();
			Uri uri;
			// Checks run in order: empty, not an absolute URI, already subscribed. The first that
			// applies sets the message and the wizard stays on page 1. The duplicate check uses
			// the trimmed text.
			if(url == "")
				page1MessageLabel.Text = "Please enter the URL of the feed.";
			else if(!Uri.TryCreate(url, UriKind.Absolute, out uri))
				page1MessageLabel.Text = "\"" + url + "\" isn't a valid URL.";
			else if(subscriptionManager.hasSubscription(url))
				page1MessageLabel.Text = "You already subscribe to " + url + ".";
			else
			{
				// Clears an earlier error so it is gone if the user comes Back.
				page1MessageLabel.Text = "";
				mPageNavigator.gotoNextPage();
			}
		}

		private void backButton_Click(object sender, System.EventArgs e)
		{
			mPageNavigator.gotoPreviousPage();
		}

		private void finishButton_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult closes the modal dialog; the subscription is not added anywhere
			// here.
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// A closed wizard no longer listens to a load that is still running.
		/// </summary>
		private void AddSubscriptionForm_Closed(object sender, System.EventArgs e)
		{
			// Null when the user never reached page 2.
			if(mSubscription != null)
			{
				// Removing a new delegate for the same method and target unhooks the one added in
				// page2, because delegates compare equal by method and target.
				mSubscription.LoadChannelInformationFromUriDone -= new EventHandler(OnLoadChannelInformationFromUriDone);
				mSubscription.LoadChannelInformationFailed -= new EventHandler(OnLoadChannelInformationFailed);
			}
		}

		/// <summary>
		/// Raised on the loading thread; runs again on the form's thread. A load started before
		/// the user went back is ignored.
		/// </summary>
		private void OnLoadChannelInformationFromUriDone(object source, EventArgs args)
		{
			if(InvokeRequired)
			{
				// BeginInvoke queues the same call on the form's thread without blocking the
				// loading thread; there InvokeRequired is false and the body runs.
				BeginInvoke(new EventHandler(OnLoadChannelInformationFromUriDone), new object[] {source, args});
				return;
			}
			if(source != mSubscription)
				return;
			ChannelInformation information = mSubscription.channelInformation;
			statusLabel.Text = "The feed was read. Press Finish to subscribe to it.";
			titleTextBox.Text = information.title;
			descriptionTextBox.Text = information.description;
			linkTextBox.Text = information.link;
			finishButton.Enabled = true;
		}

		private void OnLoadChannelInformationFailed(object source, EventArgs args)
		{
			if(InvokeRequired)
			{
				BeginInvoke(new EventHandler(OnLoadChannelInformationFailed), new object[] {source, args});
				return;
			}
			if(source != mSubscription)
				return;
			// The failure event's args must be a NetEventArg that carries the exception. Finish
			// stays disabled, as page2 turned it off.
			log.Info("Failed to read channel information of " + mSubscription.url, ((NetEventArg)args).exception);
			statusLabel.Text = "The feed couldn't be read: " + ((NetEventArg)args).exception.Message + "\r\nPress Back to change the URL.";
		}

		public SubscriptionManager subscriptionManager
		{
			get { return mSubscriptionManager; }
			set { mSubscriptionManager = value; }
		}

		/// <summary>
		/// Read-only. Null until page 2 has been shown, then the subscription from the latest
		/// visit.
		/// </summary>
		public Subscription subscription
		{
			get { return mSubscription; }
		}
	}
}
