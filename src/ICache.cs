using System;
using System.Collections;

namespace FeedExpress
{
	/// <summary>
	/// A cache that keeps collections of cacheable objects under a cacheable key
	/// </summary>
	public interface ICache
	{
		Uri cacheUri { get; }

		/// <summary>
		/// Objects are grouped per key, so one key returns a whole collection.
		/// </summary>
		ICollection getAll(ICacheable objKey);

		bool updateAll(ICacheable objKey, ICollection objects);

		void remove(ICacheable objKey);

		void remove(ICacheable objKey, ICacheable objValue);

		void clear(ICacheable objKey);

		void clear();

		void loadCache();

		void saveCache();
	}
}
