using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationModule.Common
{
	/// <summary>
	/// Thrown when a filter object lacks its id, operator or value, or names an unknown operator.
	/// </summary>
	[Serializable]
	public class FilterDescriptorException : Exception
	{
		public FilterDescriptorException(string message)
			: base(message)
		{
		}

		protected FilterDescriptorException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
