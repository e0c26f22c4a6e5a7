using System;
using System.Runtime.Serialization;

namespace Evmeto.ServiceDeskPlus.Exceptions
{
	/// <summary>
	/// Exception thrown when the connection details are invalid.
	/// </summary>
	[Serializable]
	public sealed class InvalidConnectionException : Exception
	{
		/// <summary>
		/// See <see cref="InvalidConnectionException"/>
		/// </summary>
		public InvalidConnectionException()
		{
		}

		/// <summary>
		/// See <see cref="InvalidConnectionException"/>
		/// </summary>
		public InvalidConnectionException(string message) : base(message)
		{
		}

		/// <summary>
		/// See <see cref="InvalidConnectionException"/>
		/// </summary>
		public InvalidConnectionException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// The type is sealed, so its serialization constructor can be private.
		/// </summary>
		private InvalidConnectionException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
