/*
 * Defines a single finalizing hook that receives an IFinalizeContext.
 */
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public interface IJiraActivityFinalizer
    {
        void FinalizeActivity(IFinalizeContext context);
    }
}
