/*
 * Routes discovery requests to the designer or finalizer for a named Jira activity. Each call
 * first builds a Jira client from the connection properties in the context. It then matches the
 * activity name against a fixed list and passes the context to a newly constructed handler, which
 * runs its DesignActivity or FinalizeActivity. Nothing is kept between calls, so every request
 * gets a new client and a new handler. Both switches list the same 22 activity names, so a new
 * activity needs a case in each.
 */
using Evmeto.Atlassian.Jira.Exceptions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Service;
using Evmeto.IntegrationModule.Discovery;
using System;
using System.Collections.Generic;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Provides the discovery gateway for the Jira integration.
    /// </summary>
    public class JiraDiscoveryGateway : IDiscoveryGateway
    {
        /// <summary>
        /// Designs the specified activity.
        /// </summary>
        /// <param name="context">The context.</param>
        public void DesignActivity(IDesignContext context)
        {
            // The handler is built per call, so connection properties changed between requests
            // take effect on the next request.
            CreateDesigner(context).DesignActivity(context);
        }

        /// <summary>
        /// Finalizes the specified activity.
        /// </summary>
        /// <param name="context">The context.</param>
        public void FinalizeActivity(IFinalizeContext context)
        {
            // The finalizer returned here is used for this one call only and is not kept.
            CreateFinalizer(context).FinalizeActivity(context);
        }

        /// <summary>
        /// Creates an instance of <see cref="IJiraActivityDesigner"/> for the specified activity.
        /// </summary>
        /// <param name="context">The context.</param>
        private static IJiraActivityDesigner CreateDesigner(IDesignContext context)
        {
            // The client is built before the name is matched, so missing connection fields are
            // reported even when the activity name is unknown.
            var jiraClient = CreateRemedyClient(context.Properties);

            // The string switch compares whole names exactly and case-sensitively. For example,
            // Get-JiraIssueAttachmentContent and Get-JiraIssueAttachment are separate cases and
            // never match each other by prefix.
            switch (context.ActivityName)
            {
                case "Remove-JiraIssue":
                    return new RemoveIssueActivityDesigner(jiraClient);

                // Add-JiraIssueComment's designer declares display names such as Issue Key, and
                // its finalizer binds them to the cmdlet's IssueKey parameter.
                case "Add-JiraIssueComment":
                    return new AddCommentActivityDesigner(jiraClient);

                case "Add-JiraIssueWatcher":
                    return new AddWatcherActivityDesigner(jiraClient);

                case "Add-JiraIssueWorklog":
                    return new AddWorkLogActivityDesigner(jiraClient);

                case "Add-JiraIssueAttachment":
                    return new AddAttachmentActivityDesigner(jiraClient);

                case "New-JiraIssue":
                    // New-JiraIssue's designer works in stages, project and then issue type,
                    // before any of its fields appear.
                    return new NewIssueActivityDesigner(jiraClient);

                case "Set-JiraIssue":
                    return new SetIssueActivityDesigner(jiraClient);

                case "Set-JiraIssueComment":
                    return new SetCommentActivityDesigner(jiraClient);

                case "Set-JiraIssueWorklog":
                    return new SetWorkLogActivityDesigner(jiraClient);

                case "Invoke-JiraIssueTransition":
                    // Invoke-JiraIssueTransition is the case whose designer and finalizer both
                    // read the Transition By property.
                    return new InvokeTransitionActivityDesigner(jiraClient);

                case "Remove-JiraIssueComment":
                    return new RemoveCommentActivityDesigner(jiraClient);

                case "Remove-JiraIssueWatcher":
                    return new RemoveWatcherActivityDesigner(jiraClient);

                case "Remove-JiraIssueWorklog":
                    return new RemoveWorkLogActivityDesigner(jiraClient);

                case "Remove-JiraIssueAttachment":
                    return new RemoveAttachmentActivityDesigner(jiraClient);

                case "Get-JiraIssueAttachmentContent":
                    return new GetAttachmentContentActivityDesigner(jiraClient);

                case "Get-JiraIssueAttachment":
                    return new GetAttachmentActivityDesigner(jiraClient);

                case "Get-JiraIssueComment":
                    return new GetCommentActivityDesigner(jiraClient);

                case "Get-JiraIssueWorklog":
                    return new GetWorkLogActivityDesigner(jiraClient);

                case "Get-JiraIssueWatcher":
                    return new GetWatcherActivityDesigner(jiraClient);

                case "Get-JiraIssue":
                    return new GetIssueActivityDesigner(jiraClient);

                case "Get-JiraIssueTransition":
                    return new GetTransitionActivityDesigner(jiraClient);

                case "Get-JiraUser":
                    return new GetUserActivityDesigner(jiraClient);

                default:
                    // Any name outside the list ends here with a DiscoveryException that names the
                    // activity, and so does a null name, because a null string falls to default.
                    throw CommandActivityNotFoundException(context.ActivityName);
            }
        }

        /// <summary>
        /// Creates an instance of <see cref="IJiraActivityFinalizer" /> for the specified activity.
        /// </summary>
        /// <param name="context">The context.</param>
        private static IJiraActivityFinalizer CreateFinalizer(IFinalizeContext context)
        {
            // The client is built the same way as on the designer path, so the finalizer gets the
            // same connection validation.
            var jiraClient = CreateRemedyClient(context.Properties);

            // Each case must mirror the designer switch; a name listed in only one of the two
            // switches can be designed but not finalized, or the reverse.
            switch (context.ActivityName)
            {
                case "Remove-JiraIssue":
                    return new RemoveIssueActivityFinalizer(jiraClient);

                case "Add-JiraIssueComment":
                    return new AddCommentActivityFinalizer(jiraClient);

                case "Add-JiraIssueWatcher":
                    return new AddWatcherActivityFinalizer(jiraClient);

                case "Add-JiraIssueWorklog":
                    return new AddWorkLogActivityFinalizer(jiraClient);

                case "Add-JiraIssueAttachment":
                    return new AddAttachmentActivityFinalizer(jiraClient);

                case "New-JiraIssue":
                    return new NewIssueActivityFinalizer(jiraClient);

                case "Set-JiraIssue":
                    return new SetIssueActivityFinalizer(jiraClient);

                case "Set-JiraIssueComment":
                    return new SetCommentActivityFinalizer(jiraClient);

                case "Set-JiraIssueWorklog":
                    return new SetWorkLogActivityFinalizer(jiraClient);

                case "Invoke-JiraIssueTransition":
                    return new InvokeTransitionActivityFinalizer(jiraClient);

                case "Remove-JiraIssueComment":
                    return new RemoveCommentActivityFinalizer(jiraClient);

                case "Remove-JiraIssueWatcher":
                    return new RemoveWatcherActivityFinalizer(jiraClient);

                case "Remove-JiraIssueWorklog":
                    return new RemoveWorkLogActivityFinalizer(jiraClient);

                case "Remove-JiraIssueAttachment":
                    return new RemoveAttachmentActivityFinalizer(jiraClient);

                case "Get-JiraIssueAttachmentContent":
                    return new GetAttachmentContentActivityFinalizer(jiraClient);

                case "Get-JiraIssueAttachment":
                    return new GetAttachmentActivityFinalizer(jiraClient);

                case "Get-JiraIssueComment":
                    return new GetCommentActivityFinalizer(jiraClient);

                case "Get-JiraIssueWorklog":
                    return new GetWorkLogActivityFinalizer(jiraClient);

                case "Get-JiraIssueWatcher":
                    return new GetWatcherActivityFinalizer(jiraClient);

                case "Get-JiraIssue":
                    return new GetIssueActivityFinalizer(jiraClient);

                case "Get-JiraIssueTransition":
                    return new GetTransitionActivityFinalizer(jiraClient);

                case "Get-JiraUser":
                    return new GetUserActivityFinalizer(jiraClient);

                default:
                    throw CommandActivityNotFoundException(context.ActivityName);
            }
        }

        /// <summary>
        /// Creates an exception for a unknown activity.
        /// </summary>
        /// <param name="name">The name.</param>
        private static Exception CommandActivityNotFoundException(string name) =>
            new DiscoveryException($"The activity '{name}' is not a valid activity.");

        /// <summary>
        /// Creates and authenticates the <see cref="IJiraClient"/>.
        /// </summary>
        /// <param name="data">The data.</param>
        public static IJiraClient CreateRemedyClient(IDictionary<string, string> data)
        {
            // Note: TryGetValue is used instead of tenary as data is passed 
            // as a complex conversion from a JSON string

            data.TryGetValue("JiraWebServiceURL", out string baseUrl);

            // TryGetValue leaves the out value null when the key is absent, so this one check
            // covers both a missing key and a stored null. An empty string is not rejected and
            // reaches the configuration unchanged.
            if (baseUrl == null)
            {
                throw ExceptionFactory.EmptyConnectionFieldException("JiraWebServiceURL");
            }

            data.TryGetValue("UserName", out string userName);

            // UserName and Password follow the same rule. The checks run in order, so when several
            // fields are missing only the first one is reported.
            if (userName == null)
            {
                throw ExceptionFactory.EmptyConnectionFieldException("UserName");
            }

            data.TryGetValue("Password", out string password);

            // Getting past this check means the URL, user name and password were all present and
            // non-null.
            if (password == null)
            {
                throw ExceptionFactory.EmptyConnectionFieldException("Password");
            }

            // The four proxy settings are optional: absent keys leave null in the configuration
            // and raise no error.
            data.TryGetValue("ProxyURL", out string proxyUrl);
            data.TryGetValue("ProxyDomain", out string proxyDomain);
            data.TryGetValue("ProxyUserName", out string proxyUserName);
            data.TryGetValue("ProxyPassword", out string proxyPassword);

            // The collected values go into one JiraConfiguration, which is given to a RestClient
            // wrapped by the JiraClient. That client is then passed to the chosen handler's
            // constructor.
            return new JiraClient(new RestClient(new JiraConfiguration
            {
                WebServiceUrl = baseUrl,
                UserName = userName,
                Password = password,
                ProxyUrl = proxyUrl,
                ProxyDomain = proxyDomain,
                ProxyUserName = proxyUserName,
                ProxyPassword = proxyPassword
            }));
        }
    }
}
