/*
 * Declares the activity that creates a task on a request. Its inputs are a connection, a mandatory
 * request ID and parameters generated from the RequestTask fields, and it outputs that resource.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class NewRequestTaskDesigner : CommandDesignerBase
    {
        public NewRequestTaskDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();

            // A single string, so each call targets one request.
            AddMandatoryParameter("RequestId")
                .WithDescription("Specifies the ID of the request that the task is for.")
                .WithDataType(typeof(string));

            AddParametersForResourceOfType(ResourceTypes.RequestTask);
            AddOutputsForResourceOfType(ResourceTypes.RequestTask);
        }
    }
}
