using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Evmeto.ServiceDeskPlus.Model;
using Ensure = EnsureThat.Ensure;

namespace Evmeto.ServiceDeskPlus.Exceptions
{
	/// <summary>
	/// Exception thrown when a ServiceDesk Plus request cannot be completed.
	/// </summary>
	[Serializable]
	public sealed class ServiceDeskPlusRequestException : Exception
	{
		/// <summary>
		/// The list is created when the exception is built, so Status is never null and is empty
		/// for every constructor except the internal one.
		/// </summary>
		private readonly List<ResponseStatus> _status = new List<ResponseStatus>();

		/// <summary>
		/// See <see cref="ServiceDeskPlusRequestException"/>
		/// </summary>
		public ServiceDeskPlusRequestException()
		{
		}

		/// <summary>
		/// See <see cref="ServiceDeskPlusRequestException"/>
		/// </summary>
		internal ServiceDeskPlusRequestException(string message, IEnumerable<ResponseStatus> status) : base(message)
		{
			Ensure.Any.IsNotNull(status, nameof(status));
			// The statuses are copied at this point, so later changes to the source sequence do
			// not change this exception.
			_status.AddRange(status);
		}

		/// <summary>
		/// See <see cref="ServiceDeskPlusRequestException"/>
		/// </summary>
		public ServiceDeskPlusRequestException(string message) : base(message)
		{
		}

		/// <summary>
		/// See <see cref="ServiceDeskPlusRequestException"/>
		/// </summary>
		public ServiceDeskPlusRequestException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// The base constructor restores only the standard exception data; the status list is not
		/// written to the serialized data, so it comes back empty.
		/// </summary>
		private ServiceDeskPlusRequestException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		internal ICollection<ResponseStatus> Status => _status;
	}
}
