/*
 * Flag options for entry removal; Force and NoCascade can combine.
 */
using System;

namespace Evmeto.BMC.Helix.Itsm.Core.Shared
{
    [Flags]
    public enum RemoveEntryOptions
    {
        None = 0,
        Force = 1,
        NoCascade = 2
    }
}
