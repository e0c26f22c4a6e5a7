/*
 * Builds a work-item creation activity whose extra inputs come from a JSON configuration file, not
 * from the server's field list. DoDesign declares fixed collection, project and work item type
 * inputs. It then reads the file named by CustomConfigFile and adds one input for each named entry
 * in the file's fields array. DoValidate checks the fixed inputs, fetches the work item type's
 * fields through the TFS client, and validates only those other inputs whose name matches a
 * required server field. DoExecute passes the three fixed values into the context chain that
 * creates the work item and publishes it.
 */
using System;
using System.Linq;
using System.IO;
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Newtonsoft.Json.Linq;
using Microsoft.TeamFoundation.WorkItemTracking.Client;

namespace Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands
{
    public class CreateWorkItemCustomCommand : CommandBase
    {
        /// <summary>
        /// Path of the JSON configuration file read by DoDesign, so it has to be set before design
        /// runs.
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

            // Design cannot go on without the configuration file, so a missing path stops it with
            // a message that names the file.
            if (!File.Exists(CustomConfigFile))
            {
                throw new ApplicationException("Configuration file: " + CustomConfigFile + " not found. Verify your settings are correct in the options menu.");
            }

            string jsonInput = File.ReadAllText(CustomConfigFile);
            JObject jObject = null;
            // Any parse failure is replaced by an ApplicationException that names the file, and
            // the original exception is discarded.
            try
            {
                jObject = JObject.Parse(jsonInput);
            }
            catch (Exception)
            {
                throw new ApplicationException("Unable to parse Configuration file: " + CustomConfigFile + ". Verify your configuration file is in the proper format.");
            }
            // If the fields key is absent, the indexer yields null and the cast keeps it null, so
            // only the fixed inputs are declared. A fields value that is not an array makes the
            // cast throw.
            JArray jFields = (JArray)jObject["fields"];

            if (jFields != null)
            {
                foreach (var jField in jFields)
                {
                    JToken jName = jField["name"];
                    if (jName != null)
                    {
                        // Entries without a name are skipped. For example,
                        // {"name":"Priority","optional":"create","values":[1,2,3]} becomes an
                        // optional Priority input with a list browser offering 1, 2 and 3.
                        IActivityInputContext input = context.WithInput((string)jName);
                        JToken jOptional = jField["optional"];
                        if (jOptional != null)
                        {
                            // Only create and createandupdate make the input optional for this
                            // command. The value update, or any other value, leaves the input
                            // required.
                            if ((string)jOptional == "create" || (string)jOptional == "createandupdate")
                            {
                                input.NotRequired();
                            }
                        }
                        JArray jValues = (JArray)jField["values"];
                        if (jValues != null)
                        {
                            input.WithListBrowser(jValues.ToList<object>());
                        }
                        // When present, isdatefield must convert to a boolean; true adds a
                        // date-time browser to the input.
                        JToken jIsDate = jField["isdatefield"];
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

            context.WithCollection(collection)
                   .WithProject(project)
                   .WithWorkItemType(workItemType)
                   .CreateWorkItemAndPublish();
        }

        protected override void DoValidate(IExecuteContext context)
        {
            ValidateProperty(context, Constants.Inputs.Collection);
            ValidateProperty(context, Constants.Inputs.Project);
            ValidateProperty(context, Constants.Inputs.WorkItemType);
            string collection = context[Constants.Inputs.Collection].AsString();
            string project = context[Constants.Inputs.Project].AsString();
            string workItemType = context[Constants.Inputs.WorkItemType].AsString();

            FieldCollection fieldCollection = context.TfsClient.GetWorkItemFieldCollection(collection, project, workItemType);

            // The fixed inputs, the configuration file path and the connection settings are
            // skipped, so only the custom inputs are compared with the work item type's fields.
            foreach (var currentInput in context.Inputs)
            {
                if (currentInput.Key == Constants.Inputs.Collection ||
                    currentInput.Key == Constants.Inputs.Project ||
                    currentInput.Key == Constants.Inputs.WorkItemType ||
                    currentInput.Key == Constants.CommonInputs.CustomConfigFile ||
                    currentInput.Key == "Server URL" ||
                    currentInput.Key == Constants.CommonInputs.UserName ||
                    currentInput.Key == Constants.CommonInputs.Password)
                    continue;

                string currentInputName = currentInput.Key;
                // The match is by exact field name. SingleOrDefault yields null when no field has
                // this name, so such inputs are never validated, and it throws if two fields share
                // the name.
                Field requiredField = fieldCollection.Cast<Field>()
                                                     .Where(workItemField => workItemField.Name == currentInputName)
                                                     .SingleOrDefault();

                if (requiredField != null && requiredField.IsRequired)
                {
                    ValidateProperty(context, currentInput.Key);
                }
            }
        }
    }
}
