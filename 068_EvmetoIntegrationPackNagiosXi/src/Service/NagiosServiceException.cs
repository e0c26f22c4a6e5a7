using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.NagiosXi.Service
{
    /// <summary>
    /// Serializable so the exception can cross serialization boundaries. The protected constructor
    /// is what restores it.
    /// </summary>
    [Serializable]
    public class NagiosServiceException : Exception
    {
        public NagiosServiceException()
        {
        }

        public NagiosServiceException(string message) : base(message)
        {
        }

        public NagiosServiceException(string message, Exception inner) : base(message, inner)
        {
        }

        protected NagiosServiceException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}
