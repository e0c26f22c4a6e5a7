/*
 * Turns removal flags into text tokens: None gives only NONE, Force | NoCascade gives FORCE then
 * NOCASCADE, and bits outside both flags give nothing.
 */
using System.Collections.Generic;

namespace Evmeto.Bmc.Helix.Itsm.Core.Shared
{
    public static class RemoveEntryOptionsEx
    {
        public static IEnumerable<string> GetStrings(this RemoveEntryOptions source)
        {
            if (source == RemoveEntryOptions.None)
            {
                yield return "NONE";
                yield break;
            }

            if ((source & RemoveEntryOptions.Force) > 0)
            {
                yield return "FORCE";
            }

            if ((source & RemoveEntryOptions.NoCascade) > 0)
            {
                yield return "NOCASCADE";
            }
        }
    }
}
