/*
 * Defines a serializable exception that adds no members of its own, only the four standard
 * Exception constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Interface
{
	[Serializable]
	public class InvalidActivityException : Exception
	{
		public InvalidActivityException()
		{
		}

		public InvalidActivityException(string message)
			: base(message)
		{
		}

		public InvalidActivityException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Used when a serialized instance is rebuilt, as the Serializable attribute requires.
		/// </summary>
		protected InvalidActivityException(
			SerializationInfo info,
			StreamingContext context)
			: base(info, context)
		{
		}
	}
}
