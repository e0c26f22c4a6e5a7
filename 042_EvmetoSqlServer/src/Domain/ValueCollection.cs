namespace Evmeto.SqlServer.Domain
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Sets column values straight on the parent builder, which converts and checks each one.
    /// </summary>
    public sealed class ValueCollection : IValueCollection
    {
        private readonly CommandBuilderBase _parent;

        public ValueCollection(CommandBuilderBase parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// Each value goes straight to the parent, which converts and checks it.
        /// </summary>
        public void Add(string key, object value) => _parent.SetParameterValue(key, value);

        public void AddRange(Hashtable items)
        {
            // Hashtable order is unspecified, so the order in which columns are set follows it.
            foreach (DictionaryEntry item in items)
            {
                Add(item.Key.ToString(), item.Value);
            }
        }

        public void AddRange(IEnumerable<KeyValuePair<string, object>> items)
        {
            foreach (var item in items)
            {
                Add(item.Key, item.Value);
            }
        }
    }
}
