/*
 * Exception type that wraps an underlying cause with a message.
 */
using System;

namespace EmailArchive.Helpers.Auth
{
	class ListenerUnavailableException : Exception
	{
		/// <summary>
		/// Passes both arguments to the base Exception, keeping the inner cause.
		/// </summary>
		public ListenerUnavailableException(string message, Exception inner) : base(message, inner)
		{

		}
	}
}
