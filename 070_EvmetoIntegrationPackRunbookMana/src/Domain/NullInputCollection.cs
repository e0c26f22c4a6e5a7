using System.Collections.Generic;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.RunbookManagement.Domain
{
    /// <summary>
    ///     Represents an empty <see cref="IInputCollection" />.
    /// </summary>
    public class NullInputCollection : IInputCollection
    {
        /// <summary>
        ///     Gets an empty instance of the <see cref="NullInputCollection" /> class.
        /// </summary>
        public static readonly IInputCollection Instance = new NullInputCollection();

        /// <summary>
        ///     Gets an enumerator that iterates through this collection.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        ///     Gets an enumerator that iterates through this collection.
        /// </summary>
        public IEnumerator<KeyValuePair<string, IRuntimeValue>> GetEnumerator()
        {
            yield break;
        }

        /// <summary>
        ///     Determines where the specified input property belongs to this collection.
        /// </summary>
        public bool Contains(string name)
        {
            return false;
        }

        /// <summary>
        ///     Gets the names of the input properties of the collection.
        /// </summary>
        public IEnumerable<string> Names
        {
            get { yield break; }
        }

        /// <summary>
        ///     Gets the value of the specified input property.
        /// </summary>
        /// <param name="name">The name of the input property.</param>
        /// <returns>A <see cref="IRuntimeValue" /> that includes the value of the input property.</returns>
        public IRuntimeValue this[string name]
        {
            get { return NullRuntimeValue.Instance; }
        }

        /// <summary>
        ///     Gets the number of item in this collection of input properties.
        /// </summary>
        public int Count
        {
            get { return 0; }
        }
    }
}
