/*
 * Updates an existing issue from the same kind of free-form inputs used to create one. Validate
 * requires Project, Issue Type and an issue id. Execute loads the create-field metadata for that
 * project and type, builds the body with the create-issue request builder, and sends it to the
 * provider under the issue id.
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
    public class UpdateIssueHandler : JiraHandler<UpdateIssueCommand>
    {
        public UpdateIssueHandler(Provider.IJiraProvider provider, IActivityLogger logger) : base(provider, logger)
        {
        }

        public override void Validate(UpdateIssueCommand command)
        {
            // A null Inputs collection counts as empty, so it fails on Project before the issue id
            // is checked.
            if (string.IsNullOrEmpty(command.Inputs == null ? string.Empty : command.Inputs.GetValue("Project")))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Project");
            }

            if (string.IsNullOrEmpty(command.Inputs == null ? string.Empty : command.Inputs.GetValue("Issue Type")))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Issue Type");
            }

            if (string.IsNullOrEmpty(command.IssueId))
            {
                throw ExceptionFactory.MissingRequiredPropertyException("Issue Id");
            }
        }

        public override IActivityPublisher Execute(UpdateIssueCommand command)
        {
            // Relies on Validate having confirmed a non-null Inputs.
            IEnumerable<FieldInfo> fieldInfo = GetFieldInfo(command.Inputs["Project"].AsString(), command.Inputs["Issue Type"].AsString());

            RequestFactory requestFactory = new RequestFactory();

            JObject data = requestFactory
                .BuildCreateIssueRequest(command.Inputs, fieldInfo.ToList(), Provider.GetJiraDeploymentType());

            Provider.UpdateIssue(command.IssueId, data.ToString());
            // The update returns nothing to publish, so the activity has no output data.
            return new NullPublisher();
        }
    }
}
