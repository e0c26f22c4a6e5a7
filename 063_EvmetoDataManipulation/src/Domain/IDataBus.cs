using System.Collections.Generic;

namespace Evmeto.DataManipulation.Domain
{
    /// <summary>
    /// Key/value store for published data, with single, correlated and range publishing.
    /// </summary>
    public interface IDataBus
    {
        /// <summary>
        /// Gets an enumerable containing the keys in the dictionary
        /// </summary>
        IEnumerable<string> Keys { get; }

        /// <summary>
        /// Gets the number of key/value entries in the dictionary
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Publish a value; if it already exists in the dictionary, the value is
        /// overwritten
        /// </summary>
        /// <param name="id">The element id for the value</param>
        /// <param name="value">The value to associated with the element id</param>
        void Publish(string id, object value);

        /// <summary>
        /// Publish multiple values in a single call; the resulting values are correlated.
        /// Existing values are overwritten without warning
        /// </summary>
        /// <param name="dictionary">A dictionary containing ids and values</param>
        void Publish(IDictionary<string, string> dictionary);

        /// <summary>
        /// Publish multiple non-correlated values; the resulting values are not correlated.
        /// Existing values are overwritten without warning
        /// </summary>
        /// <param name="values">A list or array containing the values</param>
        /// <param name="id">The element id to associate with the values</param>
        int PublishRange(string id, IEnumerable<string> values);

        /// <summary>
        /// Gets the published value associated with the specified element id in the bulletin
        /// </summary>
        /// <param name="id">The element id to look up</param>
        string this[string id] { get; }
    }
}
