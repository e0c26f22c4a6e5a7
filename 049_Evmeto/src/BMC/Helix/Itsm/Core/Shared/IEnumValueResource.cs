/*
 * Returns a field's enum values, keyed by their integer value.
 */
using System.Collections.Generic;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public interface IEnumValueResource
    {
        IDictionary<int, string> GetValues(int fieldId);
    }
}
