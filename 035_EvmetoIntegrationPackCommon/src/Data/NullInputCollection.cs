/*
 * Presents an input collection that is always empty: enumeration and Names yield nothing, Contains
 * is false for any name, Count is zero, and the indexer answers every name with NullRuntimeValue.
 */
using System.Collections;
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Common.Data
{
    /// <summary>
    /// Provides a non-op instance for the <see cref="IInputCollection"/> interface.
    /// </summary>
    public class NullInputCollection : IInputCollection
    {
        public static readonly IInputCollection Instance = new NullInputCollection();

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerator<KeyValuePair<string, IRuntimeValue>> GetEnumerator()
        {
            // yield break makes this an iterator that finishes at once, so callers get an empty
            // sequence rather than null.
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
            get { return NullRuntimeValue.Instance; }
        }

        public int Count
        {
            get { return 0; }
        }
    }
}
