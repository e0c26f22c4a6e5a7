/*
 * Reads a service request catalog's variable definitions from a JsonArray of dictionaries into
 * VariableInfo objects holding uuid, name, kind, required flag, numeric field type and options.
 * Options come either from a newline-separated string or from an array of option objects.
 * GetVariableType maps the numeric field type, using the VariableType constants, to the CLR type
 * of the variable's value.
 */
using Evmeto.SolarWinds.ServiceDesk.Library.Extensions;

using System.Collections.Generic;
using System.Linq;

namespace Evmeto.SolarWinds.ServiceDesk.Library.Service.Data
{
    public class VariableInfo
    {
        public static IList<VariableInfo> Convert(object variables)
        {
            if (variables is RestSharp.JsonArray array)
            {
                return array.Select(item => Create((Dictionary<string, object>)item)).ToList();
            }

            return new List<VariableInfo>();
        }

        public static VariableInfo Create(IDictionary<string, object> variable)
        {
            if (variable == null)
            {
                throw new System.ArgumentNullException(nameof(variable));
            }

            var result = new VariableInfo();

            // uuid is read only when it arrives as a long and is stored as its decimal string, so
            // 1234 becomes "1234", while a uuid given as a string is ignored and leaves Uuid null.
            if (variable.TryGetLongValue("uuid", out var id))
            {
                result.Uuid = id.ToString();
            }

            if (variable.TryGetStringValue("name", out var name))
            {
                result.Name = string.IsNullOrEmpty(name) ? null : name;
            }

            if (variable.TryGetStringValue("kind", out var kind))
            {
                result.Kind = string.IsNullOrEmpty(kind) ? null : kind;
            }

            if (variable.TryGetLongValue("field_type", out var fieldType))
            {
                result.FieldType = fieldType;
            }

            // required must arrive as a string and only "1" counts as true, so "true", "0" or a
            // numeric 1 all leave Required false.
            if(variable.TryGetStringValue("required", out var required))
            {
                result.Required = required == "1";
            }
            

            // The string is split on both "\r" and "\n" with empty entries dropped, so "a\r\nb\n"
            // gives options "a" and "b", each without a Uuid.
            if(variable.TryGetStringValue("options", out var options) && !string.IsNullOrEmpty(options))
            {
                result.Options = options
                    .Split(new[]{ "\r", "\n" }, System.StringSplitOptions.RemoveEmptyEntries)
                    .Select(opt => new OptionInfo{Name=opt})
                    .ToList();
            }

            // One key holds either a string or an array, so at most one of the two branches fills
            // Options, and here entries that CreateOptionInfo rejects are dropped.
            if (variable.TryGetJsonArrayValue("options", out var optionsArray))
            {
                result.Options = optionsArray
                    .Select(item => CreateOptionInfo((Dictionary<string, object>)item))
                    .Where(opt => opt != null)
                    .ToList();
            }

            return result;
        }

        private static OptionInfo CreateOptionInfo(IDictionary<string, object> optionDictionary)
        {
            // Both name and uuid must be non-empty strings, so an option missing either one, or
            // with a numeric uuid, is skipped rather than half filled.
            if (!optionDictionary.TryGetStringValue("name", out var name) ||
                !optionDictionary.TryGetStringValue("uuid", out var uuid))
                return null;

            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(uuid))
                return null;

            return new OptionInfo()
            {
                Name = name,
                Uuid = uuid
            };

        }

        public string Uuid { get; set; }
        public string Name { get; set; }
        public string Kind { get; set; }
        public bool Required { get; set; }
        public long FieldType { get; set; }

        /// <summary>
        /// Attachment (9) and unlisted numbers give null, and a null variable throws
        /// NullReferenceException.
        /// </summary>
        public static System.Type GetVariableType(VariableInfo variable)
        {
            switch (variable.FieldType)
            {
                case VariableType.Text:
                case VariableType.DropDown:
                case VariableType.User:
                case VariableType.MultiSelect:
                case VariableType.TextArea:
                    return typeof(string);

                case VariableType.Date:
                    return typeof(System.DateTime);

                case VariableType.CheckBox:
                    return typeof(bool);
            }

            return null;
        }

        public IList<OptionInfo> Options { get; set; } = new List<OptionInfo>();
    }

    public class OptionInfo
    {
        public string Name { get; set; }
        public string Uuid { get; set; }
    }
}
