using Microsoft.SystemCenter.Orchestrator.Integration;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.Common.Integration.Activity.Null
{
    /// <summary>
    /// Implementation of IFilterCollection which filters out no results (i.e. always returns true)
    /// </summary>
    public class NullFilterCollection : IFilterCollection
    {
        private NullFilterCollection()
        { }

        public static readonly NullFilterCollection Instance = new NullFilterCollection();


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
        public IEnumerator<IFilterCriteria> GetEnumerator()
        {
            // Yields nothing, so the collection enumerates as empty, which agrees with Count being
            // zero.
            yield break;
        }

        /// <summary>
        /// Returns the complete set of input values.
        /// </summary>
        public ICollection<T> Filter<T>(IEnumerable<T> values)
        {
            // Copies into a new list, so callers receive a collection that is independent of the
            // source enumerable.
            return values.ToList();
        }

        /// <summary>
        /// Returns the complete set of input values.
        /// </summary>
        public ICollection Filter(IEnumerable values)
        {
            // Cast to object so that a non-generic sequence becomes a list; the items themselves
            // are unchanged.
            return values.Cast<object>().ToList();
        }

        /// <summary>
        /// Returns the complete set of input values.
        /// </summary>
        public ICollection<T> Filter<T>(string name, IEnumerable<T> values)
        {
            // The name is ignored because no criteria exist to select by name.
            return values.ToList();
        }

        /// <summary>
        /// Returns the complete set of input values.
        /// </summary>
        public ICollection Filter(string name, IEnumerable values)
        {
            return values.Cast<object>().ToList();
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool Matches(string name, object value)
        {
            // Empty criteria match everything, so the filtered publishers publish every value.
            return true;
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool Matches(object value)
        {
            return true;
        }

        /// <summary>
        /// Always returns zero.
        /// </summary>
        public int Count
        {
            get { return 0; }
        }
    }
}
