using Evmeto.Common.Integration.Activity.Context2;

namespace Evmeto.IntegrationPack.Vmware.Vrops.Context
{
    /// <summary>
    /// Run-time context a command gets: the inputs, filters and response of the run, with the
    /// service and logger that ExecuteContext supplies.
    /// </summary>
    public interface IExecuteContext : IExecuteContextBase, IVropsContext
    {
    }
}
