using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService.ImpactManager;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService
{
    /// <summary>
    /// Read-only view over one event's name/value pairs as returned by the web service.
    /// </summary>
    public class BemEvent
    {
        private readonly NameValue[] _nameValues;
        private string _eventUpdateId;
        private long _dateModification;

        public BemEvent(NameValue[] nameValues)
        {
            _nameValues = nameValues;
        }

        public IDictionary ToDictionary(SlotDefinitions slotDefs)
        {
            // Populating the full slot dictionary means that the results will contain
            // all the slots specified in the event class definition, even if they aren't
            // returned by the web service. This allows us to exactly reproduce the class,
            // and fiddle with the dictionary all we like, BEM won't complain about not
            // knowing what they are.
            var slotDictionary = new Dictionary<string, object>
                                     {
                                         {"ClassName", ""}
                                     };

            // Add throws ArgumentException if a slot is named "ClassName" or appears twice in the
            // definition.
            foreach (Slot slotDef in slotDefs)
            {
                slotDictionary.Add(slotDef.SlotName, "");
            }

            // Fill in the returned values of the slots known to the class definition
            foreach (var nameValue in _nameValues)
            {
                // Slots not in the class definition are dropped from the result.
                if (! slotDictionary.ContainsKey(nameValue.name))
                {
                    continue;
                }

                if (nameValue.value.Item is ArrayOf_String)
                {
                    var stringValues = (nameValue.value.Item as ArrayOf_String).string_element;
                    // A null string list leaves the slot as "". A list of "a" and "b" becomes
                    // "[a,b]". Values containing commas can't be told apart after joining.
                    if (stringValues != null)
                    {
                        var resultString = string.Format(CultureInfo.InvariantCulture, "[{0}]", string.Join(','.ToString(CultureInfo.InvariantCulture), stringValues));
                        slotDictionary[nameValue.name] = resultString;
                    }
                }
                else
                {
                    slotDictionary[nameValue.name] = nameValue.value.Item;
                }
            }

            return slotDictionary;
        }

        public NameValue[] NameValues
        {
            get
            {
                // Returns a copy of the array, so callers can't reorder or replace entries; the
                // NameValue objects themselves are shared.
                var nameValues = new NameValue[_nameValues.Length];
                _nameValues.CopyTo(nameValues, 0);
                return nameValues;
            }
        }

        public string EventUpdateId
        {
            get
            {
                // The value is cached after the first find. If no mc_ueid pair exists, it stays
                // null and the search runs again on each call. If several exist, the last one
                // wins.
                if (_eventUpdateId != null)
                {
                    return _eventUpdateId;
                }

                foreach (var nameValue in _nameValues)
                {
                    if (nameValue.name == @"mc_ueid")
                    {
                        _eventUpdateId = nameValue.value.Item.ToString();
                    }
                }

                return _eventUpdateId;
            }
        }

        public long DateModification
        {
            get
            {
                // Zero is used as "not yet read", so a real value of 0 is looked up again each
                // time.
                if (_dateModification != 0)
                {
                    return _dateModification;
                }

                foreach (var nameValue in _nameValues)
                {
                    if (nameValue.name == @"mc_date_modification")
                    {
                        // long.Parse uses the current culture and throws on non-numeric text.
                        _dateModification = long.Parse(nameValue.value.Item.ToString());
                    }
                }

                return _dateModification;
            }
        }
    }
}
