namespace Evmeto.IntegrationPack.SolarWinds.Context
{
    /// <summary>
    /// Run-time context of the activities: request, response and logger plus the SolarWinds
    /// service and the configured field lists.
    /// </summary>
    public interface IExecuteContext : IExecuteContextBase, ISolarWindsContext
    {
    }
}
