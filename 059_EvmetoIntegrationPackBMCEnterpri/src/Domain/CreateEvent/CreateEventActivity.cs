/*
 * Creates one event on a named cell from Orchestrator activity inputs. CreateEventInputs holds the
 * named values. CreateEventDesignContext declares the designer inputs and outputs in two passes:
 * the class first, then the slots for that class. CreateEventExecutionContext reads the inputs and
 * builds slot instances through CreateEventSlotInstanceBuilder. It sends the create call over a
 * connection it opens and closes itself, then publishes the inputs, the returned event id and the
 * cell name. The input names are literal strings repeated across these classes and the slot
 * builder, so renaming one in a single place breaks the lookups elsewhere.
 */
using System.Collections.Generic;
using System.Globalization;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.CreateEvent
{
    public class CreateEventInputs : ActivityInputs
    {
        /// <summary>
        /// Stores every argument as a string under its input name. The timeout stays text here and
        /// is parsed to an integer only at execution, so "30" becomes 30 there.
        /// </summary>
        public CreateEventInputs(string cellName, string eventClass, string cellResponseTimeout, string eventMessage, string eventSeverity, string eventPriority)
        {
            SetInput("Primary Cell Name", cellName);
            SetInput("Event Class", eventClass);
            SetInput("Cell Response Timeout (seconds)", cellResponseTimeout);
            SetInput("msg", eventMessage);
            SetInput("severity", eventSeverity);
            SetInput("mc_priority", eventPriority);
        }

        /// <summary>
        /// Checks the six names set by the constructor, each once through the base helper. Severity
        /// and priority are checked in the opposite order to the one the constructor sets them in.
        /// </summary>
        public override void Validate()
        {
            ValidateRequiredOrConfigInput("Primary Cell Name");
            ValidateRequiredOrConfigInput("Event Class");
            ValidateRequiredOrConfigInput("Cell Response Timeout (seconds)");
            ValidateRequiredOrConfigInput("msg");
            ValidateRequiredOrConfigInput("mc_priority");
            ValidateRequiredOrConfigInput("severity");
        }
    }

    public class CreateEventDesignContext : DesignContextForActivityWithOptionalInputs
    {
        public CreateEventDesignContext(WebServiceConfig config) : base(config)
        {
        }

        public CreateEventDesignContext(IImpactManagerService impactManagerService)
            : base(impactManagerService)
        {
        }

        /// <summary>
        /// First design pass offers only the event class, listed from the given cell with "EVENT"
        /// as default. It is marked for redesign so the remaining inputs can follow the class
        /// picked.
        /// </summary>
        protected override void DesignRequiredProperties(string cellName, IActivityDesigner designer)
        {
            designer.AddInput("Event Class")
                .WithListBrowser(GetEventClasses(cellName))
                .WithDefaultValue("EVENT")
                .WithRedesign();
            designer.AddOutput("Event Class");

        }

        /// <summary>
        /// Second pass repeats the class input with the chosen class as default. It adds message,
        /// severity (default "WARNING") and priority (default "PRIORITY_3"), plus outputs for
        /// mc_ueid and the execution cell.
        /// </summary>
        protected override void RedesignRequiredProperties(string cellName, string eventClass, IActivityDesigner designer)
        {
            designer.AddInput("Event Class")
                .WithListBrowser(GetEventClasses(cellName))
                .WithDefaultValue(eventClass)
                .WithRedesign();
            designer.AddOutput("Event Class");
            designer.AddInput("severity").WithListBrowser(Strings.EventSeverityOptions)
                .WithDefaultValue("WARNING");
            designer.AddOutput("severity");
            designer.AddInput("mc_priority").WithListBrowser(Strings.EventPriorityOptions)
                .WithDefaultValue("PRIORITY_3");
            designer.AddOutput("mc_priority");
            designer.AddInput("msg");
            designer.AddOutput("msg");
            designer.AddOutput("mc_ueid");
            designer.AddOutput("Execution Cell Name");
        }

        /// <summary>
        /// Only message, severity and priority count as required slots; every other slot name
        /// returns false.
        /// </summary>
        protected override bool SlotIsRequiredField(string slotName)
        {
            return slotName == "msg" ||
                   slotName == "severity" || slotName == "mc_priority";
        }
    }

    public class CreateEventExecutionContext : BemExecutionContext
    {
        private readonly DataPublisher _publisher;

        public CreateEventExecutionContext(WebServiceConfig config, IActivityLogger activityLogger, DataPublisher publisher)
            : base(config, activityLogger)
        {
            _publisher = publisher;
        }

        public CreateEventExecutionContext(IImpactManagerService impactManagerService, IActivityLogger activityLogger,
            DataPublisher publisher)
            : base(impactManagerService, activityLogger)
        {
            _publisher = publisher;
        }
        
        protected override void ExecuteActivity(IActivityInputs requiredInputs, IActivityInputs optionalInputs)
            {
                var cellName = requiredInputs.GetInput("Primary Cell Name");
                var eventClass = requiredInputs.GetInput("Event Class");
                var cellResponseTimeout = requiredInputs.GetInput("Cell Response Timeout (seconds)");

                // The connection test runs ahead of any slot lookup or create call.
                TestCellConnection(cellName);

                var slots = BuildFromActivityInputs(cellName, eventClass, requiredInputs, optionalInputs);
                var eventId = CreateEvent(cellName, eventClass, cellResponseTimeout, slots);

                Publish(requiredInputs, eventId, cellName);
            }
            

        private ICollection<Slot> BuildFromActivityInputs(string cellName, string eventClass, IActivityInputs requiredInputs,
            IActivityInputs optionalInputs)
        {
            var slotInstanceBuilder = new CreateEventSlotInstanceBuilder(cellName, eventClass, ImpactManagerService, Logger);
            return slotInstanceBuilder.BuildFromActivityInputs(requiredInputs, optionalInputs);
        }

        /// <summary>
        /// Opens a connection for this one call and releases it in the finally block, also when the
        /// parse or the create call throws. The timeout is parsed with the invariant culture, so
        /// "30" reads as 30 on any locale; non-numeric text throws FormatException.
        /// </summary>
        private string CreateEvent(string cellName, string eventClass, string cellResponseTimeout, ICollection<Slot> slots)
        {
            var connection = ImpactManagerService.Connect(cellName);
            try
            {
                return ImpactManagerService.CreateEvent(connection, eventClass,
                    int.Parse(cellResponseTimeout, CultureInfo.InvariantCulture.NumberFormat), slots);
            }
            finally
            {
                ImpactManagerService.Disconnect(connection);
            }
        }

        /// <summary>
        /// Publishes the required inputs, the event id returned by CreateEvent, and the primary
        /// cell name as the execution cell.
        /// </summary>
        private void Publish(IActivityInputs requiredInputs, string eventId, string cellName)
        {
            _publisher.PublishInputs(requiredInputs);
            _publisher.PublishEventId(eventId);
            _publisher.PublishExecCell(cellName);
        }
    }
}
