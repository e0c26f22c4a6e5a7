/*
 * Converts a collection of slot instances into a web-service Event with one NameValue per slot, in
 * the order the collection enumerates them. BuildEvent sizes the array from the collection count
 * and fills it through BuildNameValue. BuildNameValue uses the Slot.Type predicates to pick a wire
 * DataType from the slot's type string, then parses the string value to match. List-typed values
 * must first pass CheckListFormat; they are then split on Slot.ListSeparator and converted by the
 * array helpers. A failure on any slot surfaces as a DomainException, so no partly built event is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Domain;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Helpers;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService.ImpactManager;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService
{
	public sealed class EventFactory
	{
		/// <summary>
		/// Private, so the class cannot be instantiated and is used only through its static
		/// members.
		/// </summary>
		private EventFactory()
		{
			
		}
		public static Event BuildEvent(ICollection<Slot> inputSlots)
		{
			// The array is sized from Count before enumeration, so the collection must yield
			// exactly Count items; a null collection throws here before any slot is read.
			Event impactEvent = new Event { NameValue_element = new NameValue[inputSlots.Count] };

		    int index = 0;
            foreach (Slot slot in inputSlots)
            {
                // A DomainException from any one slot propagates out of the loop, discarding the
                // partly filled event.
                impactEvent.NameValue_element[index] = BuildNameValue(slot);
                index++;
            }

			return impactEvent;
		}

		private static NameValue BuildNameValue(Slot slot)
		{
			// value_typeSpecified tells the generated serializer to emit value_type; without it
			// the type field would be left out of the message.
			NameValue namevalue = new NameValue { name = slot.SlotName, value_typeSpecified = true  };

			try
			{
				// Enum types are tested first, and IsEnumSlotType also accepts any type name
				// outside the string, number and list families, so an unrecognised scalar type
				// such as "FOO" is sent as a STRING with its raw value.
				if (Slot.Type.IsEnumSlotType(slot.SlotType))
				{
				    namevalue.value_type = DataType.STRING;
				    namevalue.value = new value { Item = slot.SlotValue };
				}
				else if (Slot.Type.IsStringSlotType(slot.SlotType))
				{
				    namevalue.value_type = DataType.STRING;
				    namevalue.value = new value { Item = slot.SlotValue };
				}
				else if (Slot.Type.IsIntegerSlotType(slot.SlotType))
				{
				    namevalue.value_type = DataType.INT;
				    // A value with a fraction, such as "2.5", or one outside the Int32 range
				    // throws here and is wrapped by the catch below.
				    namevalue.value = new value { Item = int.Parse(slot.SlotValue, CultureInfo.InvariantCulture.NumberFormat) };
				}
				else if (Slot.Type.IsRealSlotType(slot.SlotType))
				{
				    namevalue.value_type = DataType.DOUBLE;
				    namevalue.value = new value { Item = double.Parse(slot.SlotValue, CultureInfo.InvariantCulture.NumberFormat) };
				}
				else if (Slot.Type.IsStringListSlotType(slot.SlotType) || Slot.Type.IsEnumListSlotType(slot.SlotType))
				{
					// If the stripped text is "a,b", the array becomes {"a","b"}; Split does not
					// trim, so "a, b" yields " b" as the second element.
					CheckListFormat(slot);

					namevalue.value_type = DataType.STRING_ARRAY;
					namevalue.value = new value
					{
						Item =
							new ArrayOf_String
							{
								string_element = ListValueUtils.StripDelimiters(slot.SlotValue).Split(Slot.ListSeparator)
							}
					};
				}
				else if (Slot.Type.IsIntegerListSlotType(slot.SlotType))
				{
					// Each element goes through int.Parse, so an empty element, as in stripped
					// text "1,,2", throws and aborts the whole event.
					CheckListFormat(slot);
				    namevalue.value_type = DataType.INT_ARRAY;
					namevalue.value = new value
					{
						Item =
							new ArrayOf_Int
							{
								int_element = IntArrayFromStringArray(ListValueUtils.StripDelimiters(slot.SlotValue).Split(Slot.ListSeparator))
							}
					};
				}
				else if (Slot.Type.IsRealListSlotType(slot.SlotType))
				{
					CheckListFormat(slot);

				    namevalue.value_type = DataType.DOUBLE_ARRAY;
					namevalue.value = new value
					{
						Item =
							new ArrayOf_Double
							{
								double_element =
									DoubleArrayFromStringArray(ListValueUtils.StripDelimiters(slot.SlotValue)
									                           	.Split(Slot.ListSeparator))
							}
					};
				}
				else
				{
					throw new DomainException(string.Format(CultureInfo.InstalledUICulture, "Invalid slot type {0}.", slot.SlotType));
				}
			}
			catch (Exception ex)
			{
				// Every exception raised in the branches above, including the DomainExceptions
				// thrown there, is rewrapped with the slot's ToString text and the inner message,
				// and the original is kept as InnerException.
				throw new DomainException(
					string.Format(CultureInfo.InvariantCulture, "Invalid event slot value for {0}. {1}.", slot, ex.Message), ex);
			}

			return namevalue;
		}

	    private static void CheckListFormat(Slot slot)
	    {
	        // ListValueUtils decides what counts as a list; the error text tells the caller that
	        // list values must be enclosed in [].
	        if (!ListValueUtils.IsList(slot.SlotValue))
	        {
	            throw new DomainException(string.Format(CultureInfo.InvariantCulture, "Value {0} for slot {1} is not in a valid format.  Values for list type slots must be enclosed with [].",
	                                                    slot.SlotValue, slot.SlotName));
	        }
	    }

		private static int[] IntArrayFromStringArray(string[] stringArray)
		{
			// No format provider is passed, unlike in DoubleArrayFromStringArray, so parsing
			// follows the current thread culture.
			return Array.ConvertAll(stringArray, int.Parse);
		}

		private static double[] DoubleArrayFromStringArray(string[] stringArray)
		{
			return Array.ConvertAll(stringArray, item => double.Parse(item, CultureInfo.InvariantCulture.NumberFormat));
		}
	}
}
