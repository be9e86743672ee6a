using System;

namespace FeedExpress
{
	/// <summary>
	/// Represents the main channel information taken from an RSS-feed.
	/// </summary>
	[Serializable()]
	public class ChannelInformation 
	{
		/// <summary>
		/// Values are explicit because the enum is serialized with the channel information.
		/// </summary>
		public enum UpdatePeriodEnum : int {
			Minute = 0,
			Hour = 1,
			Day = 2,
			Month = 3
		};

		#region attributes
		private string mTitle;
		private string mLink;
		private string mDescription;
		private string mLanguage;
		private string mCreator;
		private string mRights;
		private DateTime mDate;
		private string mGeneratorAgent;
		private string mErrorReportsTo;
		private UpdatePeriodEnum mUpdatePeriod;
		private int mUpdateFrequency;
		private DateTime mUpdateBase;
		private Subscription mSubscription;
		
		private string mCSSStyle;

		
		public event EventHandler UpdateSettingsChanged;
		#endregion

		public ChannelInformation()
		{
		}

		public ChannelInformation(Subscription sub) 
		{
			this.mSubscription = sub;
		}

		/// <summary>
		/// Matching ignores case; any unrecognized name falls back to Hour, and a null name throws.
		/// </summary>
		public static UpdatePeriodEnum updatePeriodStringToEnum(string name) 
		{
			switch(name.ToLower())
			{
				case "minute": 
					return UpdatePeriodEnum.Minute;
				case "hourly":
					return UpdatePeriodEnum.Hour;
				case "daily":
					return UpdatePeriodEnum.Day;
				case "monthly":
					return UpdatePeriodEnum.Month;
				default:
					return UpdatePeriodEnum.Hour;
			}
		}
		/// <summary>
		/// Inverse of updatePeriodStringToEnum for the four defined values; any other value throws.
		/// </summary>
		public static string updatePeriodEnumToString(UpdatePeriodEnum updatePeriode) 
		{
			switch(updatePeriode)
			{
				case UpdatePeriodEnum.Minute:
					return "minute";
				case UpdatePeriodEnum.Hour:
					return "hourly";
				case UpdatePeriodEnum.Day:
					return "daily"; 
				case UpdatePeriodEnum.Month:
					return "monthly"; 
				default:
					throw new Exception("Unknown UpdatePeriodeEnum value " + updatePeriode); 
			}
		}

		/// <summary>
		/// Gets & sets the Subscription object which "contains" this ChannelInformation object
		/// </summary>
		public Subscription subscription 
		{
			get { return mSubscription; }
			set { mSubscription = value; }
		}

	
		/// <summary>
		/// Gets & sets the cssStyle which this subscription shall use.
		/// </summary>
		public string cssStyle 
		{
			get { return mCSSStyle; }
			set { mCSSStyle = value; }
		}


		/// <summary>
		/// Calculates the interval between channel update dates
		/// </summary>
		/// <returns>The interval in milliseconds.</returns>
		public int getUpdateInterval()
		{
			// Frequency 0 is treated as 1, so an unset frequency still yields a one-unit interval.
			// Example: frequency 2, Hour gives 2*1000*3600 = 7,200,000 ms.
			int freq = updateFrequency*1000;
			if(freq == 0)
				freq = 1000;

			switch(mUpdatePeriod) 
			{
				// Minute and Hour are multiplied in int without capping; a large frequency can
				// overflow there.
				case UpdatePeriodEnum.Minute:
					return freq*60;
				case UpdatePeriodEnum.Hour:
					return freq*3600;
				case UpdatePeriodEnum.Day:
					// Computed in long and capped at int.MaxValue, about 24.8 days; e.g. frequency
					// 30, Day would be 2,592,000,000 ms and is capped.
					return (int)Math.Min((long)freq*3600*24, int.MaxValue);
				case UpdatePeriodEnum.Month:
					return (int)Math.Min((long)freq*3600*24*30, int.MaxValue); // We'll just consider that a Month is 30 days. Its not exact, but should be good enough for this usage.
				default:
					// Reached only for values outside the enum.
					return 1;
			}
		}

