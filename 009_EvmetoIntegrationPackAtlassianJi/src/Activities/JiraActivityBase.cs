using System;
using Evmeto.IntegrationPack.Atlassian.Jira.Configuration;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Provider;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    /// <summary>
    /// Base of the activities: checks the connection, opens a provider on it and hands the activity a design or
    /// execute context over that provider.
    /// </summary>
    public abstract class JiraActivityBase : IActivityWithRedesign
    {
        [ActivityConfiguration]
        public JiraConnection Configuration { get; set; }

        protected abstract void Execute(ExecuteContext context);

        public virtual void Design(IActivityDesigner designer)
        {
            // Validation comes first: CreateProvider dereferences Configuration and parses
            // ServerUrl, which would otherwise fail with a less helpful exception.
            ValidateConfiguration();
            // The provider is disposed when the call returns, so a context must not keep it or the
            // objects it hands out beyond that.
            using (var provider = CreateProvider())
            {
                Design(new DesignContext(provider, designer));
            }
        }

        public void Redesign(IActivityDesigner designer, IRedesignRequest request)
        {
            ValidateConfiguration();
            using (var provider = CreateProvider())
            {
                Redesign(new DesignContext(provider, designer, request));
            }
        }

        /// <summary>
        /// The same pattern is used here: validate, open one provider, run, dispose.
        /// </summary>
        public virtual void Execute(IActivityRequest request, IActivityResponse response)
        {
            ValidateConfiguration();
            using (var provider = CreateProvider())
            {
                Execute(new ExecuteContext(provider, request, response));
            }
        }

        protected virtual void Design(DesignContext context)
        {
        }

        protected virtual void Redesign(DesignContext context)
        {
        }

        /// <summary>
        /// The proxy is used only when its address is set; an address must then be absolute.
        /// </summary>
        protected IJiraProvider CreateProvider()
        {
            if (!string.IsNullOrEmpty(Configuration.ProxyServer))
            {
                return new JiraProvider(new Uri(Configuration.ServerUrl), Configuration.UserName, Configuration.Password,
                    new Uri(Configuration.ProxyServer), Configuration.ProxyUserName, Configuration.ProxyPassword, Configuration.ProxyDomain);
            }

            return new JiraProvider(new Uri(Configuration.ServerUrl), Configuration.UserName, Configuration.Password);
        }

        protected virtual void ValidateConfiguration()
        {
            // Only the server URL and user name are required; an empty password is passed on as
            // is.
            if (Configuration == null || !Uri.IsWellFormedUriString(Configuration.ServerUrl, UriKind.Absolute))
            {
                throw new ArgumentException("The Server URL of the Jira connection is missing or not an absolute URL.");
            }

            if (string.IsNullOrEmpty(Configuration.UserName))
            {
                throw new ArgumentException("The User Name of the Jira connection is missing.");
            }
        }
    }
}
