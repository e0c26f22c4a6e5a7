/*
 * Defines a single design hook that receives an IDesignContext.
 */
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public interface IJiraActivityDesigner
    {
        void DesignActivity(IDesignContext context);
    }
}
