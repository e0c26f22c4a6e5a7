/*
 * Holds the connection settings for SharePoint calls, plus language and locale option lists that
 * are read from the file at ConfigFilePath the first time each is requested and then cached.
 */
namespace Evmeto.IntegrationPack.Microsoft.Office365.Service
{
    public class SharePointServiceConfig
    {
        private LanguageCollection _languageOptions;
        private LocaleCollection _localeOptions;

        public string ResourceUrl { get; set; }
        public string TenantAdminUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        public string ConfigFilePath { get; set; }

        /// <summary>
        /// Built once on first access, so setting ConfigFilePath afterwards does not reload an
        /// already cached collection.
        /// </summary>
        public LanguageCollection LanguageOptions =>
            _languageOptions ?? (_languageOptions = new LanguageCollection(ConfigFileHelper.GetLanguageOptions(ConfigFilePath)));

        public LocaleCollection LocaleOptions =>
            _localeOptions ?? (_localeOptions = new LocaleCollection(ConfigFileHelper.GetLocaleOptions(ConfigFilePath)));
    }
}
