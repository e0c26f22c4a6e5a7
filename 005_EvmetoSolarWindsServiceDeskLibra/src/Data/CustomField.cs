/*
 * Describes a custom field and derives, from its type name string, the CLR type its value maps to
 * and, for list-style fields, the separate choices held in Value. Type and Values are computed on
 * every read, so changing FieldTypeName or Value changes them at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    public class CustomField
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string FieldTypeName { get; set; }
        public bool Active { get; set; }
        public string Value { get; set; }

        public Type Type => GetFieldType(FieldTypeName);

        public static Type GetFieldType(string fieldTypeName)
        {
            if (string.IsNullOrEmpty(fieldTypeName))
            {
                return null;
            }

            // Matching is exact and case-sensitive, so a name that is not listed, such as
            // "checkbox" in lower case, returns null just as an empty name does.
            switch (fieldTypeName)
            {
                case "attachment_input":
                    return typeof(byte[]);

                case "Checkbox":
                    return typeof(bool);

                case "Date_and_Time":
                case "Date":
                    return typeof(DateTime);

                case "Dropdown":
                case "Text":
                case "User":
                case "multi_picklist":
                case "Text_Area":
                    return typeof(string);
            }

            return null;
        }

        public IList<string> Values => GetFieldValues(FieldTypeName, Value);

        private static IList<string> GetFieldValues(string fieldTypeName, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new List<string>();
            }

            if (fieldTypeName != "Dropdown" && fieldTypeName != "multi_picklist")
            {
                return new List<string>();
            }

            // Choices are separated by newlines, so "A\n\nB" gives ["A", "B"] because empty
            // entries are dropped, while a "\r" before each newline would stay inside the entries.
            return value.Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();

        }
    }
}
