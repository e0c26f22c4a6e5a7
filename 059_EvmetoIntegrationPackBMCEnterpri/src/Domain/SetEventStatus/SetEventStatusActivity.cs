/*
 * Sets the status of an existing event by reusing the update-event flow. SetEventStatusInputs adds
 * a status to the update inputs. The design context offers the event id, a status list defaulting
 * to "OPEN" and an optional owner. SetEventStatusExecutionContext copies the status into the
 * optional inputs and then hands over to UpdateEventExecutionContext, which checks the event
 * exists, builds slots and sends the update.
 */
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.UpdateEvent;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.SetEventStatus
{
    public class SetEventStatusInputs : UpdateEventInputs
    {
        public SetEventStatusInputs(string eventStatus, string eventId, string cellName, string eventClass,
            string cellResponseTimeout, string queryTimeout)
            : base(eventId, cellName, eventClass, cellResponseTimeout, queryTimeout)
        {
            SetInput("status", eventStatus);
        }

        /// <summary>
        /// Runs the five update-input checks first, then checks the status.
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            ValidateRequiredOrConfigInput("status");
        }
    }

    public sealed class SetEventStatusDesignContext : DesignContextForActivityWithOptionalInputs
    {
        public SetEventStatusDesignContext(WebServiceConfig config) : base(config)
        {
        }

        public SetEventStatusDesignContext(IImpactManagerService impactManagerService) : base(impactManagerService)
        {
        }

        protected override void DesignRequiredProperties(string cellName, IActivityDesigner designer)
        {
            designer.AddInput("Event Class")
                .WithListBrowser(GetEventClasses(cellName))
                .WithDefaultValue("EVENT")
                .WithRedesign();
            designer.AddOutput("Event Class");
        }

        protected override void RedesignRequiredProperties(string cellName, string eventClass,
            IActivityDesigner designer)
        {
            designer.AddInput("Event Class")
                .WithListBrowser(GetEventClasses(cellName))
                .WithDefaultValue(eventClass)
                .WithRedesign();
            designer.AddOutput("Event Class");
            designer.AddInput("mc_ueid");
            designer.AddOutput("mc_ueid");
            designer.AddInput("status")
                .WithListBrowser(Strings.StatusOptions)
                .WithDefaultValue("OPEN");
            designer.AddOutput("status");
            designer.AddOutput("Execution Cell Name");
        }

        /// <summary>
        /// Offers mc_owner as the only optional slot, through the base helper.
        /// </summary>
        protected override void RedesignOptionalProperties(string cellName, string eventClass, IActivityDesigner designer)
        {
            AddOptionalProperty("mc_owner", designer);
        }

        /// <summary>
        /// This context flags no slot as required, mc_ueid and status included.
        /// </summary>
        protected override bool SlotIsRequiredField(string slotName)
        {
            return false;
        }
    }

    public class SetEventStatusExecutionContext : UpdateEventExecutionContext
    {
        public SetEventStatusExecutionContext(WebServiceConfig config, IActivityLogger activityLogger, DataPublisher publisher)
            : base(config, activityLogger, publisher)
        {
        }

        public SetEventStatusExecutionContext(IImpactManagerService impactManagerService, IActivityLogger activityLogger,
            DataPublisher publisher)
            : base(impactManagerService, activityLogger, publisher)
        {
        }

        /// <summary>
        /// Status is a required input here but is copied into the optional inputs, the set the
        /// update slot builder receives as its second argument. The update slot builder itself adds
        /// only mc_ueid from the required inputs, so without this copy the status would not reach
        /// the update. The copy must happen before base.ExecuteActivity.
        /// </summary>
        protected override void ExecuteActivity(IActivityInputs requiredInputs, IActivityInputs optionalInputs)
        {
            optionalInputs.SetInput("status",
                requiredInputs.GetInput("status"));

            base.ExecuteActivity(requiredInputs, optionalInputs);
        }
    }
}
