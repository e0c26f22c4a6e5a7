/*
 * Builds the design-time shape of Jira activities: inputs, outputs and filters on an Orchestrator
 * activity designer, with pick lists filled from the Jira provider. Input defaults come from the
 * previous design's values in the redesign request, unless the name was first passed to Reset, so
 * Reset must run before the matching Add call. Issue filters get their allowed relations from the
 * provider's autocomplete "visibleFieldNames" data and fall back to a fixed mapping by schema
 * type. The deployment type picks between username fields for Server and account-id fields for
 * Cloud. Project names travel as "Name - KEY" strings, and GetProjectKey cuts the key back out
 * before each provider call.
 */
using Evmeto.IntegrationPack.Atlassian.Jira.Data;
using Evmeto.IntegrationPack.Atlassian.Jira.Domain.Provider;
using Evmeto.IntegrationPack.CA.Spectrum.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    /// <summary>
    /// Each instance wraps one designer pass. HasPropertyChanged reads the redesign request with no
    /// null check, so it needs the three-argument constructor.
    /// </summary>
    public class DesignContext
    {
        /// <summary>
        /// Source of every remote list: projects, issue types, roles, fields, autocomplete data,
        /// users and components.
        /// </summary>
        private readonly IJiraProvider _provider;
        /// <summary>
        /// Every input, output and filter in this class is registered on this designer.
        /// </summary>
        private readonly IActivityDesigner _designer;
        /// <summary>
        /// Stays null when the two-argument constructor is used, and then every previous value
        /// reads as empty.
        /// </summary>
        private readonly IRedesignRequest _redesignRequest;

        /// <summary>
        /// Used when no earlier design exists. GetStringValue then returns string.Empty for every
        /// name.
        /// </summary>
        public DesignContext(IJiraProvider provider, IActivityDesigner designer)
        {
            _provider = provider;
            _designer = designer;
        }

        /// <summary>
        /// Chains to the base constructor so that provider and designer are set before the redesign
        /// request is stored.
        /// </summary>
        public DesignContext(IJiraProvider provider, IActivityDesigner designer, IRedesignRequest redesignRequest)
            : this(provider, designer)
        {
            _redesignRequest = redesignRequest;
        }

        /// <summary>
        /// Names whose earlier values must be ignored. It only grows, and a duplicate Add does no
        /// harm because lookups use Contains.
        /// </summary>
        private readonly List<string> _resetInputs = new List<string>();
        
        /// <summary>
        /// Returns string.Empty in three cases: the name was reset, there is no redesign request,
        /// or the request has no RedesignInputs. Otherwise it returns the request's stored value
        /// for that name.
        /// </summary>
        public string GetStringValue(string name)
        {
            if (_resetInputs.Contains(name))
            {
                return string.Empty;
            }

            // The null-conditional guards both a missing request and missing inputs before
            // GetValue is called.
            return _redesignRequest?.RedesignInputs == null ? string.Empty : _redesignRequest.RedesignInputs.GetValue(name);
        }

        /// <summary>
        /// False for a reset name as well as for a value that is missing or empty.
        /// </summary>
        public bool HasInputValue(string name)
        {
            return !string.IsNullOrEmpty(GetStringValue(name));
        }

        public IActivityOutput AddOutput(string name)
        {
            return _designer.AddOutput(name);
        }

        /// <summary>
        /// Seeds the default from the earlier value, so a rebuilt design keeps what the user
        /// entered unless Reset cleared it.
        /// </summary>
        public IActivityInput AddInput(string name)
        {
            return _designer.AddInput(name).WithDefaultValue(GetStringValue(name));
        }

        /// <summary>
        /// Same seeding as AddInput, with WithRedesign applied before the default is set.
        /// </summary>
        public IActivityInput AddInputWithRedesign(string name)
        {
            return _designer.AddInput(name).WithRedesign().WithDefaultValue(GetStringValue(name));
        }

        /// <summary>
        /// Reads the value before AddInput is called. AddInput already applies the same default, so
        /// the second WithDefaultValue sets an identical value.
        /// </summary>
        private void AddBrowserWithRedesign(string inputName, IEnumerable<string> names)
        {
            var value = GetStringValue(inputName);
            AddInput(inputName).WithListBrowser(names)
                .WithDefaultValue(value)
                .WithRedesign();
        }

        /// <summary>
        /// Keeps the default that AddInput seeded, adds no redesign flag, and leaves the input
        /// required.
        /// </summary>
        private void AddBrowser(string inputName, IEnumerable<string> names)
        {
            AddInput(inputName).WithListBrowser(names);
        }

        /// <summary>
        /// Used for optional pick lists such as role restrictions.
        /// </summary>
        public void AddBrowserNotRequired(string inputName, IEnumerable<string> names)
        {
            var value = GetStringValue(inputName);
            AddInput(inputName).WithListBrowser(names)
                .WithDefaultValue(value)
                .NotRequired();
        }

        /// <summary>
        /// Exact, case-sensitive string comparison against the single property the redesign request
        /// reports as changed.
        /// </summary>
        public bool HasPropertyChanged(string propertyName)
        {
            return _redesignRequest.ChangedPropertyName == propertyName;
        }

        /// <summary>
        /// Takes effect only for Add or GetStringValue calls made after it, because the list is
        /// checked at read time.
        /// </summary>
        public void Reset(string name)
        {
            _resetInputs.Add(name);
        }

        public JiraDeploymentType GetJiraDeploymentType()
        {
            return _provider.GetJiraDeploymentType();
        }

        /// <summary>
        /// Each entry has the form "Name - KEY" from GetProjects. A later design passes that string
        /// back to the methods that take projectName.
        /// </summary>
        public void AddProjectBrowser(bool withRedesign = true)
        {
            var projects = GetProjects();

            if (withRedesign)
            {
                // Only the redesign variant re-reads the default through GetStringValue after the
                // list browser is attached.
                AddBrowserWithRedesign("Project", projects);
            }
            else
            {
                AddBrowser("Project", projects);
            }
        }

        /// <summary>
        /// projectName must be a "Name - KEY" entry or a bare key. The issue types are fetched for
        /// the extracted key.
        /// </summary>
        public void AddIssueTypeBrowser(string projectName)
        {
            var issueTypes = _provider.GetIssueTypes(GetProjectKey(projectName));

            AddBrowserWithRedesign("Issue Type", issueTypes.Select(x => x.Name));
        }

        /// <summary>
        /// Uses the last " - ", so a name that itself contains the separator still works. Example:
        /// "My Project - MP" has the separator at index 10, the substring starts at 13, and the
        /// result is "MP". "A - B - AB" gives "AB". A string without the separator is returned
        /// whole.
        /// </summary>
        private string GetProjectKey(string projectName)
        {
            var index = projectName.LastIndexOf(" - ");

            if (index != -1)
            {
                // Skips the three separator characters and takes the rest of the string.
                return projectName.Substring(index + 3, projectName.Length - (index + 3));
            }

            return projectName;
        }

        /// <summary>
        /// Create form: each field keeps the required flag the provider reports.
        /// </summary>
        public void AddCreateIssueFields(string projectName, string issueType)
        {
            AddIssueFields(projectName, issueType, false);
        }

        /// <summary>
        /// Update form: every field becomes optional except "Project", as set in AddIssueFields.
        /// </summary>
        public void AddUpdateIssueFields(string projectName, string issueType)
        {
            AddIssueFields(projectName, issueType, true);
        }

        /// <summary>
        /// The provider returns the roles as a JSON object, so each child is a JProperty, and its
        /// property name is taken as the role name.
        /// </summary>
        public void AddRolesBrowser(string fieldName, string projectName)
        {
            var roles = _provider.GetProjectRoles(GetProjectKey(projectName)).Children().Select(r => ((JProperty)((object)r)).Name).ToList();
            // Appended after the project roles, so it is always the last choice.
            roles.Add("All Users");
            AddBrowserNotRequired(fieldName, roles);
        }

        public void AddRemainingEstimateBrowserForAddWorkLog()
        {
            // The add-work-log choices include "Reduce by". The update variant below leaves it
            // out.
            var remainingEstimate = new List<string>
            {
                "Adjust automatically",
                "Use existing estimate",
                "Set to",
                "Reduce by"
            };

            AddBrowserWithRedesign("Remaining Estimate", remainingEstimate);
        }

        public void AddRemainingEstimateBrowserForUpdateWorkLog()
        {
            var remainingEstimate = new List<string>
            {
                "Adjust automatically",
                "Use existing estimate",
                "Set to"
            };

            // Shares the "Remaining Estimate" input name with the add variant, so a previous value
            // carries over the same way.
            AddBrowserWithRedesign("Remaining Estimate", remainingEstimate);
        }

        public void AddAdjustEstimateBrowser()
        {
            // The adjust choices end with "Increase by" in place of "Reduce by".
            var remainingEstimate = new List<string>
            {
                "Adjust automatically",
                "Use existing estimate",
                "Set to",
                "Increase by"
            };

            AddBrowserWithRedesign("Adjust Estimate", remainingEstimate);
        }

        /// <summary>
        /// Both transition filters accept only text relations.
        /// </summary>
        public void AddTransitionFilters()
        {
            _designer.AddFilter("Transition Id").WithRelations(Relation.IsTextRelation);
            _designer.AddFilter("Transition Name").WithRelations(Relation.IsTextRelation);
        }

        /// <summary>
        /// Only Server and Cloud add identity filters. Any other deployment type gets neither the
        /// name filters nor the account-id filters.
        /// </summary>
        public void AddGetCommentFilters(string projectName, JiraDeploymentType jiraType)
        {
            _designer.AddFilter("Comment Id").WithRelations(Relation.IsTextRelation);
            // Cloud version uses accountId instead of username
            if (jiraType == JiraDeploymentType.Server)
            {
                _designer.AddFilter("Author Name").WithRelations(Relation.IsTextRelation);
                _designer.AddFilter("Update Author Name").WithRelations(Relation.IsTextRelation);
            }
            if (jiraType == JiraDeploymentType.Cloud)
            {
                // Account ids are compared only for equality or inequality. They are not offered
                // the wider text relations.
                _designer.AddFilter("Author Account Id").WithRelations(Relation.IsRelation | Relation.IsNotRelation);
                _designer.AddFilter("Update Author Account Id").WithRelations(Relation.IsRelation | Relation.IsNotRelation);
            }
            _designer.AddFilter("Author Display Name").WithRelations(Relation.IsTextRelation);
            _designer.AddFilter("Author Email Address").WithRelations(Relation.IsTextRelation);
            // Boolean browser paired with equality-only relations.
            _designer.AddFilter("Author Active").WithBooleanBrowser().WithRelations(Relation.IsRelation | Relation.IsNotRelation);

            _designer.AddFilter("Update Author Display Name").WithRelations(Relation.IsTextRelation);
            _designer.AddFilter("Update Author Email Address").WithRelations(Relation.IsTextRelation);
            _designer.AddFilter("Update Author Active").WithBooleanBrowser().WithRelations(Relation.IsRelation | Relation.IsNotRelation);

            _designer.AddFilter("Comment").WithRelations(Relation.IsTextRelation);
            // Comment dates use a between relation, while work-log dates use IsNumeric.
            _designer.AddFilter("Created Date").WithDateTimeBrowser().WithRelations(Relation.IsBetweenRelation);
            _designer.AddFilter("Updated Date").WithDateTimeBrowser().WithRelations(Relation.IsBetweenRelation);

            // Role names come from the same extraction as AddRolesBrowser, with "All Users"
            // appended.
            var names = _provider.GetProjectRoles(GetProjectKey(projectName)).Children().Select(r => ((JProperty)((object)r)).Name).ToList();
            names.Add("All Users");

            // Unlike the roles input, this filter keeps text relations on top of its list browser.
            _designer.AddFilter("Viewable By")
                .WithListBrowser(names)
                .WithRelations(Relation.IsTextRelation);
        }

        /// <summary>
        /// Mirrors the identity split of AddGetCommentFilters, so the outputs line up with the
        /// filters the activity offers.
        /// </summary>
        public void AddOutputForGetComment(JiraDeploymentType jiraType)
        {
            _designer.AddOutput("Comment Id");
            _designer.AddOutput("Viewable By");

            // Cloud version uses accountId instead of username
            if (jiraType == JiraDeploymentType.Cloud)
            {
                _designer.AddOutput("Author Account Id");
                _designer.AddOutput("Update Author Account Id");
            }
            if (jiraType == JiraDeploymentType.Server)
            {
                _designer.AddOutput("Author Name");
                _designer.AddOutput("Update Author Name");
            }

            _designer.AddOutput("Author Display Name");
            _designer.AddOutput("Author Email Address");
            _designer.AddOutput("Author Active");

            _designer.AddOutput("Update Author Display Name");
            _designer.AddOutput("Update Author Email Address");
            _designer.AddOutput("Update Author Active");

            _designer.AddOutput("Comment");
            // The typed outputs (dates, and Count as a number) are the only ones given a data type
            // here.
            _designer.AddOutput("Created Date").AsDateTime();
            _designer.AddOutput("Updated Date").AsDateTime();
            _designer.AddOutput("Count").AsNumber();
        }

        /// <summary>
        /// Same identity split and role list as the comment filters, but the dates use numeric
        /// relations.
        /// </summary>
        public void AddGetWorkLogFilters(string projectName, JiraDeploymentType jiraType)
        {
            _designer.AddFilter("Work Log Id").WithRelations(Relation.IsTextRelation);
            // Cloud version uses accountId instead of username
            if (jiraType == JiraDeploymentType.Server)
            {
                _designer.AddFilter("Author Name").WithRelations(Relation.IsTextRelation);
                _designer.AddFilter("Update Author Name").WithRelations(Relation.IsTextRelation);
            }
            if (jiraType == JiraDeploymentType.Cloud)
            {
                _designer.AddFilter("Author Account Id").WithRelations(Relation.IsRelation | Relation.IsNotRelation);
                _designer.AddFilter("Update Author Account Id").WithRelations(Relation.IsRelation | Relation.IsNotRelation);
            }

            _designer.AddFilter("Author Display Name").WithRelations(Relation.IsTextRelation);
            _designer.AddFilter("Author Email Address").WithRelations(Relation.IsTextRelation);
            _designer.AddFilter("Author Active").WithBooleanBrowser().WithRelations(Relation.IsRelation | Relation.IsNotRelation);

            _designer.AddFilter("Update Author Display Name").WithRelations(Relation.IsTextRelation);
            _designer.AddFilter("Update Author Email Address").WithRelations(Relation.IsTextRelation);
            _designer.AddFilter("Update Author Active").WithBooleanBrowser().WithRelations(Relation.IsRelation | Relation.IsNotRelation);

            _designer.AddFilter("Comment").WithRelations(Relation.IsTextRelation);
            _designer.AddFilter("Created Date").WithDateTimeBrowser().WithRelations(Relation.IsNumeric);
            _designer.AddFilter("Updated Date").WithDateTimeBrowser().WithRelations(Relation.IsNumeric);
            _designer.AddFilter("Started Date").WithDateTimeBrowser().WithRelations(Relation.IsNumeric);
            // No relations are set for this filter, so it keeps whatever the designer uses by
            // default.
            _designer.AddFilter("Time Spent");

            var names = _provider.GetProjectRoles(GetProjectKey(projectName)).Children().Select(r => ((JProperty)((object)r)).Name).ToList();
            names.Add("All Users");

            // Role list for restricting work logs, with "All Users" appended as the last choice.
            _designer.AddFilter("Restricted To")
                .WithListBrowser(names)
                .WithRelations(Relation.IsTextRelation);
        }

        /// <summary>
        /// Outputs that match AddGetWorkLogFilters. The identity outputs come first here.
        /// </summary>
        public void AddOutputForGetWorkLog(JiraDeploymentType jiraType)
        {
            // Cloud version uses accountId instead of username
            if (jiraType == JiraDeploymentType.Cloud)
            {
                _designer.AddOutput("Author Account Id");
                _designer.AddOutput("Update Author Account Id");
            }
            if (jiraType == JiraDeploymentType.Server)
            {
                _designer.AddOutput("Author Name");
                _designer.AddOutput("Update Author Name");
            }
            _designer.AddOutput("Work Log Id");
            _designer.AddOutput("Restricted To");

            _designer.AddOutput("Author Display Name");
            _designer.AddOutput("Author Email Address");
            _designer.AddOutput("Author Active");

            _designer.AddOutput("Update Author Display Name");
            _designer.AddOutput("Update Author Email Address");
            _designer.AddOutput("Update Author Active");

            _designer.AddOutput("Comment");
            _designer.AddOutput("Created Date").AsDateTime();
            _designer.AddOutput("Updated Date").AsDateTime();
            _designer.AddOutput("Started Date").AsDateTime();
            _designer.AddOutput("Time Spent");
            _designer.AddOutput("Count").AsNumber();
        }

        /// <summary>
        /// Server filters by watcher name and Cloud by account id. Key, display name and active
        /// status apply to both.
        /// </summary>
        public void AddGetWatcherFilters(JiraDeploymentType jiraType)
        {
            // Cloud version uses accountId instead of username
            if (jiraType == JiraDeploymentType.Server)
            {
                _designer.AddFilter("Watcher Name").WithRelations(Relation.IsTextRelation);
            }
            if (jiraType == JiraDeploymentType.Cloud)
            {
                _designer.AddFilter("Watcher Account Id").WithRelations(Relation.IsRelation | Relation.IsNotRelation);
            }
            _designer.AddFilter("Watcher Key").WithRelations(Relation.IsTextRelation);
            _designer.AddFilter("Watcher Display Name").WithRelations(Relation.IsTextRelation);
            _designer.AddFilter("Watcher Active").WithBooleanBrowser().WithRelations(Relation.IsRelation | Relation.IsNotRelation);
        }

        /// <summary>
        /// Count is the only typed output for watchers.
        /// </summary>
        public void AddOutputForGetWatcher(JiraDeploymentType jiraType)
        {
            // Cloud version uses accountId instead of username
            if (jiraType == JiraDeploymentType.Cloud)
            {
                _designer.AddOutput("Watcher Account Id");
            }
            if (jiraType == JiraDeploymentType.Server)
            {
                _designer.AddOutput("Watcher Name");
            }
            _designer.AddOutput("Watcher Key");
            _designer.AddOutput("Watcher Display Name");
            _designer.AddOutput("Watcher Active");
            _designer.AddOutput("Count").AsNumber();
        }

        /// <summary>
        /// Cloud alone also gets Locale and Time Zone filters beside Account Id.
        /// </summary>
        public void AddGetUserFilters(JiraDeploymentType jiraType)
        {
            // Cloud version uses accountId instead of username
            if (jiraType == JiraDeploymentType.Server)
            {
                _designer.AddFilter("Name").WithRelations(Relation.IsTextRelation);
            }
            if (jiraType == JiraDeploymentType.Cloud)
            {
                _designer.AddFilter("Account Id").WithRelations(Relation.IsRelation | Relation.IsNotRelation);
                _designer.AddFilter("Locale").WithRelations(Relation.IsTextRelation);
                _designer.AddFilter("Time Zone").WithRelations(Relation.IsTextRelation);
            }

            _designer.AddFilter("Display Name").WithRelations(Relation.IsTextRelation);
            _designer.AddFilter("Email Address").WithRelations(Relation.IsTextRelation);
            _designer.AddFilter("Active").WithBooleanBrowser().WithRelations(Relation.IsRelation | Relation.IsNotRelation);
        }

        /// <summary>
        /// Each user output carries a description, and Count is typed as a number.
        /// </summary>
        public void AddOutputForGetUser(JiraDeploymentType jiraType)
        {
            // Cloud version uses accountId instead of username
            if (jiraType == JiraDeploymentType.Cloud)
            {
                _designer.AddOutput("Account Id").WithDescription("User account id");
                _designer.AddOutput("Time Zone").WithDescription("User time zone");
                _designer.AddOutput("Locale").WithDescription("User locale");
            }
            if (jiraType == JiraDeploymentType.Server)
            {
                _designer.AddOutput("Name").WithDescription("User name");
            }
            _designer.AddOutput("Display Name").WithDescription("User display name");
            _designer.AddOutput("Email Address").WithDescription("User email address");
            _designer.AddOutput("Active").WithDescription("User active state");
            _designer.AddOutput("Count").AsNumber().WithDescription("User count");
        }

        /// <summary>
        /// Id and size use numeric relations, and the created date uses a between relation.
        /// </summary>
        public void AddGetAttachmentFilters(JiraDeploymentType jiraType)
        {
            _designer.AddFilter("Attachment Id").WithRelations(Relation.IsNumeric);
            _designer.AddFilter("Filename").WithRelations(Relation.IsTextRelation);
            _designer.AddFilter("File Size").WithRelations(Relation.IsNumeric);
            _designer.AddFilter("Mime Type").WithRelations(Relation.IsTextRelation);
            // Cloud version uses accountId instead of username
            if (jiraType == JiraDeploymentType.Server)
            {
                _designer.AddFilter("Author Name").WithRelations(Relation.IsTextRelation);
            }
            if (jiraType == JiraDeploymentType.Cloud)
            {
                _designer.AddFilter("Author Account Id").WithRelations(Relation.IsRelation | Relation.IsNotRelation);
            }

            _designer.AddFilter("Author Display Name").WithRelations(Relation.IsTextRelation);
            _designer.AddFilter("Author Email Address").WithRelations(Relation.IsTextRelation);
            _designer.AddFilter("Author Active").WithBooleanBrowser().WithRelations(Relation.IsRelation | Relation.IsNotRelation);
            _designer.AddFilter("Created Date").WithDateTimeBrowser().WithRelations(Relation.IsBetweenRelation);
        }

        /// <summary>
        /// File Size and Count are numeric, and Created Date is typed as a date.
        /// </summary>
        public void AddOutputForGetAttachment(JiraDeploymentType jiraType)
        {
            // Cloud version uses accountId instead of username
            if (jiraType == JiraDeploymentType.Cloud)
            {
                _designer.AddOutput("Author Account Id");
            }
            if (jiraType == JiraDeploymentType.Server)
            {
                _designer.AddOutput("Author Name");
            }

            _designer.AddOutput("Attachment Id");
            _designer.AddOutput("Filename");
            _designer.AddOutput("File Size").AsNumber();
            _designer.AddOutput("Mime Type");

            _designer.AddOutput("Author Display Name");
            _designer.AddOutput("Author Email Address");
            _designer.AddOutput("Author Active");
            _designer.AddOutput("Created Date").AsDateTime();
            _designer.AddOutput("Count").AsNumber();
        }

        /// <summary>
        /// Produces the "name - key" strings that GetProjectKey later reverses.
        /// </summary>
        private IEnumerable<string> GetProjects()
        {
            return _provider.GetProjects()
                .Select(project => (string)project["name"] + " - " + (string)project["key"]);
        }

        /// <summary>
        /// Walks the provider's create metadata for one project and issue type. A field becomes an
        /// input only when its operations include "set" and FieldTypeSupported accepts it for
        /// input.
        /// </summary>
        private void AddIssueFields(string projectName, string issueType, bool forUpdate)
        {
            var createFieldInfo = _provider.GetCreateFieldInfo(GetProjectKey(projectName), issueType);

            foreach (var fieldInfo in createFieldInfo)
            {
                var fieldId = fieldInfo.FieldIdOrKey;
                var fieldName = fieldInfo.Name;
                var schemaCustomId = fieldInfo.Schema.CustomId;
                var operationsSet = fieldInfo.Operations.Contains("set");

                var fieldIsRequired = fieldInfo.Required;
                var schemaType = fieldInfo.Schema.Type;
                var schemaItems = fieldInfo.Schema.Items;
                var schemaCustom = fieldInfo.Schema.Custom;

                // In update mode every field starts optional.
                if (forUpdate)
                {
                    fieldIsRequired = false;
                }

                // After the update override above, "Project" is made required again. The check
                // uses the display name, not the id.
                if (forUpdate && fieldName == "Project")
                {
                    fieldIsRequired = true;
                }

                // Passing false asks FieldTypeSupported for input support, which rules out
                // read-only types such as status.
                if (operationsSet && this.FieldTypeSupported(schemaType, schemaItems, schemaCustom, false))
                {
                    IActivityInput input;
                    // Fields without a custom id keep their plain name, even when another field
                    // shares it.
                    if (string.IsNullOrEmpty(schemaCustomId))
                    {
                        input = fieldIsRequired
                            ? _designer.AddInput(fieldName)
                            : _designer.AddInput(fieldName).NotRequired();
                    }
                    else
                    {
                        // Counts over all returned fields, supported or not. Example: two custom
                        // fields named "Team" with ids x and y become inputs "Team (x)" and "Team
                        // (y)".
                        var sameNameCount = createFieldInfo.Count(field1 => field1.Name == fieldName);
                        input = fieldIsRequired
                            ? _designer.AddInput(sameNameCount == 1
                                ? fieldName
                                : fieldName + " (" + fieldId + ")")
                            : _designer.AddInput(sameNameCount == 1
                                ? fieldName
                                : fieldName + " (" + fieldId + ")").NotRequired();
                    }

                    switch (schemaType)
                    {
                        case "datetime":
                        case "date":
                            input.WithDateTimeBrowser();
                            break;
                        case "user":
                            // A user pick list is added only on Server. Cloud user inputs stay
                            // free text here unless allowed values follow.
                            if (_provider.GetJiraDeploymentType() == JiraDeploymentType.Server)
                            {
                                // Assignable users are fetched per field, for the same project key
                                // each time.
                                var projectUsers = GetAssignableUsers(GetProjectKey(projectName));
                                input.WithListBrowser(projectUsers);
                            }
                            break;
                    }

                    // Allowed values, when present, attach a list browser after any date or user
                    // browser set above.
                    if (fieldInfo.AllowedValues != null && fieldInfo.AllowedValues.Any())
                    {
                        var values = GetAllowedValueNames(fieldInfo);
                        input.WithListBrowser(values);
                    }
                }
            }
        }

        /// <summary>
        /// Turns a field's allowed values into display strings. A null AllowedValues would throw at
        /// ToList, which is why AddIssueFields checks it first.
        /// </summary>
        public static List<string> GetAllowedValueNames(FieldInfo fieldInfo)
        {
            var values = fieldInfo.AllowedValues.ToList();

            if (values.Any())
            {
                // Cascading selects flatten to "Parent, Child". Example: parent "A" with children
                // "1" and "2" gives "A, 1" and "A, 2". A parent with no children appears as "A"
                // alone.
                if (fieldInfo.Schema.Custom == "com.atlassian.jira.plugin.system.customfieldtypes:cascadingselect")
                {
                    // If this is a cascading select field, children are listed as a property. Cascading select fields must have children.
                    var cascadingSelectValues = new List<string>();
                    {
                        foreach (var allowedValue in values)
                        {
                            if (allowedValue.Children != null && allowedValue.Children.Any())
                            {
                                cascadingSelectValues.AddRange(allowedValue.Children.Select(
                                    child => string.Format("{0}, {1}", allowedValue.Value, child.Value)));
                            }
                            else
                            {
                                cascadingSelectValues.Add(allowedValue.Value);
                            }
                        }
                    }
                    return cascadingSelectValues;
                }
                else if (!string.IsNullOrEmpty(values[0].Name))
                {
                    return values.Select(allowedValue => allowedValue.Name).ToList();
                }
                else if (!string.IsNullOrEmpty(values[0].Value))
                {
                    return values.Select(allowedValue => allowedValue.Value).ToList();
                }
            }

            // Reached when the list is empty, or when the first entry has neither a Name nor a
            // Value.
            return new List<string>();
        }

        private IEnumerable<string> GetAssignableUsers(string projectKey)
        {
            // Each user's "key" becomes a choice, not its display name.
            return _provider.GetAssignableUsersByProjectKey(projectKey, 100)
                .Select(project => (string)project["key"]).ToList();
        }

        /// <summary>
        /// Issue Key and Issue Id filters are always added first. Issue links and security never
        /// get a filter, and in monitor mode created and updated are left out too.
        /// </summary>
        public void AddIssueFilters(bool forMonitor)
        {
            var jFields = _provider.GetFields();
            var advanced = _provider.AutoCompleteData();
            // If the autocomplete data lacks this entry, the token is null and GetRelation falls
            // back to IsText without using the type mapping.
            var jVisibleFieldNames = advanced["visibleFieldNames"];

            _designer.AddFilter("Issue Key").WithRelations(Relation.IsNumeric);
            _designer.AddFilter("Issue Id").WithRelations(Relation.IsNumeric);

            var relevantFields = jFields.Where(field =>
                !(((string)field["id"] == "issuelinks") ||
                    ((string)field["id"] == "security") ||
                    (forMonitor &&
                        (((string)field["id"] == "created") ||
                            ((string)field["id"] == "updated")))));

            foreach (var jField in relevantFields)
            {
                // The whole field array is passed along so that duplicate custom names can be
                // counted later.
                AddIssueFilter(jFields, jField, jVisibleFieldNames);
            }
        }

        /// <summary>
        /// Fields must be both searchable and navigable. When clauseNames exists, its first entry
        /// is the lookup key, and an empty clauseNames array yields no filter.
        /// </summary>
        private void AddIssueFilter(JArray jFields, JToken jField, IEnumerable<JToken> visibleFieldNames)
        {
            var searchable = (bool)jField["searchable"];
            var navigable = (bool)jField["navigable"];
            var id = (string)jField["id"];
            var custom = (bool)jField["custom"];
            var jClauseNames = jField["clauseNames"];
            var fieldType = string.Empty;
            var customId = string.Empty;

            // Fields without a schema keep empty type and custom id, so the fallback relation
            // becomes IsRelation or IsNotRelation.
            if (jField["schema"] != null)
            {
                fieldType = (string)jField["schema"]["type"];
                customId = (string)jField["schema"]["customId"];
            }

            if (searchable && navigable)
            {
                Relation relation;

                if (jClauseNames != null)
                {
                    if (jClauseNames.HasValues)
                    {
                        var index = jClauseNames[0].Value<string>();
                        relation = GetRelation(visibleFieldNames, index, fieldType);
                        AddIssueFilter(jFields, jField, relation);
                    }
                }
                else
                {
                    // With no clause names, a custom field is matched through its "cf[customId]"
                    // form.
                    if (custom)
                    {
                        relation = GetCustomRelation(visibleFieldNames, customId, fieldType);
                    }
                    else
                    {
                        // These three remaps turn system field ids into the names looked up in the
                        // autocomplete data, e.g. "fixVersions" becomes "fixVersion".
                        if (id == "components")
                        {
                            id = "component";
                        }

                        if (id == "fixVersions")
                        {
                            id = "fixVersion";
                        }

                        if (id == "versions")
                        {
                            id = "affectedVersion";
                        }

                        relation = GetRelation(visibleFieldNames, id, fieldType);
                    }
                    AddIssueFilter(jFields, jField, relation);
                }
            }
        }

        /// <summary>
        /// Adds the filter and its relations, then attaches a value browser when the schema type
        /// calls for one.
        /// </summary>
        private void AddIssueFilter(JArray jFields, JToken jField, Relation relation)
        {
            var custom = (bool)jField["custom"];
            var fieldName = (string)jField["name"];
            var id = (string)jField["id"];
            IActivityFilter filter;

            if (custom)
            {
                // Custom fields that share a display name get their id appended, e.g. "Team (x)".
                // System fields always keep the bare name.
                var sameNameCount = jFields.Where(@field => (string)@field["name"] == fieldName).Count();
                filter = _designer.AddFilter(sameNameCount == 1 ? fieldName : string.Format("{0} ({1})", fieldName, id));
                filter.WithRelations(relation);
            }
            else
            {
                filter = _designer.AddFilter(fieldName);
                filter.WithRelations(relation);
            }

            AddBrowsers(jField, filter);
        }

        /// <summary>
        /// Fallback when the autocomplete data has no entry for the field. Strings allow contains
        /// and does-not-contain, numeric-like types allow numeric relations, and every other type
        /// allows equality and inequality.
        /// </summary>
        private Relation CreateRelation(string fieldType)
        {
            switch (fieldType)
            {
                case "string":
                    return Relation.Contains | Relation.DoesNotContain;
                case "datetime":
                    return Relation.IsNotRelation | Relation.IsLessThan | Relation.IsLessThanOrEqualTo | Relation.IsGreaterThan | Relation.IsGreaterThanOrEqualTo;
                case "number":
                case "priority":
                case "date":
                case "version":
                case "resolution":
                    return Relation.IsNumeric;
                default:
                    return Relation.IsRelation | Relation.IsNotRelation;
            }
        }

        /// <summary>
        /// Builds relations from the field's autocomplete operators. The first recognised operator
        /// replaces the IsText start value, and each later one is ORed in. Unrecognised operators
        /// are ignored, and if none is recognised the result stays IsText.
        /// </summary>
        private Relation CreateRelation(JToken autoCompleteFieldData, string fieldType)
        {
            Relation relation = Relation.IsText;
            var first = false;

            // Example: operators "=", "!=", "~" on a string field give IsRelation | IsNotRelation
            // | Contains. On a datetime field, "=" and ">" give IsGreaterThan alone.
            foreach (var token in (JArray)autoCompleteFieldData["operators"])
            {
                switch ((string)token)
                {
                    case "=":
                        // Equality is dropped for datetime fields, and the continue moves on to
                        // the next operator.
                        if (fieldType == "datetime")
                            continue;
                        if (!first)
                        {
                            relation = Relation.IsRelation;
                            first = true;
                        }
                        else
                        {
                            relation = relation | Relation.IsRelation;
                        }
                        break;
                    case "!=":
                        if (!first)
                        {
                            relation = Relation.IsNotRelation;
                            first = true;
                        }
                        else
                        {
                            relation = relation | Relation.IsNotRelation;
                        }
                        break;
                    case ">":
                        if (!first)
                        {
                            relation = Relation.IsGreaterThan;
                            first = true;
                        }
                        else
                        {
                            relation = relation | Relation.IsGreaterThan;
                        }
                        break;
                    case ">=":
                        if (!first)
                        {
                            relation = Relation.IsGreaterThanOrEqualTo;
                            first = true;
                        }
                        else
                        {
                            relation = relation | Relation.IsGreaterThanOrEqualTo;
                        }
                        break;
                    case "<":
                        if (!first)
                        {
                            relation = Relation.IsLessThan;
                            first = true;
                        }
                        else
                        {
                            relation = relation | Relation.IsLessThan;
                        }
                        break;
                    case "<=":
                        if (!first)
                        {
                            relation = Relation.IsLessThanOrEqualTo;
                            first = true;
                        }
                        else
                        {
                            relation = relation | Relation.IsLessThanOrEqualTo;
                        }
                        break;
                    case "~":
                        if (!first)
                        {
                            relation = Relation.Contains;
                            first = true;
                        }
                        else
                        {
                            relation = relation | Relation.Contains;
                        }
                        break;
                    case "!~":
                        if (!first)
                        {
                            relation = Relation.DoesNotContain;
                            first = true;
                        }
                        else
                        {
                            relation = relation | Relation.DoesNotContain;
                        }
                        break;
                }
            }

            return relation;
        }

        /// <summary>
        /// Tries "cfid" before "value", both compared against "cf[id]". For example, custom id
        /// 10010 is matched as "cf[10010]". Single throws if more than one entry matches.
        /// </summary>
        private Relation GetCustomRelation(IEnumerable<JToken> visibleFieldNames, string customId, string fieldType)
        {
            var relation = Relation.IsText;

            if (visibleFieldNames != null)
            {
                if (visibleFieldNames.Where(
                        autoCompleteField =>
                            (string)autoCompleteField["cfid"] == string.Format("cf[{0}]", customId)).Count() != 0)
                {
                    var autoCompleteFieldData = visibleFieldNames.Where(
                                autoCompleteField =>
                                    (string)autoCompleteField["cfid"] == string.Format("cf[{0}]", customId)).Single();
                    relation = CreateRelation(autoCompleteFieldData, fieldType);
                }
                else if (
                    visibleFieldNames.Where(
                        autoCompleteField =>
                            (string)autoCompleteField["value"] == string.Format("cf[{0}]", customId)).Count() != 0)
                {
                    var autoCompleteFieldData = visibleFieldNames.Where(
                                autoCompleteField =>
                                    (string)autoCompleteField["value"] == string.Format("cf[{0}]", customId)).Single();
                    relation = CreateRelation(autoCompleteFieldData, fieldType);
                }
                else
                {
                    // No autocomplete entry matched, so the fixed mapping by schema type applies.
                    relation = CreateRelation(fieldType);
                }
            }

            // Without visibleFieldNames the result stays IsText.
            return relation;
        }

        /// <summary>
        /// Same lookup as GetCustomRelation with the order swapped: "value" first, then "cfid",
        /// both against the raw id or clause name.
        /// </summary>
        private Relation GetRelation(IEnumerable<JToken> visibleFieldNames, string fieldId, string fieldType)
        {
            var relation = Relation.IsText;

            if (visibleFieldNames != null)
            {
                if (visibleFieldNames.Where(
                        autoCompleteField =>
                            (string)autoCompleteField["value"] == fieldId).Count() != 0)
                {
                    var autoCompleteFieldData = visibleFieldNames.Where(
                                autoCompleteField =>
                                    (string)autoCompleteField["value"] == fieldId).Single();
                    relation = CreateRelation(autoCompleteFieldData, fieldType);
                }
                else if (
                    visibleFieldNames.Where(
                        autoCompleteField =>
                            (string)autoCompleteField["cfid"] == fieldId).Count() != 0)
                {
                    var autoCompleteFieldData = visibleFieldNames.Where(
                                autoCompleteField =>
                                    (string)autoCompleteField["cfid"] == fieldId).Single();
                    relation = CreateRelation(autoCompleteFieldData, fieldType);
                }
                else
                {
                    relation = CreateRelation(fieldType);
                }
            }

            return relation;
        }

        /// <summary>
        /// Chooses a value browser by schema type. Types without a case get no browser. Project
        /// choices here are bare names, not the "Name - KEY" form used by AddProjectBrowser.
        /// </summary>
        private void AddBrowsers(JToken jField, IActivityFilter filter)
        {
            if (jField["schema"] != null)
            {
                var schemaType = (string)jField["schema"]["type"];
                switch (schemaType)
                {
                    case "datetime":
                    case "date":
                        filter.WithDateTimeBrowser();
                        return;
                    case "project":
                        var projects = _provider.GetProjects().Select(project => (string)project["name"]).ToList();

                        filter.WithListBrowser(projects);
                        return;
                    case "resolution":
                        // "Unresolved" is offered after the resolutions the provider returns.
                        var resolutions = _provider.GetResolutions().Select(resolution => (string)resolution["name"]).ToList();
                        resolutions.Add("Unresolved");

                        filter.WithListBrowser(resolutions);
                        return;
                    case "issuetype":
                        // Uses the provider overload without a project key, so issue types are not
                        // scoped to one project.
                        var issueTypes = _provider.GetIssueTypes().Select(issuetype => (string)issuetype["name"]).ToList();

                        filter.WithListBrowser(issueTypes);
                        return;
                    case "priority":
                        var priorities = _provider.GetPriorities().Select(priority => (string)priority["name"]).ToList();

                        filter.WithListBrowser(priorities);
                        return;
                    case "status":
                        var statuses = _provider.GetStatuses().Select(status => (string)status["name"]).ToList();

                        filter.WithListBrowser(statuses);
                        return;
                    case "array":
                        // Only component arrays get a list. Other item types fall through to the
                        // return with no browser.
                        if (jField["schema"]["items"] != null)
                        {
                            var arrayType = (string)jField["schema"]["items"];
                            if (arrayType == "component")
                            {
                                AddComponentBrowser(filter);
                            }
                        }
                        return;
                }
            }
        }

        /// <summary>
        /// Same schema-type mapping as the filter overload, applied to an input.
        /// </summary>
        private void AddBrowsers(JToken jField, IActivityInput input)
        {
            if (jField["schema"] != null)
            {
                var schemaType = (string)jField["schema"]["type"];
                switch (schemaType)
                {
                    case "datetime":
                    case "date":
                        input.WithDateTimeBrowser();
                        return;
                    case "project":
                        var projects = _provider.GetProjects().Select(project => (string)project["name"]).ToList();

                        input.WithListBrowser(projects);
                        return;
                    case "resolution":
                        var resolutions = _provider.GetResolutions().Select(resolution => (string)resolution["name"]).ToList();
                        resolutions.Add("Unresolved");

                        input.WithListBrowser(resolutions);
                        return;
                    case "issuetype":
                        var issueTypes = _provider.GetIssueTypes().Select(issuetype => (string)issuetype["name"]).ToList();

                        input.WithListBrowser(issueTypes);
                        return;
                    case "priority":
                        var priorities = _provider.GetPriorities().Select(priority => (string)priority["name"]).ToList();

                        input.WithListBrowser(priorities);
                        return;
                    case "status":
                        var statuses = _provider.GetStatuses().Select(status => (string)status["name"]).ToList();

                        input.WithListBrowser(statuses);
                        return;
                    case "array":
                        if (jField["schema"]["items"] != null)
                        {
                            var arrayType = (string)jField["schema"]["items"];
                            if (arrayType == "component")
                            {
                                AddComponentBrowser(input);
                            }
                        }
                        return;
                }
            }
        }

        private void AddComponentBrowser(IActivityFilter filter)
        {
            filter.WithListBrowser(GetComponents());
        }

        private void AddComponentBrowser(IActivityInput input)
        {
            input.WithListBrowser(GetComponents());
        }

        /// <summary>
        /// Makes one provider call for every project, by key, despite the loop variable's name.
        /// Components that share a name in different projects appear more than once.
        /// </summary>
        private List<string> GetComponents()
        {
            var projectNames = _provider.GetProjects().Select(project => (string)project["key"]).ToList();
            var components = new List<string>();

            foreach (var projectName in projectNames)
            {
                var foundComponents = _provider.GetComponents(projectName)
                    .Select(project => (string)project["name"])
                    .ToList();

                components.AddRange(foundComponents);
            }

            return components;
        }

        /// <summary>
        /// Adds an output for each field FieldTypeSupported accepts for output, then the fixed
        /// Issue Id, Issue Key and Count outputs.
        /// </summary>
        public void AddIssueOutput(bool forMonitor)
        {
            var jFields = _provider.GetFields();

            foreach (var jField in jFields)
            {
                var fieldName = (string)jField["name"];
                var custom = (bool)jField["custom"];
                var id = (string)jField["id"];
                var jSchema = jField["schema"];
                var schemaType = string.Empty;
                var schemaItems = string.Empty;
                var schemaCustom = string.Empty;

                if (jSchema != null)
                {
                    schemaType = (string)jField["schema"]["type"];
                    if (jField["schema"]["items"] != null)
                    {
                        schemaItems = (string)jField["schema"]["items"];
                    }
                    if (jField["schema"]["custom"] != null)
                    {
                        schemaCustom = (string)jField["schema"]["custom"];
                    }
                }

                if (FieldTypeSupported(schemaType, schemaItems, schemaCustom, true))
                {
                    IActivityOutput output;
                    if (custom)
                    {
                        // Same duplicate-name rule as the filters. Only custom fields are suffixed
                        // with their id.
                        var sameNameCount = jFields.Where(@field => (string)@field["name"] == fieldName).Count();
                        output = _designer.AddOutput(sameNameCount == 1 ? fieldName : fieldName + " (" + id + ")");
                    }
                    else
                    {
                        output = _designer.AddOutput(fieldName);
                    }

                    switch (schemaType)
                    {
                        case "datetime":
                        case "date":
                            output.AsDateTime();
                            // Here continue moves on to the next field, since the output is
                            // already typed.
                            continue;
                        case "votes":
                        case "watches":
                        case "number":
                            output.AsNumber();
                            continue;
                    }
                }
            }

            _designer.AddOutput("Issue Id");
            _designer.AddOutput("Issue Key");
            _designer.AddOutput("Count").AsNumber();

            // Total Results is left out in monitor mode.
            if (!forMonitor)
            {
                _designer.AddOutput("Total Results").AsNumber();
            }
        }

        /// <summary>
        /// Decides support for one field, and forOutput switches between output and input rules.
        /// Read-only kinds are allowed only for output, issuelink only for input, and arrays depend
        /// on their item type. Any unlisted type returns false.
        /// </summary>
        private bool FieldTypeSupported(string schemaType, string schemaItems, string customType, bool forOutput)
        {
            switch (schemaType)
            {
                case "status": // Status is readonly.
                case "account": // Readonly attribute with guid value.
                case "progress": // Readonly attribute with percentage/stage value.
                case "watches": // Output only: supported via search when requesting "watches".
                case "votes": // Output only: supported via search when requesting "vote".
                    if (forOutput)
                    {
                        return true;
                    }
                    return false;
                case "string":
                    // A string field with this custom type is output-only, while every other
                    // string field is allowed both ways.
                    if (customType == "com.atlassian.jirafisheyeplugin:jobcheckbox") // Custom Cruicible field, readonly representation.
                    {
                        if (forOutput)
                        {
                            return true;
                        }
                        return false;
                    }
                    return true;
                case "group":
                case "project":
                case "version":
                case "priority":
                case "datetime":
                case "number":
                case "option":
                case "timetracking":
                case "resolution":
                case "issuetype":
                case "user":
                case "date":
                case "securitylevel":
                case "option-with-child":
                case "sd-customerrequesttype":
                    return true;
                case "issuelink":
                    if (forOutput)
                    {
                        return false;
                    }
                    return true;
                case "array":
                    // These item types are accepted both ways, including issuelinks, although a
                    // single issuelink is input-only.
                    if (schemaItems == "votes" ||
                        schemaItems == "component" ||
                        schemaItems == "user" ||
                        schemaItems == "group" ||
                        schemaItems == "version" ||
                        schemaItems == "watches" ||
                        schemaItems == "issuelinks" ||
                        schemaItems == "option")
                    {
                        return true;
                    }
                    if (schemaItems == "string")
                    {
                        // The sprint string array is output-only. Other string arrays are allowed
                        // both ways.
                        if (customType == "com.pyxis.greenhopper.jira:gh-sprint") // Custom sprint field, readonly representation.
                        {
                            if (forOutput)
                            {
                                return true;
                            }
                            return false;
                        }
                        return true;
                    }
                    if (schemaItems == "sd-customerorganization") // Service Desk organization, view-only.
                    {
                        if (forOutput)
                        {
                            return true;
                        }
                        return false;
                    }
                    // Any other array item type is rejected.
                    return false;
            }
            return false;
        }
    }
}
