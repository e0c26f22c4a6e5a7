/*
 * Operations an activity runs at execution time: the get and monitor calls return a count, and
 * StartRunbook reports the new job ID through a callback.
 */
using System;
using Evmeto.IntegrationPack.RunbookManagement.Domain;

namespace Evmeto.IntegrationPack.RunbookManagement.Activities.Context
{
    public interface IExecutionContext
    {
        int GetEvents();
        int GetJobs();
        int GetRunbooks();
        int MonitorEvents(Monitor monitor, int intervalSeconds);
        void StartRunbook(Action<Guid> publishJobId);
        void StopRunbook();
    }
}
