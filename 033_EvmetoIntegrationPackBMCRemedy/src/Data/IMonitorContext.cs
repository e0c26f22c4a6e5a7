/*
 * Sets up a monitor fluently: each option returns the context for chaining, and StartingNow
 * returns a count.
 */
namespace Evmeto.IntegrationPack.BMC.Remedy.Data
{
    public interface IMonitorContext
    {
        IMonitorContext WithIntervalInSeconds(int value);
        IMonitorContext IncludeNewRequests(bool value);
        IMonitorContext IncludeUpdatedRequests(bool value);
        int StartingNow();
    }
}
