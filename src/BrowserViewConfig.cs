using System;
using System.Drawing;

namespace FeedExpress
{
	/// <summary>
	/// Configuration for the browserView form
	/// </summary>
    [Serializable]
    public class BrowserViewConfig
    {
		public Size controlSize;
		public string browserCSSContent = null;
	}
}
