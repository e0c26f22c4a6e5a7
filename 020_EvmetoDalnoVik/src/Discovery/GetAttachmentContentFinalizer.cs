/*
 * Binds the Default set, sending the connection, AttachmentId and RequestNumber from the
 * designer's "Connection", "Attachment ID" and "Request Number" inputs. These display names must
 * match GetAttachmentContentDesigner.
 */
using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class GetAttachmentContentFinalizer : ActivityFinalizerBase
    {
        public GetAttachmentContentFinalizer(IFinalizeContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("Default")
                .SetParameter("Connection")
                .ToParameter("Connection")
                .SetParameter("AttachmentId")
                .ToParameter("Attachment ID")
                .SetParameter("RequestNumber")
                .ToParameter("Request Number");
        }
    }
}
