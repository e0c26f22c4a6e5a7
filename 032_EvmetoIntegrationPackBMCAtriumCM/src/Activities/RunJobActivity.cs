/*
 * Defines the Run Job activity with empty hooks. Running it only performs the base license and
 * name checks and opens and closes a client.
 */
using Evmeto.IntegrationPack.BMC.AtriumCMDB.Data;

namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Activities
{
    using Microsoft.SystemCenter.Orchestrator.Integration;
    using Evmeto.IntegrationPack.BMC.AtriumCMDB.Domain;
    using Evmeto.IntegrationPack.BMC.AtriumCMDB.Interface;

    [Activity(Names.RunJob, ShowFilters = false)]
    public class RunJobActivity : AtriumActivityBase
    {
        protected override void Design(IDesignContext context)
        {
        }

        protected override void Verify(IVerifyContext context)
        {
        }

        protected override void Execute(IExecuteContext context)
        {
        }
    }
}
