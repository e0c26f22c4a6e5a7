/*
 * Named control characters: end of transmission (U+0004) and end of text (U+0003).
 */
namespace Evmeto.IntegrationPack.BMC.AtriumCMDB.Data
{
    public static class SpecialCharacters
    {
        public const char EndOfTransmission = '\u0004';

        public const char EndOfText = '\u0003';
    }
}
