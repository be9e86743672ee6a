/*
 * Keeps a list of failed refreshes in a details view with time, subscription and reason columns,
 * plus a check box bound to the configuration's showErrorScreenOnError. addError appends one row.
 * Clear empties the list, while Close and the window's close box only hide the form, so rows
 * survive between showings. The check box is loaded from the configuration when one is assigned
 * and each time the form becomes visible, and every change to the box is written back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using FeedExpress;

namespace FeedExpress.UI
{
	/// <summary>
	/// Lists the refreshes that failed. The main form keeps one instance for the whole session, so
	/// closing the window only hides it.
	/// </summary>
	public class RefreshErrorForm : System.Windows.Forms.Form
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Null until applicationConfiguration is set, and the handlers skip the configuration
		/// while it is null.
		/// </summary>
		private ApplicationConfiguration mAppConfig;
		private System.Windows.Forms.ListView errorListView;
		private System.Windows.Forms.ColumnHeader timeHeader;
		private System.Windows.Forms.ColumnHeader subscriptionHeader;
		private System.Windows.Forms.ColumnHeader reasonHeader;
		private System.Windows.Forms.Panel buttonPanel;
		private System.Windows.Forms.CheckBox showOnErrorCheckBox;
		private System.Windows.Forms.Button clearButton;
		private System.Windows.Forms.Button closeButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public RefreshErrorForm()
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
			this.errorListView = new System.Windows.Forms.ListView();
			this.timeHeader = new System.Windows.Forms.ColumnHeader();
			this.subscriptionHeader = new System.Windows.Forms.ColumnHeader();
			this.reasonHeader = new System.Windows.Forms.ColumnHeader();
			this.buttonPanel = new System.Windows.Forms.Panel();
			this.showOnErrorCheckBox = new System.Windows.Forms.CheckBox();
			this.clearButton = new System.Windows.Forms.Button();
			this.closeButton = new System.Windows.Forms.Button();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// errorListView
			// 
			this.errorListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this.timeHeader,
																							this.subscriptionHeader,
																							this.reasonHeader});
			this.errorListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.errorListView.FullRowSelect = true;
			this.errorListView.Name = "errorListView";
			this.errorListView.Size = new System.Drawing.Size(560, 252);
			this.errorListView.TabIndex = 0;
			this.errorListView.View = System.Windows.Forms.View.Details;
			// 
			// timeHeader
			// 
			this.timeHeader.Text = "Time";
			this.timeHeader.Width = 130;
			// 
			// subscriptionHeader
			// 
			this.subscriptionHeader.Text = "Subscription";
			this.subscriptionHeader.Width = 150;
			// 
			// reasonHeader
			// 
			this.reasonHeader.Text = "Reason";
			this.reasonHeader.Width = 270;
			// 
			// buttonPanel
			// 
			this.buttonPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.showOnErrorCheckBox,
																					  this.clearButton,
																					  this.closeButton});
			this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.buttonPanel.Location = new System.Drawing.Point(0, 252);
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new System.Drawing.Size(560, 48);
			this.buttonPanel.TabIndex = 1;
			// 
			// showOnErrorCheckBox
			// 
			this.showOnErrorCheckBox.Location = new System.Drawing.Point(8, 13);
			this.showOnErrorCheckBox.Name = "showOnErrorCheckBox";
			this.showOnErrorCheckBox.Size = new System.Drawing.Size(320, 24);
			this.showOnErrorCheckBox.TabIndex = 0;
			this.showOnErrorCheckBox.Text = "&Display this window when errors occur";
			this.showOnErrorCheckBox.CheckedChanged += new System.EventHandler(this.showOnErrorCheckBox_CheckedChanged);
			// 
			// clearButton
			// 
			this.clearButton.Location = new System.Drawing.Point(392, 12);
			this.clearButton.Name = "clearButton";
			this.clearButton.Size = new System.Drawing.Size(75, 26);
			this.clearButton.TabIndex = 1;
			this.clearButton.Text = "C&lear";
			this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
			// 
			// closeButton
			// 
			this.closeButton.Location = new System.Drawing.Point(476, 12);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(75, 26);
			this.closeButton.TabIndex = 2;
			this.closeButton.Text = "&Close";
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// RefreshErrorForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.closeButton;
			this.ClientSize = new System.Drawing.Size(560, 300);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.errorListView,
																		  this.buttonPanel});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Name = "RefreshErrorForm";
			this.ShowInTaskbar = false;
			this.Text = "FeedExpress Errors";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RefreshErrorForm_FormClosing);
			this.VisibleChanged += new System.EventHandler(this.RefreshErrorForm_VisibleChanged);
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Lists one failed refresh with the time it was reported.
		/// </summary>
		public void addError(string subscriptionTitle, string message)
		{
			if(log.IsDebugEnabled)
				log.Debug("Refresh of " + subscriptionTitle + " failed: " + message);
			// DateTime.ToString() formats the time with the current culture's general date and
			// time pattern.
			ListViewItem item = new ListViewItem(DateTime.Now.ToString());
			item.SubItems.Add(subscriptionTitle);
			item.SubItems.Add(message);
			errorListView.Items.Add(item);
		}

		private void clearButton_Click(object sender, System.EventArgs e)
		{
			errorListView.Items.Clear();
		}

		private void closeButton_Click(object sender, System.EventArgs e)
		{
			Hide();
		}

		/// <summary>
		/// The user's close only hides the window, so the main form can show it again; the
		/// application's exit still closes it.
		/// </summary>
		private void RefreshErrorForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if(e.CloseReason == CloseReason.UserClosing)
			{
				// Cancelling keeps the form and its rows alive. Other close reasons, such as an
				// application exit or a Windows shutdown, let it close.
				e.Cancel = true;
				Hide();
			}
		}

		/// <summary>
		/// The configuration form may have changed the setting while this window was hidden.
		/// </summary>
		private void RefreshErrorForm_VisibleChanged(object sender, System.EventArgs e)
		{
			if(Visible && mAppConfig != null)
				showOnErrorCheckBox.Checked = mAppConfig.showErrorScreenOnError;
		}

		private void showOnErrorCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			// Setting Checked from code also raises this event when the value changes; it then
			// writes back the value that was just read.
			if(mAppConfig != null)
				mAppConfig.showErrorScreenOnError = showOnErrorCheckBox.Checked;
		}

		/// <summary>
		/// The check box shows and sets this configuration's showErrorScreenOnError.
		/// </summary>
		public ApplicationConfiguration applicationConfiguration
		{
			set
			{
				mAppConfig = value;
				// The value must not be null, since its setting is read at once.
				showOnErrorCheckBox.Checked = mAppConfig.showErrorScreenOnError;
			}

			get
			{
				return mAppConfig;
			}
		}
	}
}
