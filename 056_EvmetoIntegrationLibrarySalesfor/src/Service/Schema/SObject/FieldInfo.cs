/*
 * Describes one field of an object schema and maps between its picklist values and display labels.
 * Label lookups fall back to the value when a label is empty. Reverse lookups return their input
 * when nothing matches, so callers get a string back rather than an exception. The reference
 * helpers accept only reference fields that point at exactly one target object.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationLibrary.Salesforce.Extensions;

namespace Evmeto.IntegrationLibrary.Salesforce.Service.Schema.SObject
{
    public class FieldInfo
    {
        public bool Calculated { get; set;}
        public bool Createable { get; set;}
        public bool DefaultedOnCreate { get; set;}
        public bool ExternalId { get; set;}
        public bool Filterable { get; set;}
        public bool NameField { get; set;}
        public bool Nillable { get; set;}

        public string Name { get; set;}
        public string Label { get; set;}
        public List<string> ReferenceTo { get; set;}
        public bool Sortable { get; set;}
        public string Type { get; set;}
        public bool Unique { get; set;}

        public bool Updateable { get; set;}

        public List<PicklistItem> PicklistValues { get; set;}

        public IList<string> GetPicklistLabels()
        {
            if (PicklistValues == null)
            {
                return new List<string>();
            }
            // An item with an empty label shows its value instead; the list is then sorted with
            // the default string comparer, so the order follows the labels, not the source order.
            var ret = PicklistValues.Select(item => item.Label.IsNullOrEmpty() ? item.Value : item.Label).ToList();
            ret.Sort();
            return ret;
        }

        public string GetPicklistLabelDefault()
        {
            if (PicklistValues == null)
            {
                return string.Empty;
            }

            // An item flagged as default wins, and its raw Label is returned without the value
            // fallback used above.
            PicklistItem item = PicklistValues.FirstOrDefault(picklistItem => picklistItem.DefaultValue);
            if (item != null)
            {
                return item.Label;
            }

            // Without a flagged default, the first label in sorted order is used, or null when the
            // list is empty.
            return GetPicklistLabels().FirstOrDefault();
        }

        public string GetPicklistValue(string label)
        {
            PicklistItem item = null;

            if (PicklistValues != null)
            {
                item = PicklistValues.FirstOrDefault(picklistItem => picklistItem.Label == label);
            }

            if (item != null)
            {
                return item.Value;
            }

            // An unknown label, or a field with no picklist, passes through unchanged: the label
            // "Open" with no match returns "Open".
            return label;
        }

        public string GetPicklistLabel(string value)
        {
            PicklistItem item = null;

            if (PicklistValues != null)
            {
                item = PicklistValues.FirstOrDefault(picklistItem => picklistItem.Value == value);
            }

            if (item == null)
            {
                return value;
            }

            return item.Label.IsNullOrEmpty() ? item.Value : item.Label;
        }

        public bool IsIdField()
        {
            // Both the type and the exact name must match, so a field of type id under another
            // name does not count.
            return Type == "id" && Name == "Id";
        }

        public bool IsOptionalOnCreate()
        {
            return Nillable || DefaultedOnCreate;
        }

        public string GetTargetObj()
        {
            if (!IsSupportedRefField())
            {
                return null;
            }

            return ReferenceTo.First();
        }

        public bool IsSupportedRefField()
        {
            return Type == "reference" && ReferenceTo != null && ReferenceTo.Count == 1;
        }
    }
}
