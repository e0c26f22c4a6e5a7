/*
 * Adapts a single key/value pair to IAzureTag, with the key as Name and the value as Value.
 */
using System.Collections.Generic;

namespace Evmeto.Azure.Infrastructure.Integration.Data
{
    public class AzureTag : IAzureTag
    {
        private readonly KeyValuePair<string, string> _tag;

        public AzureTag(KeyValuePair<string, string> tag)
        {
            _tag = tag;
        }

        public string Name => _tag.Key;

        public string Value => _tag.Value;
    }
}
