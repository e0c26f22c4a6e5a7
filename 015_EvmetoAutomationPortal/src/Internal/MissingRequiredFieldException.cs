/*
 * A sealed, serializable exception whose constructors only forward their arguments to
 * System.Exception; it adds no fields or behavior.
 */
using System;

namespace Evmeto.AutomationPortal.Internal
{
	[Serializable()]
	public sealed class MissingRequiredFieldException : Exception
	{
		public MissingRequiredFieldException()
		{

		}

		public MissingRequiredFieldException(string message)
			: base(message) {; }

		public MissingRequiredFieldException(string message, Exception innerException)
			: base(message, innerException) {; }

		/// <summary>
		/// Used when the exception is deserialized.
		/// </summary>
		public MissingRequiredFieldException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{ }

	}
}
