/*
 * Base for finalizers: it inherits the shared Jira client helpers and requires each subclass to
 * map design parameters onto a runtime parameter set.
 */
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public abstract class JiraFinalizerBase : JiraDiscoverableBase, IJiraActivityFinalizer
    {
        protected JiraFinalizerBase(IJiraClient jiraClient) : base(jiraClient)
        {
        }

        public abstract void FinalizeActivity(IFinalizeContext context);

    }
}
