/*
 * Declares six text encoding names as constants and also gathers them into a shared list, in the
 * order they are declared.
 */
using System.Collections.Generic;

namespace Evmeto.NetworkMessaging
{
    public static class TextEncoding
    {
        public const string ASCII = "ASCII";
        public const string UTF_16BE = "UTF-16BE";
        public const string UTF_16LE = "UTF-16LE";
        public const string UTF_32 = "UTF-32";
        public const string UTF_7 = "UTF-7";
        public const string UTF_8 = "UTF-8";

        /// <summary>
        /// Names is a public static field holding a mutable List, so any change made by one caller
        /// is seen by every other caller.
        /// </summary>
        public static List<string> Names = new List<string>
                                           {
                                               ASCII,
                                               UTF_16BE,
                                               UTF_16LE,
                                               UTF_32,
                                               UTF_7,
                                               UTF_8
                                           };
    }
}
