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
		public Size windowSize;
		public Point windowLocation;
	}
}
