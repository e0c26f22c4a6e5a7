/*
 * Exception carrying only a message and an optional inner exception, with the standard constructor
 * set, including serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.Atlassian.Jira.Internal
{
	[Serializable]
	public sealed class InvalidInputException : Exception
	{
		public InvalidInputException()
		{
		}

		public InvalidInputException(string message) : base(message)
		{
		}

		public InvalidInputException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Used when the exception is deserialized.
		/// </summary>
		public InvalidInputException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
