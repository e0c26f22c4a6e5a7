using System;
using System.Runtime.Serialization;

namespace Evmeto.ServiceDeskPlus.Exceptions
{
	/// <summary>
	/// Exception thrown when a ServiceDesk Plus request cannot be completed.
	/// </summary>
	[Serializable]
	public class ServiceDeskPlusException : Exception
	{
		/// <summary>
		/// See <see cref="ServiceDeskPlusException"/>
		/// </summary>
		public ServiceDeskPlusException()
		{
		}

		/// <summary>
		/// See <see cref="ServiceDeskPlusException"/>
		/// </summary>
		public ServiceDeskPlusException(string message) : base(message)
		{
		}

		/// <summary>
		/// See <see cref="ServiceDeskPlusException"/>
		/// </summary>
		public ServiceDeskPlusException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// See <see cref="ServiceDeskPlusException"/>
		/// </summary>
		protected ServiceDeskPlusException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
