/*
 * Gives the update slot builder its only required slot: the event id under mc_ueid as a String,
 * read unchanged from the activity input. Cell, class, service and logger go unchanged to the base
 * builder.
 */
using System.Collections.Generic;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain.UpdateEvent
{
    public class UpdateEventSlotInstanceBuilder : EventSlotInstanceBuilder
    {
        public UpdateEventSlotInstanceBuilder(string cellName, string eventClass, IImpactManagerService imService,
            IActivityLogger logger)
            : base(cellName, eventClass, imService, logger)
        {
        }

        protected override void AddRequiredInputs(IActivityInputs inputs, ICollection<Slot> eventInstanceSlots)
        {
            eventInstanceSlots.Add(Slot.NewSlotInstance("mc_ueid", "String", inputs.GetInput("mc_ueid")));
        }
    }
}
