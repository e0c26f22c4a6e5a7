using System.Collections.Generic;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Provides access to the sys_web_service_input and sys_web_service_output tables.
    /// </summary>
    public interface ISystemWebServiceParametersClient
    {
        /// <summary>
        /// Retrieves the input and output parameter names for the specified SystemWebService.
        /// </summary>
        /// <param name="systemWebService">The system WebService.</param>
        IEnumerable<string> FindParameterNames(SystemWebService systemWebService);
    }
}
