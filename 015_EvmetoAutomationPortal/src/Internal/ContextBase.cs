using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.AutomationPortal.Core;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Internal
{
    /// <summary>
    /// Contains helper methods built on top of the automation portal services.
    /// </summary>
    public abstract class ContextBase
    {
        private readonly IAutomationPortalService _portalService;
        /// <summary>
        /// Services are loaded once, on first use, and cached for the lifetime of this context.
        /// Services added later are not seen.
        /// </summary>
        private readonly Lazy<IDictionary<string, AutomationService>> _services;

        /// <summary>
        /// Initializes the context base type.
        /// </summary>
        /// <param name="portalService">The automation portal service.</param>
        protected ContextBase(IAutomationPortalService portalService)
        {
            _portalService = Ensure.Any.IsNotNull(portalService);
            _services = new Lazy<IDictionary<string, AutomationService>>(LoadServices);
        }

        /// <summary>
        /// Gets the service names.
        /// </summary>
        public IEnumerable<string> ServiceNames => _services.Value.Keys.OrderBy(x => x);

        /// <summary>
        /// Gets the specified folder by name.
        /// </summary>
        /// <param name="service">The service that the folder is a part of.</param>
        /// <param name="name">The name of the folder.</param>
        /// <returns>The folder instance.</returns>
        public AutomationFolder GetFolderByName(AutomationService service, string name)
        {
            // A missing folder throws AutomationFolderNotFoundException. Use TryGetFolderByName to
            // avoid the exception.
            if (!TryGetFolderByName(service, name, out var result))
            {
                throw new AutomationFolderNotFoundException($"Could not find a folder with the name '{name}'.");
            }

            return result;
        }

        /// <summary>
        /// Gets the folder names.
        /// </summary>
        /// <param name="service">The service that the folder is a part of.</param>
        /// <returns>The list of folder names.</returns>
        public IEnumerable<string> GetFolderNames(AutomationService service)
        {
            // Only active folders of the service are listed, sorted by name.
            return _portalService.ServiceFolders.List(settings =>
                {
                    settings.Filters.Add("filter.serviceId.eq", service.Id);
                    settings.Filters.Add("filter.active.eq", true);
                })
                .OrderBy(x => x.Name)
                .Select(x => x.Name);
        }

        /// <summary>
        /// Gets the specified offering by name.
        /// </summary>
        /// <param name="service">The service that the offering is a part of.</param>
        /// <param name="name">The name of the offering.</param>
        /// <returns>The offering instance.</returns>
        public AutomationOffering GetOfferingByName(AutomationService service, string name)
        {
            if (!TryGetOfferingByName(service, name, out var result))
            {
                throw new AutomationOfferingNotFoundException($"Could not find an offering with the name '{name}'.");
            }

            return result;
        }

        /// <summary>
        /// Gets the specified offering by name.
        /// </summary>
        /// <param name="folder">The folder that the offering is a part of.</param>
        /// <param name="name">The name of the offering.</param>
        /// <returns>The offering instance.</returns>
        public AutomationOffering GetOfferingByName(AutomationFolder folder, string name)
        {
            if (!TryGetOfferingByName(folder, name, out var result))
            {
                throw new AutomationOfferingNotFoundException($"Could not find an offering with the name '{name}'.");
            }

            return result;
        }

        /// <summary>
        /// Gets the offering names.
        /// </summary>
        /// <param name="service">The service that the offering is a part of.</param>
        /// <returns>The list of offering names.</returns>
        public IEnumerable<string> GetOfferingNames(AutomationService service)
        {
            return _portalService
                .Offerings.List(options =>
                {
                    options.Filters.Add("filter.serviceId.eq", service.Id);
                    // Offerings that belong to a folder are excluded here. Only those placed
                    // directly under the service are listed.
                    options.Filters.Add("filter.folderId.isNull", true);
                    options.Filters.Add("filter.active.eq", true);
                })
                .OrderBy(x => x.Name)
                .Select(x => x.Name);
        }

        /// <summary>
        /// Gets the offering names.
        /// </summary>
        /// <param name="folder">The folder that the offering is a part of.</param>
        /// <returns>The list of offering names.</returns>
        public IEnumerable<string> GetOfferingNames(AutomationFolder folder)
        {
            return _portalService
                .Offerings.List(options =>
                {
                    options.Filters.Add("filter.folderId.eq", folder.Id);
                    options.Filters.Add("filter.active.eq", true);
                })
                .OrderBy(x => x.Name).Select(x => x.Name);
        }

        /// <summary>
        /// Gets the specified service by name.
        /// </summary>
        /// <param name="name">The name of the service.</param>
        /// <returns>The service instance.</returns>
        public AutomationService GetServiceByName(string name)
        {
            if (!TryGetServiceByName(name, out var result))
            {
                // This looks up the cached services. Name matching follows the comparer of the
                // dictionary that ToDictionarySafe builds.
                throw new AutomationServiceNotFoundException($"Cound not find a service with the name '{name}'.");
            }

            return result;
        }

        /// <summary>
        /// Performs an offering listing.
        /// </summary>
        /// <param name="options">The listing options.</param>
        /// <returns>The list of offerings found with the specified listing options.</returns>
        public IList<AutomationOffering> ListOfferings(Action<ListOptions> options = null)
        {
            // A null options argument is passed straight on to the portal service's listing.
            return _portalService.Offerings.List(options);
        }

        /// <summary>
        /// Attempts to find the specified folder by name.
        /// </summary>
        /// <param name="service">The service that the folder is a part of.</param>
        /// <param name="folderName">The name of the folder.</param>
        /// <param name="result">The folder result.</param>
        /// <returns>Whether or not the folder exists.</returns>
        public bool TryGetFolderByName(AutomationService service, string folderName, out AutomationFolder result)
        {
            var folder = _portalService.ServiceFolders.List(options =>
            {
                options.Filters.Add("filter.serviceId.eq", service.Id);
                options.Filters.Add("filter.name.eq", folderName);
                options.Filters.Add("filter.active.eq", true);
            }).FirstOrDefault();

            result = folder;
            return result != null;
        }

        /// <summary>
        /// Attempts to find the specified offering by name.
        /// </summary>
        /// <param name="service">The service that the offering is a part of.</param>
        /// <param name="name">The name of the offering.</param>
        /// <param name="result">The result offering.</param>
        /// <returns>Whether or not the offering exists.</returns>
        public bool TryGetOfferingByName(AutomationService service, string name, out AutomationOffering result)
        {
            var offeringSummary = _portalService.Offerings.List(options =>
            {
                options.Filters.Add("filter.serviceId.eq", service.Id);
                // As in GetOfferingNames, only offerings that are not in a folder are matched by
                // service.
                options.Filters.Add("filter.folderId.isNull", true);
                options.Filters.Add("filter.name.eq", name);
                options.Filters.Add("filter.active.eq", true);
            }).FirstOrDefault();
            if (offeringSummary == null)
            {
                result = null;
                return false;
            }

            // The listing gives only a summary, so a second call fetches the full offering by its
            // Id.
            result = _portalService.Offerings.Get(offeringSummary.Id);
            return true;
        }

        /// <summary>
        /// Attempts to find the specified offering by name.
        /// </summary>
        /// <param name="folder">The folder that the offering is a part of.</param>
        /// <param name="name">The name of the offering.</param>
        /// <param name="result">The result offering.</param>
        /// <returns>Whether or not the offering exists.</returns>
        public bool TryGetOfferingByName(AutomationFolder folder, string name, out AutomationOffering result)
        {
            var offeringSummary = _portalService.Offerings.List(options =>
            {
                options.Filters.Add("filter.folderId.eq", folder.Id);
                options.Filters.Add("filter.name.eq", name);
                options.Filters.Add("filter.active.eq", true);
            }).FirstOrDefault();
            if (offeringSummary == null)
            {
                result = null;
                return false;
            }

            // Like the service overload, this makes two portal calls: a list to find the offering,
            // then a Get for the full offering.
            result = _portalService.Offerings.Get(offeringSummary.Id);
            return true;
        }

        /// <summary>
        /// Attempts to find the specified service by name.
        /// </summary>
        /// <param name="serviceName">The name of the service.</param>
        /// <param name="result">The service result.</param>
        /// <returns>Whether or not the service exists.</returns>
        public bool TryGetServiceByName(string serviceName, out AutomationService result)
        {
            return _services.Value.TryGetValue(serviceName, out result);
        }

        private IDictionary<string, AutomationService> LoadServices()
        {
            // Only active services are loaded. ToDictionarySafe builds the name-keyed map that
            // later lookups use.
            var services = _portalService.Services.List(options => options.Filters.Add("filter.active.eq", true))
                .ToDictionarySafe(x => x.Name, x => x);

            return services;
        }
    }
}
