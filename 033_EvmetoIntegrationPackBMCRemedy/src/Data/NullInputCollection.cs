using System.Collections;
using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Data
{
    /// <summary>
    /// Represents an <see cref="IInputCollection"/> containing no input properties.
    /// </summary>
    /// <remarks>
    /// Use it for methods that require an <see cref="IInputCollection"/> but will not use it.
    /// </remarks>
    public class NullInputCollection : IInputCollection
    {
        /// <summary>
        /// A <see cref="IInputCollection"/> with no inputs.
        /// </summary>
        /// <remarks>
        /// An empty object instance for reuse.
        /// </remarks>
        public static readonly IInputCollection Instance = new NullInputCollection();

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Always yields nothing, so enumeration agrees with Count being zero.
        /// </summary>
        public IEnumerator<KeyValuePair<string, IRuntimeValue>> GetEnumerator()
        {
            yield break;
        }
        /// <summary>
        /// Reports every name as absent, even though the indexer still returns a value for it.
        /// </summary>
        public bool Contains(string name)
        {
            return false;
        }

        public IEnumerable<string> Names
        {
            get { yield break; }
        }

        /// <summary>
        /// Any name returns the null runtime value rather than throwing, so callers get default
        /// values instead of a missing-key error.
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
