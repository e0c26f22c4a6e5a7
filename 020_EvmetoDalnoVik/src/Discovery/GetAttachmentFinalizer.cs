/*
 * Binds the Default set with only the connection and the request number; the designer's two
 * outputs take no part in the parameter mapping.
 */
using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class GetAttachmentFinalizer : ActivityFinalizerBase
    {
        public GetAttachmentFinalizer(IFinalizeContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            Context.UseParameterSet("Default")
                .SetParameter("Connection")
                .ToParameter("Connection")
                .SetParameter("RequestNumber")
                .ToParameter("Request Number");
        }
    }
}
