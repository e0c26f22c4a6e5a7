using Evmeto.Atlassian.Jira.Domain;
using Evmeto.Atlassian.Jira.Exceptions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <summary>
    /// Provides the activity finalizer for New-JiraIssue.
    /// </summary>
    /// <seealso cref="Evmeto.Atlassian.Jira.Discovery.JiraFinalizerBase" />
    /// <seealso cref="Evmeto.Atlassian.Jira.Discovery.IJiraActivityFinalizer" />
    public class NewIssueActivityFinalizer : JiraFinalizerBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewIssueActivityFinalizer" /> class.
        /// </summary>
        /// <param name="jiraClient">The jira client.</param>
        public NewIssueActivityFinalizer(IJiraClient jiraClient) : base(jiraClient)
        {
        }

        /// <summary>
        /// Finalizes the activity.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <exception cref="JiraException">Thrown when the Project or IssueTYpe are empty</exception>
        public override void FinalizeActivity(IFinalizeContext context)
        {
            // Validation happens here as well as in the designer, because the finalizer can run
            // with properties the designer never checked.
            var project = context.Properties.GetValueOrDefault("Project");

            if (project.IsNullOrEmpty())
            {
                throw ExceptionFactory.EmptyProjectException();
            }

            var issueType = context.Properties.GetValueOrDefault("Issue Type");

            if (issueType.IsNullOrEmpty())
            {
                throw ExceptionFactory.EmptyIssueTypeException();
            }

            // The key is not null-checked here, unlike in the designer, and it is passed on to the
            // metadata lookup as it is.
            var projectKey = GetProjectKey(project);
            var formatProvider = new JiraFieldMetaFormatProvider(DiscoverNewIssue(projectKey, issueType));

            // The project and the issue type are fixed into the command as constants; only the
            // connection and the values stay as parameters.
            context.UseParameterSet("Default")
                .SetParameter("ProjectName").ToConstantValue(project)
                .SetParameter("IssueType").ToConstantValue(issueType)
                .SetParameter("Connection").ToParameter("Connection")
                .SetParameter("Values").ToHashTableExpression(formatProvider);
        }
    }
}
