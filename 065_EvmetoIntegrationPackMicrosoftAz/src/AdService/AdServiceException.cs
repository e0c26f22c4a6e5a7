/*
 * Exception type for the AD service layer, with message, message-plus-inner and serialization
 * constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.AdService
{
    public class AdServiceException : Exception
    {
        public AdServiceException(string message) : base(message) { }
        public AdServiceException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Serialization constructor, used when the exception is rebuilt from serialized data.
        /// </summary>
        protected AdServiceException(
            SerializationInfo info,
            StreamingContext context)
            : base(info, context) { }
    }
}
