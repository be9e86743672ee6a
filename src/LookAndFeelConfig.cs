/*
 * Groups the per-area view settings (window, tree, list, browser, menu bar, tool bar and status
 * bar) so they are serialized together as ApplicationConfiguration.lookAndFeelConfig. Each field
 * starts with a new instance, so a default configuration has no null sections, though a setter can
 * still replace one with null.
 */
using System;

namespace FeedExpress 
{ 
	/// <summary>
	/// Summary description for LookAndFeelConfig.
	/// </summary>
	[Serializable()]
	public class LookAndFeelConfig
	{
		#region attributes
		private WindowConfig mWindowConfig = new WindowConfig();
		private TreeViewConfig mTreeViewConfig = new TreeViewConfig();
		/// <summary>
		/// The menu, tool and status bar settings each start with a Tahoma 8.25 font, and the list
		/// view keeps the designer's size, so a default instance already carries usable values.
		/// </summary>
		private ListViewConfig mListViewConfig = new ListViewConfig();
		private BrowserViewConfig mBrowserViewConfig = new BrowserViewConfig();
		private MenuBarConfig mMenuBarConfig = new MenuBarConfig();
		private ToolBarConfig mToolBarConfig = new ToolBarConfig();
		private	StatusBarConfig mStatusBarConfig = new StatusBarConfig();
		#endregion

		public LookAndFeelConfig()
		{}

		#region properties
		public WindowConfig windowConfig 
		{ 
			get { return mWindowConfig; } 
			set { mWindowConfig = value; } 
		}

		public TreeViewConfig treeViewConfig 
		{ 
			get { return mTreeViewConfig; } 
			set { mTreeViewConfig = value; } 
		}

		public ListViewConfig listViewConfig 
		{ 
			get { return mListViewConfig; } 
			set { mListViewConfig = value; } 
		}

		public BrowserViewConfig browserViewConfig 
		{ 
			get { return mBrowserViewConfig; } 
			set { mBrowserViewConfig = value; } 
		}

		public ToolBarConfig toolBarConfig 
		{ 
			get { return mToolBarConfig; } 
			set { mToolBarConfig = value; } 
		}

		public MenuBarConfig menuBarConfig 
		{ 
			get { return mMenuBarConfig; } 
			set { mMenuBarConfig = value; } 
		}

		public StatusBarConfig statusBarConfig 
		{ 
			get { return mStatusBarConfig; } 
			set { mStatusBarConfig = value; } 
		}
		#endregion
	}
}
