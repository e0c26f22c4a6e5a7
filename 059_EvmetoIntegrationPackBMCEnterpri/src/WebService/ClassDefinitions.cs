/*
 * Holds an array of class definition records and presents them as ClassDefinition objects. The
 * indexer, Find and the enumerator all wrap a record only when asked, so each read returns a new
 * wrapper over the stored record.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService
{
    public class ClassDefinitions :
        IEnumerable<ClassDefinition>
    {
        private readonly ImpactManager.ClassDefInfo[] _classDefInfoArray;

        /// <summary>
        /// Creates an array of the given length whose entries stay null until they are set through
        /// the indexer.
        /// </summary>
        public ClassDefinitions(int count)
        {
            _classDefInfoArray = new ImpactManager.ClassDefInfo[count];
        }

        public ClassDefinitions(ImpactManager.ClassDefInfo[] classDefInfo)
        {
            _classDefInfoArray = classDefInfo;
        }

        public int Count
        {
            get
            {
                return _classDefInfoArray.Length;
            }
        }

        public ClassDefinition this[int index]
        {
            get
            {
                return new ClassDefinition(_classDefInfoArray[index]);
            }
            set
            {
                // The setter stores a new record copied from value's name and slots, not the
                // record that value wraps, so later changes to value's name do not reach this
                // array.
                var classDefInfo = new ImpactManager.ClassDefInfo()
                {
                    class_name = value.ClassName,
                    slots_list = new ImpactManager.SlotDefInfo[value.SlotDefinitions.Count]
                };

                var i = 0;
                foreach (Slot slot in value.SlotDefinitions)
                {
                    var slotDefInfo = new ImpactManager.SlotDefInfo()
                    {
                        slot_name = slot.SlotName,
                        slot_type = slot.SlotType,
                        slot_def_val = slot.SlotDefaultValue
                    };
                    classDefInfo.slots_list[i] = slotDefInfo;
                    i++;
                }

                _classDefInfoArray[index] = classDefInfo;
            }
        }

        /// <summary>
        /// Searches the records in order and returns the first whose name equals className exactly,
        /// with case counted; returns null when none matches.
        /// </summary>
        public ClassDefinition Find(string className)
        {
            for (var i = 0; i < Count; i++)
            {
                var classDefInfo = _classDefInfoArray[i];
                if (classDefInfo.class_name == className)
                {
                    return new ClassDefinition(classDefInfo);
                }
            }

            return null;
        }

        /// <summary>
        /// Both enumerator methods return a new enumerator on each call, so separate loops do not
        /// share a position.
        /// </summary>
        IEnumerator<ClassDefinition> IEnumerable<ClassDefinition>.GetEnumerator()
        {
            return new ClassDefinitionEnumerator(this);
        }

        public IEnumerator GetEnumerator()
        {
            return new ClassDefinitionEnumerator(this);
        }
    }
}
