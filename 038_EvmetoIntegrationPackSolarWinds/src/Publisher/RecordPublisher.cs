/*
 * Publishes a sequence of records to the activity response, one publish per record. Each record is
 * limited to the configured fields, and each value is converted by a field handler. After the
 * records it publishes how many were sent. Handlers come from FieldHandlerFactory and are cached
 * by field name for the life of the publisher.
 */
using System.Collections.Generic;
using Evmeto.IntegrationLibrary.SolarWinds.Data;
using Evmeto.IntegrationLibrary.SolarWinds.Service;
using Evmeto.IntegrationPack.SolarWinds.Command.FieldHandlers;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.SolarWinds.Publisher
{
    public class RecordPublisher : IPublisher
    {
        private readonly IEnumerable<IDictionary<string, object>> _records;
        private readonly IList<FieldInfo> _fields;
        /// <summary>
        /// The cache is keyed by FieldInfo.Name, while record values are looked up by DisplayName.
        /// Fields that share a Name share the first handler made.
        /// </summary>
        readonly IDictionary<string, IFieldHandler> _fieldHandlers = new Dictionary<string, IFieldHandler>();

        public RecordPublisher(IEnumerable<IDictionary<string, object>> records, IList<FieldInfo> fields)
        {
            _records = records;
            _fields = fields;
        }

        public void Publish(IActivityResponse response)
        {
            var recordCount = 0L;
            foreach (var record in _records)
            {
                var publishData = new Dictionary<string, object>();

                foreach (var recordField in _fields)
                {
                    // Fields the record lacks are left out, not published as null.
                    if (record.ContainsKey(recordField.DisplayName))
                    {
                        var fieldValue = GetFieldValue(record, recordField);
                        // Add throws ArgumentException if two configured fields share a
                        // DisplayName.
                        publishData.Add(recordField.DisplayName, fieldValue);
                    }

                }
                response.Publish(publishData);
                recordCount++;
            }

            // The count is published after the loop. Two records give two record publishes
            // followed by a count of 2; no records give only a count of 0.
            response.Publish("Record Count", recordCount);
        }

        private object GetFieldValue(IDictionary<string, object> record, FieldInfo field)
        {
            return GetFieldHandler(field).GetOutputValue(record[field.DisplayName]);
        }

        private IFieldHandler GetFieldHandler(FieldInfo field)
        {
            IFieldHandler fieldHandler;
            if(_fieldHandlers.TryGetValue(field.Name, out fieldHandler))
            {
                return fieldHandler;
            }

            fieldHandler = FieldHandlerFactory.Create(field);
            _fieldHandlers.Add(field.Name, fieldHandler);

            return fieldHandler;
        }
    }
}
