/*
 * Maps the get-comment form to a command parameter set chosen by the "Object Type" property.
 * "Action" gives ByActionId with ActionId bound to "Action ID". "Request" gives ByRequestNumber
 * with RequestNumber bound to "Request Number". Both sets also bind the connection, and any other
 * value throws a DiscoveryException naming Object Type.
 */
using Evmeto.DalnoVik.Common;
using Evmeto.DalnoVik.Exceptions;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class GetCommentFinalizer : ActivityFinalizerBase
    {
        public GetCommentFinalizer(IFinalizeContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            // The switch compares case-sensitively, so only the exact strings the designer offers
            // match; a null value falls to the default branch.
            var objectType = GetPropertyValue("Object Type");

            switch (objectType)
            {
                case "Action":
                    FinalizeGetActionComment();
                    break;
                case "Request":
                    FinalizeGetRequestComment();
                    break;
                default:
                    throw ExceptionFactory.InvalidOption("Object Type", objectType);
            }
        }

        private void FinalizeGetActionComment()
        {
            Context.UseParameterSet("ByActionId")
                .SetParameter("Connection")
                .ToParameter("Connection")
                .SetParameter("ActionId")
                .ToParameter("Action ID");
        }

        private void FinalizeGetRequestComment()
        {
            Context.UseParameterSet("ByRequestNumber")
                .SetParameter("Connection")
                .ToParameter("Connection")
                .SetParameter("RequestNumber")
                .ToParameter("Request Number");
        }
    }
}
