/*
 * Declares the activity that puts requests on hold. Its inputs are a connection, one or more
 * request IDs, an optional scheduled time, a target status from reference data, comments and who
 * holds them, and its outputs follow the Request resource.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class SetRequestOnHoldDesigner : CommandDesignerBase
    {
        public SetRequestOnHoldDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();

            AddMandatoryParameter("RequestId")
                .WithDescription("Specifies the ID of the requests to close.")
                .WithDataType(typeof(string[]));

            AddParameter("ScheduledTime")
                .WithDataType(typeof(System.DateTimeOffset));

            // Status options pass false for the same flag that CloseRequestDesigner sets true for
            // closure codes.
            var statuses = GetReferences(ResourceTypes.Status);

            AddParameter("ChangeToStatus")
                .WithReferences(statuses, false)
                .WithDataType(typeof(string));

            AddParameter("Comments")
                .WithDataType(typeof(string));

            // Typed as object, so any value is accepted.
            AddParameter("HeldBy")
                .WithDataType(typeof(object));

            AddOutputsForResourceOfType(ResourceTypes.Request);
        }
    }
}
