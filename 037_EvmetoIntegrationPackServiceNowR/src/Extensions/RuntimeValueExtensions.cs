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
        /// Null or empty values give null, not an empty Base64 string. UTF-8 encoding keeps every
        /// non-ASCII character, so for example "é" encodes as "w6k=".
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

            return Convert.ToBase64String(Encoding.UTF8.GetBytes(source.AsString()));
        }
    }
}
