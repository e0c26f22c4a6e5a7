/*
 * Defines two ASCII control characters, end-of-text and end-of-transmission, as char constants.
 */
using System;

namespace Evmeto.IntegrationPack.BMC.Remedy.Data
{
    public static class SpecialCharacters
    {
        public const char EndOfTransmission = (Char)004;
        public const char EndOfText = (Char)003;
    }
}
