/*
 * A sealed, serializable exception with no state of its own; every constructor hands its message,
 * inner exception or serialized data to System.Exception.
 */
namespace Evmeto.AutomationPortal.Internal
{
	[System.Serializable()]
	public sealed class RejectReasonRequiredException : System.Exception
	{
		/// <summary>
		/// Leaves the message as the base class default.
		/// </summary>
		public RejectReasonRequiredException()
		{

		}

		public RejectReasonRequiredException(string message)
			: base(message) { ; }

		public RejectReasonRequiredException(string message, System.Exception innerException)
			: base(message, innerException) { ; }

		public RejectReasonRequiredException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{ }

	}

}
