using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Reads scripted web services from the sys_web_service table; each one's WSDL is served at "{name}.do?WSDL" on
    /// the same instance.
    /// </summary>
    public class SystemWebServicesClient : ISystemWebServicesClient
    {
        private readonly IDirectWebServiceClient _service;

        public SystemWebServicesClient(IDirectWebServiceClient service)
        {
            _service = service;
        }

        public SystemWebService FindWebService(string serviceName)
        {
            // The name goes into the query as given; the first match is returned, or null when
            // none matches.
            return _service.GetRecords($"name={serviceName}").Select(ToWebService).FirstOrDefault();
        }

        public IEnumerable<SystemWebService> FindAllWebServices()
        {
            // Conversion is deferred until the result is enumerated.
            return _service.GetAllRecords().Select(ToWebService);
        }

        private SystemWebService ToWebService(DataTransferObject record)
        {
            var name = record.GetValue<string>("name");
            return new SystemWebService
            {
                SysId = record.GetValue<string>("sys_id"),
                Name = name,
                FunctionName = record.GetValue<string>("function_name"),
                Wsdl = new UriBuilder(((ServiceNowClientBase)_service).Address) { Path = name + ".do", Query = "WSDL" }.Uri
            };
        }
    }
}
