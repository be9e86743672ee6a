/*
 * A dialog that edits one subscription. Assigning subscription copies the subscription and its
 * channel information into the controls, and OK copies the editable fields back and has the
 * manager save the subscriptions to their default storage. Only title, additional information,
 * update frequency and update period can be edited; the other boxes are read-only with TabStop
 * off. The subscription must be assigned before the form is shown, because only its setter fills
 * the controls, and subscriptionManager must be set before OK is pressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using FeedExpress;

namespace FeedExpress.UI
{
	/// <summary>
	/// Shows a subscription and edits its title, additional information and update settings. The
	/// url and the channel information read from the feed are read only.
	/// </summary>
	public class SubscriptionPropertiesForm : System.Windows.Forms.Form
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		private Subscription mSubscription;
		private SubscriptionManager mSubscriptionManager;
		private System.Windows.Forms.Panel buttonPanel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Label urlLabel;
		private System.Windows.Forms.TextBox urlTextBox;
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.TextBox titleTextBox;
		private System.Windows.Forms.Label additionalInformationLabel;
		private System.Windows.Forms.TextBox additionalInformationTextBox;
		private System.Windows.Forms.Label updateLabel;
		private System.Windows.Forms.TextBox updateFrequencyTextBox;
		private System.Windows.Forms.ComboBox updatePeriodComboBox;
		private System.Windows.Forms.Label updateHintLabel;
		private System.Windows.Forms.GroupBox channelGroupBox;
		private System.Windows.Forms.Label descriptionLabel;
		private System.Windows.Forms.TextBox descriptionTextBox;
		private System.Windows.Forms.Label linkLabel;
		private System.Windows.Forms.TextBox linkTextBox;
		private System.Windows.Forms.Label languageLabel;
		private System.Windows.Forms.TextBox languageTextBox;
		private System.Windows.Forms.Label creatorLabel;
		private System.Windows.Forms.TextBox creatorTextBox;
		private System.Windows.Forms.Label rightsLabel;
		private System.Windows.Forms.TextBox rightsTextBox;
		private System.Windows.Forms.Label dateLabel;
		private System.Windows.Forms.TextBox dateTextBox;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SubscriptionPropertiesForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			this.okButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.urlLabel = new System.Windows.Forms.Label();
			this.urlTextBox = new System.Windows.Forms.TextBox();
			this.titleLabel = new System.Windows.Forms.Label();
			this.titleTextBox = new System.Windows.Forms.TextBox();
			this.additionalInformationLabel = new System.Windows.Forms.Label();
			this.additionalInformationTextBox = new System.Windows.Forms.TextBox();
			this.updateLabel = new System.Windows.Forms.Label();
			this.updateFrequencyTextBox = new System.Windows.Forms.TextBox();
			this.updatePeriodComboBox = new System.Windows.Forms.ComboBox();
			this.updateHintLabel = new System.Windows.Forms.Label();
			this.channelGroupBox = new System.Windows.Forms.GroupBox();
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.descriptionTextBox = new System.Windows.Forms.TextBox();
			this.linkLabel = new System.Windows.Forms.Label();
			this.linkTextBox = new System.Windows.Forms.TextBox();
			this.languageLabel = new System.Windows.Forms.Label();
			this.languageTextBox = new System.Windows.Forms.TextBox();
			this.creatorLabel = new System.Windows.Forms.Label();
			this.creatorTextBox = new System.Windows.Forms.TextBox();
			this.rightsLabel = new System.Windows.Forms.Label();
			this.rightsTextBox = new System.Windows.Forms.TextBox();
			this.dateLabel = new System.Windows.Forms.Label();
			this.dateTextBox = new System.Windows.Forms.TextBox();
			this.buttonPanel.SuspendLayout();
			this.channelGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonPanel
			// 
			this.buttonPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.okButton,
																					  this.cancelButton});
			this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.buttonPanel.Location = new System.Drawing.Point(0, 376);
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new System.Drawing.Size(448, 48);
			this.buttonPanel.TabIndex = 6;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(280, 12);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 26);
			this.okButton.TabIndex = 0;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(360, 12);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 26);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.Text = "Cancel";
			// 
			// urlLabel
			// 
			this.urlLabel.AutoSize = true;
			this.urlLabel.Location = new System.Drawing.Point(16, 20);
			this.urlLabel.Name = "urlLabel";
			this.urlLabel.Size = new System.Drawing.Size(26, 14);
			this.urlLabel.TabIndex = 0;
			this.urlLabel.Text = "URL:";
			// 
			// urlTextBox
			// 
			this.urlTextBox.Location = new System.Drawing.Point(136, 16);
			this.urlTextBox.Name = "urlTextBox";
			this.urlTextBox.ReadOnly = true;
			this.urlTextBox.Size = new System.Drawing.Size(296, 21);
			this.urlTextBox.TabIndex = 0;
			this.urlTextBox.TabStop = false;
			this.urlTextBox.Text = "";
			// 
			// titleLabel
			// 
			this.titleLabel.AutoSize = true;
			this.titleLabel.Location = new System.Drawing.Point(16, 48);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(30, 14);
			this.titleLabel.TabIndex = 0;
			this.titleLabel.Text = "&Title:";
			// 
			// titleTextBox
			// 
			this.titleTextBox.Location = new System.Drawing.Point(136, 44);
			this.titleTextBox.Name = "titleTextBox";
			this.titleTextBox.Size = new System.Drawing.Size(296, 21);
			this.titleTextBox.TabIndex = 1;
			this.titleTextBox.Text = "";
			// 
			// additionalInformationLabel
			// 
			this.additionalInformationLabel.AutoSize = true;
			this.additionalInformationLabel.Location = new System.Drawing.Point(16, 76);
			this.additionalInformationLabel.Name = "additionalInformationLabel";
			this.additionalInformationLabel.Size = new System.Drawing.Size(112, 14);
			this.additionalInformationLabel.TabIndex = 0;
			this.additionalInformationLabel.Text = "&Additional information:";
			// 
			// additionalInformationTextBox
			// 
			this.additionalInformationTextBox.Location = new System.Drawing.Point(136, 72);
			this.additionalInformationTextBox.Name = "additionalInformationTextBox";
			this.additionalInformationTextBox.Size = new System.Drawing.Size(296, 21);
			this.additionalInformationTextBox.TabIndex = 2;
			this.additionalInformationTextBox.Text = "";
			// 
			// updateLabel
			// 
			this.updateLabel.AutoSize = true;
			this.updateLabel.Location = new System.Drawing.Point(16, 104);
			this.updateLabel.Name = "updateLabel";
			this.updateLabel.Size = new System.Drawing.Size(70, 14);
			this.updateLabel.TabIndex = 0;
			this.updateLabel.Text = "&Update every:";
			// 
			// updateFrequencyTextBox
			// 
			this.updateFrequencyTextBox.Location = new System.Drawing.Point(136, 100);
			this.updateFrequencyTextBox.Name = "updateFrequencyTextBox";
			this.updateFrequencyTextBox.Size = new System.Drawing.Size(48, 21);
			this.updateFrequencyTextBox.TabIndex = 3;
			this.updateFrequencyTextBox.Text = "";
			this.updateFrequencyTextBox.TextChanged += new System.EventHandler(this.updateFrequencyTextBox_TextChanged);
			// 
			// updatePeriodComboBox
			// 
			this.updatePeriodComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.updatePeriodComboBox.Items.AddRange(new object[] {
																	  "Minute(s)",
																	  "Hour(s)",
																	  "Day(s)",
																	  "Month(s)"});
			this.updatePeriodComboBox.Location = new System.Drawing.Point(192, 100);
			this.updatePeriodComboBox.Name = "updatePeriodComboBox";
			this.updatePeriodComboBox.Size = new System.Drawing.Size(96, 21);
			this.updatePeriodComboBox.TabIndex = 4;
			// 
			// updateHintLabel
			// 
			this.updateHintLabel.AutoSize = true;
			this.updateHintLabel.Location = new System.Drawing.Point(296, 104);
			this.updateHintLabel.Name = "updateHintLabel";
			this.updateHintLabel.Size = new System.Drawing.Size(128, 14);
			this.updateHintLabel.TabIndex = 0;
			this.updateHintLabel.Text = "(0: no automatic refresh)";
			// 
			// channelGroupBox
			// 
			this.channelGroupBox.Controls.AddRange(new System.Windows.Forms.Control[] {
																						  this.descriptionLabel,
																						  this.descriptionTextBox,
																						  this.linkLabel,
																						  this.linkTextBox,
																						  this.languageLabel,
																						  this.languageTextBox,
																						  this.creatorLabel,
																						  this.creatorTextBox,
																						  this.rightsLabel,
																						  this.rightsTextBox,
																						  this.dateLabel,
																						  this.dateTextBox});
			this.channelGroupBox.Location = new System.Drawing.Point(8, 136);
			this.channelGroupBox.Name = "channelGroupBox";
			this.channelGroupBox.Size = new System.Drawing.Size(432, 232);
			this.channelGroupBox.TabIndex = 5;
			this.channelGroupBox.TabStop = false;
			this.channelGroupBox.Text = "Channel Information";
			// 
			// descriptionLabel
			// 
			this.descriptionLabel.AutoSize = true;
			this.descriptionLabel.Location = new System.Drawing.Point(8, 24);
			this.descriptionLabel.Name = "descriptionLabel";
			this.descriptionLabel.Size = new System.Drawing.Size(64, 14);
			this.descriptionLabel.TabIndex = 0;
			this.descriptionLabel.Text = "Description:";
			// 
			// descriptionTextBox
			// 
			this.descriptionTextBox.Location = new System.Drawing.Point(128, 20);
			this.descriptionTextBox.Multiline = true;
			this.descriptionTextBox.Name = "descriptionTextBox";
			this.descriptionTextBox.ReadOnly = true;
			this.descriptionTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.descriptionTextBox.Size = new System.Drawing.Size(296, 64);
			this.descriptionTextBox.TabIndex = 0;
			this.descriptionTextBox.TabStop = false;
			this.descriptionTextBox.Text = "";
			// 
			// linkLabel
			// 
			this.linkLabel.AutoSize = true;
			this.linkLabel.Location = new System.Drawing.Point(8, 96);
			this.linkLabel.Name = "linkLabel";
			this.linkLabel.Size = new System.Drawing.Size(28, 14);
			this.linkLabel.TabIndex = 0;
			this.linkLabel.Text = "Link:";
			// 
			// linkTextBox
			// 
			this.linkTextBox.Location = new System.Drawing.Point(128, 92);
			this.linkTextBox.Name = "linkTextBox";
			this.linkTextBox.ReadOnly = true;
			this.linkTextBox.Size = new System.Drawing.Size(296, 21);
			this.linkTextBox.TabIndex = 0;
			this.linkTextBox.TabStop = false;
			this.linkTextBox.Text = "";
			// 
			// languageLabel
			// 
			this.languageLabel.AutoSize = true;
			this.languageLabel.Location = new System.Drawing.Point(8, 124);
			this.languageLabel.Name = "languageLabel";
			this.languageLabel.Size = new System.Drawing.Size(56, 14);
			this.languageLabel.TabIndex = 0;
			this.languageLabel.Text = "Language:";
			// 
			// languageTextBox
			// 
			this.languageTextBox.Location = new System.Drawing.Point(128, 120);
			this.languageTextBox.Name = "languageTextBox";
			this.languageTextBox.ReadOnly = true;
			this.languageTextBox.Size = new System.Drawing.Size(296, 21);
			this.languageTextBox.TabIndex = 0;
			this.languageTextBox.TabStop = false;
			this.languageTextBox.Text = "";
			// 
			// creatorLabel
			// 
			this.creatorLabel.AutoSize = true;
			this.creatorLabel.Location = new System.Drawing.Point(8, 152);
			this.creatorLabel.Name = "creatorLabel";
			this.creatorLabel.Size = new System.Drawing.Size(46, 14);
			this.creatorLabel.TabIndex = 0;
			this.creatorLabel.Text = "Creator:";
			// 
			// creatorTextBox
			// 
			this.creatorTextBox.Location = new System.Drawing.Point(128, 148);
			this.creatorTextBox.Name = "creatorTextBox";
			this.creatorTextBox.ReadOnly = true;
			this.creatorTextBox.Size = new System.Drawing.Size(296, 21);
			this.creatorTextBox.TabIndex = 0;
			this.creatorTextBox.TabStop = false;
			this.creatorTextBox.Text = "";
			// 
			// rightsLabel
			// 
			this.rightsLabel.AutoSize = true;
			this.rightsLabel.Location = new System.Drawing.Point(8, 180);
			this.rightsLabel.Name = "rightsLabel";
			this.rightsLabel.Size = new System.Drawing.Size(38, 14);
			this.rightsLabel.TabIndex = 0;
			this.rightsLabel.Text = "Rights:";
			// 
			// rightsTextBox
			// 
			this.rightsTextBox.Location = new System.Drawing.Point(128, 176);
			this.rightsTextBox.Name = "rightsTextBox";
			this.rightsTextBox.ReadOnly = true;
			this.rightsTextBox.Size = new System.Drawing.Size(296, 21);
			this.rightsTextBox.TabIndex = 0;
			this.rightsTextBox.TabStop = false;
			this.rightsTextBox.Text = "";
			// 
			// dateLabel
			// 
			this.dateLabel.AutoSize = true;
			this.dateLabel.Location = new System.Drawing.Point(8, 208);
			this.dateLabel.Name = "dateLabel";
			this.dateLabel.Size = new System.Drawing.Size(32, 14);
			this.dateLabel.TabIndex = 0;
			this.dateLabel.Text = "Date:";
			// 
			// dateTextBox
			// 
			this.dateTextBox.Location = new System.Drawing.Point(128, 204);
			this.dateTextBox.Name = "dateTextBox";
			this.dateTextBox.ReadOnly = true;
			this.dateTextBox.Size = new System.Drawing.Size(296, 21);
			this.dateTextBox.TabIndex = 0;
			this.dateTextBox.TabStop = false;
			this.dateTextBox.Text = "";
			// 
			// SubscriptionPropertiesForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(448, 424);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.urlLabel,
																		  this.urlTextBox,
																		  this.titleLabel,
																		  this.titleTextBox,
																		  this.additionalInformationLabel,
																		  this.additionalInformationTextBox,
																		  this.updateLabel,
																		  this.updateFrequencyTextBox,
																		  this.updatePeriodComboBox,
																		  this.updateHintLabel,
																		  this.channelGroupBox,
																		  this.buttonPanel});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SubscriptionPropertiesForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Subscription Properties";
			this.buttonPanel.ResumeLayout(false);
			this.channelGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region code to update UI
		private void updateUIFromSubscription()
		{
			ChannelInformation information = mSubscription.channelInformation;
			// The caption uses the stored title, so it doesn't follow edits in the title box.
			Text = "Properties of " + information.title;
			urlTextBox.Text = mSubscription.url;
			titleTextBox.Text = information.title;
			additionalInformationTextBox.Text = mSubscription.additionalInformation;
			// The items are listed as Minute, Hour, Day, Month, so each index matches the numeric
			// value of the UpdatePeriodEnum member.
			updatePeriodComboBox.SelectedIndex = (int) information.updatePeriod;
			// Setting Text raises updateFrequencyTextBox_TextChanged, which keeps the text only if
			// it parses as a whole number.
			updateFrequencyTextBox.Text = information.updateFrequency.ToString();
			descriptionTextBox.Text = information.description;
			linkTextBox.Text = information.link;
			languageTextBox.Text = information.language;
			creatorTextBox.Text = information.creator;
			rightsTextBox.Text = information.rights;
			// Shown with the date's own ToString. The box is read-only, so it is never parsed
			// back.
			dateTextBox.Text = information.date.ToString();
		}

		/// <summary>
		/// The frequency box always holds a whole number, since its TextChanged handler reverts
		/// anything else.
		/// </summary>
		private void updateSubscriptionFromUI()
		{
			ChannelInformation information = mSubscription.channelInformation;
			// Only these four values are written back; the read-only channel fields are left as
			// they are.
			information.title = titleTextBox.Text;
			mSubscription.additionalInformation = additionalInformationTextBox.Text;
			// The reverse of the index mapping in updateUIFromSubscription; for example, index 2
			// (Day(s)) becomes the member with value 2.
			information.updatePeriod = (ChannelInformation.UpdatePeriodEnum) updatePeriodComboBox.SelectedIndex;
			information.updateFrequency = int.Parse(updateFrequencyTextBox.Text);
		}
		#endregion

		/// <summary>
		/// Any text that is not a whole number, including an empty box or a sign, is replaced with
		/// the stored frequency.
		/// </summary>
		private void updateFrequencyTextBox_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				// NumberStyles.None accepts digits only. "15" passes, while "", "-1", " 5" and
				// "1,000" throw, and so does a value above int.MaxValue such as "3000000000".
				int.Parse(updateFrequencyTextBox.Text, System.Globalization.NumberStyles.None);
			}
			catch (Exception)
			{
				// Reverts to the saved value, not to the last valid text. For example, with 30
				// saved, typing "3x" after "3" gives back "30".
				updateFrequencyTextBox.Text = mSubscription.channelInformation.updateFrequency.ToString();
			}
		}

		/// <summary>
		/// Only OK writes the edits back and saves the subscriptions; Cancel closes the dialog
		/// without touching the subscription.
		/// </summary>
		private void okButton_Click(object sender, System.EventArgs e)
		{
			// The edits are copied into the subscription before the save, so the save includes
			// them.
			updateSubscriptionFromUI();
			if(log.IsDebugEnabled)
				log.Debug("Saving the properties of " + mSubscription.url);
			subscriptionManager.saveSubscriptionsToDefault();
		}

		/// <summary>
		/// Assigning this property fills every control from the subscription.
		/// </summary>
		public Subscription subscription
		{
			get { return mSubscription; }
			set
			{
				// Must be stored before the controls are filled, because setting the frequency
				// text raises TextChanged, whose handler reads mSubscription.
				mSubscription = value;
				updateUIFromSubscription();
			}
		}

		/// <summary>
		/// Set by the caller and used only by okButton_Click.
		/// </summary>
		public SubscriptionManager subscriptionManager
		{
			get { return mSubscriptionManager; }
			set { mSubscriptionManager = value; }
		}
	}
}
