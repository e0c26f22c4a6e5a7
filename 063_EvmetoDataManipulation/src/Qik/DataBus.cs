/*
 * Holds input values for a text-composition run and forwards publishing to the activity response.
 * ReadInputs must run before any value is read. Each Input is looked up in the request by its
 * InternalId, formatted, and stored under its Id. The Publish methods pass straight through to the
 * response and do not touch the stored values.
 */
using System;
using System.Collections.Generic;
using Evmeto.DataManipulation.Domain;
using Evmeto.DataManipulation.Domain.Specification;
using Evmeto.DataManipulation.Log;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.DataManipulation.Qik
{
    public class DataBus : IDataBus
    {
        private readonly IActivityRequest _request;
        private readonly IActivityResponse _response;
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public DataBus(IActivityRequest request, IActivityResponse response)
        {
            _request = request;
            _response = response;
        }

        public int Count => _values.Count;

        public IEnumerable<string> Keys => _values.Keys;

        /// <summary>
        /// An id that was never read in throws KeyNotFoundException.
        /// </summary>
        public string this[string id] => _values[id];

        public void Publish(string id, object value)
        {
            _response.Publish(id, value);
        }

        public void Publish(IDictionary<string, string> dictionary)
        {
            _response.Publish(dictionary);
        }

        public int PublishRange(string id, IEnumerable<string> values)
        {
            return _response.PublishRange(id, values);
        }

        public void ReadInputs(IEnumerable<Input> inputs)
        {
            foreach (var input in inputs)
                ReadInput(input);
        }

        public void ReadInput(Input input)
        {
            // Dictionary.Add throws ArgumentException if two inputs share an Id.
            _values.Add(input.Id, Format(input));
        }

        string Format(Input input)
        {
            Logger.Instance.LogInfo("Formatting values from data bus.");
            if (_request.Inputs.Contains(input.InternalId))
            {
                var value = _request.Inputs[input.InternalId];
                if (input.InputOption == InputOptions.Date)
                {
                    var dateValue = value.AsDateTime();
                    // Date inputs use the input's own format string, or the standard "R" (RFC1123)
                    // pattern when that is null or empty.
                    return dateValue.ToString(string.IsNullOrEmpty(input.Format) ? "R" : input.Format);
                }
                else
                    return value.AsString();
            }
            // A missing mandatory input throws; a missing optional one is stored as string.Empty.
            if (input.Mandatory == LogicOptions.Yes)
                throw new KeyNotFoundException($"The input '{input.Id}' is mandatory but no value was provided.");

            return string.Empty;
        }
    }
}
