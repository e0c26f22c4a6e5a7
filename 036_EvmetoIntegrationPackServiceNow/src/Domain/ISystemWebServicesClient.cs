using System.Collections.Generic;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    using Evmeto.IntegrationPack.ServiceNow.Data;

    /// <summary>
    /// Client for the sys_web_service table.
    /// </summary>
    public interface ISystemWebServicesClient
    {
        /// <summary>
        /// Finds the web service by name.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        SystemWebService FindWebService(string serviceName);

        /// <summary>
        /// Finds all web services.
        /// </summary>
        IEnumerable<SystemWebService> FindAllWebServices();
    }
}
