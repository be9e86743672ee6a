/*
 * Shows the application's settings in a tabbed dialog and writes the edited values back into an
 * ApplicationConfiguration object. Assigning the applicationConfiguration property stores that
 * object and copies its values into the controls. Pressing OK copies the control values back into
 * the same object before the dialog closes with DialogResult.OK; Cancel closes it without touching
 * the object. The two numeric text boxes go back to the stored value whenever their text stops
 * parsing as an integer. The proxy check box enables or disables the proxy controls under it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using FeedExpress;

namespace FeedExpress.UI
{
	public class ConfigurationForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Backing field of applicationConfiguration. The form edits this object in place rather
		/// than a copy, so whoever assigned it sees the changes made on OK.
		/// </summary>
		private ApplicationConfiguration mAppConfig;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.TabControl propertyTabControl;
		private System.Windows.Forms.TabPage generalTabPage;
		private System.Windows.Forms.CheckBox showErrorScreencheckBox;
		private System.Windows.Forms.CheckBox startWithWindowsCheckBox;
		private System.Windows.Forms.Label labelNewFeedsSound;
		private System.Windows.Forms.ComboBox newFeedSoundsComboBox;
		private System.Windows.Forms.CheckBox refreshOnStartupCheckBox;
		private System.Windows.Forms.TabPage lookTabPage;
		private System.Windows.Forms.TabPage connectionPage;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox connectionTimeOutTextBox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label proxySeperateEntriesLabel;
		private System.Windows.Forms.TextBox proxyExceptionAddressesTextBox;
		private System.Windows.Forms.Label proxyDoNotUseForAddressesLabel;
		private System.Windows.Forms.CheckBox proxyBypassCheckBox;
		private System.Windows.Forms.TextBox proxyPortTextBox;
		private System.Windows.Forms.Label proxyPortLabel;
		private System.Windows.Forms.TextBox proxyAddressTextBox;
		private System.Windows.Forms.Label proxyAddressLabel;
		private System.Windows.Forms.CheckBox useProxyCheckBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox defaultCSSTextBox;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label proxyUserNameLabel;
		private System.Windows.Forms.TextBox proxyUserNameTextBox;
		private System.Windows.Forms.TextBox proxyPasswordTextbox;
		private System.Windows.Forms.Label proxyPasswordLabel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ConfigurationForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Gives the OK button initial focus when the dialog opens.
			okButton.Select();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConfigurationForm));
			this.panel1 = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.propertyTabControl = new System.Windows.Forms.TabControl();
			this.generalTabPage = new System.Windows.Forms.TabPage();
			this.showErrorScreencheckBox = new System.Windows.Forms.CheckBox();
			this.startWithWindowsCheckBox = new System.Windows.Forms.CheckBox();
			this.labelNewFeedsSound = new System.Windows.Forms.Label();
			this.newFeedSoundsComboBox = new System.Windows.Forms.ComboBox();
			this.refreshOnStartupCheckBox = new System.Windows.Forms.CheckBox();
			this.lookTabPage = new System.Windows.Forms.TabPage();
			this.label4 = new System.Windows.Forms.Label();
			this.defaultCSSTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.connectionPage = new System.Windows.Forms.TabPage();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.connectionTimeOutTextBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.proxySeperateEntriesLabel = new System.Windows.Forms.Label();
			this.proxyExceptionAddressesTextBox = new System.Windows.Forms.TextBox();
			this.proxyDoNotUseForAddressesLabel = new System.Windows.Forms.Label();
			this.proxyBypassCheckBox = new System.Windows.Forms.CheckBox();
			this.proxyPortTextBox = new System.Windows.Forms.TextBox();
			this.proxyPortLabel = new System.Windows.Forms.Label();
			this.proxyAddressTextBox = new System.Windows.Forms.TextBox();
			this.proxyAddressLabel = new System.Windows.Forms.Label();
			this.useProxyCheckBox = new System.Windows.Forms.CheckBox();
			this.proxyUserNameLabel = new System.Windows.Forms.Label();
			this.proxyUserNameTextBox = new System.Windows.Forms.TextBox();
			this.proxyPasswordTextbox = new System.Windows.Forms.TextBox();
			this.proxyPasswordLabel = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.propertyTabControl.SuspendLayout();
			this.generalTabPage.SuspendLayout();
			this.lookTabPage.SuspendLayout();
			this.connectionPage.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.cancelButton,
																				 this.okButton});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 367);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(466, 56);
			this.panel1.TabIndex = 1;
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(376, 16);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 28);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(296, 16);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 28);
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			this.okButton.TextChanged += new System.EventHandler(this.okButton_Click);
			// 
			// panel2
			// 
			this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.propertyTabControl});
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(466, 367);
			this.panel2.TabIndex = 2;
			// 
			// propertyTabControl
			// 
			this.propertyTabControl.Controls.AddRange(new System.Windows.Forms.Control[] {
																							 this.generalTabPage,
																							 this.lookTabPage,
																							 this.connectionPage});
			this.propertyTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyTabControl.Name = "propertyTabControl";
			this.propertyTabControl.SelectedIndex = 0;
			this.propertyTabControl.Size = new System.Drawing.Size(466, 367);
			this.propertyTabControl.TabIndex = 1;
			// 
			// generalTabPage
			// 
			this.generalTabPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.showErrorScreencheckBox,
																						 this.startWithWindowsCheckBox,
																						 this.labelNewFeedsSound,
																						 this.newFeedSoundsComboBox,
																						 this.refreshOnStartupCheckBox});
			this.generalTabPage.Location = new System.Drawing.Point(4, 22);
			this.generalTabPage.Name = "generalTabPage";
			this.generalTabPage.Size = new System.Drawing.Size(458, 341);
			this.generalTabPage.TabIndex = 0;
			this.generalTabPage.Text = "General";
			// 
			// showErrorScreencheckBox
			// 
			this.showErrorScreencheckBox.Location = new System.Drawing.Point(16, 64);
			this.showErrorScreencheckBox.Name = "showErrorScreencheckBox";
			this.showErrorScreencheckBox.Size = new System.Drawing.Size(424, 24);
			this.showErrorScreencheckBox.TabIndex = 5;
			this.showErrorScreencheckBox.Text = "&Display Error Screen when errors Occur";
			// 
			// startWithWindowsCheckBox
			// 
			this.startWithWindowsCheckBox.Location = new System.Drawing.Point(16, 16);
			this.startWithWindowsCheckBox.Name = "startWithWindowsCheckBox";
			this.startWithWindowsCheckBox.Size = new System.Drawing.Size(424, 24);
			this.startWithWindowsCheckBox.TabIndex = 4;
			this.startWithWindowsCheckBox.Text = "&Start FeedExpress on Windows Startup";
			// 
			// labelNewFeedsSound
			// 
			this.labelNewFeedsSound.AutoSize = true;
			this.labelNewFeedsSound.Location = new System.Drawing.Point(16, 96);
			this.labelNewFeedsSound.Name = "labelNewFeedsSound";
			this.labelNewFeedsSound.Size = new System.Drawing.Size(140, 14);
			this.labelNewFeedsSound.TabIndex = 3;
			this.labelNewFeedsSound.Text = "&Play Sound On New Feeds:";
			// 
			// newFeedSoundsComboBox
			// 
			this.newFeedSoundsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.newFeedSoundsComboBox.Items.AddRange(new object[] {
																	   "None",
																	   "Simple",
																	   "Advanced"});
			this.newFeedSoundsComboBox.Location = new System.Drawing.Point(168, 88);
			this.newFeedSoundsComboBox.Name = "newFeedSoundsComboBox";
			this.newFeedSoundsComboBox.TabIndex = 2;
			// 
			// refreshOnStartupCheckBox
			// 
			this.refreshOnStartupCheckBox.Location = new System.Drawing.Point(16, 40);
			this.refreshOnStartupCheckBox.Name = "refreshOnStartupCheckBox";
			this.refreshOnStartupCheckBox.Size = new System.Drawing.Size(424, 24);
			this.refreshOnStartupCheckBox.TabIndex = 1;
			this.refreshOnStartupCheckBox.Text = "&Refresh All Feeds on Startup";
			// 
			// lookTabPage
			// 
			this.lookTabPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.label4,
																					  this.defaultCSSTextBox,
																					  this.label1});
			this.lookTabPage.Location = new System.Drawing.Point(4, 22);
			this.lookTabPage.Name = "lookTabPage";
			this.lookTabPage.Size = new System.Drawing.Size(458, 341);
			this.lookTabPage.TabIndex = 1;
			this.lookTabPage.Text = "Look & Feel";
			this.lookTabPage.Visible = false;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(136, 264);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(125, 14);
			this.label4.TabIndex = 2;
			this.label4.Text = "More to come later... :-)";
			// 
			// defaultCSSTextBox
			// 
			this.defaultCSSTextBox.Location = new System.Drawing.Point(88, 16);
			this.defaultCSSTextBox.Multiline = true;
			this.defaultCSSTextBox.Name = "defaultCSSTextBox";
			this.defaultCSSTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.defaultCSSTextBox.Size = new System.Drawing.Size(360, 168);
			this.defaultCSSTextBox.TabIndex = 1;
			this.defaultCSSTextBox.Text = "textBox1";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(67, 14);
			this.label1.TabIndex = 0;
			this.label1.Text = "Default CSS:";
			// 
			// connectionPage
			// 
			this.connectionPage.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.groupBox2,
																						 this.groupBox1});
			this.connectionPage.Location = new System.Drawing.Point(4, 22);
			this.connectionPage.Name = "connectionPage";
			this.connectionPage.Size = new System.Drawing.Size(458, 341);
			this.connectionPage.TabIndex = 2;
			this.connectionPage.Text = "Connection";
			this.connectionPage.Visible = false;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.label3,
																					this.connectionTimeOutTextBox,
																					this.label2});
			this.groupBox2.Location = new System.Drawing.Point(8, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(440, 72);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "General";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(168, 24);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(53, 14);
			this.label3.TabIndex = 2;
			this.label3.Text = "second(s)";
			// 
			// connectionTimeOutTextBox
			// 
			this.connectionTimeOutTextBox.Location = new System.Drawing.Point(128, 16);
			this.connectionTimeOutTextBox.Name = "connectionTimeOutTextBox";
			this.connectionTimeOutTextBox.Size = new System.Drawing.Size(32, 21);
			this.connectionTimeOutTextBox.TabIndex = 1;
			this.connectionTimeOutTextBox.Text = "textBox1";
			this.connectionTimeOutTextBox.TextChanged += new System.EventHandler(this.connectionTimeOutTextBox_TextChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(16, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(108, 14);
			this.label2.TabIndex = 0;
			this.label2.Text = "&Connection Timeout:";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.proxyPasswordTextbox,
																					this.proxyPasswordLabel,
																					this.proxyUserNameTextBox,
																					this.proxyUserNameLabel,
																					this.proxySeperateEntriesLabel,
																					this.proxyExceptionAddressesTextBox,
																					this.proxyDoNotUseForAddressesLabel,
																					this.proxyBypassCheckBox,
																					this.proxyPortTextBox,
																					this.proxyPortLabel,
																					this.proxyAddressTextBox,
																					this.proxyAddressLabel,
																					this.useProxyCheckBox});
			this.groupBox1.Location = new System.Drawing.Point(8, 88);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(440, 136);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Proxy Server";
			// 
			// proxySeperateEntriesLabel
			// 
			this.proxySeperateEntriesLabel.AutoSize = true;
			this.proxySeperateEntriesLabel.Location = new System.Drawing.Point(40, 264);
			this.proxySeperateEntriesLabel.Name = "proxySeperateEntriesLabel";
			this.proxySeperateEntriesLabel.Size = new System.Drawing.Size(196, 14);
			this.proxySeperateEntriesLabel.TabIndex = 8;
			this.proxySeperateEntriesLabel.Text = "Use semicolon ( ; ) to seperate entries";
			this.proxySeperateEntriesLabel.Visible = false;
			// 
			// proxyExceptionAddressesTextBox
			// 
			this.proxyExceptionAddressesTextBox.Location = new System.Drawing.Point(40, 192);
			this.proxyExceptionAddressesTextBox.Multiline = true;
			this.proxyExceptionAddressesTextBox.Name = "proxyExceptionAddressesTextBox";
			this.proxyExceptionAddressesTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.proxyExceptionAddressesTextBox.Size = new System.Drawing.Size(376, 64);
			this.proxyExceptionAddressesTextBox.TabIndex = 7;
			this.proxyExceptionAddressesTextBox.Text = "";
			this.proxyExceptionAddressesTextBox.Visible = false;
			// 
			// proxyDoNotUseForAddressesLabel
			// 
			this.proxyDoNotUseForAddressesLabel.AutoSize = true;
			this.proxyDoNotUseForAddressesLabel.Location = new System.Drawing.Point(40, 176);
			this.proxyDoNotUseForAddressesLabel.Name = "proxyDoNotUseForAddressesLabel";
			this.proxyDoNotUseForAddressesLabel.Size = new System.Drawing.Size(277, 14);
			this.proxyDoNotUseForAddressesLabel.TabIndex = 6;
			this.proxyDoNotUseForAddressesLabel.Text = "Do not use Proxy Server for addresses beginning with:";
			this.proxyDoNotUseForAddressesLabel.Visible = false;
			// 
			// proxyBypassCheckBox
			// 
			this.proxyBypassCheckBox.Location = new System.Drawing.Point(40, 80);
			this.proxyBypassCheckBox.Name = "proxyBypassCheckBox";
			this.proxyBypassCheckBox.Size = new System.Drawing.Size(384, 24);
			this.proxyBypassCheckBox.TabIndex = 5;
			this.proxyBypassCheckBox.Text = "&Bypass Proxy Server for local addresses";
			// 
			// proxyPortTextBox
			// 
			this.proxyPortTextBox.Location = new System.Drawing.Point(256, 48);
			this.proxyPortTextBox.Name = "proxyPortTextBox";
			this.proxyPortTextBox.Size = new System.Drawing.Size(48, 21);
			this.proxyPortTextBox.TabIndex = 4;
			this.proxyPortTextBox.Text = "";
			this.proxyPortTextBox.TextChanged += new System.EventHandler(this.proxyPortTextBox_TextChanged);
			// 
			// proxyPortLabel
			// 
			this.proxyPortLabel.AutoSize = true;
			this.proxyPortLabel.Location = new System.Drawing.Point(224, 56);
			this.proxyPortLabel.Name = "proxyPortLabel";
			this.proxyPortLabel.Size = new System.Drawing.Size(28, 14);
			this.proxyPortLabel.TabIndex = 3;
			this.proxyPortLabel.Text = "&Port:";
			// 
			// proxyAddressTextBox
			// 
			this.proxyAddressTextBox.Location = new System.Drawing.Point(96, 48);
			this.proxyAddressTextBox.Name = "proxyAddressTextBox";
			this.proxyAddressTextBox.Size = new System.Drawing.Size(104, 21);
			this.proxyAddressTextBox.TabIndex = 2;
			this.proxyAddressTextBox.Text = "";
			// 
			// proxyAddressLabel
			// 
			this.proxyAddressLabel.AutoSize = true;
			this.proxyAddressLabel.Location = new System.Drawing.Point(40, 56);
			this.proxyAddressLabel.Name = "proxyAddressLabel";
			this.proxyAddressLabel.Size = new System.Drawing.Size(48, 14);
			this.proxyAddressLabel.TabIndex = 1;
			this.proxyAddressLabel.Text = "&Address:";
			// 
			// useProxyCheckBox
			// 
			this.useProxyCheckBox.Location = new System.Drawing.Point(16, 24);
			this.useProxyCheckBox.Name = "useProxyCheckBox";
			this.useProxyCheckBox.Size = new System.Drawing.Size(416, 24);
			this.useProxyCheckBox.TabIndex = 0;
			this.useProxyCheckBox.Text = "&Use a Proxy Server when connecting to a RSS Feed Servers";
			this.useProxyCheckBox.CheckStateChanged += new System.EventHandler(this.useProxyCheckBox_CheckStateChanged);
			this.useProxyCheckBox.CheckedChanged += new System.EventHandler(this.useProxyCheckBox_CheckedChanged);
			// 
			// proxyUserNameLabel
			// 
			this.proxyUserNameLabel.AutoSize = true;
			this.proxyUserNameLabel.Location = new System.Drawing.Point(40, 112);
			this.proxyUserNameLabel.Name = "proxyUserNameLabel";
			this.proxyUserNameLabel.Size = new System.Drawing.Size(62, 14);
			this.proxyUserNameLabel.TabIndex = 9;
			this.proxyUserNameLabel.Text = "U&ser name:";
			// 
			// proxyUserNameTextBox
			// 
			this.proxyUserNameTextBox.Location = new System.Drawing.Point(104, 104);
			this.proxyUserNameTextBox.Name = "proxyUserNameTextBox";
			this.proxyUserNameTextBox.Size = new System.Drawing.Size(104, 21);
			this.proxyUserNameTextBox.TabIndex = 10;
			this.proxyUserNameTextBox.Text = "";
			// 
			// proxyPasswordTextbox
			// 
			this.proxyPasswordTextbox.Location = new System.Drawing.Point(272, 104);
			this.proxyPasswordTextbox.Name = "proxyPasswordTextbox";
			this.proxyPasswordTextbox.Size = new System.Drawing.Size(128, 21);
			this.proxyPasswordTextbox.TabIndex = 12;
			this.proxyPasswordTextbox.Text = "";
			// 
			// proxyPasswordLabel
			// 
			this.proxyPasswordLabel.AutoSize = true;
			this.proxyPasswordLabel.Location = new System.Drawing.Point(216, 112);
			this.proxyPasswordLabel.Name = "proxyPasswordLabel";
			this.proxyPasswordLabel.Size = new System.Drawing.Size(55, 14);
			this.proxyPasswordLabel.TabIndex = 11;
			this.proxyPasswordLabel.Text = "Pass&word:";
			// 
			// ConfigurationForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(466, 423);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel2,
																		  this.panel1});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConfigurationForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FeedExpress Configuration";
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.propertyTabControl.ResumeLayout(false);
			this.generalTabPage.ResumeLayout(false);
			this.lookTabPage.ResumeLayout(false);
			this.connectionPage.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region code to update UI

		/// <summary>
		/// Copies every setting into its control. The timeout is kept in milliseconds but shown as
		/// whole seconds by integer division, so 30000 shows "30" and 1500 shows "1". The Beeps
		/// value cast to int is used as the combo index, so each value selects the item at that
		/// position in None, Simple, Advanced.
		/// </summary>
		private void updateUIFromConfig()
		{
			refreshOnStartupCheckBox.CheckState = applicationConfiguration.refreshAllOnStartup == true ? CheckState.Checked : CheckState.Unchecked;
			startWithWindowsCheckBox.CheckState = applicationConfiguration.startOnWindowsStartup == true ? CheckState.Checked : CheckState.Unchecked;

			newFeedSoundsComboBox.SelectedIndex = (int) applicationConfiguration.playBeep;

			showErrorScreencheckBox.CheckState = applicationConfiguration.showErrorScreenOnError == true ? CheckState.Checked : CheckState.Unchecked;

			defaultCSSTextBox.Text = applicationConfiguration.lookAndFeelConfig.browserViewConfig.browserCSSContent;

			connectionTimeOutTextBox.Text = (applicationConfiguration.connectionConfig.connectionTimeout / 1000).ToString();
			useProxyCheckBox.CheckState = applicationConfiguration.connectionConfig.useProxy == true? CheckState.Checked: CheckState.Unchecked;
			proxyAddressTextBox.Text = applicationConfiguration.connectionConfig.proxyConfig.address;
			proxyPortTextBox.Text = applicationConfiguration.connectionConfig.proxyConfig.port.ToString();
			proxyBypassCheckBox.CheckState = applicationConfiguration.connectionConfig.proxyConfig.bypassLocalAddresses == true? CheckState.Checked: CheckState.Unchecked;
			proxyExceptionAddressesTextBox.Text = applicationConfiguration.connectionConfig.proxyConfig.bypassList;
			proxyUserNameTextBox.Text = applicationConfiguration.connectionConfig.proxyConfig.userName;
			proxyPasswordTextbox.Text = applicationConfiguration.connectionConfig.proxyConfig.password;

			// Called directly because CheckStateChanged fires only when the state actually
			// changes. If the loaded value matches the check box's current state, no event fires,
			// and the proxy controls would otherwise keep their old enabled state.
			useProxyCheckBox_CheckStateChanged(this, System.EventArgs.Empty);
		}


		/// <summary>
		/// Reverse of updateUIFromConfig. It writes each control's value into the object held by
		/// mAppConfig.
		/// </summary>
		private void updateConfigFromUI()
		{
			applicationConfiguration.refreshAllOnStartup = refreshOnStartupCheckBox.CheckState == CheckState.Checked ? true : false;
			applicationConfiguration.startOnWindowsStartup = startWithWindowsCheckBox.CheckState == CheckState.Checked ? true : false;
			// Maps the combo position back to a Beeps value. Any other index, such as -1 when
			// nothing is selected, leaves playBeep unchanged.
			switch (newFeedSoundsComboBox.SelectedIndex)
			{
				case 0 : applicationConfiguration.playBeep = ApplicationConfiguration.Beeps.None; break;
				case 1 : applicationConfiguration.playBeep = ApplicationConfiguration.Beeps.Simple; break;
				case 2 : applicationConfiguration.playBeep = ApplicationConfiguration.Beeps.Advanced; break;
			}

			applicationConfiguration.showErrorScreenOnError = showErrorScreencheckBox.CheckState == CheckState.Checked ? true : false;

			applicationConfiguration.lookAndFeelConfig.browserViewConfig.browserCSSContent = defaultCSSTextBox.Text;

			// Converts seconds back to milliseconds, so "45" becomes 45000. The TextChanged
			// handlers revert any text that int.Parse rejects, so these parses see text that
			// parsed at its last edit.
			applicationConfiguration.connectionConfig.connectionTimeout = int.Parse(connectionTimeOutTextBox.Text) * 1000;
			applicationConfiguration.connectionConfig.useProxy = useProxyCheckBox.CheckState == CheckState.Checked;
			applicationConfiguration.connectionConfig.proxyConfig.address = proxyAddressTextBox.Text;
			applicationConfiguration.connectionConfig.proxyConfig.port = int.Parse(proxyPortTextBox.Text);
			applicationConfiguration.connectionConfig.proxyConfig.bypassLocalAddresses = proxyBypassCheckBox.CheckState == CheckState.Checked;
			applicationConfiguration.connectionConfig.proxyConfig.bypassList = proxyExceptionAddressesTextBox.Text;
			applicationConfiguration.connectionConfig.proxyConfig.userName = proxyUserNameTextBox.Text;
			applicationConfiguration.connectionConfig.proxyConfig.password = proxyPasswordTextbox.Text;

		}
		
		#endregion code to update UI

		/// <summary>
		/// Rejects text that is not an integer, such as empty text, letters or a number too large
		/// for int, by restoring the stored timeout in seconds. Assigning Text raises TextChanged
		/// again, and because the restored text parses, this stops after one extra round. Negative
		/// numbers parse and are kept.
		/// </summary>
		private void connectionTimeOutTextBox_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				int.Parse(connectionTimeOutTextBox.Text);
			}
			catch (Exception ex)
			{
				connectionTimeOutTextBox.Text= (applicationConfiguration.connectionConfig.connectionTimeout / 1000).ToString();
			}
		}

		/// <summary>
		/// Same guard for the port: text like "80x" or an empty box reverts to the stored port
		/// number.
		/// </summary>
		private void proxyPortTextBox_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				int.Parse(proxyPortTextBox.Text);
			}
			catch (System.Exception ex)
			{
				proxyPortTextBox.Text = applicationConfiguration.connectionConfig.proxyConfig.port.ToString();
			}
		}

		/// <summary>
		/// Runs on Click, before the dialog closes with the button's DialogResult.OK, so the
		/// configuration changes only on OK. Cancel and Escape close without calling this.
		/// </summary>
		private void okButton_Click(object sender, System.EventArgs e)
		{
			updateConfigFromUI();
		}

		/// <summary>
		/// Enables the proxy fields and labels when the box is checked and disables them otherwise;
		/// the check box itself stays enabled so it can be toggled back. Disabled fields keep their
		/// text, and updateConfigFromUI still saves it.
		/// </summary>
		private void useProxyCheckBox_CheckStateChanged(object sender, System.EventArgs e)
		{
			if (useProxyCheckBox.CheckState == CheckState.Checked)
			{
				proxyAddressLabel.Enabled = true;
				proxyAddressTextBox.Enabled = true;
				proxyPortTextBox.Enabled = true;
				proxyPortLabel.Enabled = true;
				proxyBypassCheckBox.Enabled = true;
				proxyExceptionAddressesTextBox.Enabled = true;
				proxyDoNotUseForAddressesLabel.Enabled = true;
				proxySeperateEntriesLabel.Enabled = true;
				proxyUserNameLabel.Enabled = true;
				proxyUserNameTextBox.Enabled = true;
				proxyPasswordLabel.Enabled = true;
			    proxyPasswordTextbox.Enabled = true;
				
			}
			else
			{
				proxyAddressLabel.Enabled = false;
				proxyAddressTextBox.Enabled = false;
				proxyPortTextBox.Enabled = false;
				proxyPortLabel.Enabled = false;
				proxyBypassCheckBox.Enabled = false;
				proxyExceptionAddressesTextBox.Enabled = false;
				proxyDoNotUseForAddressesLabel.Enabled = false;
				proxySeperateEntriesLabel.Enabled = false;
				proxyUserNameLabel.Enabled = false;
				proxyUserNameTextBox.Enabled = false;
				proxyPasswordLabel.Enabled = false;
			    proxyPasswordTextbox.Enabled = false;
				
			}
		}

		private void useProxyCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// The setter stores the object and immediately refills every control from it, so assigning
		/// an object replaces whatever was typed into the controls. The getter returns that same
		/// object.
		/// </summary>
		public ApplicationConfiguration applicationConfiguration
		{
			set
			{
				mAppConfig = value;
				updateUIFromConfig();
			}

			get
			{
				return  mAppConfig;
			}
		}
	}

}
