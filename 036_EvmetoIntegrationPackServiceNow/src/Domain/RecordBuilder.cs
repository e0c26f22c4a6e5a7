using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Evmeto.IntegrationPack.ServiceNow.Data;
using Evmeto.IntegrationPack.ServiceNow.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Domain
{
    /// <summary>
    /// Builds the record that a SOAP insert or update sends from the activity's inputs, matched to fields by label or
    /// element name (the element wins when both are given), with each value written the way ServiceNow takes it:
    /// choice labels as their values, dates in the user's date-time format, times in UTC on the epoch date and
    /// durations as "d hh:mm:ss".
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

        public void AddInputs(IInputCollection inputs)
        {
            foreach (var input in inputs.Names)
            {
                AddInput(input, inputs[input].AsString());
            }
        }

        public void AddInput(string key, string value)
        {
            _inputValues[key] = value;
        }

        public ServiceNowRecord Build()
        {
            var record = new ServiceNowRecord();
            foreach (var field in _fields)
            {
                if (_inputValues.TryGetValue(field.Element, out var value) || _inputValues.TryGetValue(field.Label, out value))
                {
                    record.SetFieldValue(field, FormatValue(field, value));
                }
            }

            return record;
        }

        private string FormatValue(FieldInfo field, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            if (field.HasChoices)
            {
                return field.Choices.FirstOrDefault(c => c.Label == value)?.Value ?? value;
            }

            var type = field.FieldType.DataType;
            if (type == typeof(DateTime) && DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTime))
            {
                return dateTime.ToString(_formatProvider.DateTimeFormat, CultureInfo.InvariantCulture);
            }

            if (type == typeof(GlideTime) && GlideTime.TryParseOrchestrator(value, out var time))
            {
                return time.ToUniversal();
            }

            if (type == typeof(GlideDuration) && GlideDuration.TryParse(value, out var duration))
            {
                return duration.ToServiceNowFormat();
            }

            return value;
        }
    }
}
