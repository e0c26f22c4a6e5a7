/*
 * Builds the get-issue design surface around a 'Search By' choice of issue key, filters or query.
 * Once a choice exists, it loads the fields and turns each output-supported one into a typed
 * output, then adds the chosen mode's inputs. The filters mode also reads the autocomplete data
 * for filterable fields and their suggestions. It parses custom-field names from a ' - cf[...]'
 * suffix, title-cases names that start in lower case, and strips surrounding quotes from filter
 * keys and suggestions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Management.Automation;
using System.Security;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Domain;
using Evmeto.IntegrationLibrary.Atlassian.Jira.Data;
using Evmeto.Atlassian.Jira.Extensions;

namespace Evmeto.Atlassian.Jira.Discovery
{
    /// <inheritdoc />
    public class GetIssueActivityDesigner : JiraDesignerBase
    {
        /// <inheritdoc />
        public GetIssueActivityDesigner(IJiraClient jiraClient) : base(jiraClient) { }

        /// <inheritdoc />
        public override void DesignActivity(IDesignContext context)
        {
            // A missing property falls back to 'Filters', but the ?? operator keeps an empty
            // string, which then takes the early return below.
            var searchBy = context.Properties.GetValueOrDefault("Search By") ?? "Filters";
            context.AddDiscovery("Search By").WithValue(searchBy).WithValues("Issue Key", "Filters", "Query");
            context.AddParameter("Connection").WithDataType(typeof(Hashtable)).IsMandatory(true);
            // With an empty choice, the surface shows only the choice and Connection, and no
            // fields are loaded.
            if (searchBy.IsNullOrEmpty())
            {
                return;
            }

            // Outputs are added before the switch, so every mode exposes the same field outputs.
            // This includes a value that matches no case.
            var fields = GetFields();
            AddOutputs(context, fields);
            switch (searchBy)
            {
                case "Query":
                    context.AddParameter("Offset").WithDataType(typeof(int));
                    context.AddParameter("Limit").WithDataType(typeof(int));
                    context.AddParameter("Query").WithDataType(typeof(string)).IsMandatory(true);
                    context.AddParameter("Ascending").WithDataType(typeof(bool));
                    break;

                case "Filters":
                    context.AddParameter("Offset").WithDataType(typeof(int));
                    context.AddParameter("Limit").WithDataType(typeof(int));
                    context.AddParameter("Ascending").WithDataType(typeof(bool));
                    AddFilters(context, fields);
                    break;

                case "Issue Key":
                    context.AddParameter("Issue Key").IsMandatory(true).WithDataType(typeof(string));
                    break;
            }
        }

        /// <summary>
        /// For each filter-supported autocomplete entry, adds a filter keyed by its unquoted value.
        /// The filter carries a display name, a CLR type, operators and unquoted suggestion values.
        /// </summary>
        private void AddFilters(IDesignContext context, IEnumerable<FieldMeta> fields)
        {
            var autocompletes = GetAutocomplete();
            foreach (var meta in autocompletes.Where(x => x.FilterSupported()))
            {
                try
                {
                    string displayName;
                    var match = IsCustomField(meta.DisplayName);
                    if (match.Success)
                    {
                        // For 'Team - cf[123]', group 1 is 'Team' and group 3 is '123'. The count
                        // below runs over the whole autocomplete list. A name starting in lower
                        // case is lower-cased and then title-cased under the current culture, so
                        // 'iOS build' becomes 'Ios Build'.
                        var matchDisplayName = match.Groups[1].Value;
                        //Check against all possible filters
                        var count = autocompletes.Where(custom => IsCustomField(custom.DisplayName).Groups[1].Value == matchDisplayName).Count();
                        //Check to see if ProperCase of display name
                        matchDisplayName = (char.IsLower(matchDisplayName, 0)) ? System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(matchDisplayName.ToLower()) : matchDisplayName;
                        // A unique name stays 'Team', while a shared one becomes 'Team
                        // (customfield_123)'.
                        displayName = count == 1 ? matchDisplayName : matchDisplayName + " (customfield_" + match.Groups[3].Value + ")";
                    }
                    else
                    {
                        //Check to see if ProperCase of display name
                        displayName = (char.IsLower(meta.DisplayName, 0)) ? System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(meta.DisplayName.ToLower()) : meta.DisplayName;
                    }
                    // Suggestions are fetched by GetFieldId of the raw display name. A custom
                    // field is queried as 'cf[123]'; any other field is queried by its name as
                    // given.
                    context.AddFilter(RemoveBeginAndEndQuotes(meta.Value)).WithDisplayName(displayName).WithDataType(meta.ToClrType()).WithOperators(meta.GetOperators()).WithValues(GetAutoCompleteSuggestions(GetFieldId(meta.DisplayName)).Select(RemoveBeginAndEndQuotes).Cast<object>());
                }
                catch (Exception e)
                {
                    //Check for Http protocol error (if endpoint is old)
                    if(e.Message.Contains("ProtocolError has occured"))
                    {
                        // Only this entry is skipped, and the loop goes on to the next filter.
                        continue;
                    }
                    // Any other exception is rethrown with its stack intact, which ends
                    // DesignActivity.
                    throw;
                }
            }
        }

        /// <summary>
        /// Adds IssueId and IssueKey first, then one output keyed by field.Id for each
        /// output-supported field. The name count runs over all fields. Only custom fields that
        /// share a name get the ' (Id)' suffix; standard fields always use Name as it is.
        /// </summary>
        private static void AddOutputs(IDesignContext context, ICollection<FieldMeta> fields)
        {
            context.AddOutput("IssueId").WithDisplayName("IssueId");
            context.AddOutput("IssueKey").WithDisplayName("IssueKey");
            //Add field outputs
            foreach (var field in fields.Where(x => x.OutputSupported()))
            {
                if (field.Custom)
                {
                    var count = fields.Where(custom => custom.Name == field.Name).Count();
                    context.AddOutput(field.Id).WithDisplayName(count == 1 ? field.Name : field.Name + " (" + field.Id + ")").WithDataType(field.ToClrType());
                }
                else
                {
                    context.AddOutput(field.Id).WithDisplayName(field.Name).WithDataType(field.ToClrType());
                }
            }
        }

        private static Match IsCustomField(string value)
        {
            // A new Regex is built on each call. The first group is greedy, so 'A - B - cf[7]'
            // gives group 1 'A - B', group 2 'cf[7]' and group 3 '7'.
            var reg = new Regex(@"(.*) - (cf\[(.*)\])");
            return reg.Match(value);
        }
        private static string GetFieldId(string value)
        {
            var match = IsCustomField(value);
            return match.Success ? match.Groups[2].Value : value;
        }

        private static string RemoveBeginAndEndQuotes(string value)
        {
            // Removes one leading and one trailing quote, and only when both are present. '"Done"'
            // becomes 'Done', while '"Done' is returned unchanged.
            if (value.StartsWith("\"") && value.EndsWith("\""))
            {
                value = value.Remove(0,1);
                value = value.Remove(value.Length-1,1);
                return value;
            }
            else
            {
                return value;
            }
        }

    }
}
