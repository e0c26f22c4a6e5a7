/*
 * Designs an update of worklogs attached directly to a request. It takes one request ID as a
 * string and a string array of worklog IDs. The RequestWorklog resource's fields become optional
 * parameters and the outputs.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class SetRequestWorklogDesigner : CommandDesignerBase
    {
        public SetRequestWorklogDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();

            AddMandatoryParameter("RequestId")
               .WithDescription("Specifies the ID of the request that the worklog is for.")
               .WithDataType(typeof(string));
            // Because WorklogId is an array, a single call can change several worklogs of the same
            // request.
            AddMandatoryParameter("WorklogId")
                .WithDescription("Specifies the ID of the worklog to update.")
                .WithDataType(typeof(string[]));

            AddParametersForResourceOfType(ResourceTypes.RequestWorklog).AllOptional();

            AddOutputsForResourceOfType(ResourceTypes.RequestWorklog);
        }
    }
}
