using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationModule.Common
{
	/// <summary>
	/// Thrown when a module's connection settings are missing or invalid.
	/// </summary>
	[Serializable]
	public class ConnectionException : Exception
	{
		public ConnectionException(string message)
			: base(message)
		{
		}

		protected ConnectionException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
