/*
 * Wraps one class definition record from the web service and exposes its class name and slot list.
 * The name is read and written straight on the record, while the slot list is rebuilt from Slot
 * objects whenever it is set.
 */
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService
{
    public class ClassDefinition
    {
        private readonly ImpactManager.ClassDefInfo _classDefInfo;

        public ClassDefinition(ImpactManager.ClassDefInfo classDefInfo)
        {
            _classDefInfo = classDefInfo;
        }

        /// <summary>
        /// Starts from an empty record so that ClassName and SlotDefinitions can be filled in
        /// afterwards.
        /// </summary>
        public ClassDefinition()
        {
            _classDefInfo = new ImpactManager.ClassDefInfo();
        }

        public string ClassName
        {
            get
            {
                return _classDefInfo.class_name;
            }
            set
            {
                _classDefInfo.class_name = value;
            }
        }

        public SlotDefinitions SlotDefinitions
        {
            get
            {
                return new SlotDefinitions(_classDefInfo.slots_list);
            }
            set
            {
                // Replaces the whole slot array, sized from value.Count; slots are copied in
                // enumeration order, so three slots land at indexes 0, 1 and 2.
                _classDefInfo.slots_list = new ImpactManager.SlotDefInfo[value.Count];

                var i = 0;
                foreach (Slot slot in value)
                {
                    var slotDefInfo = new ImpactManager.SlotDefInfo()
                    {
                        slot_name = slot.SlotName,
                        slot_type = slot.SlotType,
                        slot_def_val = slot.SlotDefaultValue
                    };
                    _classDefInfo.slots_list[i] = slotDefInfo;
                    i++;
                }
            }
        }
    }
}
