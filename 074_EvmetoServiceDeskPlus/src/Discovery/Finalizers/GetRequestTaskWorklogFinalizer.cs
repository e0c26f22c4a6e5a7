/*
 * Finalizes the get-task-worklogs activity with the TaskId set, so both the parent request id and
 * the task id are passed, plus filters and paging.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class GetRequestTaskWorklogFinalizer : CommandFinalizerBase
    {
        public GetRequestTaskWorklogFinalizer(
            ServiceDeskInfo serviceDeskInfo,
            IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            UseParameterSet("TaskId");
            PassThruParameter("Connection");
            // RequestId is passed along with TaskId under the TaskId set.
            PassThruParameter("RequestId");
            PassThruParameter("TaskId");
            SetFiltersParameter("Filters");
            PassThruParameter("Ascending");
            PassThruParameter("Limit");
            PassThruParameter("Offset");
            PassThruParameter("OrderBy");
        }
    }
}
