/*
 * Process-wide memo of entity metadata fetched through an IDynamicsService, kept per connection
 * configuration: one map holds each configuration's full entity list, the other its entity details
 * by display name. Keys compare the configuration's seven settings by value, so separate config
 * objects with equal settings share entries. Each map has its own lock, and the service call runs
 * while that lock is held, so concurrent callers wait rather than fetch twice. Entries live until
 * Clear replaces both maps.
 */
using System.Collections.Generic;

namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata
{
    public class EntityCache
    {
        /// <summary>
        /// Shared single instance; the constructor is protected so outside code uses this or a
        /// subclass.
        /// </summary>
        public static EntityCache Instance { get; } = new EntityCache();

        private IDictionary<ConfigKey, IEnumerable<IEntityInfo>> _entityLists =
            new Dictionary<ConfigKey, IEnumerable<IEntityInfo>>();

        private IDictionary<ConfigKey, IDictionary<string, IEntityInfo>> _entityDetailsMaps =
            new Dictionary<ConfigKey, IDictionary<string, IEntityInfo>>();

        private readonly object _entityListsLock = new object();

        private readonly object _entityDetailsMapsLock = new object();

        protected EntityCache()
        {}

        public IEnumerable<IEntityInfo> GetAllEntities(IDynamicsService service)
        {
            var key = Key(service.Config);

            lock (_entityListsLock)
            {
                if (_entityLists.TryGetValue(key, out var list))
                    return list;
                // Runs under the lock; if the service throws, nothing is stored and the next call
                // tries again.
                list = service.GetAllEntities();
                _entityLists[key] = list;
                return list;
            }
        }

        /// <summary>
        /// Caches by the display name string as passed, so 'Account [account]' and 'account' both
        /// resolve to account but occupy separate entries; a null display name makes the dictionary
        /// lookup throw ArgumentNullException.
        /// </summary>
        public IEntityInfo GetEntityDetails(IDynamicsService service, string displayName)
        {
            var key = Key(service.Config);

            lock (_entityDetailsMapsLock)
            {
                if (!_entityDetailsMaps.TryGetValue(key, out var detailsMap))
                {
                    detailsMap = new Dictionary<string, IEntityInfo>();
                    _entityDetailsMaps[key] = detailsMap;
                }

                if (!detailsMap.TryGetValue(displayName, out var details))
                {
                    // LogicalEntityName throws DynamicsServiceException for an empty name, leaving
                    // the map unchanged.
                    details = service.GetEntityDetails(Utils.LogicalEntityName(displayName));
                    detailsMap[displayName] = details;
                }
                return details;
            }
        }

        /// <summary>
        /// Replaces rather than empties the maps, each under its own lock, so lists already
        /// returned to callers stay intact.
        /// </summary>
        public void Clear()
        {
            lock (_entityListsLock)
            {
                _entityLists = new Dictionary<ConfigKey, IEnumerable<IEntityInfo>>();
            }

            lock (_entityDetailsMapsLock)
            {
                _entityDetailsMaps = new Dictionary<ConfigKey, IDictionary<string, IEntityInfo>>();
            }
        }

        private static ConfigKey Key(DynamicsServiceConfig config)
        {
            return new ConfigKey(config);
        }

        /// <summary>
        /// Dictionary key that applies the same value equality and hash formula as
        /// DynamicsServiceConfig to a referenced config; since it holds the object, not a copy, the
        /// hash follows the config's current values.
        /// </summary>
        private class ConfigKey
        {
            private readonly DynamicsServiceConfig _config;

            public ConfigKey(DynamicsServiceConfig config)
            {
                _config = config;
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                if (ReferenceEquals(this, obj)) return true;
                if (obj.GetType() != GetType()) return false;
                return Equals((ConfigKey) obj);
            }

            private bool Equals(ConfigKey other)
            {
                return string.Equals(_config.DiscoveryServiceUrl, other._config.DiscoveryServiceUrl) &&
                       string.Equals(_config.ServiceUrl, other._config.ServiceUrl) &&
                       string.Equals(_config.OrganizationUniqueName, other._config.OrganizationUniqueName) &&
                       string.Equals(_config.UserName, other._config.UserName) &&
                       string.Equals(_config.Password, other._config.Password) &&
                       string.Equals(_config.ClientId, other._config.ClientId) &&
                       string.Equals(_config.ClientSecret, other._config.ClientSecret);
            }

            /// <summary>
            /// Same 397 multiply-and-XOR fold as DynamicsServiceConfig, with null fields as zero
            /// and overflow wrapping, so equal keys hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                unchecked
                {
                    var hashCode = _config.DiscoveryServiceUrl != null
                        ? _config.DiscoveryServiceUrl.GetHashCode()
                        : 0;
                    hashCode = (hashCode * 397) ^
                               (_config.ServiceUrl != null ? _config.ServiceUrl.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^
                               (_config.OrganizationUniqueName != null
                                   ? _config.OrganizationUniqueName.GetHashCode()
                                   : 0);
                    hashCode = (hashCode * 397) ^
                               (_config.UserName != null ? _config.UserName.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^
                               (_config.Password != null ? _config.Password.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^
                               (_config.ClientId != null ? _config.ClientId.GetHashCode() : 0);
                    hashCode = (hashCode * 397) ^
                               (_config.ClientSecret != null ? _config.ClientSecret.GetHashCode() : 0);
                    return hashCode;
                }
            }
        }
    }
}
