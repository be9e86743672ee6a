/*
 * Carries the exception behind a failed refresh to RefreshFailed handlers.
 */
using System;

namespace FeedExpress
{
	public class NetEventArg : EventArgs
	{
		private Exception mException;

		public NetEventArg(Exception e) 
		{mException=e;}

		public Exception exception {get{return mException;}}
	}
}
