/*
 * Holds the application-wide settings as one binary-serializable object graph: startup and
 * error-screen flags, a beep mode, and nested look-and-feel and connection settings. Field
 * initializers carry the defaults, so the parameterless instance that
 * ApplicationConfigurationFactory returns when no file can be loaded is already complete.
 */
using System;

namespace FeedExpress 
{ 
	/// <summary>
	/// Represents a Configuration for FeedExpress
	/// </summary>
	[Serializable()]
	public class ApplicationConfiguration
	{
		/// <summary>
		/// Defines what type of beep is played within the application
		/// </summary>
		public enum Beeps : int
		{
			/// <summary>
			/// None is pinned to 0, the enum's default value, so Simple and Advanced follow as 1
			/// and 2; Simple is the initial choice below.
			/// </summary>
			None = 0,
			Simple,
			Advanced
		};

		private bool mRefreshAllOnStartup = true;
		private bool mStartOnWindowsStartup = false;
		private bool mShowErrorScreenOnError = true;
		private Beeps mPlayBeep = Beeps.Simple;
		private LookAndFeelConfig mLookAndFeelConfig = new LookAndFeelConfig();
		private ConnectionConfig mConnectionConfig = new ConnectionConfig();

		public ApplicationConfiguration() {}

		public Beeps playBeep 
		{
			get { return mPlayBeep; }
			set { mPlayBeep = value; }
		}

		public bool refreshAllOnStartup 
		{ 
			get { return mRefreshAllOnStartup; } 
			set { mRefreshAllOnStartup = value; } 
		}

		public bool showErrorScreenOnError
		{ 
			get { return mShowErrorScreenOnError; } 
			set { mShowErrorScreenOnError = value; } 
		}

		public bool startOnWindowsStartup  
		{ 
			get { return mStartOnWindowsStartup; } 
			set { mStartOnWindowsStartup = value; } 
		}

		public LookAndFeelConfig lookAndFeelConfig 
		{ 
			get { return mLookAndFeelConfig; } 
			set { mLookAndFeelConfig = value; } 
		}

		public ConnectionConfig connectionConfig 
		{ 
			get { return mConnectionConfig; } 
			set { mConnectionConfig = value; } 
		}
	}
}
