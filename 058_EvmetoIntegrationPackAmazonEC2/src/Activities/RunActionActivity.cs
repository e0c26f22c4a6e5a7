/*
 * Lets a runbook run any EC2 action by picking a category and then an action within it. Design
 * adds the category browser and stops until a category is set. It then adds the action browser
 * and, once an action is chosen, that command's inputs. Execute runs the chosen pair and reports
 * it through the Category and Action outputs.
 */
using System;

using Evmeto.IntegrationPack.Amazon.EC2.Common;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Amazon.EC2.Activities
{
    [Activity("Run EC2 Action", ShowInputs = true, ShowFilters = true)]
    public class RunActionActivity : ActivityBase
    {
        [ActivityOutput("Category", "The category of action that was performed.")]
        public string Category { get; private set; }

        [ActivityOutput("Action", "The name of the action that was performed.")]
        public string Action { get; private set; }

        protected override void Design(IDesignContext designContext)
        {
            designContext.WithInput("Category")
                .WithCategoryBrowser()
                .WithRedesign();

            var category = designContext["Category"].AsString();

            if (string.IsNullOrEmpty(category))
            {
                return;
            }

            // When the category has changed, the action input is reset so that an action picked
            // under the old category is not used with the new one.
            if (designContext.IsChanged("Category"))
            {
                designContext.Reset("Action");
            }

            designContext.WithInput("Action")
                .WithActionBrowser(category)
                .WithRedesign();

            var action = designContext["Action"].AsString();

            if (string.IsNullOrEmpty(action))
            {
                return;
            }

            // The category and action label select which command adds its inputs; an empty label
            // returns early and adds nothing.
            designContext.DesignCommand(category, action);
        }

        protected override void Execute(IExecuteContext context)
        {
            // The outputs are set only after the action runs, so if Execute throws they stay
            // unset.
            context.Execute(context["Category"].AsString(), context["Action"].AsString());

            Category = context["Category"].AsString();
            Action = context["Action"].AsString();
        }
    }
}
