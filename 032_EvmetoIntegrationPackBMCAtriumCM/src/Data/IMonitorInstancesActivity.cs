/*
 * Read-only view of the monitor inputs: location, interval in seconds and which changes to watch.
 */
namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Data
{
    public interface IMonitorInstancesActivity
    {
        string Namespace { get; }
        string ClassName { get; }
        string DatasetName { get; }
        int MonitorInterval { get; }
        bool MonitorNewInstances { get; }
        bool MonitorUpdatedInstances { get; }
    }
}
