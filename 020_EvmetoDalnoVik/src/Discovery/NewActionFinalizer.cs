/*
 * Chooses the command parameter set for creating an action from the 'With Parent Action' property.
 * Both sets bind the connection, request number and action type. Both also pass the dynamic input
 * values as a single hashtable expression formatted by PowerShellFormatProvider, and only
 * 'WithParentAction' also binds ParentActionId.
 */
using Evmeto.DalnoVik.Common;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.DalnoVik.Discovery
{
    public class NewActionFinalizer : 
        ActivityFinalizerBase
    {
        public NewActionFinalizer(IFinalizeContext context, IDalnoVikProvider provider) : 
            base(context, provider)
        {
        }

        public override void FinalizeActivity()
        {
            string withParentAction = this.GetPropertyValue("With Parent Action");

            // Uses the same exact 'Yes' test as NewActionDesigner; any other value, including a
            // differently cased one, takes 'Default', which never passes a parent action ID.
            if (withParentAction == "Yes")
            {
                this.Context
                    .UseParameterSet("WithParentAction")
                        .SetParameter("Connection")
                            .ToParameter("Connection")
                        .SetParameter("RequestNumber")
                            .ToParameter("Request Number")
                        .SetParameter("ActionType")
                            .ToParameter("Action Type")
                        .SetParameter("ParentActionId")
                            .ToParameter("Parent Action ID")
                        .SetParameter("Values")
                            .ToHashTableExpression(new PowerShellFormatProvider());
            }
            else
            {
                // Values is bound here even when no dynamic input is set, unlike
                // UpdateRequestFinalizer, which binds it conditionally.
                this.Context
                    .UseParameterSet("Default")
                        .SetParameter("Connection")
                            .ToParameter("Connection")
                        .SetParameter("RequestNumber")
                            .ToParameter("Request Number")
                        .SetParameter("ActionType")
                            .ToParameter("Action Type")
                        .SetParameter("Values")
                            .ToHashTableExpression(new PowerShellFormatProvider());
            }
        }
    }
}
