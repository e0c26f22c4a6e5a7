/*
 * Designs a request-deletion activity that takes a connection and one or more request IDs as a
 * string array, and produces a string output.
 */
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal class RemoveRequestDesigner : CommandDesignerBase
    {
        public RemoveRequestDesigner(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
            : base(serviceDeskInfo, designContext)
        {
        }

        public override void DesignActivity()
        {
            AddConnectionParameter();
            AddMandatoryParameter("RequestId")
               .WithDescription("Specifies the ID of the requests to remove.")
               .WithDataType(typeof(string[]));
            // The output is typed as a plain string, not as request resource fields.
            AddOutputType(typeof(string));
        }
    }
}
