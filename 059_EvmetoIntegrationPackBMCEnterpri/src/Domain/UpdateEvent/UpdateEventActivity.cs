/*
 * Updates slots of an existing event on a cell. UpdateEventInputs holds the event id, cell, class
 * and two timeouts, and the design context offers the class first and then mc_ueid.
 * UpdateEventExecutionContext tests the cell and queries for an event with that mc_ueid in the
 * class. It then builds slot instances through UpdateEventSlotInstanceBuilder, sends the update on
 * its own connection, and publishes the inputs and cell name. The set-status activity derives from
 * these classes and feeds its extra slots through the optional inputs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.UpdateEvent
{
    public class UpdateEventInputs : ActivityInputs
    {
        /// <summary>
        /// Both timeouts are kept as strings and parsed with the invariant culture only at
        /// execution.
        /// </summary>
        public UpdateEventInputs(string eventId, string cellName, string eventClass, string cellResponseTimeout,
            string queryTimeout)
        {
            SetInput("mc_ueid", eventId);
            SetInput("Primary Cell Name", cellName);
            SetInput("Event Class", eventClass);
            SetInput("Cell Response Timeout (seconds)", cellResponseTimeout);
            SetInput("Query Timeout (seconds)", queryTimeout);
        }

        public override void Validate()
        {
            ValidateRequiredOrConfigInput("mc_ueid");
            ValidateRequiredOrConfigInput("Primary Cell Name");
            ValidateRequiredOrConfigInput("Event Class");
            ValidateRequiredOrConfigInput("Cell Response Timeout (seconds)");
            ValidateRequiredOrConfigInput("Query Timeout (seconds)");
        }
    }

    public class UpdateEventDesignContext : DesignContextForActivityWithOptionalInputs
    {
        public UpdateEventDesignContext(WebServiceConfig config) : base(config)
        {
        }

        public UpdateEventDesignContext(IImpactManagerService impactManagerService)
            : base(impactManagerService)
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
            designer.AddOutput("Execution Cell Name");
        }

        /// <summary>
        /// Only mc_ueid is flagged as required; every other slot name returns false.
        /// </summary>
        protected override bool SlotIsRequiredField(string slotName)
        {
            return (slotName == "mc_ueid");
        }
    }

    public class UpdateEventExecutionContext : BemExecutionContext
    {
        private readonly DataPublisher _publisher;

        public UpdateEventExecutionContext(WebServiceConfig config, IActivityLogger activityLogger,
            DataPublisher publisher)
            : base(config, activityLogger)
        {
            _publisher = publisher;
        }

        public UpdateEventExecutionContext(IImpactManagerService impactManagerService, IActivityLogger activityLogger,
            DataPublisher publisher)
            : base(impactManagerService, activityLogger)
        {
            _publisher = publisher;
        }

        /// <summary>
        /// The existence check runs before slots are built and the update is sent, so a missing
        /// event throws DomainException and nothing is updated. The query timeout is used only for
        /// that check; the cell response timeout is used for the update.
        /// </summary>
        protected override void ExecuteActivity(IActivityInputs requiredInputs, IActivityInputs optionalInputs)
        {
            var cellName = requiredInputs.GetInput("Primary Cell Name");
            var eventClass = requiredInputs.GetInput("Event Class");

            TestCellConnection(cellName);

            VerifyEventExists(requiredInputs, cellName, eventClass);

            var slots = BuildFromActivityInputs(cellName, eventClass, requiredInputs, optionalInputs);
            UpdateEvent(cellName, eventClass, requiredInputs.GetInput("Cell Response Timeout (seconds)"), slots);

            Publish(requiredInputs, cellName);
        }

        /// <summary>
        /// Queries the class with a single criterion: mc_ueid equal to the given id, typed String.
        /// A null or empty result throws. The format placeholders are out of order, with {2} taking
        /// the class. With id "abc" and class EVENT the message reads: An event of class (or class
        /// derived from) EVENT, with mc_ueid: "abc" does not exist.
        /// </summary>
        private void VerifyEventExists(IActivityInputs requiredInputs, string cellName, string eventClass)
        {
            var builder = new QueryBuilder(eventClass);
            builder.Add(Criteria.EqualTo("mc_ueid", "String", requiredInputs.GetInput("mc_ueid")));
            var events = QueryEvents(cellName, builder.BuildQuery(),
                requiredInputs.GetInput("Query Timeout (seconds)"));

            if (events == null || events.Count == 0)
            {
                throw new DomainException(String.Format(CultureInfo.InvariantCulture,
                    "An event of class (or class derived from) {2}, with {0}: \"{1}\" does not exist", "mc_ueid",
                    requiredInputs.GetInput("mc_ueid"), eventClass));
            }
        }

        /// <summary>
        /// The query timeout is parsed here, so "60" becomes 60; non-numeric text throws
        /// FormatException before the query is sent.
        /// </summary>
        private ICollection<BemEvent> QueryEvents(string cellName, string query, string queryTimeout)
        {
            return ImpactManagerService.QueryEvents(cellName, query,
                Int32.Parse(queryTimeout, CultureInfo.InvariantCulture.NumberFormat));
        }

        private ICollection<Slot> BuildFromActivityInputs(string cellName, string eventClass, IActivityInputs requiredInputs,
            IActivityInputs optionalInputs)
        {
            var slotInstanceBuilder = new UpdateEventSlotInstanceBuilder(cellName, eventClass, ImpactManagerService, Logger);
            return slotInstanceBuilder.BuildFromActivityInputs(requiredInputs, optionalInputs);
        }

        /// <summary>
        /// Same pattern as event creation: connect, update, then disconnect in finally, even when
        /// the parse or the update throws.
        /// </summary>
        private void UpdateEvent(string cellName, string eventClass, string cellResponseTimeout, ICollection<Slot> slots)
        {
            var connection = ImpactManagerService.Connect(cellName);
            try
            {
                ImpactManagerService.UpdateEvent(connection, eventClass,
                    Int32.Parse(cellResponseTimeout, CultureInfo.InvariantCulture.NumberFormat), slots);
            }
            finally
            {
                ImpactManagerService.Disconnect(connection);
            }
        }

        /// <summary>
        /// Publishes only the inputs and the cell, since the update returns no value.
        /// </summary>
        private void Publish(IActivityInputs requiredInputs, string execCell)
        {
            _publisher.PublishInputs(requiredInputs);
            _publisher.PublishExecCell(execCell);
        }
    }
}
