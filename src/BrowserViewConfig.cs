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
		/// <summary>
		/// Defaults to the designer's layout for a fresh install.
		/// </summary>
		public Size controlSize = new Size(579, 195);
		/// <summary>
		/// Null by default, so a fresh install has no stylesheet text.
		/// </summary>
		public string browserCSSContent = null;
	}
}
