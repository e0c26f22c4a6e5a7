/*
 * Builds a work-item update activity whose editable fields come from the same kind of JSON
 * configuration file as the custom create activity. DoDesign declares fixed collection, project,
 * work item type and work item id inputs. It then adds one input for each named entry in the
 * file's fields array. DoValidate checks only the four fixed inputs. DoExecute passes those four
 * values into the chain that updates the work item and publishes it.
 */
using System;
using System.Linq;
using System.IO;
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Newtonsoft.Json.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;


namespace Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands
{
    public class UpdateWorkItemCustomCommand : CommandBase
    {
        /// <summary>
        /// Path of the JSON configuration file. DoDesign reads it, so it must be set first.
        /// </summary>
        public string CustomConfigFile { get; set; }

        protected override void DoDesign(IDesignContext context)
        {
            context.WithOutput(Constants.Outputs.Collection);
            context.WithOutput(Constants.Outputs.Project);
            context.WithOutput(Constants.Outputs.WorkItemType);
            context.WithOutput(Constants.Outputs.WorkItemId);

            context.WithInput(Constants.Inputs.Collection);
            context.WithInput(Constants.Inputs.Project);
            context.WithInput(Constants.Inputs.WorkItemType);
            // Unlike the create activity, the target work item's id is a fixed input here, because
            // it names the item to change.
            context.WithInput(Constants.Inputs.WorkItemId);

            if (!File.Exists(CustomConfigFile))
            {
                throw new ApplicationException("Configuration file: " + CustomConfigFile + " not found. Verify your settings are correct in the options menu.");
            }

            string jsonInput = File.ReadAllText(CustomConfigFile);
            JObject jObject = null;
            try
            {
                jObject = JObject.Parse(jsonInput);
            }
            catch (Exception)
            {
                // A file that cannot be parsed as JSON ends design with an ApplicationException
                // that names the path.
                throw new ApplicationException("Unable to parse Configuration file: " + CustomConfigFile + ". Verify your configuration file is in the proper format.");
            }
            // A missing fields key leaves this null, and then only the fixed inputs are declared.
            JArray jFields = (JArray)jObject["fields"];

            if (jFields != null)
            {
                foreach (var jField in jFields)
                {
                    JToken jName = jField["name"];
                    if (jName != null)
                    {
                        IActivityInputContext input = context.WithInput((string)jName);
                        JToken jOptional = jField["optional"];
                        if (jOptional != null)
                        {
                            // Only update and createandupdate make the input optional here. A
                            // field marked create alone stays required for updates, so one
                            // configuration file can treat the two activities differently.
                            if ((string)jOptional == "update" || (string)jOptional == "createandupdate")
                            {
                                input.NotRequired();
                            }
                        }
                        JArray jValues = (JArray)jField["values"];
                        if (jValues != null)
                        {
                            input.WithListBrowser(jValues.ToList<object>());
                        }
                        JToken jIsDate = jField["isdatefield"];
                        // When present, isdatefield must convert to a boolean; true adds a
                        // date-time browser.
                        if (jIsDate != null && (bool)jField["isdatefield"])
                        {
                            input.WithDateTimeBrowser();
                        }
                        
                    }
                }
            }
        }

        protected override void DoExecute(IExecuteContext context)
        {
            string collection = context[Constants.Inputs.Collection].AsString();
            string project = context[Constants.Inputs.Project].AsString();
            string workItemType = context[Constants.Inputs.WorkItemType].AsString();
            string workItemId = context[Constants.Inputs.WorkItemId].AsString();

            context.WithCollection(collection)
                   .WithProject(project)
                   .WithWorkItemType(workItemType)
                   .WithWorkItemId(workItemId)
                   .UpdateWorkItemAndPublish();
        }

        protected override void DoValidate(IExecuteContext context)
        {
            ValidateProperty(context, Constants.Inputs.Collection);
            ValidateProperty(context, Constants.Inputs.Project);
            ValidateProperty(context, Constants.Inputs.WorkItemType);
            ValidateProperty(context, Constants.Inputs.WorkItemId);
        }
    }
}
