/*
 * Holds named runtime values as a dictionary of RuntimeValue while also serving them through
 * IInputCollection as IRuntimeValue. The interface members are explicit, so callers holding the
 * concrete type get plain dictionary behaviour, and callers holding the interface get names,
 * lookup, containment and enumeration.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.Common.Integration.Activity.Request
{
    public class InputCollection : Dictionary<string, RuntimeValue>, IInputCollection
    {
        /// <summary>
        /// Wraps each incoming value in a new RuntimeValue; ToDictionary throws ArgumentException
        /// if two pairs share a key.
        /// </summary>
        public InputCollection(IEnumerable<KeyValuePair<string, IRuntimeValue>> values) : 
            base (values.ToDictionary(x => x.Key, x => new RuntimeValue(x.Value)))
        {
        }

        public InputCollection(IDictionary<string, RuntimeValue> dictionary) : base(dictionary)
        {
        }

        public InputCollection()
        {
            
        }

        IEnumerator<KeyValuePair<string, IRuntimeValue>> IEnumerable<KeyValuePair<string, IRuntimeValue>>.GetEnumerator()
        {
            foreach (var value in this)
            {
                yield return new KeyValuePair<string, IRuntimeValue>(value.Key, value.Value);
            }
        }

        bool IInputCollection.Contains(string name)
        {
            return ContainsKey(name);
        }

        IEnumerable<string> IInputCollection.Names => Keys;

        IRuntimeValue IInputCollection.this[string name] => this[name];
    }
}
