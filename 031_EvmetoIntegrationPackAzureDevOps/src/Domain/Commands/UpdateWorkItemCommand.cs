/*
 * Builds and runs the Update Work Item activity with the same stepwise design as creation.
 * Collection, Project and Work Item Type are added in turn, each change resets the dependent
 * input, and design returns early while any of them is empty. Once all three are set, it adds the
 * Work Item Id, the optional area and iteration paths, and the update field inputs. Execution
 * passes the id into the collection chain before updating and publishing.
 */
using System;
using Evmeto.IntegrationPack.Azure.DevOps.Common;
using Evmeto.IntegrationPack.Azure.DevOps.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Azure.DevOps.Domain.Commands
{
    public class UpdateWorkItemCommand : CommandBase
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

            if (context.IsChanged("Collection"))
            {
                context.Reset("Project");
            }

            context.WithInput("Project")
                .WithProjectBrowser(collectionName)
                .WithRedesign();
            var projectName = context["Project"].AsString();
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

            // The id is read as a string and handed to WithWorkItemId unparsed at run time.
            context.WithInput("Work Item Id")
                .WithRedesign();

            context.WithInput("Area Path")
                .NotRequired()
                .WithAreaPathBrowser(collectionName, projectName)
                .NotRequired();

            context.WithInput("Iteration Path")
                .NotRequired()
                .WithIterationPathBrowser(collectionName, projectName)
                .NotRequired();

            // WithInputsForUpdate, not the create variant, supplies the field inputs; the Work
            // Item Id input is already declared above.
            context
                .WithCollection(collectionName)
                .WithProject(projectName)
                .WithWorkItemType(workItemName)
                .WithInputsForUpdate();
        }

        protected override void DoExecute(IExecuteContext context)
        {
            var collectionName = context["Collection"].AsString();
            var projectName = context["Project"].AsString();
            var workItemName = context["Work Item Type"].AsString();
            var workItemId = context["Work Item Id"].AsString();

            context.WithCollection(collectionName)
                .WithProject(projectName)
                .WithWorkItemType(workItemName)
                .WithWorkItemId(workItemId)
                .UpdateWorkItemAndPublish();
        }

        /// <summary>
        /// Unlike creation, validation checks only the four selectors and does not look up the
        /// type's required fields.
        /// </summary>
        protected override void DoValidate(IExecuteContext context)
        {
            ValidateProperty(context, "Collection");
            ValidateProperty(context, "Project");
            ValidateProperty(context, "Work Item Type");
            ValidateProperty(context, "Work Item Id");
        }
    }
}
