/*
 * Collects key/value pairs in the order they are added, keeping duplicate keys, and converts
 * implicitly to an SDK OptionValue array. An empty collection or a null instance converts to null
 * instead of an empty array.
 */
using System.Collections.Generic;
using VMware.Vim;

namespace Evmeto.IntegrationLibrary.Vmware.Vsphere.ServiceInterface
{
    public class StartVmOptions
    {
        private readonly List<OptionValue> _optionsList = new List<OptionValue>();

        public void Add(string key, string value)
        {
            _optionsList.Add(new OptionValue { Key = key, Value = value });
        }

        private OptionValue[] OptionValues => _optionsList.Count != 0 ? _optionsList.ToArray() : null;

        public static implicit operator OptionValue[] (StartVmOptions options)
        {
            return options?.OptionValues;
        }
    }
}
