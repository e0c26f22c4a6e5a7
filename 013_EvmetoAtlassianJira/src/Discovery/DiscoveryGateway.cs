using System;
using System.Collections.Generic;
using Evmeto.Atlassian.Jira.Core;
using Evmeto.Atlassian.Jira.Core.Internal;
using Evmeto.Atlassian.Jira.Internal;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// The designer's entry point for the cmdlets: picks the designer or finalizer of an activity by
    /// its cmdlet name, and the default one, which designs from the cmdlet's parameters, for the rest.
    /// </summary>
    public sealed class DiscoveryGateway : IDiscoveryGateway
    {
        public void DesignActivity(IDesignContext context)
        {
            // The client is made only for the designers that read from the service.
            var client = new Lazy<IJiraClient>(() => CreateClient(context.Properties));

            // The designer is disposed after it runs. No client is created unless its case reads
            // client.Value.
            using (var designer = CreateDesigner(context, client))
            {
                designer.DesignActivity();
            }
        }

        public void FinalizeActivity(IFinalizeContext context)
        {
            // Finalizers are not disposed and need no client.
            CreateFinalizer(context).FinalizeActivity();
        }

        /// <summary>
        /// RemoveIssueWorklog and the default designer never read client.Value, so they need no
        /// connection values and never raise a connection error.
        /// </summary>
        private static ActivityDesignerBase CreateDesigner(IDesignContext context, Lazy<IJiraClient> client)
        {
            switch (context.ActivityName)
            {
                case Names.Commands.NewIssue:
                    return new NewIssueDesigner(context, client.Value);
                case Names.Commands.GetIssue:
                    return new GetIssueDesigner(context, client.Value);
                case Names.Commands.SetIssue:
                    return new SetIssueDesigner(context, client.Value);
                case Names.Commands.TransitionIssue:
                    return new InvokeTransitionDesigner(context, client.Value);
                case Names.Commands.GetUser:
                    return new GetUserDesigner(context, client.Value);
                case Names.Commands.AddIssueComment:
                    return new AddIssueCommentDesigner(context, client.Value);
                case Names.Commands.SetIssueComment:
                    return new SetIssueCommentDesigner(context, client.Value);
                case Names.Commands.AddIssueWorklog:
                    return new AddIssueWorklogDesigner(context, client.Value);
                case Names.Commands.SetIssueWorklog:
                    return new SetIssueWorklogDesigner(context, client.Value);
                case Names.Commands.RemoveIssueWorklog:
                    return new RemoveIssueWorklogDesigner(context);
                default:
                    return new DefaultActivityDesigner(context);
            }
        }

        private static ActivityFinalizerBase CreateFinalizer(IFinalizeContext context)
        {
            switch (context.ActivityName)
            {
                case Names.Commands.NewIssue:
                    return new NewIssueFinalizer(context);
                case Names.Commands.GetIssue:
                    return new GetIssueFinalizer(context);
                case Names.Commands.GetUser:
                    return new GetUserFinalizer(context);
                case Names.Commands.SetIssue:
                    return new SetIssueFinalizer(context);
                case Names.Commands.TransitionIssue:
                    // Transition has no finalizer of its own; the default one is used with the
                    // "TransitionId" parameter set.
                    return new DefaultActivityFinalizer(context) { ParameterSetName = "TransitionId" };
                case Names.Commands.AddIssueWorklog:
                // Add and Set share one finalizer. Cmdlets not listed here, such as the comment
                // cmdlets, fall to the default.
                case Names.Commands.SetIssueWorklog:
                    return new AddIssueWorklogFinalizer(context);
                case Names.Commands.RemoveIssueWorklog:
                    return new RemoveIssueWorklogFinalizer(context);
                default:
                    return new DefaultActivityFinalizer(context);
            }
        }

        /// <summary>
        /// The same connection keys as the cmdlets' Connection table; URL, user name and API token are required.
        /// </summary>
        private static IJiraClient CreateClient(IDictionary<string, string> properties)
        {
            // A missing key and a null value both read as an empty string. Proxy values are
            // optional and pass through as empty strings.
            string Get(string name) => properties.TryGetValue(name, out var value) ? value ?? string.Empty : string.Empty;

            string GetMandatory(string name)
            {
                var value = Get(name);
                // Blank values count as missing. For example, a token of "  " throws
                // InvalidConnectionException("ApiToken") before any client is built.
                return string.IsNullOrWhiteSpace(value) ? throw ExceptionFactory.InvalidConnectionException(name) : value;
            }

            return new JiraClient(new JiraConfiguration
            {
                WebServiceUrl = GetMandatory("JiraWebServiceUrl"),
                UserName = GetMandatory("Username"),
                Password = GetMandatory("ApiToken"),
                ProxyUrl = Get("ProxyUrl"),
                ProxyDomain = Get("ProxyDomain"),
                ProxyUserName = Get("ProxyUserName"),
                ProxyPassword = Get("ProxyPassword")
            });
        }
    }
}
