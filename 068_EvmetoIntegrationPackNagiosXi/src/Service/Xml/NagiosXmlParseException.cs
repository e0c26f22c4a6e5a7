/*
 * Serializable exception for errors while parsing Nagios XML; the protected constructor rebuilds
 * it from serialized data, so it can cross serialization boundaries.
 */
using System;
using System.Runtime.Serialization;

namespace Evmeto.IntegrationPack.NagiosXi.Service.Xml
{
    [Serializable]
    public class NagiosXmlParseException : Exception
    {
        public NagiosXmlParseException()
        {
        }

        public NagiosXmlParseException(string message) : base(message)
        {
        }

        public NagiosXmlParseException(string message, Exception inner) : base(message, inner)
        {
        }

        protected NagiosXmlParseException(
            SerializationInfo info,
            StreamingContext context) : base(info, context)
        {
        }
    }
}
