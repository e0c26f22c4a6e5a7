/*
 * Declares the activity that creates a worklog on a request. Its inputs are a connection, a
 * mandatory request ID and parameters generated from the RequestWorklog fields, and it outputs
 * that resource.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class NewRequestWorklogDesigner : CommandDesignerBase
    {
        public NewRequestWorklogDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();

            // A single string, so each call targets one request.
            AddMandatoryParameter("RequestId")
                .WithDescription("Specifies the ID of the request that the worklog is for.")
                .WithDataType(typeof(string));

            AddParametersForResourceOfType(ResourceTypes.RequestWorklog);
            AddOutputsForResourceOfType(ResourceTypes.RequestWorklog);
        }
    }
}
