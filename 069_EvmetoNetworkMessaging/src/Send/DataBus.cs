/*
 * Holds formatted input values read from the Orchestrator activity request and forwards published
 * outputs to the activity response. ReadInput or ReadInputs must run before the indexer or
 * TryGetInputValue can return a value. Each id can be read only once, because a second Add with
 * the same id throws ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.NetworkMessaging.Send
{
    public class DataBus : IDataBus
    {
        private readonly IActivityRequest _request;
        private readonly IActivityResponse _response;
        /// <summary>
        /// Keyed by CustomInput.Id, not InternalId. InputValues returns this same dictionary, so
        /// changes made through it show here.
        /// </summary>
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public DataBus(IActivityRequest request, IActivityResponse response)
        {
            _request = request;
            _response = response;
        }

        public int Count
        {
            get { return _values.Count; }
        }

        public string this[string id]
        {
            // Throws KeyNotFoundException for an id that was never read. TryGetInputValue avoids
            // the throw.
            get { return _values[id]; }
        }

        public IDictionary<string, string> InputValues
        {
            get { return _values; }
        }

        public IEnumerable<string> InputKeys
        {
            get { return _values.Keys; }
        }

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

        public void ReadInput(Configuration.CustomInput input)
        {
            _values.Add(input.Id, Format(input));
        }

        public void ReadInputs(IEnumerable<Configuration.CustomInput> inputs)
        {
            foreach (var input in inputs)
            {
                ReadInput(input);
            }
        }

        public bool TryGetInputValue(string id, out string result)
        {
            return _values.TryGetValue(id, out result);
        }

        /// <summary>
        /// A request value found under InternalId is returned as text. With Date style it is
        /// returned as a date formatted with Format, or with the RFC 1123 "R" pattern when Format
        /// is empty. A missing optional input becomes an empty string, so it still counts as
        /// present and UriQueryBuilder emits "id=" for it. A missing mandatory input throws.
        /// </summary>
        private string Format(Configuration.CustomInput input)
        {
            Logger.Instance.LogInfo("Formatting values from data bus.");
            if (_request.Inputs.Contains(input.InternalId))
            {
                IRuntimeValue value = _request.Inputs[input.InternalId];
                if (input.Style == Configuration.InputStyle.Date)
                {
                    var date = value.AsDateTime();
                    return date.ToString(String.IsNullOrEmpty(input.Format) ? "R" : input.Format);
                }

                return value.AsString();
            }
            else if (Configuration.YesNoType.Yes == input.Mandatory)
            {
                throw new KeyNotFoundException("The input '" + input.Id + "' is mandatory but no value was provided.");
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
