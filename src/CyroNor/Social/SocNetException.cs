/*
 * Exception that carries a message and, optionally, the inner exception that caused it.
 */
using System;

namespace CyroNor.Social
{
	public class SocNetException : Exception
	{
		public SocNetException(string message) : base(message)
		{
		}

		public SocNetException(string message, Exception inner_exception) : base(message, inner_exception)
		{
		}
	}
}
