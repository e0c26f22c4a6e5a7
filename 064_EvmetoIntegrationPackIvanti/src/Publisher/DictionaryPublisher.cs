/*
 * Publishes a caller-built dictionary of output names to values in one call.
 */
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Ivanti.Publisher
{
    public class DictionaryPublisher : IPublisher
    {
        private readonly IDictionary<string, object> _dictionary;

        public DictionaryPublisher(IDictionary<string, object> dictionary)
        {
            _dictionary = dictionary;
        }

        public void Publish(IActivityResponse response)
        {
            // The cast needs the instance to also implement non-generic IDictionary, as Dictionary
            // does; otherwise it throws InvalidCastException.
            response.Publish((System.Collections.IDictionary)_dictionary);
        }
    }
}
