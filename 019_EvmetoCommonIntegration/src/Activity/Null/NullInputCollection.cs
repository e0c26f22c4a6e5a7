using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections;
using System.Collections.Generic;

namespace Evmeto.Common.Integration.Activity.Null
{
    /// <summary>
    /// Implementation of IInputCollection that holds no inputs.
    /// </summary>
    public class NullInputCollection : IInputCollection
    {
        private NullInputCollection()
        { }

        public static readonly IInputCollection Instance = new NullInputCollection();

        /// <summary>
        /// Gets the empty enumerator.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets the empty enumerator.
        /// </summary>
        public IEnumerator<KeyValuePair<string, IRuntimeValue>> GetEnumerator()
        {
            yield break;
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        public bool Contains(string name)
        {
            // Always false, even for names that the indexer below will still answer.
            return false;
        }

        /// <summary>
        /// Gets the empty names enumerator.
        /// </summary>
        public IEnumerable<string> Names
        {
            get { yield break; }
        }

        /// <summary>
        /// Always returns Null Runtime Value.
        /// </summary>
        public IRuntimeValue this[string name]
        {
            // Any name, including one not present, yields the null runtime value rather than
            // throwing, so reads need no Contains check first.
            get { return NullRuntimeValue.Instance; }
        }


        /// <summary>
        /// Always returns 0.
        /// </summary>
        public int Count
        {
            get { return 0; }
        }
    }
}
