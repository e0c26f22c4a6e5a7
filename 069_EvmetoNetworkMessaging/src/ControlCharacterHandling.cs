/*
 * Defines two labels for how control characters are handled, either removed or replaced, and keeps
 * both in a shared list in that order.
 */
using System.Collections.Generic;

namespace Evmeto.NetworkMessaging
{
    public static class ControlCharacterHandling
    {
        public const string Remove = "Remove Characters";
        public const string Replace = "Replace Characters";

        public static List<string> Names = new List<string>
                                           {
                                               Remove,
                                               Replace
                                           };
    }
}
