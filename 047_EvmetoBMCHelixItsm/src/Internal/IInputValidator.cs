/*
 * Declares one check over a dictionary of named input values.
 */
using System.Collections.Generic;

namespace Evmeto.BMC.Helix.Itsm.Internal
{
    public interface IInputValidator
    {
        void Validate(IDictionary<string, object> values);
    }
}
