/*
 * Builds one id-to-name map from a field limit's selection values at construction, skipping names
 * that count as enum headers, and returns that same map for whatever field id is asked.
 */
namespace Evmeto.BMC.Helix.Itsm.Core.v10
{
    using System.Collections.Generic;
    using System.Linq;
    using Evmeto.BMC.Helix.Itsm.Core.Shared;

    public sealed class EnumValueResource : IEnumValueResource
    {
        private readonly IDictionary<int, string> _values;

        public EnumValueResource(FieldLimit fieldLimit)
        {
            // A null fieldLimit fails the guard before SelectionValues is read, and
            // SelectionValues itself never returns null.
            _values = EnsureThat.Ensure.Any.IsNotNull(fieldLimit, nameof(fieldLimit))
                .SelectionValues
                .Where(value => !value.Name.IsEnumHeader())
                .SafeToDictionary(x => x.Id, x => x.Name, x => x.First());
        }

        public IDictionary<int, string> GetValues(int fieldId)
        {
            return _values;
        }
    }
}
