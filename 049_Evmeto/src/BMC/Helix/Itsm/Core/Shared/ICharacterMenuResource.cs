/*
 * A named menu that yields its list of string values.
 */
using System.Collections.Generic;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public interface ICharacterMenuResource
    {
        string Name { get; }

        IEnumerable<string> GetValues();
    }
}
