/*
 * Creates an issue from a free-form input collection. Validate requires non-empty "Project" and
 * "Issue Type" entries. Execute then fetches the create-field metadata for that project and type,
 * builds a JSON request body from the inputs and that metadata, posts it through the provider, and
 * hands the returned issue to a publisher.
 */
using Newtonsoft.Json.Linq;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Factory;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Publishers;
using Evmeto.IntegrationPack.Atlassian.Jira.Exceptions;
using Evmeto.IntegrationPack.CA.Spectrum.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Domain.Handlers
{
    public class CreateIssueHandler : JiraHandler<CreateIssueCommand>
    {
        public CreateIssueHandler(Provider.IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
        {
        }

        public override void Validate(CreateIssueCommand command)
        {
            // A null Inputs collection is treated as an empty value, so it fails here with the
            // missing Project error instead of a null reference.
            if (string.IsNullOrEmpty(command.Inputs == null ? string.Empty : command.Inputs.GetValue("Project")))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Project");
            }

            if (string.IsNullOrEmpty(command.Inputs == null ? string.Empty : command.Inputs.GetValue("Issue Type")))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Issue Type");
            }
        }

        public override IActivityPublisher Execute(CreateIssueCommand command)
        {
            // Inputs is indexed here with no null check, so this depends on Validate having passed
            // first.
            IEnumerable<FieldInfo> fieldInfo = GetFieldInfo(command.Inputs["Project"].AsString(), command.Inputs["Issue Type"].AsString());

            RequestFactory requestFactory = new RequestFactory();

            JObject data = requestFactory.BuildCreateIssueRequest(command.Inputs, fieldInfo.ToList(), Provider.GetJiraDeploymentType());

            JObject issue = Provider.CreateIssue(data.ToString());

            return new CreateIssuePublisher(command.Inputs["Project"].AsString(), command.Inputs["Issue Type"].AsString(), issue);
        }
    }
}
