/*
 * Gives run-time code the Nagios API service through the execution context.
 */
using Evmeto.IntegrationPack.NagiosXi.Service;

namespace Evmeto.IntegrationPack.NagiosXi.Domain
{
    public interface INagiosXiExecuteContext
    {
        INagiosApiService Service { get; }
    }
}
