/*
 * Builds and runs the Create Work Item activity. Design declares four fixed outputs, then adds
 * Collection, Project and Work Item Type one at a time, returning as soon as one is empty, so each
 * browser gets names chosen earlier. Area Path, Iteration Path and the type's field inputs are
 * added only when all three are set. Validation requires the three selectors plus any input named
 * like a required field of the chosen type.
 */
using System.Linq;
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Evmeto.IntegrationPack.Azure.DevOps.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands
{
    public class CreateWorkItemCommand : CommandBase
    {
        protected override void DoDesign(IDesignContext context)
        {
            context.WithOutput("Collection");
            context.WithOutput("Project");
            context.WithOutput("Work Item Type");
            context.WithOutput("Work Item Id");

            context.WithInput("Collection")
                .WithCollectionBrowser()
                .WithRedesign();
            var collectionName = context["Collection"].AsString();
            if (collectionName.IsNullOrEmpty())
            {
                return;
            }

            // Clearing Project when Collection changes stops a project name from the old
            // collection being used with the new one. Work Item Type is reset the same way below.
            if (context.IsChanged("Collection"))
            {
                context.Reset("Project");
            }

            context.WithInput("Project")
                .WithProjectBrowser(collectionName)
                .WithRedesign();
            var projectName = context["Project"].AsString();
            // Example: with Collection set and Project empty, the designer shows only the four
            // outputs plus the Collection and Project inputs.
            if (projectName.IsNullOrEmpty())
            {
                return;
            }

            if (context.IsChanged("Project"))
            {
                context.Reset("Work Item Type");
            }

            context.WithInput("Work Item Type")
                .WithWorkItemBrowser(collectionName, projectName)
                .WithRedesign();
            var workItemName = context["Work Item Type"].AsString();
            if (workItemName.IsNullOrEmpty())
            {
                return;
            }

            context.WithInput("Area Path")
                .NotRequired()
                .WithAreaPathBrowser(collectionName, projectName)
                .NotRequired();

            context.WithInput("Iteration Path")
                .NotRequired()
                .WithIterationPathBrowser(collectionName, projectName)
                .NotRequired();

            // The field inputs depend on the chosen type, so they are added last, once all three
            // names are known.
            context.WithCollection(collectionName)
                .WithProject(projectName)
                .WithWorkItemType(workItemName)
                .WithInputsForCreate();
        }

        /// <summary>
        /// Reads the three selectors from the run's inputs, since each run gets a new command and
        /// no design state.
        /// </summary>
        protected override void DoExecute(IExecuteContext context)
        {
            var collectionName = context["Collection"].AsString();
            var projectName = context["Project"].AsString();
            var workItemName = context["Work Item Type"].AsString();

            context.WithCollection(collectionName)
                .WithProject(projectName)
                .WithWorkItemType(workItemName)
                .CreateWorkItemAndPublish();
        }

        protected override void DoValidate(IExecuteContext context)
        {
            ValidateProperty(context, "Collection");
            ValidateProperty(context, "Project");
            ValidateProperty(context, "Work Item Type");
            string collectionName, projectName, workItemName;
            collectionName = context["Collection"].AsString();
            projectName = context["Project"].AsString();
            workItemName = context["Work Item Type"].AsString();
            // Loads the type's fields once, before the loop, so each input is checked against the
            // same collection.
            var workItemFieldCollection = context.TfsClient.GetWorkItemFieldCollection(collectionName, projectName, workItemName);

            foreach (var input in context.Inputs)
            {
                // The three selectors were validated above, so they are skipped here.
                if (input.Key != "Collection" && input.Key != "Project" && input.Key != "Work Item Type")
                {
                    // Inputs with no field of the same name are ignored. If two fields share a
                    // name, SingleOrDefault throws InvalidOperationException.
                    var workItemField = workItemFieldCollection.Cast<Microsoft.TeamFoundation.WorkItemTracking.Client.Field>().Where(field => field.Name == input.Key).SingleOrDefault();
                    if (workItemField != null)
                    {
                        if (workItemField.IsRequired)
                        {
                            ValidateProperty(context, input.Key);
                        }
                    }
                }
            }
        }
    }
}
