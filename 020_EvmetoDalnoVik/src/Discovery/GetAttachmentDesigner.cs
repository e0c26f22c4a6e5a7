/*
 * Takes a connection and a request number, both mandatory. It declares two named string outputs,
 * "Attachment ID" and "File Name", instead of the single output type the content activities
 * declare.
 */
using System.Collections;
using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class GetAttachmentDesigner : ActivityDesignerBase
    {
        public GetAttachmentDesigner(IDesignContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            Context.AddParameter("Request Number").WithDataType(typeof(string)).IsMandatory(true);

            Context.AddOutput("Attachment ID").WithDataType(typeof(string));
            Context.AddOutput("File Name").WithDataType(typeof(string));
        }
    }
}
