using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public class NewIssueFinalizer : ActivityFinalizerBase
    {
        public NewIssueFinalizer(IFinalizeContext context) :
            base(context)
        { }

        public override void FinalizeActivity()
        {
            // The project and issue type chosen in the designer are fixed into the command; the
            // designed fields go in Values.
            FinalizeUsingParameterSet("Default")
                .SetParameter("ProjectKey").ToConstantValue(Properties.GetValueOrDefault("Project"))
                .SetParameter("IssueType").ToConstantValue(Properties.GetValueOrDefault("Issue Type"));
        }
    }
}
