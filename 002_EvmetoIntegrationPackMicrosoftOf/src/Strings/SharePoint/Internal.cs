/*
 * Holds compile-time string constants, most of whose values match their own member names, so every
 * caller uses one shared spelling for each key.
 */
namespace Evmeto.IntegrationPack.Microsoft.Office365.Strings.SharePoint
{
    public static class Internal
    {
        /// <summary>
        /// A nameof constant takes the identifier as its text, so renaming a member changes the
        /// string itself; renaming Title, for example, changes the value every user of the constant
        /// receives.
        /// </summary>
        public const string AllowRssFeeds = nameof(AllowRssFeeds);
        public const string AssociatedMemberGroup = nameof(AssociatedMemberGroup);
        public const string AssociatedOwnerGroup = nameof(AssociatedOwnerGroup);
        public const string AssociatedVisitorGroup = nameof(AssociatedVisitorGroup);
        public const string Created = nameof(Created);
        public const string Description = nameof(Description);
        public const string HasUniqueRoleAssignments = nameof(HasUniqueRoleAssignments);
        public const string Id = nameof(Id);
        public const string IsMultilingual = nameof(IsMultilingual);
        public const string Language = nameof(Language);
        public const string LastItemModifiedDate = nameof(LastItemModifiedDate);
        public const string MasterUrl = nameof(MasterUrl);
        public const string ParentSiteId = nameof(ParentSiteId);
        public const string QuickLaunchEnabled = nameof(QuickLaunchEnabled);
        public const string LocaleId = nameof(LocaleId);
        public const string TimeZone = nameof(TimeZone);
        public const string SaveSiteAsTemplateEnabled = nameof(SaveSiteAsTemplateEnabled);
        public const string ServerRelativeUrl = nameof(ServerRelativeUrl);
        public const string SupportedUiLanguages = nameof(SupportedUiLanguages);
        public const string SyndicationEnabled = nameof(SyndicationEnabled);
        public const string Title = nameof(Title);
        public const string TreeViewEnabled = nameof(TreeViewEnabled);
        /// <summary>
        /// Written as a literal because the string capitalises UI fully; nameof(UiVersion) would
        /// give "UiVersion", which differs in case.
        /// </summary>
        public const string UiVersion = "UIVersion";
        public const string UiVersionConfigurationEnabled = "UIVersionConfigurationEnabled";
        public const string Url = nameof(Url);
        public const string WebTemplate = nameof(WebTemplate);
        public const string Email = nameof(Email);
        public const string LoginName = nameof(LoginName);
        /// <summary>
        /// Same as UiVersion: the literal keeps "UI" in capitals, where nameof would give
        /// "IsHiddenInUi".
        /// </summary>
        public const string IsHiddenInUi = "IsHiddenInUI";
        public const string IsSiteAdmin = nameof(IsSiteAdmin);
        public const string PrincipalType = nameof(PrincipalType);
        /// <summary>
        /// Also a literal, so the text reads "UI" rather than the "Ui" in the member name.
        /// </summary>
        public const string SupportedUiLanguageIds = "SupportedUILanguageIds";
    }
}
