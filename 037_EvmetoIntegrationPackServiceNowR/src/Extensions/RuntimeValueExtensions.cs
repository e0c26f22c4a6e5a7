using System;
using System.Text;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Extensions
{
    public static class RuntimeValueExtensions
    {
        /// <summary>
        /// Null is rejected, but NullRuntimeValue or an empty string counts as empty.
        /// </summary>
        public static bool IsNullOrEmpty(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            return String.IsNullOrEmpty(source.AsString());
        }

        /// <summary>
        /// Null or empty values give null, not an empty Base64 string. ASCII encoding turns every
        /// non-ASCII character into '?', so for example "é" encodes as "Pw==".
        /// </summary>
        public static string AsBase64String(this IRuntimeValue source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (source.IsNullOrEmpty())
            {
                return null;
            }

            return Convert.ToBase64String(Encoding.ASCII.GetBytes(source.AsString()));
        }
    }
}
