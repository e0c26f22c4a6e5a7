/*
 * Finalizes the get-request-notes activity: always the RequestId set with connection, request id,
 * filters and the four paging and sorting parameters.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Finalizers
{
    internal sealed class GetRequestNoteFinalizer : CommandFinalizerBase
    {
        public GetRequestNoteFinalizer(
            ServiceDeskInfo serviceDeskInfo,
            IFinalizeContext context)
            : base(serviceDeskInfo, context)
        {
        }

        public override void FinalizeActivity()
        {
            UseParameterSet("RequestId");
            PassThruParameter("Connection");
            PassThruParameter("RequestId");
            // Filters goes through SetFiltersParameter; every other parameter in this method is
            // passed through by name.
            SetFiltersParameter("Filters");
            PassThruParameter("Ascending");
            PassThruParameter("Limit");
            PassThruParameter("Offset");
            PassThruParameter("OrderBy");
        }
    }
}
