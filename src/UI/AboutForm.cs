/*
 * Builds a fixed About dialog and fills its three labels from the attributes of the assembly that
 * defines the form. The constructor lays out the controls first and only then reads the assembly,
 * because showAssemblyInformation writes into labels that InitializeComponent creates. The single
 * OK button is both the accept and the cancel button, so Enter and Escape each close the dialog
 * with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;

namespace FeedExpress.UI
{
	/// <summary>
	/// Shows the program's title, description and version, as AssemblyInfo gives them.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		private System.Windows.Forms.Label titleLabel;
		private System.Windows.Forms.Label descriptionLabel;
		private System.Windows.Forms.Label versionLabel;
		private System.Windows.Forms.Button okButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AboutForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must come after InitializeComponent, since the labels it writes to are null until
			// then.
			showAssemblyInformation();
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
			this.titleLabel = new System.Windows.Forms.Label();
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.versionLabel = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// titleLabel
			// 
			this.titleLabel.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.titleLabel.Location = new System.Drawing.Point(16, 16);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(328, 20);
			this.titleLabel.TabIndex = 0;
			// 
			// descriptionLabel
			// 
			this.descriptionLabel.Location = new System.Drawing.Point(16, 44);
			this.descriptionLabel.Name = "descriptionLabel";
			this.descriptionLabel.Size = new System.Drawing.Size(328, 44);
			this.descriptionLabel.TabIndex = 1;
			// 
			// versionLabel
			// 
			this.versionLabel.Location = new System.Drawing.Point(16, 96);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.Size = new System.Drawing.Size(328, 16);
			this.versionLabel.TabIndex = 2;
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(269, 128);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 26);
			this.okButton.TabIndex = 3;
			this.okButton.Text = "OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.okButton;
			this.ClientSize = new System.Drawing.Size(360, 168);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.titleLabel,
																		  this.descriptionLabel,
																		  this.versionLabel,
																		  this.okButton});
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About FeedExpress";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Reads the assembly's attributes the same way sendFeedback reads the version.
		/// </summary>
		private void showAssemblyInformation()
		{
			// typeof(AboutForm) fixes the lookup on the assembly that holds this form, whichever
			// assembly opened it. Both attributes must be present, as their properties are read
			// without a check.
			Assembly thisExe = Assembly.GetAssembly(typeof(AboutForm));
			AssemblyTitleAttribute title = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(thisExe, typeof(AssemblyTitleAttribute));
			AssemblyDescriptionAttribute description = (AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(thisExe, typeof(AssemblyDescriptionAttribute));
			titleLabel.Text = title.Title;
			descriptionLabel.Text = description.Description;
			versionLabel.Text = "Version " + thisExe.GetName().Version.ToString();
		}
	}
}
