/*
 * Static helpers that translate between ServiceNow naming and .NET values. They turn table display
 * strings of the form "label [name]" into system names and back. Field type names, whether
 * internal names or display labels, are mapped to CLR types, and choice-style labels are mapped to
 * the ChoiceStyle enum.
 */
using System;
using System.Globalization;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public static class ServiceNowUtils
    {
        public static string GetTableNameForDisplay(string name, string label)
        {
            // For name "incident" and label "Incident" this gives "Incident [incident]", which
            // GetSystemNameFromDisplayName turns back into the name.
            return string.Format(CultureInfo.InvariantCulture, "{0} [{1}]", label, name);
        }

        public static string GetSystemNameFromDisplayName(string name)
        {
            // Text not ending in "]" is taken to be a system name already and is returned
            // unchanged.
            if (!name.EndsWith("]"))
                return name;

            var paren = name.IndexOf("[");
            if (paren == -1)
                return name;

            // Keeps everything between the first "[" and the final "]": for "Incident [incident]"
            // (length 19, "[" at index 9) the length is 19 - 9 - 2 = 8, so Substring(10, 8) gives
            // "incident".
            var endIndex = name.Length - paren - 2;
            return name.Substring(paren + 1, endIndex);
        }

        public static Type GetDataType(string internalType)
        {
            // Matching is exact and case-sensitive, and any unlisted type name maps to string.
            switch (internalType)
            {
                case "boolean":
                case "True/False":
                    return typeof (bool);
                case "glide_date":
                case "due_date":
                case "Due Date":
                case "glide_date_time":
                case "Date/Time":
                case "Date":
                    return typeof (DateTime);
                case "glide_time":
                case "Duration":
                case "Time":
                case "glide_duration":
                    // Time and duration types both map to TimeSpan.
                    return typeof (TimeSpan);
                case "decimal":
                case "numeric":
                case "Decimal":
                case "currency":
                case "Currency":
                case "float":
                case "price":
                case "Price":
                case "percent_complete":
                case "Percent Complete":
                case "Floating Point Number":
                    return typeof(double);
                case "integer":
                case "Integer":
                    return typeof (int);
                default:
                    return typeof (string);
            }
        }

        public static ChoiceStyle ParseChoiceStyle(string value)
        {
            switch (value)
            {
                case "Suggestion":
                    return ChoiceStyle.Suggestion;
                case "Dropdown with -- None --":
                    return ChoiceStyle.DropDown;
                case "Dropdown without -- None -- (must specify a default value)":
                    return ChoiceStyle.DropDownMustSpecifiy;
                default:
                    // Any other label, including null, yields ChoiceStyle.None.
                    return ChoiceStyle.None;
            }
        }
    }
}
