/*
 * Gives activity designers helpers that attach suggestion lists to parameters built from Jira
 * field metadata, choosing the source by the field's schema type. The one-argument AddBrowsers
 * overload covers types whose values don't depend on a project, fetching them through the shared
 * client. The overload taking a project key covers users, groups, and fields whose metadata lists
 * allowed values. Subclasses supply DesignActivity and can throw the project-not-found error when
 * a name has no key.
 */
using System;
using System.Linq;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationModule.Discovery;

namespace Evmeto.Atlassian.Jira.Discovery
{
    public abstract class JiraDesignerBase : JiraDiscoverableBase, IJiraActivityDesigner
    {
        protected JiraDesignerBase(IJiraClient jiraClient) : base(jiraClient)
        {
        }
        public void AddBrowsers(FieldMeta fieldMeta, IActivityParameterBuilder parameter)
        {
            // Any schema type not matched below leaves the parameter without suggestions.
            switch (fieldMeta.Schema.Type)
            {
                case "project":
                    parameter.WithValues(GetProjects());
                    break;
                case "resolution":
                    parameter.WithValues(GetResolutions());
                    break;
                case "issuetype":
                    parameter.WithValues(GetIssueTypes());
                    break;
                case "priority":
                    parameter.WithValues(GetPriorities());
                    break;
                case "status":
                    parameter.WithValues(GetStatuses());
                    break;
            }
        }
        public void AddBrowsers(string projectKey, FieldMeta fieldMeta, IActivityParameterBuilder parameter)
        {
            // Types outside the named cases fall to the default, which lists allowed-value names.
            switch (fieldMeta.Schema.Type)
            {
                case "group":
                    parameter.WithValues(GetGroups());
                    break;
                case "user":
                    parameter.WithValues(GetUsers(projectKey));
                    break;
                case "option-with-child":
                    // Only cascading selects are flattened; any other option-with-child field gets
                    // no suggestions.
                    if (fieldMeta.Schema.Custom == "com.atlassian.jira.plugin.system.customfieldtypes:cascadingselect")
                    {
                        // Each parent and child pair becomes one "parent, child" string. For
                        // example, parent "A" with children "x" and "y" yields "A, x" and "A, y",
                        // while a parent with null or no children yields just "A".
                        var suggestions = fieldMeta
                            .AllowedValues
                            .SelectMany(allowedValue => allowedValue.Children != null && allowedValue.Children.Any()
                                ? allowedValue.Children.Select(child => $"{allowedValue.Value}, {child.Value}")
                                : new[] { allowedValue.Value })
                            .ToList();
                        parameter.WithValues(suggestions);
                    }
                    break;
                case "array":
                    switch (fieldMeta.Schema.Items)
                    {
                        case "group":
                            parameter.WithValues(GetGroups());
                            break;
                        case "user":
                            parameter.WithValues(GetUsers(projectKey));
                            break;
                        case "option":
                            // Option fields are listed by Value and other types by Name. Null
                            // AllowedValues yields an empty list.
                            parameter.WithValues(fieldMeta.AllowedValues?.Select(x => x.Value) ?? new string[0]);
                            break;
                        default:
                            parameter.WithValues(fieldMeta.AllowedValues?.Select(x => x.Name) ?? new string[0]);
                            break;
                    }
                    break;
                case "option":
                    parameter.WithValues(fieldMeta.AllowedValues?.Select(x => x.Value) ?? new string[0]);
                    break;
                default:
                    parameter.WithValues(fieldMeta.AllowedValues?.Select(x => x.Name) ?? new string[0]);
                    break;
            }
        }

        /// <summary>
        /// Returns the exception rather than throwing it, so callers can place it after ?? in a
        /// throw expression.
        /// </summary>
        protected static Exception ProjectNotFoundException(string project)
        {
            return new DiscoveryException($"Project not found. Unable to locate Project Key for project: {project}.");
        }

        public abstract void DesignActivity(IDesignContext context);
    }
}
