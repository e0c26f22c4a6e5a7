/*
 * Describes a web service defined in ServiceNow: its sys_id, name, function name and WSDL address.
 */
using System;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public class SystemWebService
    {
        public string SysId { get; set; }
        public string Name { get; set; }
        public string FunctionName { get; set; }
        public Uri Wsdl { get; set; }
    }
}
