/*
 * Designs deletion of worklogs attached directly to a request. It takes one request ID as a string
 * and a string array of worklog IDs, and produces a string output.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class RemoveRequestWorklogDesigner : CommandDesignerBase
    {
        public RemoveRequestWorklogDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();

            AddMandatoryParameter("RequestId")
               .WithDescription("Specifies the ID of the request that the worklog is for.")
               .WithDataType(typeof(string));
            // Because WorklogId is an array, one call can remove several worklogs of the same
            // request.
            AddMandatoryParameter("WorklogId")
                .WithDescription("Specifies the ID of the worklog to remove.")
                .WithDataType(typeof(string[]));

            AddOutputType(typeof(string));
        }
    }
}
