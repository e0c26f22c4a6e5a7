/*
 * Holds the settings AutotaskService reads: retry count, base interval, request timeout, server
 * and credentials, and an optional proxy. Equality and hashing use only ServerUrl and Username.
 * Two configurations that differ only in secret, proxy or retry settings therefore compare equal.
 */
using System.Diagnostics.CodeAnalysis;

namespace Evmeto.IntegrationLibrary.Autotask.Service
{
    public class AutotaskServiceConfiguration
    {
        /// <summary>
        /// Defaults are five retries, a 30 second base interval and a 100 second request timeout.
        /// </summary>
        public int RetryCount { get; set; } = 5;
        public int RetryIntervalSeconds { get; set; } = 30;

        public int HttpRequestTimeoutSeconds { get; set; } = 100;

        public string ServerUrl { get; set; }
        public string Username { get; set; }
        public string Secret { get; set; }
        public string ApiIntegrationCode { get; set; }
        public string WebProxyUrl { get; set; }
        public string WebProxyUsername { get; set; }
        public string WebProxyPassword { get; set; }

        protected bool Equals(AutotaskServiceConfiguration other)
        {
            return ServerUrl == other.ServerUrl && Username == other.Username;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type match is required, so a subclass instance never equals a base
            // instance.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((AutotaskServiceConfiguration) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The two string hashes are mixed by multiplying by 397 and XOR-ing; a null field
                // contributes 0, and unchecked lets the product wrap.
                return ((ServerUrl != null ? ServerUrl.GetHashCode() : 0) * 397) ^
                       (Username != null ? Username.GetHashCode() : 0);
            }
        }
    }
}
