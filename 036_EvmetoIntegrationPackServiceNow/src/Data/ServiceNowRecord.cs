/*
 * Stores one record in two parallel stores: an ordered list of field descriptions and a value map
 * keyed by element name, both filled only through SetFieldValue. Created and Updated read
 * sys_created_on and sys_updated_on as strings, parse them as UTC and convert them to local time;
 * SysId reads sys_id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Extensions;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public class ServiceNowRecord
    {
        private readonly List<FieldInfo> _fields = new List<FieldInfo>();
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// Throws if sys_created_on was never set or is not stored as a string.
        /// </summary>
        public DateTime Created { get { return ((string)GetValueOf("sys_created_on")).ParseServiceNowDateTimeUtc().ToLocalTime(); } }

        public IEnumerable<FieldInfo> Fields { get { return _fields; } }

        public string SysId { get { return (string)GetValueOf("sys_id"); } }

        public DateTime Updated { get { return ((string)GetValueOf("sys_updated_on")).ParseServiceNowDateTimeUtc().ToLocalTime(); } }

        public bool Contains(string name)
        {
            return _fields.Any(x => x.Element == name);
        }

        /// <summary>
        /// Throws KeyNotFoundException when the field was never set; TryGetValue is the form that
        /// does not throw.
        /// </summary>
        public object GetValueOf(string field)
        {
            return _values[field];
        }

        /// <summary>
        /// This is a direct cast, so the boxed value must be exactly T; for example, a stored int
        /// read as long throws InvalidCastException.
        /// </summary>
        public T GetValueOf<T>(FieldInfo field)
        {
            return (T)GetValueOf(field);
        }

        public object GetValueOf(FieldInfo field)
        {
            return _values[field.Element];
        }

        /// <summary>
        /// Each call appends to the field list, so setting the same element twice lists it twice
        /// while the map keeps only the last value.
        /// </summary>
        public void SetFieldValue(FieldInfo field, object value)
        {
            _fields.Add(field);
            _values[field.Element] = value;
        }

        public bool TryGetValue(string name, out object value)
        {
            return _values.TryGetValue(name, out value);
        }
    }
}
