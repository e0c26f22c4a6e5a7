/*
 * Gives discovery classes name-based lookups of portal services, folders and offerings, with every
 * query filtered to active records. Services are read once per instance into a lazily built
 * dictionary keyed by name, which ServiceNames and TryGetServiceByName share. Folders and
 * offerings are queried afresh on every call. Each Get method wraps its Try counterpart and turns
 * a miss into a not-found exception carrying the name. The service overloads for offerings only
 * see root-level offerings that have no folder, so an offering inside a folder is found only
 * through the folder overloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Core.Data;
using Evmeto.AutomationPortal.Internal;

namespace Evmeto.AutomationPortal.Discovery
{
    public abstract class DiscoveryBase
    {
        private readonly IAutomationPortalService _portalService;
        /// <summary>
        /// This is built on first use by LoadServices and then reused, so services added or
        /// deactivated after that first read are not seen by this instance.
        /// </summary>
        private readonly Lazy<IDictionary<string, AutomationService>> _services;

        protected DiscoveryBase(IAutomationPortalService portalService)
        {
            _portalService = Ensure.Any.IsNotNull(portalService, nameof(portalService));

            // Lazy defers the service list call until a name is first looked up or listed, so
            // construction makes no portal call.
            _services = new Lazy<IDictionary<string, AutomationService>>(LoadServices);
        }

        /// <summary>
        /// The names are sorted with the default string comparer on every read, and the first read
        /// triggers the service load.
        /// </summary>
        protected IEnumerable<string> ServiceNames => _services.Value.Keys.OrderBy(x => x);

        protected AutomationFolder GetFolderByName(AutomationService service, string name)
        {
            if (!TryGetFolderByName(service, name, out AutomationFolder result))
            {
                throw new AutomationFolderNotFoundException($"Could not find a folder with the name '{name}'.");
            }

            return result;
        }

        /// <summary>
        /// Unlike the offering name lists, this one is materialized into a List sorted by name,
        /// covering the active folders whose serviceId matches.
        /// </summary>
        protected List<string> GetFolderNames(AutomationService service)
        {
            return _portalService.ServiceFolders
                .List(settings =>
                {
                    settings.Filters.Add("filter.serviceId.eq", service.Id);
                    settings.Filters.Add("filter.active.eq", true);
                })
                .OrderBy(x => x.Name)
                .Select(x => x.Name)
                .ToList();
        }

        /// <summary>
        /// Gets the offering by name if the offering is available at the service root level.
        /// </summary>
        /// <param name="service">The service.</param>
        /// <param name="name">The name.</param>
        /// <exception cref="AutomationOfferingNotFoundException"></exception>
        protected AutomationOffering GetOfferingByName(AutomationService service, string name)
        {
            if (!TryGetOfferingByName(service, name, out AutomationOffering result))
            {
                throw new AutomationOfferingNotFoundException($"Could not find an offering with the name '{name}'.");
            }

            return result;
        }

        protected AutomationOffering GetOfferingByName(AutomationFolder folder, string name)
        {
            if (!TryGetOfferingByName(folder, name, out AutomationOffering result))
            {
                throw new AutomationOfferingNotFoundException($"Could not find an offering with the name '{name}'.");
            }

            return result;
        }

        /// <summary>
        /// Gets the names of offerings that are at the service root level.
        /// </summary>
        /// <param name="service">The service.</param>
        protected IEnumerable<string> GetOfferingNames(AutomationService service)
        {
            // The folderId isNull filter keeps only root-level offerings. Sorting and name
            // projection run when the caller enumerates the result.
            return _portalService.Offerings
                .List(options =>
                {
                    options.Filters.Add("filter.serviceId.eq", service.Id);
                    options.Filters.Add("filter.folderId.isNull", true);
                    options.Filters.Add("filter.active.eq", true);
                })
                .OrderBy(x => x.Name)
                .Select(x => x.Name);
        }

        protected IEnumerable<string> GetOfferingNames(AutomationFolder folder)
        {
            return _portalService.Offerings
                .List(options =>
                {
                    // The folder Id alone scopes this query, so no serviceId filter is added.
                    options.Filters.Add("filter.folderId.eq", folder.Id);
                    options.Filters.Add("filter.active.eq", true);
                })
                .OrderBy(x => x.Name)
                .Select(x => x.Name);
        }

        protected AutomationService GetServiceByName(string name)
        {
            if (!TryGetServiceByName(name, out AutomationService result))
            {
                throw new AutomationServiceNotFoundException($"Cound not find a service with the name '{name}'.");
            }

            return result;
        }
        
        protected bool TryGetFolderByName(
            AutomationService service,
            string folderName,
            out AutomationFolder result)
        {
            // If several active folders share the name, FirstOrDefault takes the first one the
            // list returns.
            var folder = _portalService.ServiceFolders
                .List(options =>
                {
                    options.Filters.Add("filter.serviceId.eq", service.Id);
                    options.Filters.Add("filter.name.eq", folderName);
                    options.Filters.Add("filter.active.eq", true);
                })
                .FirstOrDefault();

            // On a miss, result stays null and the method returns false.
            result = folder?.Map();

            return result != null;
        }

        /// <summary>
        /// Gets the offering by name if they are at the service root level.
        /// </summary>
        /// <param name="service">The service.</param>
        /// <param name="name">The name.</param>
        /// <param name="result">The result.</param>
        protected bool TryGetOfferingByName(
            AutomationService service,
            string name,
            out AutomationOffering result)
        {
            // The list query only locates the offering's Id. The returned offering is mapped from
            // a separate Get call by that Id, so a hit costs two portal requests.
            var offering = _portalService.Offerings
                .List(options =>
                {
                    options.Filters.Add("filter.serviceId.eq", service.Id);
                    options.Filters.Add("filter.folderId.isNull", true);
                    options.Filters.Add("filter.name.eq", name);
                    options.Filters.Add("filter.active.eq", true);
                })
                .FirstOrDefault();

            if (offering == null)
            {
                result = null;
                return false;
            }

            result = _portalService
                .Offerings.Get(offering.Id)
                .Map();

            return true;
        }

        protected bool TryGetOfferingByName(
            AutomationFolder folder,
            string name,
            out AutomationOffering result)
        {
            // This is the same two-step lookup as the root overload, scoped by folder Id instead
            // of service Id and root position.
            var offering = _portalService.Offerings
                .List(options =>
                {
                    options.Filters.Add("filter.folderId.eq", folder.Id);
                    options.Filters.Add("filter.name.eq", name);
                    options.Filters.Add("filter.active.eq", true);
                })
                .FirstOrDefault();

            if (offering == null)
            {
                result = null;
                return false;
            }

            result = _portalService
                .Offerings.Get(offering.Id)
                .Map();

            return true;
        }

        protected bool TryGetServiceByName(string serviceName, out AutomationService result)
        {
            // The first call here runs LoadServices. A name absent from the active services gives
            // false and a null result.
            return _services.Value.TryGetValue(serviceName, out result);
        }

        private IDictionary<string, AutomationService> LoadServices()
        {
            // Only active services are listed. Each is mapped once here and keyed by Name, so
            // later lookups reuse these mapped objects.
            var services = _portalService.Services
                .List(options =>
                {
                    options.Filters.Add("filter.active.eq", true);
                })
                .ToDictionarySafe(x => x.Name, x => x.Map());

            return services;
        }
    }
}