		#region accessors
		public string title			{ get { return mTitle; } 		set { mTitle = value; } }
		public string link			{ get { return mLink; } 		set { mLink = value; } }
		public string description	{ get { return mDescription; } 	set { mDescription = value; } }
		public string language 		{ get { return mLanguage; }		set { mLanguage = value; } }
		public string creator 		{ get { return mCreator; }		set { mCreator = value; } }
		public string rights 		{ get { return mRights; }		set { mRights = value; } }
		public string generatorAgent{ get { return mGeneratorAgent; } set { mGeneratorAgent = value; } }
		public string errorReportsTo{ get { return mErrorReportsTo; } set { mErrorReportsTo = value; } }
		/// <summary>
		/// Setting the period or frequency raises UpdateSettingsChanged even when the value is
		/// unchanged, so handlers should tolerate repeats.
		/// </summary>
		public UpdatePeriodEnum updatePeriod { 
			get { return mUpdatePeriod; }		
			set { 
					mUpdatePeriod = value; 
					if(UpdateSettingsChanged != null) UpdateSettingsChanged(this, EventArgs.Empty);
				} 
		}
		public int updateFrequency { 
			get { return mUpdateFrequency; } 	
			set { 
					mUpdateFrequency = value; 
					if(UpdateSettingsChanged != null) UpdateSettingsChanged(this, EventArgs.Empty);
				}
		}
		/// <summary>
		/// Unlike period and frequency, changing updateBase raises no event.
		/// </summary>
		public DateTime updateBase 	
		{ 
			get { return mUpdateBase; } 	
			set { mUpdateBase = value; } 
		}
		public DateTime date		
		{ 
			get { return mDate; } 			
			set { mDate = value; } 
		}
		#endregion

		/// <summary>
		/// Returns the string representation of a channel information object
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			string result;
			result = "Title: " + title + "\r\n"; 
			result += "Link: " + link + "\r\n";
			result += "Description: " + description + "\r\n";
			result += "Language: " + language + "\r\n";
			result += "Creator: " + creator + "\r\n";
			result += "Rights: " + rights + "\r\n";
			result += "Date: " + date + "\r\n";
			result += "GeneratorAgent: " + generatorAgent + "\r\n";
			result += "ErrorReportsTo: " + errorReportsTo + "\r\n";
			result += "UpdatePeriod: " + updatePeriod + "\r\n";
			result += "UpdateFrequency: " + updateFrequency + "\r\n";
			result += "UpdateBase: " + updateBase;
			return result;
		}

		/// <summary>
		/// Compares this ChannelInformation-object with another, specified in the parameter obj, and returns true/false depending on comparison results.
		/// </summary>
		/// <param name="obj">The ChannelInformation-object to compare this object agains.</param>
		/// <returns>The results of the comparison.</returns>
		public override bool Equals(object obj)
		{
			// Compares all descriptive and update fields but not the subscription or cssStyle.
			if (obj is ChannelInformation) 
			{
				ChannelInformation cInfo = (ChannelInformation) obj;
				if(cInfo.creator == this.creator) 
					if(cInfo.date.Equals(this.date))
						if(cInfo.description == this.description)
							if(cInfo.errorReportsTo == this.errorReportsTo)
								if(cInfo.generatorAgent == this.generatorAgent)
									if(cInfo.language == this.language)
										if(cInfo.link == this.link)
											if(cInfo.rights == this.rights)
												if(cInfo.title == this.title)
													if(cInfo.updateBase.Equals(this.updateBase))
														if(cInfo.updateFrequency == this.updateFrequency)
															if(cInfo.updatePeriod == this.updatePeriod)
																return true;
			}
			return false;
		}

		/// <summary>
		/// Returns a hash-code for a ChannelInformation-object.
		/// </summary>
		/// <returns>The hash-code.</returns>
		public override int GetHashCode()
		{
			// Combines the same fields Equals compares, so equal objects hash alike; a null string
			// field, such as an element the feed omits, counts as 0.
			int result = 17;
			
			result = 37 * result + (this.creator == null ? 0 : this.creator.GetHashCode());
			result = 37 * result + this.date.GetHashCode();
			result = 37 * result + (this.description == null ? 0 : this.description.GetHashCode());
			result = 37 * result + (this.errorReportsTo == null ? 0 : this.errorReportsTo.GetHashCode());
			result = 37 * result + (this.generatorAgent == null ? 0 : this.generatorAgent.GetHashCode());
			result = 37 * result + (this.language == null ? 0 : this.language.GetHashCode());
			result = 37 * result + (this.link == null ? 0 : this.link.GetHashCode());
			result = 37 * result + (this.rights == null ? 0 : this.rights.GetHashCode());
			result = 37 * result + (this.title == null ? 0 : this.title.GetHashCode());
			result = 37 * result + this.updateBase.GetHashCode();
			result = 37 * result + this.updateFrequency;
			result = 37 * result + this.updatePeriod.GetHashCode();
			return result;
		}

	}
}
