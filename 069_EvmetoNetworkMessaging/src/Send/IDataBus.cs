using System.Collections.Generic;

namespace Evmeto.NetworkMessaging.Send
{
    /// <summary>
    /// Serves as the data marshaller for input/output variables in an activity
    /// </summary>
    public interface IDataBus
    {
        /// <summary>
        /// Gets a collection of the names of the inputs
        /// </summary>
        IEnumerable<string> InputKeys { get; }

        /// <summary>
        /// Gets a collection of the values that are defined in the input data bus
        /// </summary>
        IDictionary<string, string> InputValues { get; }

        /// <summary>
        /// Gets the number of elements in the collection of inputs
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the input value with the specified name
        /// </summary>
        /// <param name="id">Name of the input parameter to return</param>
        string this[string id] { get; }

        /// <summary>
        /// Sets the value of an input
        /// </summary>
        /// <param name="id">Name of the input parameter to set</param>
        /// <param name="value">Value to assign the parameter</param>
        void Publish(string id, object value);

        /// <summary>
        /// Sets the values of a set of input parameters
        /// </summary>
        /// <param name="dictionary">Input parameters to set</param>
        void Publish(IDictionary<string, string> dictionary);

        /// <summary>
        /// Adds a set of values to the input data bus
        /// </summary>
        /// <param name="id">Input name</param>
        /// <param name="values">Values to set</param>
        /// <returns>Number of values set</returns>
        int PublishRange(string id, IEnumerable<string> values);

        /// <summary>
        /// Reads the value of an input with the specified name from the data bus and stores
        /// it in the result
        /// </summary>
        /// <param name="id">Name of the value to return</param>
        /// <param name="result">String defined via this event</param>
        /// <returns><c>True</c> if the id was found in the data bus, <c>False</c> if it was not</returns>
        bool TryGetInputValue(string id, out string result);
    }
}
