/*
 * Turns activity inputs into the slot list for a new event instance. Subclasses add the required
 * inputs through AddRequiredInputs. Each optional input is then looked up in the slot definitions
 * for the cell and event class and added with that slot's declared type. Optional inputs that name
 * no known slot are logged as warnings and skipped rather than failing the build. Definitions come
 * through EventSlotDefinitionBuilder, so only the first lookup per cell and class may reach the
 * service.
 */
using System.Collections.Generic;
using System.Globalization;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain
{
    public abstract class EventSlotInstanceBuilder
    {
        protected EventSlotInstanceBuilder(string cellName, string eventClass, WebService.IImpactManagerService imService, Activities.IActivityLogger logger)
        {
            CellName = cellName;
            EventClass = eventClass;
            ImpactManagerService = imService;
            Logger = logger;
        }

        public ICollection<Slot> BuildFromActivityInputs(IActivityInputs requiredInputs, IActivityInputs optionalInputs)
        {
            ICollection<Slot> eventInstanceSlotList = new List<Slot>();
            // Required inputs are added first, so they come before the optional ones in the
            // returned list.
            AddRequiredInputs(requiredInputs, eventInstanceSlotList);
            AddOptionalInputs(optionalInputs, eventInstanceSlotList);
            return eventInstanceSlotList;
        }

        private void AddOptionalInputs(IActivityInputs inputs, ICollection<Slot> eventInstanceSlots)
        {
            // With no optional inputs, the definitions are never fetched, which avoids a cache
            // lookup or service call.
            if (inputs.Count == 0)
            {
                return;
            }

            var slotDefinitionDefs = GetSlotDefinitions();

            foreach (var inputName in inputs.InputNames)
            {
                var inputType = GetSlotType(slotDefinitionDefs, inputName);
                // Covers both an unknown slot name and a definition whose type is empty.
                if (string.IsNullOrEmpty(inputType))
                {
                    LogWarningInvalidSlot(inputName);
                    continue;
                }
                AddOptionalInput(eventInstanceSlots, inputName, inputType, inputs.GetInput(inputName));
            }
        }

        private static string GetSlotType(SlotDefinitions slotDefinitionDefs, string inputName)
        {
            var slotDef = slotDefinitionDefs.FindSlot(inputName);
            if (slotDef == null)
                return null;
            else
                return slotDef.SlotType;
        }

        private static void AddOptionalInput(ICollection<Slot> eventInstanceSlots, string inputName, string inputType,
                                      string inputValue)
        {
            eventInstanceSlots.Add(Slot.NewSlotInstance(inputName, inputType, inputValue));
        }

        private SlotDefinitions GetSlotDefinitions()
        {
            var bldr = new EventSlotDefinitionBuilder(ImpactManagerService);
            return bldr.BuildSlotDefinitions(CellName, EventClass);
        }

        protected abstract void AddRequiredInputs(IActivityInputs inputs, ICollection<Slot> eventInstanceSlots);

        private void LogWarningInvalidSlot(string inputName)
        {
            Logger.LogWarning(string.Format(CultureInfo.InvariantCulture,
                                                   "Input '{0}' is not a valid slot in event {1}", inputName,
                                                   EventClass));
        }

        private string CellName { get; set; }
        private string EventClass { get; set; }
        private IImpactManagerService ImpactManagerService { get; set; }
        private Activities.IActivityLogger Logger { get; set; }
    }
}
