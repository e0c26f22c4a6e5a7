/*
 * Has one Execute overload per activity view. The compiler picks the overload from the static type
 * passed in, and the result is an ID, a count or nothing.
 */
namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Data
{
    public interface IExecuteContext
    {
        string Execute(ICreateInstanceActivity activity);
        int Execute(IGetInstancesActivity activity);
        void Execute(IDeleteInstanceActivity activity);
        void Execute(IUpdateInstanceActivity activity);
        int Execute(IMonitorInstancesActivity activity);
        int Execute(IAdvancedSearchActivity activity);
    }
}
