/*
 * Exception type for invalid input to a Jira command, with the usual constructors, including the
 * serialization one that passes its state to the base Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.Atlassian.Jira.Exceptions
{
	public class InvalidCommandException : Exception
	{
		public InvalidCommandException()
		{
		}

		public InvalidCommandException(string message) : base(message)
		{
		}

		public InvalidCommandException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected InvalidCommandException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
