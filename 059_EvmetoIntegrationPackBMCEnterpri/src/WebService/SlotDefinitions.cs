using System.Collections;
using System.Collections.Generic;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Helpers;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService.ImpactManager;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService
{
	/// <summary>
	/// Enumeratable class representing a set of <see cref="Slot"/> definitions.
	/// </summary>
	public class SlotDefinitions : IEnumerable<Slot>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="slotDefInfo">Underlying Web Service slot definition collection</param>
		public SlotDefinitions(SlotDefInfo[] slotDefInfo)
		{
			// Keeps the array as given, not a copy, so later changes to it show through this
			// wrapper.
			_slotDefInfo = slotDefInfo;
		}

		/// <summary>
		/// Constructor.  Instantiates a Web Service SlotDefinition collection.
		/// </summary>
		/// <param name="count">Size of collection to instantiate.</param>
		public SlotDefinitions(int count)
		{
			// Entries start out null until the indexer setter fills them, and the getter, FindSlot
			// and enumeration throw on a null entry.
			_slotDefInfo = new SlotDefInfo[count];
		}

		/// <summary>
		/// Returns the number of slot definitions in this collection.
		/// </summary>
		public int Count
		{
			get { return _slotDefInfo.Length; }
		}

		/// <summary>
		/// Getter and setter for a given index.
		/// </summary>
		/// <param name="index">Array index</param>
		/// <returns>Slot at given index</returns>
		public Slot this[int index]
		{
			get
			{
				SlotDefInfo info = _slotDefInfo[index];

				// A default value shaped like a list turns a scalar type into its list form, so
				// building the event splits the value instead of parsing it as a scalar.
				string type = ListValueUtils.IsList(info.slot_def_val) ? SwitchToListType(info.slot_type) : info.slot_type;

				return Slot.NewSlotDefinition(info.slot_name, type, info.slot_def_val);
			}

			set
			{
				// Writes the type as it stands, so a type that the getter widened to a list form
				// is stored in that form.
				SlotDefInfo info = new SlotDefInfo
				{
					slot_name = value.SlotName,
					slot_type = value.SlotType,
					slot_def_val = value.SlotDefaultValue
				};

				_slotDefInfo[index] = info;
			}

		}

		#region IEnumerable implementation

		IEnumerator<Slot> IEnumerable<Slot>.GetEnumerator()
		{
			return new SlotEnumerator(this);
		}

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>An <see cref="IEnumerator"/> object that can be used to iterate through the collection.</returns>
		public IEnumerator GetEnumerator()
		{
			return new SlotEnumerator(this);
		}

		#endregion

		/// <summary>
		/// Searches for a <see cref="Slot"/> with a given name.
		/// </summary>
		/// <param name="name">The name of the <see cref="Slot"/> to find.</param>
		/// <returns>The <see cref="Slot"/> if it is found, or null if it couldn't be found.</returns>
		public Slot FindSlot(string name)
		{
			// Returns the first match only; a duplicate name further on is never seen.
			foreach (SlotDefInfo slotDefInfo in _slotDefInfo)
			{
				if (slotDefInfo.slot_name == name)
				{
				    string type = ListValueUtils.IsList(slotDefInfo.slot_def_val) ? SwitchToListType(slotDefInfo.slot_type) : slotDefInfo.slot_type;

					return Slot.NewSlotDefinition(slotDefInfo.slot_name, type, slotDefInfo.slot_def_val);
				}
			}

			return null;
		}

	    /// <summary>
	    /// Only the four mixed-case scalar names are mapped; any other name, including upper-case
	    /// ones, comes back unchanged.
	    /// </summary>
	    private static string SwitchToListType(string type)
	    {
	        switch (type)
	        {
                case Slot.Type.String:
                    return Slot.Type.StringList;
                case Slot.Type.Enumeration:
                    return Slot.Type.LIST_OF_ENUMERATION;
                case Slot.Type.Integer:
                    return Slot.Type.IntegerList;
               case Slot.Type.Real:
                    return Slot.Type.RealList;
                default:
                    return type;
	        }
	    }

		private readonly SlotDefInfo[] _slotDefInfo;
	}
}
