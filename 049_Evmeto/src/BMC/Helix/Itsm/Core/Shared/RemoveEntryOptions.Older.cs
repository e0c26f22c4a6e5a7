/*
 * Flags for entry removal; Force and NoCascade can be combined.
 */
using System;

namespace Evmeto.Bmc.Helix.Itsm.Core.Shared
{
    [Flags]
    public enum RemoveEntryOptions
    {
        None = 0,
        Force = 1,
        NoCascade = 1 << 1,
    }
}
