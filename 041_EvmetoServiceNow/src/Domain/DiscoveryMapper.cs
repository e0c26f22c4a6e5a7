/*
 * Indexes discovered field descriptions by element name so callers can look one up, read the whole
 * set, or serialize it as JSON. Only element, label and type name are written for each field.
 */
using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.ServiceNow.Domain
{
    public class DiscoveryMapper
    {
        private readonly Dictionary<string, FieldInfo> _fieldInfo
            = new Dictionary<string, FieldInfo>();

        public DiscoveryMapper(IEnumerable<FieldInfo> fieldInfo)
        {
            foreach (FieldInfo field in fieldInfo)
            {
                // Dictionary.Add throws on a repeated element, so each element may appear only
                // once in the input.
                _fieldInfo.Add(field.Element, field);
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so changes made through it alter later lookups
        /// and serialization.
        /// </summary>
        public IDictionary<string, FieldInfo> Fields
            => _fieldInfo;

        public string SerializeFields()
        {
            var fields = _fieldInfo.Values
                .Select(x => new ServiceNowField(x.Element, x.Label, x.FieldType.Name))
                .ToList();

            return JsonConvert.SerializeObject(fields);
        }

        public bool TryGetFieldInfo(string element, out FieldInfo result)
            => _fieldInfo.TryGetValue(element, out result);
    }
}
