/*
 * Declares the inputs and outputs of the activity that closes requests. Its inputs are the
 * connection, one or more request IDs, optional flags and comments, and a closure code chosen from
 * discovered reference data; its outputs follow the Request resource's fields.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class CloseRequestDesigner : CommandDesignerBase
    {
        public CloseRequestDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();

            AddMandatoryParameter("RequestId")
                .WithDescription("Specifies the ID of the requests to close.")
                .WithDataType(typeof(string[]));

            AddParameter("Acknowledged")
                .WithDataType(typeof(bool));

            AddParameter("FirstCallResolution")
                .WithDataType(typeof(bool));

            // Closure codes come from the discovered reference data. The true argument is the flag
            // that DynamicParameterBuilder fills from ReferenceInfo.MustUsePrimaryKey.
            var closureCodes = GetReferences(ResourceTypes.ClosureCode);

            AddParameter("ClosureCode")
                .WithReferences(closureCodes, true)
                .WithDataType(typeof(string));

            AddParameter("ClosureComments")
                .WithDataType(typeof(string));

            AddParameter("RequesterComments")
                .WithDataType(typeof(string));

            AddOutputsForResourceOfType(ResourceTypes.Request);
        }
    }
}
