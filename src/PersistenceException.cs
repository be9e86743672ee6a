using System;

namespace FeedExpress
{
	/// <summary>
	/// Thrown when subscriptions can't be read from or written to their storage point.
	/// </summary>
	public class PersistenceException : Exception
	{
		public PersistenceException(string message) : base(message)
		{}

		public PersistenceException(string message, Exception innerException) : base(message, innerException)
		{}
	}
}
