/*
 * Turns removal flags into option strings: None gives NONE alone, and Force with NoCascade gives
 * FORCE then NOCASCADE.
 */
using System.Collections.Generic;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    public static class RemoveEntryOptionsEx
    {
        public static IEnumerable<string> GetStrings(this RemoveEntryOptions source)
        {
            // None is tested first because HasFlag(None) is true for every value.
            if (source == RemoveEntryOptions.None)
            {
                yield return "NONE";
                yield break;
            }

            if (source.HasFlag(RemoveEntryOptions.Force))
            {
                yield return "FORCE";
            }

            if (source.HasFlag(RemoveEntryOptions.NoCascade))
            {
                yield return "NOCASCADE";
            }
        }
    }
}
