/*
 * Declares a download activity that takes only a connection and a record sys id and returns the
 * attachment as a byte array; unlike the other designers here it has no table picker, so nothing
 * is gated on a table choice.
 */
using System.Collections;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.ServiceNow.Discovery
{
    public class GetAttachmentContentActivityDesigner : ServiceNowDesignerBase
    {
        public GetAttachmentContentActivityDesigner(IServiceNowExplorer serviceNow) : base(serviceNow)
        {
        }

        public override void DesignActivity(IDesignContext context)
        {
            context.AddParameter("Connection")
                .WithDataType(typeof(Hashtable))
                .IsMandatory(true);

            context.AddParameter("Sys ID")
                .WithDataType(typeof(string))
                .IsMandatory(true);

            context.AddOutputType(typeof(byte[]));
        }
    }
}
