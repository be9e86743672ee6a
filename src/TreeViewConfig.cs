using System;
using System.Drawing;

namespace FeedExpress
{
	/// <summary>
	/// Configuration for the tree view control
	/// </summary>
    [Serializable]
    public class TreeViewConfig
    {
		/// <summary>
		/// Defaults to the designer's layout for a fresh install.
		/// </summary>
		public Size controlSize = new Size(200, 408);
		/// <summary>
		/// Both stay null on a fresh install; only controlSize gets a default.
		/// </summary>
		public string selectedNodeTagValue;
		public Font font;
	}
}
