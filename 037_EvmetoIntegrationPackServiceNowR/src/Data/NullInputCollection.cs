/*
 * An input collection that is always empty, shared through Instance. It reports no names, a count
 * of zero, and Contains returns false for every name.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Data
{
    public class NullInputCollection : IInputCollection
    {
        public static readonly IInputCollection Instance = new NullInputCollection();

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<KeyValuePair<string, IRuntimeValue>> GetEnumerator()
        {
            yield break;
        }

        public bool Contains(string name)
        {
            return false;
        }

        public IEnumerable<string> Names
        {
            get { yield break; }
        }

        public IRuntimeValue this[string name]
        {
            // Any name, even one that Contains rejects, yields NullRuntimeValue.Instance instead
            // of throwing. Callers therefore read default values instead of handling a missing
            // key.
            get { return NullRuntimeValue.Instance; }
        }

        public int Count
        {
            get { return 0; }
        }
    }
}
