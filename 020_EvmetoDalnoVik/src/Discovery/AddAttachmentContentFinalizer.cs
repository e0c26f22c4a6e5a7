/*
 * Binds the add-attachment command's "Default" parameter set, pairing each command name
 * (RequestNumber, FileName, Content, Connection) with the display name
 * AddAttachmentContentDesigner registers. The two sets of strings must change together, and spaces
 * appear only on the display side.
 */
using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class AddAttachmentContentFinalizer : ActivityFinalizerBase
    {
        public AddAttachmentContentFinalizer(IFinalizeContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("Default")
                .SetParameter("Connection")
                .ToParameter("Connection")
                .SetParameter("RequestNumber")
                .ToParameter("Request Number")
                .SetParameter("FileName")
                .ToParameter("File Name")
                .SetParameter("Content")
                .ToParameter("Content");
        }
    }
}
