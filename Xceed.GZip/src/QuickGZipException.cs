/*
 * Exception for gzip errors, deriving from ApplicationException and optionally wrapping an inner
 * cause.
 */
using System;

namespace Xceed.GZip
{
	public class QuickGZipException : System.ApplicationException
	{
		public QuickGZipException( string message )
			: base( message )
		{
		}

		public QuickGZipException( string message, Exception inner )
			: base( message, inner )
		{
		}
	}
}
