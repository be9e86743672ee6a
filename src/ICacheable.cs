namespace FeedExpress
{
	/// <summary>
	/// An object that can be stored in a cache by its key
	/// </summary>
	public interface ICacheable
	{
		/// <summary>
		/// Must be unique: readAll's Hashtable.Add throws on a repeated key.
		/// </summary>
		string cacheKey { get; }
	}
}
