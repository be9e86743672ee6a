using System;

namespace FeedExpress
{
	/// <summary>
	/// Represents a Feed-entry parsed from an RSS feed.
	/// </summary>
	[Serializable()]
	public class FeedEntry : ICacheable
	{
		#region RssGuid
		/// <summary>
		/// Represents a guid for a current Feed entry being featured in a RSS feed.
		/// </summary>
		[Serializable()]
		public class RssGuid 
		{
			/// <summary>
			/// Defaults describe an empty permalink guid.
			/// </summary>
			private bool mIsPermaLink = true;
			private string mGuid = "";

			public RssGuid() 
			{}

			public RssGuid(string guid, bool isPermaLink)
			{
				this.mGuid = guid;
				this.mIsPermaLink = isPermaLink;
			}
		
			public bool isPermaLink 
			{ 
				get { return mIsPermaLink; } 
				set { mIsPermaLink = value; } 
			}

			public string guid 
			{ 
				get { return mGuid; } 
				set { mGuid = value; } 
			}

			/// <summary>
			/// Returns the string representation of a rssguid object
			/// </summary>
			/// <returns></returns>
			public override string ToString()
			{
				return "Guid (isPermaLink=" + isPermaLink + "): " + guid;
			}
			
			/// <summary>
			/// Compares this rssguid-object with another, specified in the parameter obj, and returns true/false depending on comparison results.
			/// </summary>
			/// <param name="obj">The rssguid-object to compare this object agains.</param>
			/// <returns>The results of the comparison.</returns>
			public override bool Equals(object obj)
			{
				// Two guids are equal when both text and permalink flag match.
				if (obj is FeedEntry.RssGuid) 
				{
					FeedEntry.RssGuid guid = (FeedEntry.RssGuid) obj;
					if(guid.guid == this.guid)
						if(guid.isPermaLink == this.isPermaLink)
							return true;
				}
				return false;
			}

			/// <summary>
			/// Returns a hash-code for a rssguid-object.
			/// </summary>
			/// <returns>The hash-code.</returns>
			public override int GetHashCode()
			{
				int result = 17;

				// Throws if guid was set to null.
				result = 37 * result + this.guid.GetHashCode();
				if(isPermaLink)
					result = 37 * result + 1;
				return result;
			}
		}
		#endregion

		#region attributes
		private string mTitle;
		private string mLink;
		private string mDescription;
		private string mSubject;
		private DateTime mPublicationDate;
		private RssGuid mRssGuid;
		private string mCreator;
		private bool mIsRead;

		/// <summary>
		/// Subscription object is not to be serialized because object tends to inherit a large object graph.
		/// </summary>
		[NonSerialized()]
		private Subscription mSubscription;	

		#endregion

		public FeedEntry() 
		{
			mRssGuid = new RssGuid();
			mTitle = "";
			mLink = "";
			mDescription = "";
			mSubject = "";
			// Defaults to the creation time when the feed gives no date.
			mPublicationDate = DateTime.Now;
			mCreator = "";
			mIsRead = false;
			mSubscription = null;
		}

		public FeedEntry(Subscription subscription) : this() 
		{
			this.mSubscription = subscription;
		}

	
		/// <summary>
		/// Gets & sets the Subscription object which "contains" this FeedEntry object
		/// </summary>
		public Subscription subscription  
		{ 
			get { return mSubscription; } 
			set { mSubscription = value; } 
		}

		#region accessors
		public bool isRead			{ get { return mIsRead; } 			set { mIsRead = value; } }
		public string title			{ get { return mTitle; } 			set { mTitle = value; } }
		public string link			{ get { return mLink; } 			set { mLink = value; } }
		public string description	{ get { return mDescription; } 		set { mDescription = value; } }
		public string subject 		{ get { return mSubject; }			set { mSubject = value; } }
		public string creator 		{ get { return mCreator; }			set { mCreator = value; } }
		public DateTime publicationDate { get { return mPublicationDate; } set { mPublicationDate = value; } } 
		public RssGuid rssGuid		{ get { return mRssGuid; }			set { mRssGuid = value; }}

		/// <summary>
		/// The link is the cache identity, so two entries with the same link are treated as one and
		/// a changed link makes an entry count as new.
		/// </summary>
		public string cacheKey { get { return link; } }
		
		#endregion
	
		/// <summary>
		/// Returns the string representation of a rss feed entry
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			string result;
			result = "Subject: " + subject + "\r\n"; 
			result += "Title: " + title + "\r\n";
			result += "Link: " + link + "\r\n";
			result += "Description: " + description + "\r\n";
			result += "PublicationDate: " + mPublicationDate.ToString() + "\r\n";
			result += "RssGuid: " + rssGuid.ToString() + "\r\n"; 		
			result += "Creator: " + creator + "\r\n";		
			result += "IsRead: " + isRead;
			return result;
		}

		/// <summary>
		/// Compares this Feedentry-object with another, specified in the parameter obj, and returns true/false depending on comparison results.
		/// <see cref="cacheKey" />
		/// </summary>
		/// <param name="obj">The Feedentry-object to compare this object agains.</param>
		/// <returns>The results of the comparison.</returns>
		public override bool Equals(object obj)
		{
			// Compares content fields but not isRead or subscription, so read state does not
			// affect equality.
			if (obj is FeedEntry) 
			{
				FeedEntry entry = (FeedEntry) obj;
				if(entry.creator == this.creator) 
					if(entry.description == this.description)
						if(entry.link == this.link)
							if(entry.publicationDate.Equals(this.publicationDate))
								if(entry.rssGuid.Equals(this.rssGuid))
									if(entry.subject == this.subject)
										if(entry.title == this.title)
											return true;
			}
			return false;
		}

		/// <summary>
		/// Returns a hash-code for a FeedEntry-object.
		/// </summary>
		/// <returns>The hash-code.</returns>
		public override int GetHashCode()
		{
			// Uses the same fields as Equals; a null string field or guid makes this throw.
			int result = 17;

			result = 37 * result + this.creator.GetHashCode();
			result = 37 * result + this.description.GetHashCode();
			result = 37 * result + this.link.GetHashCode();	
			result = 37 * result + this.publicationDate.GetHashCode();
			result = 37 * result + this.rssGuid.GetHashCode();
			result = 37 * result + this.subject.GetHashCode();
			result = 37 * result + this.title.GetHashCode();
			
			return result;
		}		
	}
}
