/*
 * Main window of the feed reader. On Load it restores layout and sort settings from
 * ApplicationConfiguration, creates the SubscriptionManager and attaches to its events, and loads
 * subscriptions into a tree. Each subscription node's Tag is its cacheKey, and every lookup goes
 * through manager.subscriptions by that key. Selecting a node fills the list with that
 * subscription's entries. Selecting one row writes the entry's HTML into the embedded browser once
 * the browser reports the blank page is complete; the fields mActiveSubscription, mLastViewedFeed,
 * mLastViewedListViewItem and mHasDisplayedFeedInWebBrowser carry that hand-off. Manager events
 * may arrive off the UI thread and are re-posted with BeginInvoke. On close, the layout is written
 * back and the configuration, feed cache and subscriptions are saved.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text;
using Microsoft.Win32;
using log4net;
using System.Xml;
using System.Reflection; 

namespace FeedExpress.UI
{
	/// <summary>
	/// Summary description for FeedExpressMainForm.
	/// </summary>
	public class FeedExpressMainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Image indexes into viewImageList for list rows: read entries use 1 and unread entries
		/// use 0, alongside regular or bold text.
		/// </summary>
		private static readonly int VIEW_READ_IMAGE_INDEX = 1;
		private static readonly int VIEW_UNREAD_IMAGE_INDEX = 0;
		/// <summary>
		/// Image indexes into treeImagelist for tree nodes. The refresh events and AfterSelect move
		/// a node between the refreshing, normal and new-entries images.
		/// </summary>
		private static readonly int SUBSCRIPTION_ROOT_IMAGE_INDEX = 0;
		private static readonly int SUBSCRIPTION_REFRESH_IMAGE_INDEX = 1;
		private static readonly int SUBSCRIPTION_NORMAL_IMAGE_INDEX = 2;
		private static readonly int SUBSCRIPTION_NEWFEEDS_IMAGE_INDEX = 3;
		/// <summary>
		/// The logger is named after the declaring type, which is found through reflection so this
		/// line needs no class name.
		/// </summary>
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Created in initApplication, so every handler that touches it assumes Load has already
		/// run.
		/// </summary>
		private SubscriptionManager manager;
		/// <summary>
		/// The tree root has no Tag, and every subscription node is added directly under it. Many
		/// methods treat it like "no subscription selected".
		/// </summary>
		private TreeNode subscriptionsRootNode;
		/// <summary>
		/// Installed as feedView's item sorter. Its Order and SortColumn are restored at startup
		/// and written back in uninitApplication.
		/// </summary>
		private ListViewColumnSorter listViewColumnSorter;
		/// <summary>
		/// Created once at startup and reused. Failed refreshes add lines to it whether or not it
		/// is visible.
		/// </summary>
		private RefreshErrorForm statusForm;
		#region Private variables
		private System.Windows.Forms.MainMenu MainMenu;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem16;
		private System.Windows.Forms.MenuItem menuItem20;
		private System.Windows.Forms.MenuItem menuItem24;
		private System.Windows.Forms.MenuItem menuItem27;
		private System.Windows.Forms.MenuItem menuItem30;
		private System.Windows.Forms.MenuItem menuItem32;
		private System.Windows.Forms.MenuItem menuItem34;
		private System.Windows.Forms.MenuItem menuItem37;
		private System.Windows.Forms.MenuItem menuItem39;
		private System.Windows.Forms.StatusBar MainStatusbar;
		private System.Windows.Forms.ImageList ToolBarImgList;
		private System.Windows.Forms.ToolBar MainToolbar;
		private System.Windows.Forms.ToolBarButton NewSubscriptionToolButton;
		private System.Windows.Forms.ToolBarButton RefreshToolButton;
		private System.Windows.Forms.Panel rootPanel;
		private System.Windows.Forms.TreeView SubscriptionTree;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel rightHandPanel;
		private System.Windows.Forms.ListView feedView;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.Panel webBrowserPanel;
		private System.Windows.Forms.ColumnHeader dateHeader;
		private System.Windows.Forms.ColumnHeader subjectHeader;
		private System.Windows.Forms.ColumnHeader categoryHeader;
		private System.Windows.Forms.ImageList treeImagelist;
		private System.Windows.Forms.ImageList viewImageList;
		private System.Windows.Forms.ContextMenu feedViewContextMenu;
		private System.Windows.Forms.MenuItem menuItem47;
		private System.Windows.Forms.MenuItem menuItem46;
		private System.Windows.Forms.ContextMenu treeContextMenu;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem19;
		private System.Windows.Forms.MenuItem mainMenuImport;
		private System.Windows.Forms.MenuItem mainMenuExport;
		private System.Windows.Forms.MenuItem mainMenuConfiguration;
		private System.Windows.Forms.MenuItem mainMenuExit;
		private System.Windows.Forms.MenuItem mainMenuAddSubscription;
		private System.Windows.Forms.MenuItem mainMenuDeleteSubscription;
		private System.Windows.Forms.MenuItem mainMenuRefreshSubscription;
		private System.Windows.Forms.MenuItem mainMenuRefreshAllSubscriptions;
		private System.Windows.Forms.MenuItem mainMenuMarkAllSubcriptionFeedsAsRead;
		private System.Windows.Forms.MenuItem mainMenuOpenSubscriptionInBrowser;
		private System.Windows.Forms.MenuItem mainMenuSearchSubscription;
		private System.Windows.Forms.MenuItem mainMenusearchAllSubscriptions;
		private System.Windows.Forms.MenuItem mainMenuSubscriptionProperties;
		private System.Windows.Forms.MenuItem mainMenuAbout;
		private System.Windows.Forms.MenuItem treeMenuAddSubscription;
		private System.Windows.Forms.MenuItem treeMenuDeleteSubscription;
		private System.Windows.Forms.MenuItem treeMenuRefreshSubscription;
		private System.Windows.Forms.MenuItem treeMenuSearchSubscription;
		private System.Windows.Forms.MenuItem treeMenuMarkAllSubscriptionFeedsAsRead;
		private System.Windows.Forms.MenuItem treeMenuOpenSubscriptionInBrowser;
		private System.Windows.Forms.MenuItem treeMenuSubscriptionProperties;
		private System.Windows.Forms.MenuItem feedViewOpenFeedInBrowser;
		private System.Windows.Forms.MenuItem feedViewMarkFeedAsRead;
		private System.Windows.Forms.MenuItem feedViewMarkFeedAsUnread;
		private System.Windows.Forms.MenuItem feedViewSearchSubscription;
		private System.Windows.Forms.MenuItem mainMenuMarkAllSubscriptionFeedsAsUnread;
		private System.Windows.Forms.MenuItem treeMenuMarkAllSubscriptionFeedsAsUnread;
		private System.Windows.Forms.MenuItem treeMenuRefreshAllSubscriptions;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem treeMenuSearchAllSubscriptions;
		private System.Windows.Forms.ToolBarButton searchAllToolBarButton;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ImageList menuImageList;
		private System.Windows.Forms.ToolBarButton statusFormToolbarButton;
		private System.Windows.Forms.Panel panel1;
		private AxSHDocVw.AxWebBrowser webBrowser;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label subscriptionLabel;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label subjectLabel;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label dateLabel;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label categoryLabel;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox searchTextBox;
		private System.Windows.Forms.Button searchButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Panel searchPanel;
		private System.Windows.Forms.MenuItem mainMenuFeedReaderImport;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mainMenuSendFeedback;
		private System.Windows.Forms.ToolBarButton toolBarButton3;
		private System.Windows.Forms.ToolBarButton sendFeedBackToolbarButton;
		private System.Windows.Forms.NotifyIcon mainNotifyIcon;
		private System.Windows.Forms.ImageList notifyIconList;
		private System.Windows.Forms.ContextMenu notifyContextMenu;
		private System.Windows.Forms.MenuItem notifyMenuShow;
		private System.Windows.Forms.MenuItem notifyMenuRefreshAll;
		private System.Windows.Forms.MenuItem notifyMenuExit;
		private System.Windows.Forms.MenuItem mainMenuImportFromFeedExpress;
		private System.ComponentModel.IContainer components;
		#endregion
		/// <summary>
		/// Tray icons are built on first use from notifyIconList images 1 and 0, then cached so
		/// GetHicon runs at most once for each.
		/// </summary>
		private Icon mNotifyIconNewFeeds = null;
		private Icon mNotifyIconNormal = null;
		/// <summary>
		/// The subscription whose entries fill feedView, set only by updateListView. List rows are
		/// resolved through its feedManager.feeds using the row Tag, and it may be a search result
		/// rather than a tree subscription.
		/// </summary>
		private Subscription mActiveSubscription = null;
		/// <summary>
		/// The entry currently in the reading pane. The next showFeed marks it read before
		/// switching, so an entry counts as read once the user moves away from it. Null means
		/// nothing is pending.
		/// </summary>
		private FeedEntry mLastViewedFeed = null;
		/// <summary>
		/// The list row of the shown entry, so markFeedAsRead can restyle it from bold to regular.
		/// </summary>
		private ListViewItem mLastViewedListViewItem = null;
		/// <summary>
		/// Reset by showFeed and set by DocumentComplete, so the entry HTML is written on the first
		/// completion only.
		/// </summary>
		private bool mHasDisplayedFeedInWebBrowser = false;
		/// <summary>
		/// Loaded in initApplication. ConfigurationForm edits it in place, and uninitApplication
		/// saves it.
		/// </summary>
		private ApplicationConfiguration appConfig = null;
		/// <summary>
		/// The active subscription when the search bar opened; hideSearchBar reselects its node.
		/// </summary>
		private Subscription subscriptionBeforeSearch = null;
		/// <summary>
		/// The result of the last searchAll. It is removed from the cache handler when the search
		/// bar hides.
		/// </summary>
		private Subscription subscriptionSearch = null;

		/// <summary>
		/// Only builds the controls. Application state is set up later by the Load event through
		/// initApplication.
		/// </summary>
		public FeedExpressMainForm()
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
			// Designer components such as image lists and the tray icon are disposed only on an
			// explicit Dispose, not during finalization.
			if( disposing )
			{
				if(components != null)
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FeedExpressMainForm));
			this.MainMenu = new System.Windows.Forms.MainMenu();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.mainMenuImport = new System.Windows.Forms.MenuItem();
			this.mainMenuFeedReaderImport = new System.Windows.Forms.MenuItem();
			this.mainMenuImportFromFeedExpress = new System.Windows.Forms.MenuItem();
			this.mainMenuExport = new System.Windows.Forms.MenuItem();
			this.menuItem16 = new System.Windows.Forms.MenuItem();
			this.mainMenuConfiguration = new System.Windows.Forms.MenuItem();
			this.menuItem20 = new System.Windows.Forms.MenuItem();
			this.mainMenuSendFeedback = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mainMenuExit = new System.Windows.Forms.MenuItem();
			this.menuItem24 = new System.Windows.Forms.MenuItem();
			this.mainMenuAddSubscription = new System.Windows.Forms.MenuItem();
			this.mainMenuDeleteSubscription = new System.Windows.Forms.MenuItem();
			this.menuItem27 = new System.Windows.Forms.MenuItem();
			this.mainMenuRefreshSubscription = new System.Windows.Forms.MenuItem();
			this.mainMenuRefreshAllSubscriptions = new System.Windows.Forms.MenuItem();
			this.menuItem30 = new System.Windows.Forms.MenuItem();
			this.mainMenuMarkAllSubcriptionFeedsAsRead = new System.Windows.Forms.MenuItem();
			this.mainMenuMarkAllSubscriptionFeedsAsUnread = new System.Windows.Forms.MenuItem();
			this.menuItem32 = new System.Windows.Forms.MenuItem();
			this.mainMenuOpenSubscriptionInBrowser = new System.Windows.Forms.MenuItem();
			this.menuItem34 = new System.Windows.Forms.MenuItem();
			this.mainMenuSearchSubscription = new System.Windows.Forms.MenuItem();
			this.mainMenusearchAllSubscriptions = new System.Windows.Forms.MenuItem();
			this.menuItem37 = new System.Windows.Forms.MenuItem();
			this.mainMenuSubscriptionProperties = new System.Windows.Forms.MenuItem();
			this.menuItem39 = new System.Windows.Forms.MenuItem();
			this.mainMenuAbout = new System.Windows.Forms.MenuItem();
			this.MainStatusbar = new System.Windows.Forms.StatusBar();
			this.ToolBarImgList = new System.Windows.Forms.ImageList(this.components);
			this.MainToolbar = new System.Windows.Forms.ToolBar();
			this.NewSubscriptionToolButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
			this.RefreshToolButton = new System.Windows.Forms.ToolBarButton();
			this.searchAllToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.statusFormToolbarButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
			this.sendFeedBackToolbarButton = new System.Windows.Forms.ToolBarButton();
			this.rootPanel = new System.Windows.Forms.Panel();
			this.rightHandPanel = new System.Windows.Forms.Panel();
			this.webBrowserPanel = new System.Windows.Forms.Panel();
			this.webBrowser = new AxSHDocVw.AxWebBrowser();
			this.panel1 = new System.Windows.Forms.Panel();
			this.categoryLabel = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.dateLabel = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.subjectLabel = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.subscriptionLabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.feedView = new System.Windows.Forms.ListView();
			this.dateHeader = new System.Windows.Forms.ColumnHeader();
			this.subjectHeader = new System.Windows.Forms.ColumnHeader();
			this.categoryHeader = new System.Windows.Forms.ColumnHeader();
			this.feedViewContextMenu = new System.Windows.Forms.ContextMenu();
			this.feedViewOpenFeedInBrowser = new System.Windows.Forms.MenuItem();
			this.menuItem47 = new System.Windows.Forms.MenuItem();
			this.feedViewMarkFeedAsRead = new System.Windows.Forms.MenuItem();
			this.feedViewMarkFeedAsUnread = new System.Windows.Forms.MenuItem();
			this.menuItem46 = new System.Windows.Forms.MenuItem();
			this.feedViewSearchSubscription = new System.Windows.Forms.MenuItem();
			this.viewImageList = new System.Windows.Forms.ImageList(this.components);
			this.searchPanel = new System.Windows.Forms.Panel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.searchButton = new System.Windows.Forms.Button();
			this.searchTextBox = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.SubscriptionTree = new System.Windows.Forms.TreeView();
			this.treeContextMenu = new System.Windows.Forms.ContextMenu();
			this.treeMenuAddSubscription = new System.Windows.Forms.MenuItem();
			this.treeMenuDeleteSubscription = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.treeMenuRefreshSubscription = new System.Windows.Forms.MenuItem();
			this.treeMenuRefreshAllSubscriptions = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.treeMenuSearchSubscription = new System.Windows.Forms.MenuItem();
			this.treeMenuSearchAllSubscriptions = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.treeMenuMarkAllSubscriptionFeedsAsRead = new System.Windows.Forms.MenuItem();
			this.treeMenuMarkAllSubscriptionFeedsAsUnread = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.treeMenuOpenSubscriptionInBrowser = new System.Windows.Forms.MenuItem();
			this.menuItem19 = new System.Windows.Forms.MenuItem();
			this.treeMenuSubscriptionProperties = new System.Windows.Forms.MenuItem();
			this.treeImagelist = new System.Windows.Forms.ImageList(this.components);
			this.menuImageList = new System.Windows.Forms.ImageList(this.components);
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.mainNotifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.notifyContextMenu = new System.Windows.Forms.ContextMenu();
			this.notifyMenuShow = new System.Windows.Forms.MenuItem();
			this.notifyMenuRefreshAll = new System.Windows.Forms.MenuItem();
			this.notifyMenuExit = new System.Windows.Forms.MenuItem();
			this.notifyIconList = new System.Windows.Forms.ImageList(this.components);
			this.rootPanel.SuspendLayout();
			this.rightHandPanel.SuspendLayout();
			this.webBrowserPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.webBrowser)).BeginInit();
			this.panel1.SuspendLayout();
			this.searchPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// MainMenu
			// 
			this.MainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuItem2,
																					 this.menuItem24,
																					 this.menuItem39});
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.mainMenuImport,
																					  this.mainMenuExport,
																					  this.menuItem16,
																					  this.mainMenuConfiguration,
																					  this.menuItem20,
																					  this.mainMenuSendFeedback,
																					  this.menuItem1,
																					  this.mainMenuExit});
			this.menuItem2.Text = "&File";
			// 
			// mainMenuImport
			// 
			this.mainMenuImport.Index = 0;
			this.mainMenuImport.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.mainMenuFeedReaderImport,
																							this.mainMenuImportFromFeedExpress});
			this.mainMenuImport.Text = "&Import";
			// 
			// mainMenuFeedReaderImport
			// 
			this.mainMenuFeedReaderImport.Index = 0;
			this.mainMenuFeedReaderImport.Text = "From Feed&Reader";
			this.mainMenuFeedReaderImport.Click += new System.EventHandler(this.mainMenuFeedReaderImport_Click);
			// 
			// mainMenuImportFromFeedExpress
			// 
			this.mainMenuImportFromFeedExpress.Index = 1;
			this.mainMenuImportFromFeedExpress.Text = "From Feed&Express";
			this.mainMenuImportFromFeedExpress.Click += new System.EventHandler(this.mainMenuImportFromFeedExpress_Click);
			// 
			// mainMenuExport
			// 
			this.mainMenuExport.Enabled = false;
			this.mainMenuExport.Index = 1;
			this.mainMenuExport.Text = "&Export";
			// 
			// menuItem16
			// 
			this.menuItem16.Index = 2;
			this.menuItem16.Text = "-";
			// 
			// mainMenuConfiguration
			// 
			this.mainMenuConfiguration.Index = 3;
			this.mainMenuConfiguration.Shortcut = System.Windows.Forms.Shortcut.F3;
			this.mainMenuConfiguration.Text = "&Configuration";
			this.mainMenuConfiguration.Click += new System.EventHandler(this.mainMenuConfiguration_Click);
			// 
			// menuItem20
			// 
			this.menuItem20.Index = 4;
			this.menuItem20.Text = "-";
			// 
			// mainMenuSendFeedback
			// 
			this.mainMenuSendFeedback.Index = 5;
			this.mainMenuSendFeedback.Text = "&Send Feedback";
			this.mainMenuSendFeedback.Click += new System.EventHandler(this.mainMenuSendFeedback_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 6;
			this.menuItem1.Text = "-";
			// 
			// mainMenuExit
			// 
			this.mainMenuExit.Index = 7;
			this.mainMenuExit.Shortcut = System.Windows.Forms.Shortcut.AltF4;
			this.mainMenuExit.Text = "E&xit";
			this.mainMenuExit.Click += new System.EventHandler(this.mainMenuExit_Click);
			// 
			// menuItem24
			// 
			this.menuItem24.Index = 1;
			this.menuItem24.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mainMenuAddSubscription,
																					   this.mainMenuDeleteSubscription,
																					   this.menuItem27,
																					   this.mainMenuRefreshSubscription,
																					   this.mainMenuRefreshAllSubscriptions,
																					   this.menuItem30,
																					   this.mainMenuMarkAllSubcriptionFeedsAsRead,
																					   this.mainMenuMarkAllSubscriptionFeedsAsUnread,
																					   this.menuItem32,
																					   this.mainMenuOpenSubscriptionInBrowser,
																					   this.menuItem34,
																					   this.mainMenuSearchSubscription,
																					   this.mainMenusearchAllSubscriptions,
																					   this.menuItem37,
																					   this.mainMenuSubscriptionProperties});
			this.menuItem24.Text = "&Subscription";
			// 
			// mainMenuAddSubscription
			// 
			this.mainMenuAddSubscription.Index = 0;
			this.mainMenuAddSubscription.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftA;
			this.mainMenuAddSubscription.Text = "&Add";
			this.mainMenuAddSubscription.Click += new System.EventHandler(this.mainMenuAddSubscription_Click);
			// 
			// mainMenuDeleteSubscription
			// 
			this.mainMenuDeleteSubscription.Index = 1;
			this.mainMenuDeleteSubscription.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftD;
			this.mainMenuDeleteSubscription.Text = "&Delete";
			this.mainMenuDeleteSubscription.Click += new System.EventHandler(this.mainMenuDeleteSubscription_Click);
			// 
			// menuItem27
			// 
			this.menuItem27.Index = 2;
			this.menuItem27.Text = "-";
			// 
			// mainMenuRefreshSubscription
			// 
			this.mainMenuRefreshSubscription.Index = 3;
			this.mainMenuRefreshSubscription.Shortcut = System.Windows.Forms.Shortcut.ShiftF5;
			this.mainMenuRefreshSubscription.Text = "&Refresh";
			this.mainMenuRefreshSubscription.Click += new System.EventHandler(this.mainMenuRefreshSubscription_Click);
			// 
			// mainMenuRefreshAllSubscriptions
			// 
			this.mainMenuRefreshAllSubscriptions.Index = 4;
			this.mainMenuRefreshAllSubscriptions.Shortcut = System.Windows.Forms.Shortcut.F5;
			this.mainMenuRefreshAllSubscriptions.Text = "R&efresh All";
			this.mainMenuRefreshAllSubscriptions.Click += new System.EventHandler(this.mainMenuRefreshAllSubscriptions_Click);
			// 
			// menuItem30
			// 
			this.menuItem30.Index = 5;
			this.menuItem30.Text = "-";
			// 
			// mainMenuMarkAllSubcriptionFeedsAsRead
			// 
			this.mainMenuMarkAllSubcriptionFeedsAsRead.Index = 6;
			this.mainMenuMarkAllSubcriptionFeedsAsRead.Shortcut = System.Windows.Forms.Shortcut.CtrlR;
			this.mainMenuMarkAllSubcriptionFeedsAsRead.Text = "&Mark All as Read";
			this.mainMenuMarkAllSubcriptionFeedsAsRead.Click += new System.EventHandler(this.mainMenuMarkAllSubcriptionFeedsAsRead_Click);
			// 
			// mainMenuMarkAllSubscriptionFeedsAsUnread
			// 
			this.mainMenuMarkAllSubscriptionFeedsAsUnread.Index = 7;
			this.mainMenuMarkAllSubscriptionFeedsAsUnread.Shortcut = System.Windows.Forms.Shortcut.CtrlU;
			this.mainMenuMarkAllSubscriptionFeedsAsUnread.Text = "Mark All as &Unread";
			this.mainMenuMarkAllSubscriptionFeedsAsUnread.Click += new System.EventHandler(this.mainMenuMarkAllSubscriptionFeedsAsUnread_Click);
			// 
			// menuItem32
			// 
			this.menuItem32.Index = 8;
			this.menuItem32.Text = "-";
			// 
			// mainMenuOpenSubscriptionInBrowser
			// 
			this.mainMenuOpenSubscriptionInBrowser.Index = 9;
			this.mainMenuOpenSubscriptionInBrowser.Shortcut = System.Windows.Forms.Shortcut.ShiftF9;
			this.mainMenuOpenSubscriptionInBrowser.Text = "&Open in Browser";
			this.mainMenuOpenSubscriptionInBrowser.Click += new System.EventHandler(this.mainMenuOpenSubscriptionInBrowser_Click);
			// 
			// menuItem34
			// 
			this.menuItem34.Index = 10;
			this.menuItem34.Text = "-";
			// 
			// mainMenuSearchSubscription
			// 
			this.mainMenuSearchSubscription.Index = 11;
			this.mainMenuSearchSubscription.Shortcut = System.Windows.Forms.Shortcut.CtrlShiftF;
			this.mainMenuSearchSubscription.Text = "&Search";
			this.mainMenuSearchSubscription.Visible = false;
			// 
			// mainMenusearchAllSubscriptions
			// 
			this.mainMenusearchAllSubscriptions.Index = 12;
			this.mainMenusearchAllSubscriptions.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
			this.mainMenusearchAllSubscriptions.Text = "Search A&ll";
			this.mainMenusearchAllSubscriptions.Click += new System.EventHandler(this.mainMenusearchAllSubscriptions_Click);
			// 
			// menuItem37
			// 
			this.menuItem37.Index = 13;
			this.menuItem37.Text = "-";
			// 
			// mainMenuSubscriptionProperties
			// 
			this.mainMenuSubscriptionProperties.Index = 14;
			this.mainMenuSubscriptionProperties.Shortcut = System.Windows.Forms.Shortcut.F10;
			this.mainMenuSubscriptionProperties.Text = "&Properties";
			this.mainMenuSubscriptionProperties.Click += new System.EventHandler(this.mainMenuSubscriptionProperties_Click);
			// 
			// menuItem39
			// 
			this.menuItem39.Index = 2;
			this.menuItem39.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mainMenuAbout});
			this.menuItem39.Text = "&Help";
			// 
			// mainMenuAbout
			// 
			this.mainMenuAbout.Index = 0;
			this.mainMenuAbout.Text = "&About";
			this.mainMenuAbout.Click += new System.EventHandler(this.mainMenuAbout_Click);
			// 
			// MainStatusbar
			// 
			this.MainStatusbar.Location = new System.Drawing.Point(0, 463);
			this.MainStatusbar.Name = "MainStatusbar";
			this.MainStatusbar.Size = new System.Drawing.Size(784, 22);
			this.MainStatusbar.TabIndex = 9;
			this.MainStatusbar.Text = "Welcome to FeedExpress";
			// 
			// ToolBarImgList
			// 
			this.ToolBarImgList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.ToolBarImgList.ImageSize = new System.Drawing.Size(32, 32);
			this.ToolBarImgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ToolBarImgList.ImageStream")));
			this.ToolBarImgList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// MainToolbar
			// 
			this.MainToolbar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.MainToolbar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.NewSubscriptionToolButton,
																						   this.toolBarButton2,
																						   this.RefreshToolButton,
																						   this.searchAllToolBarButton,
																						   this.toolBarButton1,
																						   this.statusFormToolbarButton,
																						   this.toolBarButton3,
																						   this.sendFeedBackToolbarButton});
			this.MainToolbar.ButtonSize = new System.Drawing.Size(87, 36);
			this.MainToolbar.DropDownArrows = true;
			this.MainToolbar.ImageList = this.ToolBarImgList;
			this.MainToolbar.Name = "MainToolbar";
			this.MainToolbar.ShowToolTips = true;
			this.MainToolbar.Size = new System.Drawing.Size(784, 55);
			this.MainToolbar.TabIndex = 10;
			this.MainToolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.MainToolbar_ButtonClick);
			// 
			// NewSubscriptionToolButton
			// 
			this.NewSubscriptionToolButton.ImageIndex = 0;
			this.NewSubscriptionToolButton.Text = "Add Subscription";
			// 
			// toolBarButton2
			// 
			this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// RefreshToolButton
			// 
			this.RefreshToolButton.ImageIndex = 1;
			this.RefreshToolButton.Text = "Refresh All";
			// 
			// searchAllToolBarButton
			// 
			this.searchAllToolBarButton.ImageIndex = 2;
			this.searchAllToolBarButton.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.searchAllToolBarButton.Text = "Search All";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// statusFormToolbarButton
			// 
			this.statusFormToolbarButton.ImageIndex = 3;
			this.statusFormToolbarButton.Text = "Errors";
			// 
			// toolBarButton3
			// 
			this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// sendFeedBackToolbarButton
			// 
			this.sendFeedBackToolbarButton.ImageIndex = 4;
			this.sendFeedBackToolbarButton.Text = "Send Feedback";
			// 
			// rootPanel
			// 
			this.rootPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.rightHandPanel,
																					this.splitter1,
																					this.SubscriptionTree});
			this.rootPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rootPanel.Location = new System.Drawing.Point(0, 55);
			this.rootPanel.Name = "rootPanel";
			this.rootPanel.Size = new System.Drawing.Size(784, 408);
			this.rootPanel.TabIndex = 11;
			// 
			// rightHandPanel
			// 
			this.rightHandPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.webBrowserPanel,
																						 this.splitter2,
																						 this.feedView,
																						 this.searchPanel});
			this.rightHandPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rightHandPanel.Location = new System.Drawing.Point(203, 0);
			this.rightHandPanel.Name = "rightHandPanel";
			this.rightHandPanel.Size = new System.Drawing.Size(581, 408);
			this.rightHandPanel.TabIndex = 2;
			// 
			// webBrowserPanel
			// 
			this.webBrowserPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.webBrowserPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																						  this.webBrowser,
																						  this.panel1});
			this.webBrowserPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowserPanel.Location = new System.Drawing.Point(0, 155);
			this.webBrowserPanel.Name = "webBrowserPanel";
			this.webBrowserPanel.Size = new System.Drawing.Size(581, 253);
			this.webBrowserPanel.TabIndex = 2;
			// 
			// webBrowser
			// 
			this.webBrowser.ContainingControl = this;
			this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowser.Enabled = true;
			this.webBrowser.Location = new System.Drawing.Point(0, 56);
			this.webBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("webBrowser.OcxState")));
			this.webBrowser.Size = new System.Drawing.Size(579, 195);
			this.webBrowser.TabIndex = 1;
			this.webBrowser.StatusTextChange += new AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEventHandler(this.webBrowser_StatusTextChange);
			this.webBrowser.DocumentComplete += new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler(this.webBrowser_DocumentComplete);
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.categoryLabel,
																				 this.label4,
																				 this.dateLabel,
																				 this.label3,
																				 this.subjectLabel,
																				 this.label2,
																				 this.subscriptionLabel,
																				 this.label1});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(579, 56);
			this.panel1.TabIndex = 0;
			// 
			// categoryLabel
			// 
			this.categoryLabel.AutoSize = true;
			this.categoryLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.categoryLabel.Location = new System.Drawing.Point(480, 32);
			this.categoryLabel.Name = "categoryLabel";
			this.categoryLabel.Size = new System.Drawing.Size(34, 14);
			this.categoryLabel.TabIndex = 7;
			this.categoryLabel.Text = "label4";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label4.Location = new System.Drawing.Point(416, 32);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(60, 14);
			this.label4.TabIndex = 6;
			this.label4.Text = "Category:";
			// 
			// dateLabel
			// 
			this.dateLabel.AutoSize = true;
			this.dateLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.dateLabel.Location = new System.Drawing.Point(480, 8);
			this.dateLabel.Name = "dateLabel";
			this.dateLabel.Size = new System.Drawing.Size(34, 14);
			this.dateLabel.TabIndex = 5;
			this.dateLabel.Text = "label4";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(416, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(35, 14);
			this.label3.TabIndex = 4;
			this.label3.Text = "Date:";
			// 
			// subjectLabel
			// 
			this.subjectLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.subjectLabel.Location = new System.Drawing.Point(96, 32);
			this.subjectLabel.Name = "subjectLabel";
			this.subjectLabel.Size = new System.Drawing.Size(312, 13);
			this.subjectLabel.TabIndex = 3;
			this.subjectLabel.Text = "label3";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label2.Location = new System.Drawing.Point(8, 32);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(51, 14);
			this.label2.TabIndex = 2;
			this.label2.Text = "Subject:";
			// 
			// subscriptionLabel
			// 
			this.subscriptionLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.subscriptionLabel.Location = new System.Drawing.Point(96, 8);
			this.subscriptionLabel.Name = "subscriptionLabel";
			this.subscriptionLabel.Size = new System.Drawing.Size(312, 16);
			this.subscriptionLabel.TabIndex = 1;
			this.subscriptionLabel.Text = "label2";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 14);
			this.label1.TabIndex = 0;
			this.label1.Text = "Subscription:";
			// 
			// splitter2
			// 
			this.splitter2.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter2.Location = new System.Drawing.Point(0, 152);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(581, 3);
			this.splitter2.TabIndex = 1;
			this.splitter2.TabStop = false;
			// 
			// feedView
			// 
			this.feedView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.dateHeader,
																					   this.subjectHeader,
																					   this.categoryHeader});
			this.feedView.ContextMenu = this.feedViewContextMenu;
			this.feedView.Dock = System.Windows.Forms.DockStyle.Top;
			this.feedView.FullRowSelect = true;
			this.feedView.HideSelection = false;
			this.feedView.Location = new System.Drawing.Point(0, 40);
			this.feedView.Name = "feedView";
			this.feedView.Size = new System.Drawing.Size(581, 112);
			this.feedView.SmallImageList = this.viewImageList;
			this.feedView.TabIndex = 0;
			this.feedView.View = System.Windows.Forms.View.Details;
			this.feedView.DoubleClick += new System.EventHandler(this.feedView_DoubleClick);
			this.feedView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.feedView_ColumnClick);
			this.feedView.SelectedIndexChanged += new System.EventHandler(this.feedView_SelectedIndexChanged);
			// 
			// dateHeader
			// 
			this.dateHeader.Text = "Date";
			// 
			// subjectHeader
			// 
			this.subjectHeader.Text = "Subject";
			// 
			// categoryHeader
			// 
			this.categoryHeader.Text = "Category";
			// 
			// feedViewContextMenu
			// 
			this.feedViewContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								 this.feedViewOpenFeedInBrowser,
																								 this.menuItem47,
																								 this.feedViewMarkFeedAsRead,
																								 this.feedViewMarkFeedAsUnread,
																								 this.menuItem46,
																								 this.feedViewSearchSubscription});
			// 
			// feedViewOpenFeedInBrowser
			// 
			this.feedViewOpenFeedInBrowser.Index = 0;
			this.feedViewOpenFeedInBrowser.Text = "&Open in Browser";
			this.feedViewOpenFeedInBrowser.Click += new System.EventHandler(this.feedViewOpenFeedInBrowser_Click);
			// 
			// menuItem47
			// 
			this.menuItem47.Index = 1;
			this.menuItem47.Text = "-";
			// 
			// feedViewMarkFeedAsRead
			// 
			this.feedViewMarkFeedAsRead.Index = 2;
			this.feedViewMarkFeedAsRead.Text = "Mark as &Read";
			this.feedViewMarkFeedAsRead.Click += new System.EventHandler(this.feedViewMarkFeedAsRead_Click);
			// 
			// feedViewMarkFeedAsUnread
			// 
			this.feedViewMarkFeedAsUnread.Index = 3;
			this.feedViewMarkFeedAsUnread.Text = "Mark as &Unread";
			this.feedViewMarkFeedAsUnread.Click += new System.EventHandler(this.feedViewMarkFeedAsUnread_Click);
			// 
			// menuItem46
			// 
			this.menuItem46.Index = 4;
			this.menuItem46.Text = "-";
			// 
			// feedViewSearchSubscription
			// 
			this.feedViewSearchSubscription.Index = 5;
			this.feedViewSearchSubscription.Text = "&Search All";
			this.feedViewSearchSubscription.Click += new System.EventHandler(this.feedViewSearchSubscription_Click);
			// 
			// viewImageList
			// 
			this.viewImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.viewImageList.ImageSize = new System.Drawing.Size(16, 16);
			this.viewImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("viewImageList.ImageStream")));
			this.viewImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// searchPanel
			// 
			this.searchPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.cancelButton,
																					  this.searchButton,
																					  this.searchTextBox,
																					  this.label5});
			this.searchPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.searchPanel.Name = "searchPanel";
			this.searchPanel.Size = new System.Drawing.Size(581, 40);
			this.searchPanel.TabIndex = 3;
			this.searchPanel.Visible = false;
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(464, 8);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(72, 24);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// searchButton
			// 
			this.searchButton.Location = new System.Drawing.Point(384, 8);
			this.searchButton.Name = "searchButton";
			this.searchButton.Size = new System.Drawing.Size(72, 24);
			this.searchButton.TabIndex = 2;
			this.searchButton.Text = "&Search";
			this.searchButton.Click += new System.EventHandler(this.searchButton_Click);
			// 
			// searchTextBox
			// 
			this.searchTextBox.Location = new System.Drawing.Point(72, 8);
			this.searchTextBox.Name = "searchTextBox";
			this.searchTextBox.Size = new System.Drawing.Size(296, 20);
			this.searchTextBox.TabIndex = 1;
			this.searchTextBox.Text = "";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(8, 16);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(59, 13);
			this.label5.TabIndex = 0;
			this.label5.Text = "Search &for:";
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(200, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 408);
			this.splitter1.TabIndex = 1;
			this.splitter1.TabStop = false;
			// 
			// SubscriptionTree
			// 
			this.SubscriptionTree.ContextMenu = this.treeContextMenu;
			this.SubscriptionTree.Dock = System.Windows.Forms.DockStyle.Left;
			this.SubscriptionTree.HideSelection = false;
			this.SubscriptionTree.ImageList = this.treeImagelist;
			this.SubscriptionTree.Name = "SubscriptionTree";
			this.SubscriptionTree.Size = new System.Drawing.Size(200, 408);
			this.SubscriptionTree.Sorted = true;
			this.SubscriptionTree.TabIndex = 0;
			this.SubscriptionTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SubscriptionTree_MouseDown);
			this.SubscriptionTree.Click += new System.EventHandler(this.SubscriptionTree_Click);
			this.SubscriptionTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.SubscriptionTree_AfterSelect);
			this.SubscriptionTree.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.SubscriptionTree_AfterLabelEdit);
			this.SubscriptionTree.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.SubscriptionTree_BeforeLabelEdit);
			// 
			// treeContextMenu
			// 
			this.treeContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							 this.treeMenuAddSubscription,
																							 this.treeMenuDeleteSubscription,
																							 this.menuItem4,
																							 this.treeMenuRefreshSubscription,
																							 this.treeMenuRefreshAllSubscriptions,
																							 this.menuItem5,
																							 this.treeMenuSearchSubscription,
																							 this.treeMenuSearchAllSubscriptions,
																							 this.menuItem8,
																							 this.treeMenuMarkAllSubscriptionFeedsAsRead,
																							 this.treeMenuMarkAllSubscriptionFeedsAsUnread,
																							 this.menuItem3,
																							 this.treeMenuOpenSubscriptionInBrowser,
																							 this.menuItem19,
																							 this.treeMenuSubscriptionProperties});
			this.treeContextMenu.Popup += new System.EventHandler(this.treeContextMenu_Popup);
			// 
			// treeMenuAddSubscription
			// 
			this.treeMenuAddSubscription.Index = 0;
			this.treeMenuAddSubscription.Text = "&Add";
			this.treeMenuAddSubscription.Click += new System.EventHandler(this.treeMenuAddSubscription_Click);
			// 
			// treeMenuDeleteSubscription
			// 
			this.treeMenuDeleteSubscription.Index = 1;
			this.treeMenuDeleteSubscription.Text = "&Delete";
			this.treeMenuDeleteSubscription.Click += new System.EventHandler(this.treeMenuDeleteSubscription_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 2;
			this.menuItem4.Text = "-";
			// 
			// treeMenuRefreshSubscription
			// 
			this.treeMenuRefreshSubscription.Index = 3;
			this.treeMenuRefreshSubscription.Text = "&Refresh";
			this.treeMenuRefreshSubscription.Click += new System.EventHandler(this.treeMenuRefreshSubscription_Click);
			// 
			// treeMenuRefreshAllSubscriptions
			// 
			this.treeMenuRefreshAllSubscriptions.Index = 4;
			this.treeMenuRefreshAllSubscriptions.Text = "R&efresh All";
			this.treeMenuRefreshAllSubscriptions.Click += new System.EventHandler(this.treeMenuRefreshAllSubscriptions_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 5;
			this.menuItem5.Text = "-";
			// 
			// treeMenuSearchSubscription
			// 
			this.treeMenuSearchSubscription.Index = 6;
			this.treeMenuSearchSubscription.Text = "&Search";
			this.treeMenuSearchSubscription.Visible = false;
			// 
			// treeMenuSearchAllSubscriptions
			// 
			this.treeMenuSearchAllSubscriptions.Index = 7;
			this.treeMenuSearchAllSubscriptions.Text = "Search A&ll";
			this.treeMenuSearchAllSubscriptions.Click += new System.EventHandler(this.treeMenuSearchAllSubscriptions_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 8;
			this.menuItem8.Text = "-";
			// 
			// treeMenuMarkAllSubscriptionFeedsAsRead
			// 
			this.treeMenuMarkAllSubscriptionFeedsAsRead.Index = 9;
			this.treeMenuMarkAllSubscriptionFeedsAsRead.Text = "&Mark All as Read";
			this.treeMenuMarkAllSubscriptionFeedsAsRead.Click += new System.EventHandler(this.treeMenuMarkAllSubscriptionFeedsAsRead_Click);
			// 
			// treeMenuMarkAllSubscriptionFeedsAsUnread
			// 
			this.treeMenuMarkAllSubscriptionFeedsAsUnread.Index = 10;
			this.treeMenuMarkAllSubscriptionFeedsAsUnread.Text = "Mark All as &Unread";
			this.treeMenuMarkAllSubscriptionFeedsAsUnread.Click += new System.EventHandler(this.treeMenuMarkAllsubscriptionFeedsAsUnread_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 11;
			this.menuItem3.Text = "-";
			// 
			// treeMenuOpenSubscriptionInBrowser
			// 
			this.treeMenuOpenSubscriptionInBrowser.Index = 12;
			this.treeMenuOpenSubscriptionInBrowser.Text = "&Open in Browser";
			this.treeMenuOpenSubscriptionInBrowser.Click += new System.EventHandler(this.treeMenuOpenSubscriptionInBrowser_Click);
			// 
			// menuItem19
			// 
			this.menuItem19.Index = 13;
			this.menuItem19.Text = "-";
			// 
			// treeMenuSubscriptionProperties
			// 
			this.treeMenuSubscriptionProperties.Index = 14;
			this.treeMenuSubscriptionProperties.Text = "&Properties";
			this.treeMenuSubscriptionProperties.Click += new System.EventHandler(this.treeMenuSubscriptionProperties_Click);
			// 
			// treeImagelist
			// 
			this.treeImagelist.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.treeImagelist.ImageSize = new System.Drawing.Size(16, 16);
			this.treeImagelist.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("treeImagelist.ImageStream")));
			this.treeImagelist.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// menuImageList
			// 
			this.menuImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.menuImageList.ImageSize = new System.Drawing.Size(16, 16);
			this.menuImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("menuImageList.ImageStream")));
			this.menuImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// mainNotifyIcon
			// 
			this.mainNotifyIcon.ContextMenu = this.notifyContextMenu;
			this.mainNotifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("mainNotifyIcon.Icon")));
			this.mainNotifyIcon.Text = "FeedExpress";
			this.mainNotifyIcon.Visible = true;
			this.mainNotifyIcon.DoubleClick += new System.EventHandler(this.mainNotifyIcon_DoubleClick);
			this.mainNotifyIcon.Click += new System.EventHandler(this.mainNotifyIcon_Click);
			// 
			// notifyContextMenu
			// 
			this.notifyContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.notifyMenuShow,
																							  this.notifyMenuRefreshAll,
																							  this.notifyMenuExit});
			// 
			// notifyMenuShow
			// 
			this.notifyMenuShow.Index = 0;
			this.notifyMenuShow.Text = "&Show";
			this.notifyMenuShow.Click += new System.EventHandler(this.notifyMenuShow_Click);
			// 
			// notifyMenuRefreshAll
			// 
			this.notifyMenuRefreshAll.Index = 1;
			this.notifyMenuRefreshAll.Text = "&Refresh All";
			this.notifyMenuRefreshAll.Click += new System.EventHandler(this.notifyMenuRefreshAll_Click);
			// 
			// notifyMenuExit
			// 
			this.notifyMenuExit.Index = 2;
			this.notifyMenuExit.Text = "E&xit";
			this.notifyMenuExit.Click += new System.EventHandler(this.notifyMenuExit_Click);
			// 
			// notifyIconList
			// 
			this.notifyIconList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.notifyIconList.ImageSize = new System.Drawing.Size(16, 16);
			this.notifyIconList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("notifyIconList.ImageStream")));
			this.notifyIconList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// FeedExpressMainForm
			// 
			this.AcceptButton = this.searchButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(784, 485);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.rootPanel,
																		  this.MainToolbar,
																		  this.MainStatusbar});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.MainMenu;
			this.Name = "FeedExpressMainForm";
			this.Text = "FeedExpress";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FeedExpressMainForm_Closing);
			this.Load += new System.EventHandler(this.FeedExpressMainForm_Load);
			this.rootPanel.ResumeLayout(false);
			this.rightHandPanel.ResumeLayout(false);
			this.webBrowserPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.webBrowser)).EndInit();
			this.panel1.ResumeLayout(false);
			this.searchPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Runs the message loop until the main form closes or Application.Exit is called.
			Application.Run(new FeedExpressMainForm());
		}

		private void FeedExpressMainForm_Load(object sender, System.EventArgs e)
		{
			// Deferred to Load so the window and its child controls exist before sizes and
			// selection are applied.
			initApplication();
		}

		/// <summary>
		/// The order matters. The root node comes first so subscription nodes have a parent. The
		/// configuration is loaded before the manager because the handlers read appConfig fonts.
		/// Handlers are attached before loadSubscriptionsFromDefault so any events raised while
		/// loading reach this form. The root is then selected to put menus and the list in their
		/// empty state.
		/// </summary>
		private void initApplication()
		{
			// Create Subscription Tree Root
			subscriptionsRootNode = new TreeNode();
			subscriptionsRootNode.Text = "Subscriptions";
			subscriptionsRootNode.ImageIndex = SUBSCRIPTION_ROOT_IMAGE_INDEX;
			subscriptionsRootNode.SelectedImageIndex = SUBSCRIPTION_ROOT_IMAGE_INDEX;
			SubscriptionTree.Nodes.Add(subscriptionsRootNode);
			
			// Load configuration
			appConfig = ApplicationConfigurationFactory.loadConfiguration();
			// Control sizes come from the saved look-and-feel settings. Docking still decides the
			// final layout of filled controls.
			SubscriptionTree.Size = appConfig.lookAndFeelConfig.treeViewConfig.controlSize;
			webBrowser.Size = appConfig.lookAndFeelConfig.browserViewConfig.controlSize;
			feedView.Size = appConfig.lookAndFeelConfig.listViewConfig.controlSize;
			foreach(ColumnHeader header in this.feedView.Columns)
			{
				// Widths are matched to headers by index. A header without saved configuration
				// keeps its designer width, and the miss is logged at debug level only.
				ColumnConfig config = appConfig.lookAndFeelConfig.listViewConfig.getColumnConfigByIndex(header.Index);
				if(config != null)
					header.Width = config.width;
				else
					if(log.IsDebugEnabled)
						log.Debug("Couldn't find ColumnConfig for column index " + header.Index);
			}
			listViewColumnSorter = new ListViewColumnSorter();
			feedView.ListViewItemSorter = listViewColumnSorter;
			listViewColumnSorter.Order = appConfig.lookAndFeelConfig.listViewConfig.sortOrder;
			listViewColumnSorter.SortColumn = appConfig.lookAndFeelConfig.listViewConfig.sortByColumn;
			// Column 0 holds the publicationDate text written by updateListView, so it is flagged
			// as the sorter's date column.
			listViewColumnSorter.DateColumn = 0;
			// The list is still empty here. This only applies the restored column and order before
			// rows arrive.
			feedView.Sort();
			WindowState = appConfig.lookAndFeelConfig.windowConfig.windowState;
			Size = appConfig.lookAndFeelConfig.windowConfig.windowSize;
			Location = appConfig.lookAndFeelConfig.windowConfig.windowLocation;
			// Applies the proxy settings and the Windows startup entry from the freshly loaded
			// configuration.
			setConfiguration();

			// Setup subscription manager
			manager = SubscriptionFactory.getInstance().createManager();
			manager.SubscriptionAdded += new EventHandler(this.OnSubscriptionAdded);
			manager.SubscriptionRemoved += new EventHandler(this.OnSubscriptionRemoved);
			manager.NewFeeds += new EventHandler(this.OnNewFeeds);
			manager.RefreshStart += new EventHandler(this.OnRefreshStart);
			manager.RefreshDone += new EventHandler(this.OnRefreshDone);
			manager.RefreshFailed += new EventHandler(this.OnRefreshFailed);
			

			manager.loadSubscriptionsFromDefault();
			
			// Setting SelectedNode raises AfterSelect, which clears the list and reading pane and
			// disables the per-subscription menus.
			SubscriptionTree.SelectedNode = subscriptionsRootNode;
			
			// Create and hide statusFrom
			statusForm = new RefreshErrorForm();
			statusForm.applicationConfiguration = appConfig;
			// Show followed by Hide creates the error form's window while leaving it hidden until
			// errors or the toolbar bring it up.
			statusForm.Show();
			statusForm.Hide();

			// Runs after the tree is populated so the refresh events can find each subscription's
			// node.
			if(appConfig.refreshAllOnStartup == true)
				manager.refreshAll();
		}

		/// <summary>
		/// Copies the current layout back into appConfig, then persists the configuration, the feed
		/// cache and the subscriptions. It runs from Closing and from forceClose.
		/// </summary>
		private void uninitApplication()
		{
			appConfig.lookAndFeelConfig.treeViewConfig.controlSize = SubscriptionTree.Size;
			// The root node has no Tag, so selecting it, or having no selection, stores null.
			if(SubscriptionTree.SelectedNode != null)
				appConfig.lookAndFeelConfig.treeViewConfig.selectedNodeTagValue = (string)SubscriptionTree.SelectedNode.Tag;
			else
				appConfig.lookAndFeelConfig.treeViewConfig.selectedNodeTagValue = null;
			appConfig.lookAndFeelConfig.listViewConfig.controlSize = feedView.Size;
			// Column settings are rebuilt from scratch in header order, one entry per column
			// holding only the width, with an empty name.
			appConfig.lookAndFeelConfig.listViewConfig.columns.Clear();			
			foreach(ColumnHeader header in feedView.Columns)
				appConfig.lookAndFeelConfig.listViewConfig.columns.Add(new ColumnConfig("", header.Width));
			appConfig.lookAndFeelConfig.listViewConfig.sortOrder = listViewColumnSorter.Order;
			appConfig.lookAndFeelConfig.listViewConfig.sortByColumn = listViewColumnSorter.SortColumn;
			appConfig.lookAndFeelConfig.browserViewConfig.controlSize = webBrowser.Size;
			// Location and size are stored only for a normal window, so a maximized or minimized
			// window keeps the last normal bounds for the next start. The state itself is always
			// stored.
			if(WindowState != System.Windows.Forms.FormWindowState.Maximized && WindowState != System.Windows.Forms.FormWindowState.Minimized)
			{
				appConfig.lookAndFeelConfig.windowConfig.windowLocation = Location;
				appConfig.lookAndFeelConfig.windowConfig.windowSize = Size;
			}
			appConfig.lookAndFeelConfig.windowConfig.windowState = WindowState;
			ApplicationConfigurationFactory.saveConfiguration(appConfig);
			manager.saveFeedsToCache();
			manager.saveSubscriptionsToDefault();
		}

		/// <summary>
		/// Opens the subscription's channel link in the external browser. Null or root nodes are
		/// ignored, and a missing Tag or unknown key is only logged.
		/// </summary>
		private void showSubscriptionInBrowser(TreeNode node)
		{
			if(node == null || node == subscriptionsRootNode)
				return;
			string tag = (string)node.Tag;
			
			if(tag == null)
				log.Error("No tag value for Node " + node.ToString());
			else
			{
				Subscription subscription = (Subscription)manager.subscriptions[tag];

				if(subscription == null)
					log.Error("Couldn't find subscription from tag " + tag);
				else
					Util.showUrlInBrowser(subscription.channelInformation.link);
			}

		}
		/// <summary>
		/// Opens the entry's own link in the external browser.
		/// </summary>
		private void showFeedInBrowser(FeedEntry feed)
		{
			Util.showUrlInBrowser(feed.link);
		}

		/// <summary>
		/// Manager events can be raised on worker threads. BeginInvoke re-posts this handler with
		/// the same arguments to the UI thread and returns, so the body below only ever runs on the
		/// UI thread.
		/// </summary>
		private void OnRefreshFailed(object source, EventArgs args)
		{
			if(InvokeRequired)
			{
				BeginInvoke(new EventHandler(OnRefreshFailed), new object[] {source, args});
				return;
			}
			Subscription subscription = (Subscription)source;
			TreeNode node = getNodeByTagValue(subscriptionsRootNode, subscription.cacheKey);
			if(node != null)
			{
				// The failed subscription leaves the refreshing image and goes back to normal.
				node.ImageIndex = SUBSCRIPTION_NORMAL_IMAGE_INDEX;
				node.SelectedImageIndex = SUBSCRIPTION_NORMAL_IMAGE_INDEX;
				node.NodeFont = appConfig.lookAndFeelConfig.treeViewConfig.font;
			}
			else
				log.Error("Couldn't find subscription tree node for subscription " + subscription.cacheKey);
			// Failure events carry a NetEventArg whose exception message is shown in the error
			// list.
			NetEventArg eventArg = (NetEventArg)args;
			// The error form is raised only when configured. The error is recorded either way.
			if(appConfig.showErrorScreenOnError == true)
			{
				if(statusForm.Visible == false)
					statusForm.Show();
				statusForm.Focus();
			}
			statusForm.addError(subscription.channelInformation.title, eventArg.exception.Message);
		}

		/// <summary>
		/// Finds the node for the added subscription by cacheKey, creating it under the root if
		/// missing, otherwise just retitling it. It then shows unread counts, selects the node and
		/// empties the list and reading pane.
		/// </summary>
		private void OnSubscriptionAdded(object source, EventArgs args)
		{
			if(log.IsDebugEnabled)
				log.Debug("Subscription Added: " + source);
			Subscription subscription = (Subscription)source;
			TreeNode node = getNodeByTagValue(subscriptionsRootNode, subscription.cacheKey);
			if(node == null)
			{
				node = subscriptionsRootNode.Nodes.Add(subscription.channelInformation.title);
				node.Tag = subscription.cacheKey;
				node.ImageIndex = SUBSCRIPTION_NORMAL_IMAGE_INDEX;
				node.SelectedImageIndex = SUBSCRIPTION_NORMAL_IMAGE_INDEX;
				node.NodeFont = appConfig.lookAndFeelConfig.treeViewConfig.font;
				// Calling the AfterSelect handler directly loads the new subscription through
				// showSubscription, which starts a refresh when it has no entries yet.
				SubscriptionTree_AfterSelect(this, new TreeViewEventArgs(node, TreeViewAction.Unknown));
			}
			else 
				node.Text = subscription.channelInformation.title;
			// Replaces the plain title just set with the "title (unread/total)" form.
			updateSubscriptionText(subscription, node);
			node.EnsureVisible();
			// Selecting the node raises AfterSelect through the TreeView when the selection
			// changes. The following lines then clear the list and pane.
			SubscriptionTree.SelectedNode = node;
			feedView.Items.Clear();
			showFeed(null);
		}

		/// <summary>
		/// Looks up the removed subscription's node by cacheKey and detaches it from the tree.
		/// </summary>
		private void OnSubscriptionRemoved(object source, EventArgs args)
		{
			if(log.IsDebugEnabled)
				log.Debug("Subscription Added: " + source);
			Subscription subscription = (Subscription)source;
			TreeNode node = getNodeByTagValue(subscriptionsRootNode, subscription.cacheKey);
			if(node == SubscriptionTree.SelectedNode)
			{
			}
			node.Remove();
		}

		/// <summary>
		/// Marshals to the UI thread like OnRefreshFailed, reports the subscription in the status
		/// bar and switches its node to the refreshing image.
		/// </summary>
		private void OnRefreshStart(object source, EventArgs args)
		{
			if(InvokeRequired)
			{
				BeginInvoke(new EventHandler(OnRefreshStart), new object[] {source, args});
				return;
			}
			Subscription subscription = (Subscription)source;
			TreeNode node = getNodeByTagValue(subscriptionsRootNode, subscription.cacheKey);
			MainStatusbar.Text = "Refreshing " + subscription.channelInformation.title;
			if(node != null)
			{
				node.ImageIndex = SUBSCRIPTION_REFRESH_IMAGE_INDEX;
				node.SelectedImageIndex = SUBSCRIPTION_REFRESH_IMAGE_INDEX;
			}
			else
				log.Error("Couldn't find subscription tree node for subscription " + subscription.cacheKey);
		}

		/// <summary>
		/// Marshals to the UI thread, then returns the node to the normal image. The try block
		/// keeps any exception inside this posted callback to a log entry.
		/// </summary>
		private void OnRefreshDone(object source, EventArgs args)
		{
			if(InvokeRequired)
			{
				BeginInvoke(new EventHandler(OnRefreshDone), new object[] {source, args});
				return;
			}
			try
			{
				Subscription subscription = (Subscription)source;
				TreeNode node = getNodeByTagValue(subscriptionsRootNode, subscription.cacheKey);
				MainStatusbar.Text = "Done refreshing " + subscription.channelInformation.title;
				if(node != null)
				{
					node.ImageIndex = SUBSCRIPTION_NORMAL_IMAGE_INDEX;
					node.SelectedImageIndex = SUBSCRIPTION_NORMAL_IMAGE_INDEX;
					node.NodeFont = appConfig.lookAndFeelConfig.treeViewConfig.font;
				}
				else
					log.Error("Couldn't find subscription tree node for subscription " + subscription.cacheKey);
			}
			catch(Exception ex)
			{
				log.Error("OnRefreshDone", ex);
			}
		}

		/// <summary>
		/// Marshals to the UI thread, gives the node the new-entries image and switches the tray
		/// icon. It rebuilds the list only if the refreshed subscription is the selected one, then
		/// updates the node's counts and plays the configured sound.
		/// </summary>
		private void OnNewFeeds(object source, EventArgs args)
		{
			if(InvokeRequired)
			{
				BeginInvoke(new EventHandler(OnNewFeeds), new object[] {source, args});
				return;
			}
			Subscription subscription = (Subscription)source;
			TreeNode node = getNodeByTagValue(subscriptionsRootNode, subscription.cacheKey);
			if(node != null)
			{
				node.ImageIndex = SUBSCRIPTION_NEWFEEDS_IMAGE_INDEX;
				node.SelectedImageIndex = SUBSCRIPTION_NEWFEEDS_IMAGE_INDEX;
				node.NodeFont = appConfig.lookAndFeelConfig.treeViewConfig.font;
			}
			else
				log.Error("Couldn't find subscription tree node for subscription " + subscription.cacheKey);
			updateNotifyIcon(true);
			// If we have no selected Node, or the selected node doesn't have a Tag property, then jump out of here.
			try
			{
				// With no selection, the first clause is true and Tag is never read. The root node
				// has no Tag, so it takes the same early path: counts and sound only, with no list
				// rebuild.
				if( (SubscriptionTree.SelectedNode == null && SubscriptionTree.SelectedNode != subscriptionsRootNode) || SubscriptionTree.SelectedNode.Tag == null)
				{
					updateSubscriptionText(subscription, node);
					playSounds();
					return;
				}
			}
			catch(Exception ex)
			{
				log.Error("Failed to check for selectedNode on Subscription Tree", ex);
				return;
			}
			// The keys are compared so that a refresh of some other subscription leaves the
			// visible list untouched.
			Subscription selectedSubscription = (Subscription)manager.subscriptions[(string)SubscriptionTree.SelectedNode.Tag];
			if(selectedSubscription.cacheKey == subscription.cacheKey)
			{
				// A null entry table here stops with an error dialog and skips the count and sound
				// update.
				if(subscription.feedManager.feeds == null)
				{
					log.Error("OnNewFeeds. Expected that feeds for " + subscription.cacheKey + " were loaded, but they aren\'t!");
					MessageBox.Show(this, "Error loading feeds for subscription even though the SubscriptionManager claimed that new feeds were available. Please report this error!", "FeedExpress", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// Rebuilding the list recreates every row, so the current selection in feedView is
				// not kept.
				updateListView(subscription);
			}
			updateSubscriptionText(subscription, node);
			playSounds();
		}

		private void playSounds()
		{
			// Simple plays one beep, Advanced plays Util's many-beep sound, and any other setting
			// is silent.
			switch(appConfig.playBeep)
			{
				case(ApplicationConfiguration.Beeps.Simple):
					Util.playSimpleBeep();
					break;
				case(ApplicationConfiguration.Beeps.Advanced):
					Util.playManyBeeps();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Pushes connection settings into XmlUtils' static fields, which later downloads read, and
		/// syncs the registry Run entry. It is called at startup and after the configuration dialog
		/// returns OK.
		/// </summary>
		private void setConfiguration()
		{
			// Setup Http settings
			XmlUtils.timeOutMilliseconds = appConfig.connectionConfig.connectionTimeout;
			XmlUtils.useProxy = appConfig.connectionConfig.useProxy;
			// When useProxy is false only the flag is updated, and the proxy and credential fields
			// keep whatever they held.
			if(appConfig.connectionConfig.useProxy == true)
			{
				char[] splitter = {';'};
				// Splits on semicolons and drops empty pieces, so "a;;b" gives two bypass entries,
				// "a" and "b".
				string[] bypassList = appConfig.connectionConfig.proxyConfig.bypassList.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
				string proxyURL = @"http://" + appConfig.connectionConfig.proxyConfig.address + ":" + appConfig.connectionConfig.proxyConfig.port;
				if(log.IsDebugEnabled)
					log.Debug("Setting proxy url to " + proxyURL);
				// Credentials are attached only when the user name or the password is non-empty.
				// When both are empty, the proxy is used without credentials.
				if(appConfig.connectionConfig.proxyConfig.userName == "" && appConfig.connectionConfig.proxyConfig.password == "")
				{
					XmlUtils.proxyCredentials = null;
					XmlUtils.webProxySetting = new System.Net.WebProxy(proxyURL, appConfig.connectionConfig.proxyConfig.bypassLocalAddresses, bypassList);
				}
				else
				{
					System.Net.NetworkCredential credentials = new System.Net.NetworkCredential(
						appConfig.connectionConfig.proxyConfig.userName, 
						appConfig.connectionConfig.proxyConfig.password);
					XmlUtils.proxyCredentials = credentials;
					XmlUtils.webProxySetting = new System.Net.WebProxy(proxyURL, appConfig.connectionConfig.proxyConfig.bypassLocalAddresses, bypassList);
				}
			}
			// The Run entry is rewritten or removed on every call, so turning the option off in
			// the dialog takes effect immediately.
			if(appConfig.startOnWindowsStartup)
				RegistryUtil.addProgramToRun("FeedExpress", Application.ExecutablePath);
			else
				RegistryUtil.removeProgramFromRun("FeedExpress");

		}

		/// <summary>
		/// Rebuilds feedView from every entry of the given subscription, then makes it the active
		/// one and refreshes its tree counts. A null subscription is logged and ignored.
		/// </summary>
		private void updateListView(Subscription subscription)
		{
			if(subscription == null)
			{
				log.Error("UpdateListView called with null subscription");
				return;
			}
			ListViewItem item;
			// The lock is shared with showFeed and DocumentComplete, which read and write the same
			// view-state fields.
			lock(this)
			{
				feedView.Items.Clear();
				foreach(FeedEntry feed in subscription.feedManager.feeds.Values)
				{
					// The row text is the publication date and the Tag is the entry cacheKey.
					// Every later row lookup uses that Tag against mActiveSubscription.
					item = new ListViewItem(feed.publicationDate.ToString());
					item.Tag = feed.cacheKey;
					if(feed.isRead)
					{
						// Read rows use the read icon with regular text, and unread rows use bold
						// text. markFeedAsRead applies the same regular style to a single row.
						item.ImageIndex = VIEW_READ_IMAGE_INDEX;
						item.Font = new Font("Tahoma", 8.25f);
					}
					else
					{
						item.ImageIndex = VIEW_UNREAD_IMAGE_INDEX;
						item.Font = new Font("Tahoma", 8.25f, FontStyle.Bold);
					}
					// The sub-items follow the column order: title under Subject, then subject
					// under Category.
					item.SubItems.Add(feed.title);
					item.SubItems.Add(feed.subject);
					feedView.Items.Add(item);
				}
				mActiveSubscription = subscription;
			}
			// The tree node is looked up by cacheKey, so a subscription without a node, such as a
			// search result, only produces a log entry.
			this.updateSubscriptionText(mActiveSubscription);
		}

		/// <summary>
		/// Starts at the tree's first top-level node, which is the subscriptions root added in
		/// initApplication.
		/// </summary>
		private TreeNode getNodeByTagValue(TreeView tree, string tagValue)
		{
			return getNodeByTagValue(tree.Nodes[0], tagValue);
		}

		/// <summary>
		/// Starts a refresh for the node's subscription. Results come back through the manager's
		/// refresh events. Null or root nodes and unknown tags do nothing beyond logging.
		/// </summary>
		private void refreshSubscription(TreeNode node)
		{
			if(node == null || node == subscriptionsRootNode)
				return;
			
			string tag = (string)node.Tag;
			if(tag == null)
				log.Error("No tag value for Node " + node.ToString());
			else
			{
				Subscription subscription = (Subscription)manager.subscriptions[tag];
				if(subscription == null)
					log.Error("Couldn't find subscription from tag " + tag);
				else
					subscription.feedManager.refreshFeeds();
			}

		}
		/// <summary>
		/// Asks the manager to drop the node's subscription. The tree node itself is removed in
		/// OnSubscriptionRemoved when the manager raises SubscriptionRemoved.
		/// </summary>
		private void removeSubscription(TreeNode node)
		{
			if(node == null || node == subscriptionsRootNode)
				return;
			string tag = (string)node.Tag;
			
			if(tag == null)
				log.Error("No tag value for Node " + node.ToString());
			else
			{
				Subscription subscription = (Subscription)manager.subscriptions[tag];
				if(subscription == null)
					log.Error("Couldn't find subscription from tag " + tag);
				else
					manager.removeSubscription(subscription);
			}
		}

		/// <summary>
		/// Returns null for no selection, for the root and for an untagged node. Otherwise it
		/// returns whatever manager.subscriptions holds for the Tag, which can itself be null.
		/// </summary>
		private Subscription getSelectedSubscription()
		{
			if(SubscriptionTree.SelectedNode == null || SubscriptionTree.SelectedNode == subscriptionsRootNode)
				return null;
			string tag = (string)SubscriptionTree.SelectedNode.Tag;
			
			if(tag == null)
			{
				log.Error("No tag value for Node " + SubscriptionTree.SelectedNode.ToString());
				return null;
			}
			return (Subscription)manager.subscriptions[tag];
		}

		/// <summary>
		/// Shows the properties dialog modally with the subscription and manager. On OK it retitles
		/// the node with counts and reloads the subscription into the list.
		/// </summary>
		private void showSubscriptionProperty(TreeNode node)
		{
			if(node == null || node == subscriptionsRootNode)
				return;
			string tag = (string)node.Tag;
			if(tag == null)
				log.Error("No tag value for Node " + node.ToString());
			else
			{
				Subscription subscription = (Subscription)manager.subscriptions[tag];
				if(subscription == null)
					log.Error("Couldn't find subscription from tag " + tag);
				else
				{
					SubscriptionPropertiesForm subscriptionForm = new SubscriptionPropertiesForm();
					subscriptionForm.subscription = subscription;
					subscriptionForm.subscriptionManager = this.manager;
					subscriptionForm.ShowDialog(this);
					if(subscriptionForm.DialogResult == DialogResult.OK)
					{
						this.updateSubscriptionText(subscription, node);
						this.showSubscription(subscription);
					}
				}
			}
		}

		/// <summary>
		/// On the root, marks every child subscription read and resets each node's text, image and
		/// font, without touching the list. On a single node, marks its subscription read and
		/// rebuilds the list from it.
		/// </summary>
		private void markAllAsRead(TreeNode node)
		{
			if(node == null)
				return;
			if(node == subscriptionsRootNode)
			{
				// We wanne mark ALL subscriptions as read +_+
				foreach(TreeNode n in node.Nodes)
				{
					// Tags of child nodes are used directly as dictionary keys here, so untagged
					// or unknown children are logged and skipped.
					Subscription subscription = (Subscription)manager.subscriptions[n.Tag];
					if(subscription == null)
					{
						log.Error("Couldn't find subscription from tag " + n.Tag);
						continue;
					}
					subscription.feedManager.markAllAsRead();
					this.updateSubscriptionText(subscription, n);
					n.ImageIndex = SUBSCRIPTION_NORMAL_IMAGE_INDEX;
					n.SelectedImageIndex = SUBSCRIPTION_NORMAL_IMAGE_INDEX;
					n.NodeFont = appConfig.lookAndFeelConfig.treeViewConfig.font;
				}
				// The root has no tag of its own.
				return;
			}
			string tag = (string)node.Tag;
			if(tag == null)
				log.Error("No tag value for Node " + node.ToString());
			else
			{
				Subscription subscription = (Subscription)manager.subscriptions[tag];
				if(subscription == null)
					log.Error("Couldn't find subscription from tag " + tag);
				else
				{
					subscription.feedManager.markAllAsRead();
					updateListView(subscription);
				}
			}
		}

		/// <summary>
		/// Mirrors markAllAsRead, but clears read flags. On the root, every child node also returns
		/// to the normal image.
		/// </summary>
		private void markAllAsUnread(TreeNode node)
		{
			if(node == null)
				return;
			if(node == subscriptionsRootNode)
			{
				// We wanna mark ALL subscriptions as unread :-)
				foreach(TreeNode n in node.Nodes)
				{
					Subscription subscription = (Subscription)manager.subscriptions[n.Tag];
					if(subscription == null)
					{
						log.Error("Couldn't find subscription from tag " + n.Tag);
						continue;
					}
					subscription.feedManager.markAllAsUnRead();
					updateSubscriptionText(subscription, n);
					n.ImageIndex = SUBSCRIPTION_NORMAL_IMAGE_INDEX;
					n.SelectedImageIndex = SUBSCRIPTION_NORMAL_IMAGE_INDEX;
					n.NodeFont = appConfig.lookAndFeelConfig.treeViewConfig.font;
				}
				// The root has no tag of its own.
				return;
			}
			string tag = (string)node.Tag;
			if(tag == null)
				log.Error("No tag value for Node " + node.ToString());
			else
			{
				Subscription subscription = (Subscription)manager.subscriptions[tag];
				if(subscription == null)
					log.Error("Couldn't find subscription from tag " + tag);
				else
				{
					subscription.feedManager.markAllAsUnRead();
					updateListView(subscription);
				}
			}
		}		

		/// <summary>
		/// Switches the reading pane to an entry, or clears it when given null. The previous entry
		/// is marked read first, so selecting A and then B marks A read as B appears.
		/// </summary>
		private void showFeed(FeedEntry feed)
		{
			lock(this)
			{
				if(mLastViewedFeed != null)
					markFeedAsRead(mLastViewedFeed, mLastViewedListViewItem);
				mLastViewedFeed = feed;
				if(feed == null)
				{
					subscriptionLabel.Text = "";
					subjectLabel.Text = "";
					dateLabel.Text = "";
					categoryLabel.Text = "";
				}
				else
				{
					subscriptionLabel.Text = feed.subscription.channelInformation.title;
					subjectLabel.Text = feed.title;
					dateLabel.Text = feed.publicationDate.ToString();
					categoryLabel.Text = feed.subject;
				}
				// Clearing the flag lets the DocumentComplete raised by the blank navigation below
				// write the new entry's HTML.
				mHasDisplayedFeedInWebBrowser = false;
			}
			// Redirect the webbrowser back to nowhere
			this.redirectBrowser("about:blank");
		}

		/// <summary>
		/// Sets the read flag, restyles the row if one is known, and refreshes the owning
		/// subscription's unread count in the tree.
		/// </summary>
		private void markFeedAsRead(FeedEntry feed, ListViewItem viewItem)
		{
			feed.isRead = true;
			if(viewItem != null)
			{
				viewItem.Font = new Font("Tahoma", 8.25f);
				viewItem.ImageIndex = VIEW_READ_IMAGE_INDEX;
			}
			this.updateSubscriptionText(feed.subscription);
		}

		/// <summary>
		/// Starts a refresh if the subscription has no entries yet; when the manager later reports
		/// new entries, OnNewFeeds fills the list. It then sets the window title, rebuilds the list
		/// and updates the menus.
		/// </summary>
		private void showSubscription(Subscription subscription)
		{
			if(subscription.feedManager.feeds.Count == 0)
				subscription.feedManager.refreshFeeds();
			// Non-empty additionalInformation is appended to the window title, otherwise the plain
			// title is used.
			if(subscription.additionalInformation != "")
				this.Text = "FeedExpress - " + subscription.additionalInformation;
			else
				this.Text = "FeedExpress";
			updateListView(subscription);
			updateSubscriptionMenues();
		}

		/// <summary>
		/// Has three cases. With nothing or the root selected, only the mark-all items stay
		/// enabled, since they then apply to every subscription. A direct child of the root enables
		/// every subscription action. Any deeper node disables them all.
		/// </summary>
		private void updateSubscriptionMenues()
		{
			if(SubscriptionTree.SelectedNode == null || SubscriptionTree.SelectedNode == subscriptionsRootNode)
			{
				mainMenuDeleteSubscription.Enabled = false;
				treeMenuDeleteSubscription.Enabled = false;
				mainMenuSubscriptionProperties.Enabled = false;
				treeMenuSubscriptionProperties.Enabled = false;
				mainMenuRefreshSubscription.Enabled = false;
				treeMenuRefreshSubscription.Enabled = false;
				mainMenuSearchSubscription.Enabled = false;
				treeMenuSearchSubscription.Enabled = false;
				mainMenuMarkAllSubcriptionFeedsAsRead.Enabled = true;
				treeMenuMarkAllSubscriptionFeedsAsRead.Enabled = true;
				mainMenuMarkAllSubscriptionFeedsAsUnread.Enabled = true;
				treeMenuMarkAllSubscriptionFeedsAsUnread.Enabled = true;
				mainMenuOpenSubscriptionInBrowser.Enabled = false;
				treeMenuOpenSubscriptionInBrowser.Enabled = false;
			}
			else if(SubscriptionTree.SelectedNode.Parent == subscriptionsRootNode)
			{
				mainMenuDeleteSubscription.Enabled = true;
				treeMenuDeleteSubscription.Enabled = true;
				mainMenuSubscriptionProperties.Enabled = true;
				treeMenuSubscriptionProperties.Enabled = true;
				mainMenuRefreshSubscription.Enabled = true;
				treeMenuRefreshSubscription.Enabled = true;
				mainMenuSearchSubscription.Enabled = true;
				treeMenuSearchSubscription.Enabled = true;
				mainMenuMarkAllSubcriptionFeedsAsRead.Enabled = true;
				treeMenuMarkAllSubscriptionFeedsAsRead.Enabled = true;
				mainMenuOpenSubscriptionInBrowser.Enabled = true;
				treeMenuOpenSubscriptionInBrowser.Enabled = true;
				mainMenuMarkAllSubscriptionFeedsAsUnread.Enabled = true;
				treeMenuMarkAllSubscriptionFeedsAsUnread.Enabled = true;
			}
			else
			{
				mainMenuDeleteSubscription.Enabled = false;
				treeMenuDeleteSubscription.Enabled = false;
				mainMenuSubscriptionProperties.Enabled = false;
				treeMenuSubscriptionProperties.Enabled = false;
				mainMenuRefreshSubscription.Enabled = false;
				treeMenuRefreshSubscription.Enabled = false;
				mainMenuSearchSubscription.Enabled = false;
				treeMenuSearchSubscription.Enabled = false;
				mainMenuMarkAllSubcriptionFeedsAsRead.Enabled = false;
				treeMenuMarkAllSubscriptionFeedsAsRead.Enabled = false;
				mainMenuMarkAllSubscriptionFeedsAsUnread.Enabled = false;
				treeMenuMarkAllSubscriptionFeedsAsUnread.Enabled = false;
				mainMenuOpenSubscriptionInBrowser.Enabled = false;
				treeMenuOpenSubscriptionInBrowser.Enabled = false;
			}
		}

		/// <summary>
		/// Per-entry actions are enabled when one or more rows are selected. Search is enabled
		/// whenever a subscription node, rather than the root, is selected.
		/// </summary>
		private void updateFeedViewMenues()
		{
			if(this.feedView.SelectedItems.Count == 1)
			{
				feedViewMarkFeedAsRead.Enabled = true;
				feedViewMarkFeedAsUnread.Enabled = true;
				feedViewOpenFeedInBrowser.Enabled = true;
			}
			else if(this.feedView.SelectedItems.Count > 1)
			{
				feedViewMarkFeedAsRead.Enabled = true;
				feedViewMarkFeedAsUnread.Enabled = true;
				feedViewOpenFeedInBrowser.Enabled = true;
			}
			else
			{
				feedViewMarkFeedAsRead.Enabled = false;
				feedViewMarkFeedAsUnread.Enabled = false;
				feedViewOpenFeedInBrowser.Enabled = false;
			}
			if(this.SubscriptionTree.SelectedNode != null && this.SubscriptionTree.SelectedNode != subscriptionsRootNode)
				feedViewSearchSubscription.Enabled = true;
			else
				feedViewSearchSubscription.Enabled = false;

		}

		/// <summary>
		/// A depth-first search through the children of rootNode, returning the first node whose
		/// string Tag equals tagValue. The root passed in is never compared itself.
		/// </summary>
		private TreeNode getNodeByTagValue(TreeNode rootNode, string tagValue)
		{
			if(rootNode == null)
				return null;
			foreach(TreeNode node in rootNode.Nodes)
			{
				// Casting to string makes == compare text, not object identity, so keys built
				// separately still match.
				if(tagValue == (string)node.Tag)
					return node;
				else
				{
					if(node.GetNodeCount(false) > 0)
					{
						TreeNode n = getNodeByTagValue(node, tagValue);
						if(n != null)
							return n;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Brings the browser in front of the header panel and navigates it to the blank page. The
		/// resulting DocumentComplete is where showFeed's entry is written.
		/// </summary>
		private void redirectBrowser(string url)
		{
			// The browser's Navigate call takes its optional arguments by reference as objects.
			// Zero is passed for the flags and empty strings for the rest.
			object obj = 0;
			object missing = string.Empty;
			// Put the webbrowser to the front, since i think it looks prettier than the welcome text
			webBrowser.BringToFront();
			webBrowser.Navigate("about:blank", ref obj, ref missing, ref missing, ref missing);
		}

		private void forceClose()
		{
			// Saves state before exiting, just as the Closing handler does.
			uninitApplication();
			Application.Exit();
		}

		/// <summary>
		/// Chooses between the new-entries and normal tray icons, building each from notifyIconList
		/// on first use.
		/// </summary>
		private void updateNotifyIcon(bool hasNewFeeds)
		{
			if(hasNewFeeds == true)
			{
				if(mNotifyIconNewFeeds == null)
					mNotifyIconNewFeeds = Icon.FromHandle(new Bitmap(this.notifyIconList.Images[1]).GetHicon());
				mainNotifyIcon.Icon = mNotifyIconNewFeeds;
			}
			else
			{
				if(mNotifyIconNormal == null)
					mNotifyIconNormal = Icon.FromHandle(new Bitmap(this.notifyIconList.Images[0]).GetHicon());
				mainNotifyIcon.Icon = mNotifyIconNormal;
			}
		}

		/// <summary>
		/// Shows the add dialog modally. On OK it adds the subscription, saves the list and starts
		/// its first refresh. Failures are logged, and the dialog is disposed on either result.
		/// </summary>
		private void addNewSubscription()
		{
			AddSubscriptionForm subscriptionForm = new AddSubscriptionForm();
			subscriptionForm.subscriptionManager = this.manager;
			subscriptionForm.ShowDialog(this);
			if(subscriptionForm.DialogResult == DialogResult.OK)
			{
				try
				{
					manager.addSubscription(subscriptionForm.subscription);
					manager.saveSubscriptionsToDefault();
					subscriptionForm.subscription.feedManager.refreshFeeds();
				}
				catch(Exception ex)
				{
					log.Error("Add new subscription", ex);
				}
			}
			subscriptionForm.Dispose();
		}

		/// <summary>
		/// Lookup a subscription in the subscription tree and update it's text
		/// according to unread count.
		/// </summary>
		/// <param name="subscription">The subscription to update</param>
		private void updateSubscriptionText(Subscription subscription)
		{
			// Finds the node by cacheKey first; callers that already hold the node use the
			// two-argument overload.
			TreeNode node = this.getNodeByTagValue(subscriptionsRootNode, subscription.cacheKey);
			if(node == null)
				log.Error("Couldn't find treenode for subscription " + subscription.cacheKey);
			else
				updateSubscriptionText(subscription, node);
		}

		/// <summary>
		/// Updates the subscription text based on the specified suscription and node.
		/// This seperation is for performance - e.g. if we look up the Node in several places
		/// we don't have to do it every time.
		/// </summary>
		/// <param name="subscription"></param>
		/// <param name="node"></param>
		private void updateSubscriptionText(Subscription subscription, TreeNode node)
		{
			// For example, a title "Tech" with 3 unread of 10 entries shows "Tech (3/10)".
			node.Text = subscription.channelInformation.title + " (" + subscription.feedManager.getUnreadCount() + "/" + subscription.feedManager.feeds.Count + ")";
		}

		/// <summary>
		/// Reads this assembly's version and opens a mail link whose subject carries it, so
		/// feedback names the running version.
		/// </summary>
		private void sendFeedback()
		{
			Assembly thisExe = System.Reflection.Assembly.GetAssembly(typeof(FeedExpressMainForm));
			AssemblyName exeName = thisExe.GetName();
			string versionString = exeName.Version.ToString();
			Util.executeUrl("mailto:feedback@feedexpress.example?Subject=FeedExpress (version " + versionString + ") feedback");
		}

		/// <summary>
		/// Dispatches toolbar clicks by button. For the Search All toggle, Pushed already holds the
		/// new state when ButtonClick fires, so pushed opens the bar and released closes it.
		/// </summary>
		private void MainToolbar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == this.NewSubscriptionToolButton)
				addNewSubscription();
			else if(e.Button == this.RefreshToolButton)
				manager.refreshAll();
			else if(e.Button == this.statusFormToolbarButton)
				statusForm.Show();
			else if(e.Button == this.searchAllToolBarButton)
				if(e.Button.Pushed)
					showSearchBar();
				else
					hideSearchBar();
			else if(e.Button == this.sendFeedBackToolbarButton)
				sendFeedback();
		}

		/// <summary>
		/// Any selection resets the tray icon. The root empties the list and pane. A subscription
		/// node has its image reset to normal unless a refresh is running, and is then shown.
		/// </summary>
		private void SubscriptionTree_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			this.updateNotifyIcon(false);
			if(SubscriptionTree.SelectedNode == subscriptionsRootNode)
			{
				this.feedView.Items.Clear();
				this.showFeed(null);
				this.updateSubscriptionMenues();
				this.updateFeedViewMenues();
				this.Text = "FeedExpress";
			}
			else
			{
				// Reads from e.Node rather than SelectedNode because several callers invoke this
				// handler directly with a node of their choice.
				string tag = (string)e.Node.Tag;
				Subscription subscription = (Subscription)manager.subscriptions[tag];
				if(subscription == null)
				{
					log.Error("Selected node with tag " + tag + " but coulnd't find a matching subscription");
					MessageBox.Show(this, "Error finding subscription object for the selected subscription. Please report this error!", "FeedExpress", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				// A node still refreshing keeps the refreshing image; the refresh events restore
				// it when done.
				if(subscription.feedManager.isRefreshing == false)
					if(e.Node.ImageIndex != SUBSCRIPTION_NORMAL_IMAGE_INDEX)
					{
						e.Node.ImageIndex = SUBSCRIPTION_NORMAL_IMAGE_INDEX;
						e.Node.SelectedImageIndex = SUBSCRIPTION_NORMAL_IMAGE_INDEX;
						e.Node.NodeFont = appConfig.lookAndFeelConfig.treeViewConfig.font;
					}
				this.showSubscription(subscription);
			}

		}

		/// <summary>
		/// Runs when the browser finishes loading. The first completion after showFeed writes the
		/// shown entry as HTML into the document.
		/// </summary>
		private void webBrowser_DocumentComplete(object sender, AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent e)
		{
			lock(this)
			{
				// We only want to render the HTML in the document the first time, since it would otherwise
				// appear twice as event when generating the HTML for the first time :-(
				// With no entry shown (showFeed(null)) the blank page stays blank.
				if(mHasDisplayedFeedInWebBrowser == false && this.mLastViewedFeed != null)
				{
					mHasDisplayedFeedInWebBrowser = true;
					mshtml.IHTMLDocument2 doc = (mshtml.IHTMLDocument2)webBrowser.Document;
					FeedEntry feed;
					feed = this.mLastViewedFeed;
					try
					{
						// The capacity is the description length plus room for the head and style
						// markup, so the builder rarely has to grow.
						StringBuilder sb = new StringBuilder("<html><head>", feed.description.Length + 300);
						// A subscription's own cssStyle is inserted as-is; otherwise the
						// configured CSS is wrapped in a style element.
						if(mActiveSubscription.channelInformation.cssStyle != "")
							sb.Append(mActiveSubscription.channelInformation.cssStyle);
						else
							sb.Append("<style type=\"text/css\">" + appConfig.lookAndFeelConfig.browserViewConfig.browserCSSContent + "</style>");
						sb.Append("</head><body>");
						sb.Append(feed.description);
						sb.Append("<body></html>");
						// The whole page goes through HTMLUtils.removeActiveContent before being
						// written into the document.
						object[] args = {HTMLUtils.removeActiveContent(sb.ToString())};
						doc.write(args);
					}
					catch(Exception ex)
					{
						log.Error("Failed to load HTML for feed " + feed.cacheKey, ex);
						MainStatusbar.Text = "Failed to load HTML for Feed. Please report this problem";
					}
				}
			}
		}

		/// <summary>
		/// With no rows selected it returns early; this also happens mid-way when one row is
		/// deselected before the next is selected. Several rows blank the pane and forget the row,
		/// and one row is shown.
		/// </summary>
		private void feedView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			updateFeedViewMenues();
			
			if(feedView.SelectedItems.Count == 0)
				return;
			if(feedView.SelectedItems.Count != 1)
			{
				redirectBrowser("about:blank");
				mLastViewedListViewItem = null;
			}
			else
			{
				System.Collections.IEnumerator enumerator = feedView.SelectedItems.GetEnumerator();	
				enumerator.MoveNext();
				ListViewItem item = (ListViewItem)enumerator.Current;
				
				string cacheKey = (string)item.Tag;
				FeedEntry feed = (FeedEntry)mActiveSubscription.feedManager.feeds[cacheKey];
				// showFeed runs before the row is remembered, so the previous entry is marked read
				// against its own previous row.
				showFeed(feed);
				mLastViewedListViewItem = item;
			}
		}

		/// <summary>
		/// Mirrors the browser's status text, such as link targets, into the form's status bar.
		/// </summary>
		private void webBrowser_StatusTextChange(object sender, AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEvent e)
		{
			MainStatusbar.Text = e.text;
		}

		/// <summary>
		/// Clicking the sorted column flips the order; clicking another column sorts it ascending.
		/// For example, Date ascending becomes Date descending, and then Subject starts ascending.
		/// </summary>
		private void feedView_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			if (e.Column == listViewColumnSorter.SortColumn) 
			{
				if (listViewColumnSorter.Order == SortOrder.Ascending) 
				{
					listViewColumnSorter.Order = SortOrder.Descending;
				}
				else 
				{
					listViewColumnSorter.Order = SortOrder.Ascending;
				}
			}
			else 
			{
				listViewColumnSorter.SortColumn = e.Column;
				listViewColumnSorter.Order = SortOrder.Ascending;
			}

			feedView.Sort();
		}

		/// <summary>
		/// Saves state on close and disposes the tray icon so it does not stay in the notification
		/// area.
		/// </summary>
		private void FeedExpressMainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			uninitApplication();
			mainNotifyIcon.Dispose();
		}

		private void mainMenuExit_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		private void mainMenuAddSubscription_Click(object sender, System.EventArgs e)
		{
			addNewSubscription();
		}

		private void mainMenuDeleteSubscription_Click(object sender, System.EventArgs e)
		{
			this.removeSubscription(SubscriptionTree.SelectedNode);
		}

		private void mainMenuRefreshSubscription_Click(object sender, System.EventArgs e)
		{
			refreshSubscription(SubscriptionTree.SelectedNode);
		}

		private void mainMenuRefreshAllSubscriptions_Click(object sender, System.EventArgs e)
		{
			manager.refreshAll();
		}

		private void mainMenuMarkAllSubcriptionFeedsAsRead_Click(object sender, System.EventArgs e)
		{
			this.markAllAsRead(SubscriptionTree.SelectedNode);
		}

		private void mainMenuSubscriptionProperties_Click(object sender, System.EventArgs e)
		{
			this.showSubscriptionProperty(SubscriptionTree.SelectedNode);
		}

		private void treeMenuAddSubscription_Click(object sender, System.EventArgs e)
		{
			addNewSubscription();
		}

		private void treeMenuDeleteSubscription_Click(object sender, System.EventArgs e)
		{
			this.removeSubscription(SubscriptionTree.SelectedNode);
		}

		private void treeMenuRefreshSubscription_Click(object sender, System.EventArgs e)
		{
			refreshSubscription(SubscriptionTree.SelectedNode);
		}

		private void treeMenuMarkAllSubscriptionFeedsAsRead_Click(object sender, System.EventArgs e)
		{
			this.markAllAsRead(SubscriptionTree.SelectedNode);
		}

		private void treeMenuSubscriptionProperties_Click(object sender, System.EventArgs e)
		{
			this.showSubscriptionProperty(SubscriptionTree.SelectedNode);
		}

		/// <summary>
		/// Clears mLastViewedFeed so the next showFeed does not touch the old entry, sets each
		/// selected entry read, then rebuilds the list to restyle it.
		/// </summary>
		private void feedViewMarkFeedAsRead_Click(object sender, System.EventArgs e)
		{
			mLastViewedFeed = null;
			foreach(ListViewItem item in feedView.SelectedItems)
			{
				string cacheKey = (string)item.Tag;
				FeedEntry feed = (FeedEntry)mActiveSubscription.feedManager.feeds[cacheKey];
				feed.isRead = true;
			}
			this.updateListView(mActiveSubscription);
		}

		private void feedViewMarkFeedAsUnread_Click(object sender, System.EventArgs e)
		{
			// Clearing mLastViewedFeed here keeps the shown entry unread; otherwise moving to
			// another row would mark it read again.
			mLastViewedFeed = null;
			foreach(ListViewItem item in feedView.SelectedItems)
			{
				string cacheKey = (string)item.Tag;
				FeedEntry feed = (FeedEntry)mActiveSubscription.feedManager.feeds[cacheKey];
				feed.isRead = false;
			}
			updateListView(mActiveSubscription);
		}

		/// <summary>
		/// Opens every selected entry's link, one external browser call per row.
		/// </summary>
		private void feedViewOpenFeedInBrowser_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in feedView.SelectedItems)
			{
				string cacheKey = (string)item.Tag;
				FeedEntry feed = (FeedEntry)mActiveSubscription.feedManager.feeds[cacheKey];
				showFeedInBrowser(feed);
			}
		}

		private void treeMenuOpenSubscriptionInBrowser_Click(object sender, System.EventArgs e)
		{
			this.showSubscriptionInBrowser(SubscriptionTree.SelectedNode);
		}

		private void mainMenuOpenSubscriptionInBrowser_Click(object sender, System.EventArgs e)
		{
			this.showSubscriptionInBrowser(SubscriptionTree.SelectedNode);
		}

		private void mainMenuMarkAllSubscriptionFeedsAsUnread_Click(object sender, System.EventArgs e)
		{
			markAllAsUnread(SubscriptionTree.SelectedNode);
		}

		private void treeMenuMarkAllsubscriptionFeedsAsUnread_Click(object sender, System.EventArgs e)
		{
			markAllAsUnread(SubscriptionTree.SelectedNode);
		}

		/// <summary>
		/// Cancelling the edit keeps the root label fixed.
		/// </summary>
		private void SubscriptionTree_BeforeLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			if(e.Node == subscriptionsRootNode)
				e.CancelEdit = true;
		}

		/// <summary>
		/// Copies the edited label into the subscription's title. The root and untagged or unknown
		/// nodes are only logged.
		/// </summary>
		private void SubscriptionTree_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			if(e.Node == subscriptionsRootNode)
				return;
			string tag = (string)e.Node.Tag;
			if(tag == null)
				log.Error("Tag for node " + e.Node.ToString() + " was null");
			else
			{
				Subscription subscription = (Subscription)manager.subscriptions[tag];
				if(subscription == null)
					log.Error("Couldn't find subscription from tag " + tag);
				else
					subscription.channelInformation.title = e.Label;
			}
		}

		private void treeMenuRefreshAllSubscriptions_Click(object sender, System.EventArgs e)
		{
			this.manager.refreshAll();
		}

		private void mainMenuAbout_Click(object sender, System.EventArgs e)
		{
			AboutForm about = new AboutForm();
			about.ShowDialog(this);
		}

		/// <summary>
		/// The dialog edits appConfig in place. On OK the connection and startup settings are
		/// reapplied at once.
		/// </summary>
		private void mainMenuConfiguration_Click(object sender, System.EventArgs e)
		{
			ConfigurationForm configForm = new ConfigurationForm();
			configForm.applicationConfiguration = appConfig;
			configForm.ShowDialog(this);
			if(configForm.DialogResult == DialogResult.OK)
			{
				setConfiguration();
			}
		}

		/// <summary>
		/// Opens the entry in the external browser only when exactly one row is selected.
		/// </summary>
		private void feedView_DoubleClick(object sender, System.EventArgs e)
		{
			if(feedView.SelectedItems.Count == 1 && feedView.SelectedItems[0] != null)
			{
				string cacheKey = (string)feedView.SelectedItems[0].Tag;
				FeedEntry feed = (FeedEntry)mActiveSubscription.feedManager.feeds[cacheKey];
				this.showFeedInBrowser(feed);
			}
		}

		private void SubscriptionTree_Click(object sender, System.EventArgs e)
		{
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			this.hideSearchBar();
		}

		/// <summary>
		/// Remembers the active subscription for restoring later and forgets any previous result.
		/// Setting Pushed keeps the toolbar toggle in step when the bar is opened from a menu.
		/// </summary>
		private void showSearchBar()
		{
			searchAllToolBarButton.Pushed = true;
			searchPanel.Visible = true;
			subscriptionSearch = null;
			subscriptionBeforeSearch = mActiveSubscription;
			searchTextBox.Focus();
		}

		/// <summary>
		/// Drops the cached search result and reselects the subscription shown before the search,
		/// or the root. It calls AfterSelect directly so the list is reloaded even if the selection
		/// itself does not change.
		/// </summary>
		private void hideSearchBar()
		{
			searchAllToolBarButton.Pushed = false;
			searchPanel.Visible = false;
			if(subscriptionSearch != null)
				CacheFactory.getInstance().getCacheHandler().remove(subscriptionSearch);
			subscriptionSearch = null;
			TreeNode node = subscriptionsRootNode;
			if(subscriptionBeforeSearch != null)
				node = getNodeByTagValue(subscriptionsRootNode, subscriptionBeforeSearch.cacheKey);
			subscriptionBeforeSearch = null;
			SubscriptionTree.SelectedNode = node;
			SubscriptionTree_AfterSelect(this, new TreeViewEventArgs(node, TreeViewAction.Unknown));
		}

		private void feedViewSearchSubscription_Click(object sender, System.EventArgs e)
		{
			this.showSearchBar();
		}

		private void treeMenuSearchAllSubscriptions_Click(object sender, System.EventArgs e)
		{
			this.showSearchBar();
		}

		private void mainMenusearchAllSubscriptions_Click(object sender, System.EventArgs e)
		{
			this.showSearchBar();
		}

		/// <summary>
		/// searchAll returns a Subscription holding the matches. Showing it makes it
		/// mActiveSubscription, so row lookups then go through the result.
		/// </summary>
		private void searchButton_Click(object sender, System.EventArgs e)
		{
			subscriptionSearch = manager.searchAll(searchTextBox.Text);
			updateListView(subscriptionSearch);
		}

		/// <summary>
		/// Imports from a chosen file. Each item element under the document element is read; only
		/// those whose feedtype is http and whose link is not already subscribed are added, each
		/// with its title. A summary message reports whether anything was added.
		/// </summary>
		private void mainMenuFeedReaderImport_Click(object sender, System.EventArgs e)
		{
			// Get filename
			openFileDialog.Title = "Import from FeedReader 2.x";
			openFileDialog.AddExtension = true;
			openFileDialog.InitialDirectory = @"C:\";
			openFileDialog.Filter = "FeedReader Subscription files (subscriptions.xml)|subscriptions.xml|XML files (*.xml)|*.xml|All files (*.*)|*.*";
			openFileDialog.FilterIndex = 1;
			openFileDialog.DefaultExt = "*.xml";
			openFileDialog.FileName = "";
			DialogResult result = openFileDialog.ShowDialog(this);
			if(result == DialogResult.Cancel)
				return;
			string fileName = openFileDialog.FileName;
			// Load file and do import
			try
			{
				System.Xml.XmlDocument doc = XmlUtils.loadXml(new Uri(fileName));
				// A relative "item" path matches only direct children of the document element.
				System.Xml.XmlNodeList list = doc.DocumentElement.SelectNodes("item");
				if(list == null)
				{
					log.Error("Failed to import FeedReader Subscriptions file \"" + fileName + "\", since it didn't contain any subscriptions!");
					MessageBox.Show(this, "Failed to import FeedReader Subscriptions file \""+ fileName + "\", since it didn't contain any subscriptions!", "FeedExpress", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				int importCount = 0;
				foreach(System.Xml.XmlNode node in list)
				{
					// Only import HTTP
					if(XmlUtils.getNodeText(node, "feedtype").ToLower() == "http")
					{
						string link = XmlUtils.getNodeText(node, "link");
						string title = XmlUtils.getNodeText(node, "title");
						// Check that we got a valid URL
						if(link == null)
						{
							if(log.IsDebugEnabled)
								log.Debug("Failed to import subscription " + title + " from FeedReader (\"" + fileName + "\"), since it didn't have a valid link.");
							MessageBox.Show(this, "Failed to import subscription  \"" + title + "\" since it didn't contain a valid link.\r\nContinuing import...", "FeedExpress", MessageBoxButtons.OK, MessageBoxIcon.Error);
							continue;
						}
						// Check that we don't already subscribe to this link
						if(!manager.hasSubscription(link))
						{
							// OK import it :-)
							if(log.IsDebugEnabled)
								log.Debug("Importing " + link + " from FeedReader (\"" + fileName + "\")");
							Subscription subscription = new Subscription(link);
							subscription.channelInformation.title = title;
							this.manager.addSubscription(subscription);
							try
							{
								// A failure to load channel information is logged at info level,
								// and the subscription stays added and counted.
								subscription.loadChannelInformationFromUri();
							}
							catch(Exception ex)
							{
								log.Info("Failed to load channel information for subscription " + link, ex);
							}
							importCount++;
						}
						else
							if(log.IsDebugEnabled)
							log.Debug("Skipped import of " + link + " from FeedReader (\"" + fileName + "\")since we already have a subscription to this link");
					}
				}
				// A count of zero after the loop means every http item was either already
				// subscribed or had no link.
				if(importCount > 0)
				{
					if(log.IsDebugEnabled)
						log.Debug("Done importing from FeedReader (\"" + fileName + "\"). Success!");
					MessageBox.Show(this, "Done importing FeedReader Subscriptions :-)", "FeedExpress", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				else
				{
					if(log.IsDebugEnabled)
						log.Debug("Done importing from FeedReader (\"" + fileName + "\"). Didn't import any subcriptions. Success!");
					MessageBox.Show(this, "Done importing FeedReader Subscriptions. Didn't import any new subscriptions, since you already subscribe to all of them :-)", "FeedExpress", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			catch(Exception ex)
			{
				log.Error("Failed to import FeedReader Subscriptions file \"" + fileName + "\".\r\nReason: " + ex.Message);
				MessageBox.Show(this, "Failed to import FeedReader Subscriptions file \""+ fileName + "\".\r\nReason: " + ex.Message, "FeedExpress", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void mainMenuSendFeedback_Click(object sender, System.EventArgs e)
		{
			this.sendFeedback();
		}

		private void notifyMenuRefreshAll_Click(object sender, System.EventArgs e)
		{
			manager.refreshAll();
		}

		private void notifyMenuExit_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		private void notifyMenuShow_Click(object sender, System.EventArgs e)
		{
			// Restores a minimized window to normal size.
			this.WindowState = System.Windows.Forms.FormWindowState.Normal;
		}
		private void mainNotifyIcon_Click(object sender, System.EventArgs e)
		{
			updateNotifyIcon(false);
		}


		private void mainNotifyIcon_DoubleClick(object sender, System.EventArgs e)
		{
			updateNotifyIcon(false);
			this.WindowState = System.Windows.Forms.FormWindowState.Normal;
		}

		private void treeContextMenu_Popup(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Selects the node under the pointer on any button, so a right-click context menu acts on
		/// the clicked node.
		/// </summary>
		private void SubscriptionTree_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			TreeNode node = SubscriptionTree.GetNodeAt(e.X, e.Y);
			if(node != null)
				SubscriptionTree.SelectedNode = node;
		}

		/// <summary>
		/// Loads subscriptions from a chosen FeedExpress file through SubscriptionFactory and adds
		/// those whose url is not already subscribed. Nothing is saved here; the list is saved on
		/// close or the next add.
		/// </summary>
		private void mainMenuImportFromFeedExpress_Click(object sender, System.EventArgs e)
		{
			// Get filename
			openFileDialog.Title = "Import from FeedExpress";
			openFileDialog.AddExtension = true;
			openFileDialog.InitialDirectory = @"C:\";
			openFileDialog.Filter = "FeedExpress Subscription files (subscriptions.xml)|subscriptions.xml|XML files (*.xml)|*.xml|All files (*.*)|*.*";
			openFileDialog.FilterIndex = 1;
			openFileDialog.DefaultExt = "*.xml";
			openFileDialog.FileName = "";
			DialogResult result = openFileDialog.ShowDialog(this);
			if(result == DialogResult.Cancel)
				return;
			string fileName = openFileDialog.FileName;
			// Load file and do import
			try
			{
				Uri uri = new Uri(fileName);
				IDictionary dict = SubscriptionFactory.getInstance().loadSubscriptions(uri);
				// Merge dictionary into existing
				
				foreach(Subscription subscription in dict.Values)
					if(manager.hasSubscription(subscription.url) == false)
						manager.addSubscription(subscription);
			}
			catch(Exception ex)
			{
				log.Error("Failed to import FeedExpress Subscriptions file \"" + fileName + "\".\r\nReason: " + ex.Message);
				MessageBox.Show(this, "Failed to import FeedExpress Subscriptions file \""+ fileName + "\".\r\nReason: " + ex.Message, "FeedExpress", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}


	}
}
