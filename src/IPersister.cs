using System;
using System.Collections;

namespace FeedExpress
{
	/// <summary>
	/// Reads and saves a collection of objects at a storage point
	/// </summary>
	public interface IPersister
	{
		ICollection readAll(Uri uri);

		/// <summary>
		/// The XML implementation casts objects to IDictionary, so pass a dictionary.
		/// </summary>
		void saveAll(ICollection objects, Uri uri);
	}
}
