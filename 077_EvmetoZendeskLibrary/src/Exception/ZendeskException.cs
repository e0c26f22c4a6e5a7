/*
 * An exception that carries a status code, its description and a retry-after value alongside the
 * usual message.
 */
using System;

namespace Evmeto.Zendesk.Library.Exception
{
    public class ZendeskException : System.Exception
    {

        public ZendeskException()       : base()
        { }

        public ZendeskException(string message)           : base(message)
        { }

        public ZendeskException(string message, System.Exception inner)    : base(message, inner)
        { }

        /// <summary>
        /// Nullable, so an unset code reads null rather than 0.
        /// </summary>
        public int? StatusCode { get; set; }
        public string StatusDescription { get; set; }
        public long? RetryAfter { get; set; }
    }
}
