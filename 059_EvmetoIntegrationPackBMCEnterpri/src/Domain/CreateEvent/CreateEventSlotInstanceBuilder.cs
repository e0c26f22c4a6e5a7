/*
 * Supplies the three required slots for a new event: message as a String, and severity and
 * priority as Enumeration values. Each is taken unchanged from the activity input of the same
 * name, so these names must match the ones CreateEventInputs sets.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.CreateEvent
{
    public class CreateEventSlotInstanceBuilder : EventSlotInstanceBuilder
    {
        public CreateEventSlotInstanceBuilder(string cellName, string eventClass, IImpactManagerService imService,
            IActivityLogger logger)
            : base(cellName, eventClass, imService, logger)
        {
        }

        protected override void AddRequiredInputs(IActivityInputs inputs, ICollection<Slot> eventInstanceSlots)
        {
            eventInstanceSlots.Add(Slot.NewSlotInstance("msg", "String", inputs.GetInput("msg")));
            eventInstanceSlots.Add(Slot.NewSlotInstance("severity", "Enumeration", inputs.GetInput("severity")));
            eventInstanceSlots.Add(Slot.NewSlotInstance("mc_priority", "Enumeration", inputs.GetInput("mc_priority")));
        }
    }
}
