using System.Collections.Generic;
using System.Linq;

using Evmeto.IntegrationLibrary.ServiceNow.Data;
using Evmeto.IntegrationLibrary.ServiceNow.Domain;

using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Domain
{
    /// <summary>
    /// Collects named inputs and turns those matching a field's label or element name into a record
    /// keyed by element name.
    /// </summary>
    public class RecordBuilder
    {
        private readonly List<FieldInfo> _fields;
        private readonly IDateTimeFormatProvider _formatProvider;
        private readonly Dictionary<string, string> _inputValues = new Dictionary<string, string>();

        public RecordBuilder(IEnumerable<FieldInfo> fields, IDateTimeFormatProvider formatProvider)
        {
            _fields = fields.ToList();
            _formatProvider = formatProvider;
        }

        /// <summary>
        /// Adds a collection of inputs to the list of inputs used to build the record
        /// </summary>
        /// <param name="inputs"></param>
        public void AddInputs(IInputCollection inputs)
        {
            foreach (string input in inputs.Names)
            {
                AddInput(input, inputs[input].AsString());
            }
        }

        /// <summary>
        /// Adds an input value to the list of inputs used to build the record.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddInput(string key, string value)
        {
            // A repeated key overwrites the earlier value.
            _inputValues[key] = value;
        }

        /// <summary>
        /// Builds the record to be updated or created
        /// </summary>
        /// <returns></returns>
        public IDictionary<string, object> Build()
        {
            var record = new Dictionary<string, object>();
            // Label matches are applied first.
            var labeledFields = _fields.Where(x => _inputValues.ContainsKey(x.Label));

            foreach (var field in labeledFields)
            {
                var value = FormatValue(field, _inputValues[field.Label]);
                record[field.Element] = value;
            }

            // Element-name matches run second and overwrite a label match for the same field, so
            // an input named by element wins.
            var elementFields = _fields.Where(x => _inputValues.ContainsKey(x.Element));

            foreach (var field in elementFields)
            {
                var value = FormatValue(field, _inputValues[field.Element]);
                record[field.Element] = value;
            }

            return record;
        }

        private string FormatValue(FieldInfo field, string value)
        {
            // A new formatter per value; it keeps no state between calls.
            var formatter = new InputValueFormatter(_formatProvider);
            return formatter.FormatValue(field, value);
        }
    }
}
