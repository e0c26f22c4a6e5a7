/*
 * Declares the inputs of the attachment-content activity: a Hashtable connection, the attachment
 * ID and the request number, all mandatory. Both IDs are strings here, unlike the long IDs used by
 * other activities. The single output is a byte array.
 */
using System;
using System.Collections;
using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class GetAttachmentContentDesigner : ActivityDesignerBase
    {
        public GetAttachmentContentDesigner(IDesignContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            Context.AddParameter("Attachment ID").WithDataType(typeof(string)).IsMandatory(true);
            Context.AddParameter("Request Number").WithDataType(typeof(string)).IsMandatory(true);

            // Byte[] is the same type as byte[].
            Context.AddOutputType(typeof(Byte[]));
        }
    }
}
