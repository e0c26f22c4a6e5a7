/*
 * Collects the string constants shared across the module: cmdlet names, configuration keys,
 * discovery labels, parameter set names, search option labels and the names grouped under
 * SmartParameters. The commands use ParameterSets both in their Cmdlet and Parameter attributes
 * and in their switch on ParameterSetName, so a single constant keeps those spellings identical.
 */
namespace Evmeto.BMC.Helix.Itsm.Discovery
{
    public static class Names
    {
        public static class Commands
        {
            public const string NewHelixEntry = "New-HelixItsmEntry";
            public const string GetHelixEntry = "Get-HelixItsmEntry";
            public const string SetHelixEntry = "Set-HelixItsmEntry";
            public const string RemoveHelixEntry = "Remove-HelixItsmEntry";
            public const string SetHelixAttachment = "Set-HelixItsmEntryAttachment";
            public const string GetHelixAttachment = "Get-HelixItsmEntryAttachment";
        }
        public static class Configuration
        {
            public const string HelixUrl = "HelixUrl";
            public const string Username = "Username";
            public const string Password = "Password";
            public const string LicenseKey = "LicenseKey";
            public const string DefaultLimit = "DefaultLimit";
            /// <summary>
            /// Unlike the other configuration keys, this value contains spaces.
            /// </summary>
            public const string AccessTokenLifetime = "Access Token Lifetime";
            public const string Authentication = "Authentication";
            public const string ProxyServer = "ProxyServer";
            public const string ProxyServerUsername = "ProxyServerUsername";
            public const string ProxyServerPassword = "ProxyServerPassword";
            public const string UseLegacyRemedyApi = "UseLegacyRemedyApi";
            public const string UseFieldLabelsByDefault = "UseFieldLabelsByDefault";
        }

        public static class Discovery
        {
            public const string Form = "Helix ITSM Form";
            /// <summary>
            /// The constant is named RequestId, but its value is the label Entry ID.
            /// </summary>
            public const string RequestId = "Entry ID";
            public const string SearchBy = "Search By";
            public const string DisplayFieldLabels = "Display Field Labels";
        }

        public static class ParameterSets
        {
            /// <summary>
            /// Each value comes from nameof, so it equals its identifier; for example, EntryId is
            /// the string EntryId. Renaming a constant therefore renames the parameter set that
            /// cmdlets bind under.
            /// </summary>
            public const string Default = nameof(Default);
            public const string EntryId = nameof(EntryId);
            public const string Filters = nameof(Filters);
            public const string Query = nameof(Query);
            public const string InputObject = nameof(InputObject);
        }

        public static class SearchOptions
        {
            public const string Filters = nameof(Filters);
            /// <summary>
            /// This value is ID, not the EntryId text held by ParameterSets.EntryId, so the two
            /// constants are not interchangeable.
            /// </summary>
            public const string EntryId = "ID";
            public const string Query = nameof(Query);
        }

        public static class SmartParameters
        {
            /// <summary>
            /// As in ParameterSets, each value here equals its own identifier through nameof.
            /// </summary>
            public const string Connection = nameof(Connection);
            public const string Form = nameof(Form);

            public const string Offset = nameof(Offset);
            public const string Limit = nameof(Limit);
            public const string OrderBy = nameof(OrderBy);
            public const string Ascending = nameof(Ascending);
            public const string Query = nameof(Query);

            public const string NoCascade = nameof(NoCascade);
            public const string Force = nameof(Force);

            public const string FieldName = nameof(FieldName);
            public const string FileName = nameof(FileName);
            public const string Content = nameof(Content);
            public const string Fields = nameof(Fields);
        }
    }
}
