/*
 * Holds the connection settings for a Dynamics service: discovery and service endpoints,
 * organization name, and user or client credentials, with the discovery endpoint preset to a
 * default. Equality and hashing compare all seven string properties by value, so two separately
 * built configs with the same settings are equal and hash alike. The properties stay settable, so
 * the hash follows whatever values they hold when it is computed.
 */
using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Extensions;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service
{
    public class DynamicsServiceConfig
    {
        public const string DiscoveryServiceUrlDefault = "https://globaldisco.crm.dynamics.com/api/discovery/v2.0/Instances";

        public string DiscoveryServiceUrl { get; set; } = DiscoveryServiceUrlDefault;
        public string ServiceUrl { get; set; }
        public string OrganizationUniqueName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }

        /// <summary>
        /// Compares each property with ordinal string equality, where two nulls match; it does not
        /// check other for null, so only the public overload guards that.
        /// </summary>
        protected bool Equals(DynamicsServiceConfig other)
        {
            return string.Equals(DiscoveryServiceUrl, other.DiscoveryServiceUrl) &&
                   string.Equals(ServiceUrl, other.ServiceUrl) &&
                   string.Equals(OrganizationUniqueName, other.OrganizationUniqueName) &&
                   string.Equals(UserName, other.UserName) &&
                   string.Equals(Password, other.Password) &&
                   string.Equals(ClientId, other.ClientId) &&
                   string.Equals(ClientSecret, other.ClientSecret);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so a derived config never equals a base one.
            if (obj.GetType() != GetType()) return false;
            return Equals((DynamicsServiceConfig) obj);
        }

        public override int GetHashCode()
        {
            // Folds each property into the running hash by multiplying by 397 and XORing, with
            // null counting as zero; overflow wraps instead of throwing.
            unchecked
            {
                var hashCode = DiscoveryServiceUrl != null ? DiscoveryServiceUrl.GetHashCode() : 0;
                hashCode = (hashCode*397) ^ (ServiceUrl != null ? ServiceUrl.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (OrganizationUniqueName != null ? OrganizationUniqueName.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (UserName != null ? UserName.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Password != null ? Password.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (ClientId != null ? ClientId.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (ClientSecret != null ? ClientSecret.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
