/*
 * Finalizes the get-user activity using the parameter set named by the stored "Search By"
 * property, passing that value through with no fallback name.
 */
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using System.Collections.Generic;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public class GetUserFinalizer : ActivityFinalizerBase
    {
        public GetUserFinalizer(IFinalizeContext context) :
            base(context)
        { }

        public override void FinalizeActivity()
        {
            var searchType = Properties.GetValueOrDefault("Search By");

            FinalizeUsingParameterSet(searchType);
        }
    }
}
