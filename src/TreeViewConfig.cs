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
		public Size controlSize;
		public string selectedNodeTagValue;
		public Font font;
	}
}
