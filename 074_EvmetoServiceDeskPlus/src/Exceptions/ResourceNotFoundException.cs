using System;
using System.Runtime.Serialization;

namespace Evmeto.ServiceDeskPlus.Exceptions
{
	/// <summary>
	/// Exception thrown when a specified resource cannot be found.
	/// </summary>
	[Serializable]
	public class ResourceNotFoundException : Exception
	{
		/// <summary>
		/// See <see cref="ResourceNotFoundException"/>
		/// </summary>
		public ResourceNotFoundException()
		{
		}

		/// <summary>
		/// See <see cref="ResourceNotFoundException"/>
		/// </summary>
		public ResourceNotFoundException(string message) : base(message)
		{
		}

		/// <summary>
		/// See <see cref="ResourceNotFoundException"/>
		/// </summary>
		public ResourceNotFoundException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// The serialization constructor is needed for [Serializable] exceptions so they can be
		/// rebuilt when passed across an AppDomain or serialized.
		/// </summary>
		private ResourceNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}

	/// <summary>
	/// Exception thrown when a field does not exist on a resource type.
	/// </summary>
	[Serializable]
	public class ResourceFieldNotFoundException : ServiceDeskPlusException
	{
		/// <summary>
		/// See <see cref="ResourceFieldNotFoundException"/>
		/// </summary>
		public ResourceFieldNotFoundException()
		{
		}

		/// <summary>
		/// See <see cref="ResourceFieldNotFoundException"/>
		/// </summary>
		public ResourceFieldNotFoundException(string message) : base(message)
		{
		}

		/// <summary>
		/// See <see cref="ResourceFieldNotFoundException"/>
		/// </summary>
		public ResourceFieldNotFoundException(string message, Exception innerException) : base(message, innerException)
		{
		}

		private ResourceFieldNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
