/*
 * Pairs a language name with its LCID, as read from configuration, for LanguageCollection to
 * translate between the two.
 */
namespace Evmeto.IntegrationPack.Microsoft.Office365.Service
{
    public class Language
    {
        public string Name { get; private set; }
        public uint Lcid { get; private set; }

        /// <param name="name">e.g. "English".</param>
        public Language(string name, uint lcid)
        {
            Name = name;
            Lcid = lcid;
        }

        /// <param name="name">e.g. "English".</param>
        public Language(string name, string lcid)
        {
            Name = name;
            // "1036" becomes 1036; text that is not a non-negative integer throws.
            Lcid = uint.Parse(lcid);
        }
    }
}
