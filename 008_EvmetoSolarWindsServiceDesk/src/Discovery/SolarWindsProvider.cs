/*
 * Wraps ISolarWindsService for the discovery classes. Catalog names, catalog details, catalog
 * variables and custom fields are fetched from the service on every call; nothing is cached.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;
using Evmeto.SolarWinds.ServiceDesk.Library.Service.Data;

namespace Evmeto.SolarWinds.ServiceDesk.Discovery
{
    public class SolarWindsProvider
    {
        private readonly ISolarWindsService _service;

        public SolarWindsProvider(ISolarWindsService service)
        {
            _service = service;
        }

        public IEnumerable<string> GetServiceRequestCatalogs()
        {
            // Each catalog name is the "name" field of a ServiceRequestCatalog record, turned into
            // a string. The query is deferred, so the service call runs when the result is
            // enumerated.
            return _service.GetRecords("ServiceRequestCatalog").Select(r => r["name"].ToString());
        }

        public IDictionary<string, object> GetServiceRequestCatalog(string name)
        {
            return _service.GetServiceRequestCatalog(name);
        }

        public IList<VariableInfo> GetServiceRequestCatalogVariables(string name)
        {
            return _service.GetServiceRequestCatalogVariables(name);
        }

        public IList<CustomField> GetCustomFields(string recordType)
        {
            return _service.GetCustomFields(recordType);
        }
    }
}
