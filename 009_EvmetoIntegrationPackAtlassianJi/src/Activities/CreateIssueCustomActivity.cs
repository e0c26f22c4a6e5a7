/*
 * Defines an Orchestrator activity that creates a Jira issue from a form described by a JSON
 * configuration file. Design reads the file named in the pack's configuration and parses it. It
 * then adds one input per named entry of its "fields" array, setting optional flags, list choices
 * and date browsers from each entry's keys. Execute passes the whole input collection to a
 * CreateIssueCommand, so the inputs built from the file reach the command unchanged.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.IO;
using Evmeto.IntegrationPack.Atlassian.Jira.Commands;
using Evmeto.IntegrationPack.Atlassian.Jira.Configuration;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Newtonsoft.Json.Linq;



namespace Evmeto.IntegrationPack.Atlassian.Jira.Activities
{
    [Activity("Create Issue (Custom)", ShowFilters = false)]
    public class CreateIssueCustomActivity : JiraActivityBase
    {
        [ActivityInput("Project")]
        [ActivityOutput("Project", "Project")]
        public String Project { get; set; }

        [ActivityInput("Issue Type")]
        [ActivityOutput("Issue Type", "Issue Type")]
        public string IssueType { get; set; }

        protected override void Design(DesignContext context)
        {
            var configurationFilePath = Configuration.CustomConfigFile.ToString();

            // A missing file stops the design step with a message naming the path.
            if (!File.Exists(configurationFilePath)) throw new ApplicationException($"Configuration file: {configurationFilePath} not found. Verify your settings are correct in the options menu.");
            var configContents = File.ReadAllText(configurationFilePath);
            JObject jsonSchema = null;
            // Any parse failure is rethrown as an ApplicationException that names the path, so the
            // user sees which file is malformed.
            try
            {
                jsonSchema = JObject.Parse(configContents);
            }
            catch (Exception e)
            {
                throw new ApplicationException(
                    $"Unable to parse Configuration file: {configurationFilePath}. Verify your configuration file is in the proper format.");
            }
            // A missing "fields" key gives null and no field inputs are added; a "fields" value
            // that is not an array makes this cast throw.
            var fields = (JArray) jsonSchema["fields"];
            if (fields != null)
                foreach (JToken field in fields)
                {
                    // Entries without a "name" are skipped entirely.
                    var name = field["name"];
                    if (name != null)
                    {
                        var inputOption = context.AddInput((String)name);
                        var optional = field["optional"];
                        if (optional != null)
                        {
                            // An entry is optional here only when marked "create" or
                            // "createandupdate"; an entry marked "update" alone stays required for
                            // creation.
                            if ((string) optional == "create" || (string) optional == "createandupdate")
                            {
                                inputOption.NotRequired();
                            }
                        }
                        // A "values" array turns the input into a list browser offering exactly
                        // those items.
                        var item = (JArray) field["values"];
                        if (item != null)
                        {
                            inputOption.WithListBrowser(item.ToList());
                        }
                        // The key must be present and convert to true; a missing key leaves a
                        // plain text input.
                        if (field["isdatefield"] != null && (bool) field["isdatefield"])
                        {
                            inputOption.WithDateTimeBrowser();
                        }
                    }
                }

            // These two outputs are added whatever the file contains.
            context.AddOutput("Issue Id").WithDescription("Unique Id of issue");
            context.AddOutput("Issue Key").WithDescription("Key of the issue");
        }

        protected override void Execute(ExecuteContext context)
        {
            CreateIssueCommand command = new CreateIssueCommand
            {
                Inputs = context.Inputs
            };

            context.Execute(command);
        }

    }
}
