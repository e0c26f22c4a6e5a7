using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Reads the parameter names of a scripted web service from sys_web_service_input or sys_web_service_output,
    /// whose records point at their service through web_service.
    /// </summary>
    public class SystemWebServiceParametersClient : ISystemWebServiceParametersClient
    {
        private readonly IDirectWebServiceClient _service;

        public SystemWebServiceParametersClient(IDirectWebServiceClient service)
        {
            _service = service;
        }

        public IEnumerable<string> FindParameterNames(SystemWebService systemWebService)
        {
            return _service.GetRecords($"web_service={systemWebService.SysId}")
                .Select(record => record.GetValue<string>("name"))
                .Where(name => !string.IsNullOrEmpty(name));
        }
    }
}
