/*
 * Pairs a locale name with its LCID, as read from configuration, for LocaleCollection to translate
 * between the two.
 */
namespace Evmeto.IntegrationPack.Microsoft.Office365.Service
{
    public class Locale
    {
        public string Name { get; private set; }
        public uint Lcid { get; private set; }

        /// <param name="name">e.g. "English".</param>
        public Locale(string name, uint lcid)
        {
            Name = name;
            Lcid = lcid;
        }

        /// <param name="name">e.g. "English".</param>
        public Locale(string name, string lcid)
        {
            Name = name;
            // "1033" becomes 1033; empty, negative or non-numeric text throws.
            Lcid = uint.Parse(lcid);
        }
    }
}
