/*
 * An empty input collection for places that need an IInputCollection without inputs: it enumerates
 * nothing, has no names and counts zero.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public class NullInputCollection : IInputCollection
    {
        /// <summary>
        /// A shared instance; the constructor is still public, so more can be created, and all
        /// behave the same way.
        /// </summary>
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

        /// <summary>
        /// Any name, even one that Contains rejects, returns the null runtime value instead of
        /// throwing.
        /// </summary>
        public IRuntimeValue this[string name]
        {
            get { return NullRuntimeValue.Instance; }
        }

        public int Count
        {
            get { return 0; }
        }
    }
}
