using System.Collections;
using System.Collections.Generic;

namespace Evmeto.SqlServer.Domain
{
    /// <summary>
    /// Represents a collection of values to be applied to fields in a table row in a SQL server database
    /// </summary>
    public interface IValueCollection
	{
		/// <summary>
		/// Adds a key value pair. The key is the name of a column and the value is a new value to apply to the column.
		/// </summary>
		/// <param name="key">
		/// The name of the column
		/// </param>
		/// <param name="value">
		/// The value to apply to the column
		/// </param>
		void Add(string key, object value);

		/// <summary>
		/// Adds a range of key values pair and apply those values to the columns named by the keys respectively.
		/// </summary>
		/// <param name="items">
		/// the collection of items to add
		/// </param>
		void AddRange(Hashtable items);

		/// <summary>
		/// Adds a collection of key values pair and applies those values to the columns named by the keys respectively.
		/// </summary>
		/// <param name="items">
		/// the collection of items to add
		/// </param>
		void AddRange(IEnumerable<KeyValuePair<string, object>> items);
	}
}
