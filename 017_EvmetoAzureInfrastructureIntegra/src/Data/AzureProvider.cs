using Azure.ResourceManager.Resources;
using Azure.ResourceManager.Resources.Models;
using Evmeto.Azure.Infrastructure.Integration.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    /// <summary>
    /// Wraps a resource provider and lists its resource types and API versions.
    /// </summary>
    public class AzureProvider : IAzureProvider
    {
        private readonly ResourceProviderResource _provider;

        public AzureProvider(ResourceProviderResource provider)
        {
            _provider = provider ?? throw new ArgumentNullException(nameof(provider));
        }

        public string ProviderId => _provider.Id;

        public string Namespace => _provider?.Data.Namespace;

        /// <summary>
        /// Returns null when the provider data is missing. A null locations list keeps all types.
        /// The result is lazy.
        /// </summary>
        public IEnumerable<AzureResourceType> GetResourceTypes(IList<IAzureLocation> locations = null)
        {
            if (_provider.Data == null)
                return null;

            var resTypes = _provider.Data.ResourceTypes.Where(rt =>
            {
                return locations == null || HasLocation(rt, locations);
            });

            return resTypes.Select(rt => new AzureResourceType(Namespace, rt.ResourceType));
        }

        /// <summary>
        /// Matches either the display name or the name of each location, case-sensitively.
        /// </summary>
        public bool HasLocation(ProviderResourceType resType, IList<IAzureLocation> locations)
        {
            return locations.Any(loc =>
                    resType.Locations.Contains(loc.DisplayName) ||
                    resType.Locations.Contains(loc.Name));
        }

        public string GetApiVersion(AzureResourceType resType)
        {
            if (resType == null) throw new ArgumentNullException(nameof(resType));

            // Returns null for a type from another namespace rather than throwing.
            if (!Namespace.EqualsIgnoreCase(resType.ProviderNamespace))
                return null;

            return GetNewestApiVersion(resType);
        }

        private string GetNewestApiVersion(AzureResourceType resType)
        {
            var provResource = GetProviderResourceType(resType);

            if (provResource?.ApiVersions == null ||
                !provResource.ApiVersions.Any())
                return null;

            // Calculate the newest version as follows, see https://docs.microsoft.com/en-us/azure/azure-resource-manager/resource-manager-supported-services.
            // 1) If version of form yyyy-mm-dd (no 'preview' suffix), take latest date-version available.
            // 2) If version of form yyyy-mm-dd (with 'preview' suffix), only take a latest date-version if no dates were found in step 1.
            // 3) If no appropriate version found with steps 1 and 2, then just take the array-first item in the list.

            return GetNewestApiVersion(provResource);
        }

        /// <summary>
        /// Picks a version in priority order: newest plain date, then newest preview date, then
        /// newest other dated string, then the first entry. For example, 2021-01-01 beats
        /// 2023-05-01-preview.
        /// </summary>
        private static string GetNewestApiVersion(ProviderResourceType resType)
        {
            string strDtMaxNoSuffix = null, strDtMaxWithSuffix = null, strDtFirst = null;
            // Default DateTime is the minimum value, so the first parsed date always replaces it.
            DateTime dtMaxNoSuffix = default(DateTime), dtMaxWithSuffix = default(DateTime), dtFirst = default(DateTime);

            foreach (var ver in resType.ApiVersions)
            {
                DateTime dt;

                // 1) If version of form yyyy-mm-dd (no 'preview' suffix), take latest date-version available.
                if (DateTime.TryParse(ver, out dt))
                {
                    GetNewest(ver, dt, ref strDtMaxNoSuffix, ref dtMaxNoSuffix);
                }
                // 2) If version of form yyyy-mm-dd (with 'preview' suffix), only take a latest date-version if no dates were found in step 1.
                else if (ver.IndexOf("preview", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    // "2023-05-01-preview" becomes "2023-05-01".
                    var strPreviewDt = GetDateTimeStr(ver);

                    if (DateTime.TryParse(strPreviewDt, out DateTime dtPreview))
                    {
                        GetNewest(ver, dtPreview, ref strDtMaxWithSuffix, ref dtMaxWithSuffix);
                    }
                }
                else
                {
                    // Non-conforming version-  use maximum date of these as last resort.
                    var strNonConformingDt = GetDateTimeStr(ver);

                    if (DateTime.TryParse(strNonConformingDt, out DateTime dtNonConforming))
                    {
                        GetNewest(ver, dtNonConforming, ref strDtFirst, ref dtFirst);
                    }
                }
            }

            //Return the above determined newest version using first, second or third priority.

            if (strDtMaxNoSuffix.IsNotNullOrEmpty()) return strDtMaxNoSuffix;

            if (strDtMaxWithSuffix.IsNotNullOrEmpty()) return strDtMaxWithSuffix;

            if (strDtFirst.IsNotNullOrEmpty()) return strDtFirst;

            // 3) If no appropriate version found with steps 1 and 2, then just take the array-first item in the list.
            return resType.ApiVersions.First();
        }

        /// <summary>
        /// Returns the first three dash-separated parts joined by dashes, or null when there are
        /// fewer than three.
        /// </summary>
        private static string GetDateTimeStr(string ver)
        {
            var strParts = ver.Split('-');

            if (strParts.Length >= 3)
                return $"{strParts[0].Trim()}-{strParts[1].Trim()}-{strParts[2].Trim()}";

            return null;
        }

        static void GetNewest(string strDt, DateTime dt, ref string strDtNew, ref DateTime dtNew)
        {
            // Uses a strict comparison, so among equal dates the first version seen is kept.
            if (dt <= dtNew)
            {
                return;
            }
            strDtNew = strDt;
            dtNew = dt;
        }

        private ProviderResourceType GetProviderResourceType(AzureResourceType resType)
        {
            // Matches the type name ignoring case. The namespace is checked by the caller.
            return _provider?.Data?.ResourceTypes.FirstOrDefault(rt => rt.ResourceType.EqualsIgnoreCase(resType.Type));
        }
    }
}
