/*
 * An ApplicationException subtype carrying a message and, optionally, the exception that caused
 * it.
 */
using System;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Service
{
	public class VropsServiceException : ApplicationException
	{
		public VropsServiceException(string message)
			: base(message)
		{
		}
		
		/// <summary>
		/// Keeps the underlying failure available as InnerException.
		/// </summary>
		public VropsServiceException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
