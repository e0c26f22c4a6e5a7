/*
 * Finalizes the set-issue activity with the fixed "Default" parameter set and reads no stored
 * properties.
 */
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public class SetIssueFinalizer : ActivityFinalizerBase
    {
        public SetIssueFinalizer(IFinalizeContext context) :
            base(context)
        { }

        public override void FinalizeActivity()
        {
            FinalizeUsingParameterSet("Default");
        }
    }
}
