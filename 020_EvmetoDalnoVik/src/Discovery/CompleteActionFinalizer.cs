/*
 * Chooses the command parameter set from the "Complete All Actions" property. "Yes" uses Default
 * with the connection, the request number and the values. Any other answer uses ByActionId, which
 * adds the action ID. In both sets the values are rendered as a PowerShell hashtable expression.
 */
using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class CompleteActionFinalizer : ActivityFinalizerBase
    {
        public CompleteActionFinalizer(IFinalizeContext context, IDalnoVikProvider provider) : base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            // Only the exact string "Yes" takes this branch. Any other value, null included, falls
            // to ByActionId and so relies on the "Action ID" parameter that the designer shows
            // whenever the answer is not "Yes".
            if(GetPropertyValue("Complete All Actions") == "Yes")
            {
                Context.UseParameterSet("Default")
                    .SetParameter("Connection")
                    .ToParameter("Connection")
                    .SetParameter("RequestNumber")
                    .ToParameter("Request Number")
                    .SetParameter("Values")
                    .ToHashTableExpression(new PowerShellFormatProvider());
            }
            else
            {
                Context.UseParameterSet("ByActionId")
                    .SetParameter("Connection")
                    .ToParameter("Connection")
                    .SetParameter("RequestNumber")
                    .ToParameter("Request Number")
                    .SetParameter("ActionId")
                    .ToParameter("Action ID")
                    .SetParameter("Values")
                    .ToHashTableExpression(new PowerShellFormatProvider());
            }
        }
    }
}
