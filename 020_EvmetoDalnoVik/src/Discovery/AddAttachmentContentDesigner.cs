/*
 * Declares the inputs of the add-attachment activity: a Hashtable connection, the request number
 * and file name as strings, and the content as a byte array, all mandatory. It also declares one
 * string output. AddAttachmentContentFinalizer refers to these display names, so a rename here
 * must be made there too.
 */
using System.Collections;
using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class AddAttachmentContentDesigner : ActivityDesignerBase
    {
        public AddAttachmentContentDesigner(IDesignContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }

        public override void DesignActivity()
        {
            Context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            Context.AddParameter("Request Number").WithDataType(typeof(string)).IsMandatory(true);
            Context.AddParameter("File Name").WithDataType(typeof(string)).IsMandatory(true);
            Context.AddParameter("Content").WithDataType(typeof(byte[])).IsMandatory(true);

            Context.AddOutputType(typeof(string));
        }
    }
}
