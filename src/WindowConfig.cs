using System;
using System.Drawing;
using System.Windows.Forms;

namespace FeedExpress
{
	/// <summary>
	/// Configuration for the MainWindow form
	/// </summary>
    [Serializable]
    public class WindowConfig
    {
		public FormWindowState windowState;
		/// <summary>
		/// Defaults to the designer's layout for a fresh install.
		/// </summary>
		public Size windowSize = new Size(792, 531);
		/// <summary>
		/// windowLocation starts at (0,0) and windowState at Normal, the enum's zero value.
		/// </summary>
		public Point windowLocation;
	}
}
