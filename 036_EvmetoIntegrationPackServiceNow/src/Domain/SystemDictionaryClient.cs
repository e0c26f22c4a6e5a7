/*
 * Reads dictionary records through the injected web service client. GetTableNames lists the
 * distinct names of active collection entries. GetFieldsForTable maps each active row of one table
 * that has a non-empty element to a FieldInfo through CreateFieldFrom, which reads flags, choice
 * style, type and a cleaned default value. SysDictionaryEntry is a plain name and label holder.
 */
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    public class SysDictionaryEntry
    {
        public string Name { get; set; }
        public string Label { get; set; }

    }

    public class SystemDictionaryClient : ISystemDictionaryClient
    {
        const string ElementField = "element";
        const string ReadOnlyField = "read_only";
        const string MandatoryField = "mandatory";
        const string DefaultValueField = "default_value";
        const string InternalTypeField = "internal_type";
        const string ChoiceField = "choice";

        readonly IDirectWebServiceClient _service;

        public SystemDictionaryClient(IDirectWebServiceClient service)
        {
            _service = service;
        }

        public IEnumerable<string> GetTableNames()
        {
            var query = "active=true^internal_type=collection";
            var response = _service.GetRecords(query);
            // Rows without a name are dropped before Distinct, so the result holds no null and no
            // repeated name.
            return response.Select(x => x.GetValue<string>("name")).Where(x => x != null).Distinct();
        }

        public IEnumerable<FieldInfo> GetFieldsForTable(string tableName)
        {
            var query = $"name={tableName}^active=true^elementISNOTEMPTY";
            // GetRecords is called at once, but the Select mapping runs only when the result is
            // enumerated, and again on each enumeration.
            return _service.GetRecords(query)
                .Select(record => CreateFieldFrom(record));
        }

        static FieldInfo CreateFieldFrom(DataTransferObject response)
        {
            return new FieldInfo(response.GetValue<string>(ElementField))
            {
                Choice = ServiceNowUtils.ParseChoiceStyle(response.GetValue<string>(ChoiceField)),
                ReadOnly = response.GetValue<bool>(ReadOnlyField),
                DefaultValue = CleanDefaultValue(response.GetValue<string>(DefaultValueField)),
                Mandatory = response.GetValue<bool>(MandatoryField),
                FieldType = Data.FieldType.Parse(response.GetValue<string>(InternalTypeField))
            };
        }

        /// <summary>
        /// Null becomes empty, and so does any value starting with "javascript:". So "javascript:x"
        /// yields "" while "5" stays "5", meaning scripted defaults are never passed on as literal
        /// values.
        /// </summary>
        static string CleanDefaultValue(string value)
        {
            if(value == null)
            {
                return string.Empty;
            }

            return value.StartsWith("javascript:") ? string.Empty : value;
        }
    }
}
