/*
 * Publishes one string-keyed dictionary as a single response item. It does this through the
 * non-generic IDictionary overload of Publish.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Vmware.Vsphere.Publisher
{
    public class DictionaryPublisher<T>: IPublisher
    {
        private readonly IDictionary _dictionary;

        public DictionaryPublisher(IDictionary<string, T> dictionary)
        {
            // A Dictionary<string, T> passes this cast; an implementation without the non-generic
            // interface throws InvalidCastException here.
            _dictionary = (IDictionary)dictionary;
        }

        public void Publish(IActivityResponse response)
        {
            response.Publish(_dictionary);
        }
    }
}
