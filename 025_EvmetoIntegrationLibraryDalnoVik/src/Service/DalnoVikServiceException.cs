/*
 * Defines an exception type derived from ApplicationException, whose constructors pass any message
 * and inner exception straight to the base class.
 */
using System;

namespace Evmeto.IntegrationLibrary.DalnoVik.Service
{
    public class DalnoVikServiceException : ApplicationException
    {
        public DalnoVikServiceException()
        {
        }

        public DalnoVikServiceException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the caught exception as InnerException, so its stack trace survives the wrapping.
        /// </summary>
        public DalnoVikServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
