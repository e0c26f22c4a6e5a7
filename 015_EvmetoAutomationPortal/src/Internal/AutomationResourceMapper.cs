/*
 * Flattens resources into dictionaries keyed by each discovered property's long name, dropping
 * nested resources and turning dates and enums into strings. ListResource maps a sequence of
 * resources through GetResource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EnsureThat;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Core.Internal;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Contains logic for mapping resource types to dictionaries.
    /// </summary>
    internal static class AutomationResourceMapper
    {
        /// <summary>
        /// Gets a list of dictionaries from a list of resources.
        /// </summary>
        public static IEnumerable<IDictionary> ListResource(IEnumerable<ResourceBase> source)
        {
            Ensure.Any.IsNotNull(source);

            // Select is deferred, so each resource is read only when the result is enumerated, and
            // again on every enumeration.
            return source.Select(GetResource);
        }

        /// <summary>
        /// Gets a dictionary representing a resource.
        /// </summary>
        public static IDictionary GetResource(ResourceBase source)
        {
            Ensure.Any.IsNotNull(source);

            var result = new Dictionary<string, object>();
            DiscoveryHelper.Discover(source.GetType(), (propertyInfo, discoveryInfo) =>
            {
                var value = propertyInfo.GetValue(source, null);
                switch (value)
                {
                    // Nested resources and resource collections are left out, and no key is added
                    // for them.
                    case ResourceBase _:
                        return;
                    case IEnumerable<ResourceBase> _:
                        return;
                    case DateTime dt:
                        // The value is converted to local time and formatted without offset or
                        // fractional seconds; ToLocalTime treats a DateTime of unspecified kind as
                        // UTC.
                        value = dt.ToLocalTime().ToString(@"yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                        break;
                    case DateTimeOffset dto:
                        value = dto.ToLocalTime().ToString(@"yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                        break;
                    case Enum e:
                        value = e.GetEnumDescription();
                        break;
                }

                // Null values match no case and are stored as null; two properties with the same
                // long name make Add throw.
                result.Add(discoveryInfo.LongName, value);
            });

            return result;
        }
    }
}
