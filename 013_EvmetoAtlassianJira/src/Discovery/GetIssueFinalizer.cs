/*
 * Finalizes the get-issue activity using the parameter set named by the "Search By" property.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public class GetIssueFinalizer : ActivityFinalizerBase
    {
        public GetIssueFinalizer(IFinalizeContext context) :
            base(context)
        { }

        public override void FinalizeActivity()
        {
            // No fallback set name is applied when that property is absent.
            var searchType = Properties.GetValueOrDefault("Search By");

            FinalizeUsingParameterSet(searchType);
        }
    }
}
