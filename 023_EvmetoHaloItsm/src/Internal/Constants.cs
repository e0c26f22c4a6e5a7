/*
 * Holds shared constants: a page-size cap and the string names used for connection settings,
 * discovery labels and parameter sets.
 */
namespace Evmeto.HaloItsm.Internal
{
    internal static class Constants
    {
        public const int MaxPageSize = 100;

        public static class Names
        {
            /// <summary>
            /// Each value equals its own identifier through nameof, and these strings are the keys
            /// read from the Connection hashtable.
            /// </summary>
            public static class Configuration
            {
                public const string ClientId = nameof(ClientId);
                public const string LicenseKey = nameof(LicenseKey);
                public const string ClientSecret = nameof(ClientSecret);
                public const string ResourceUrl = nameof(ResourceUrl);
                public const string AuthorizationUrl = nameof(AuthorizationUrl);
            }

            public static class Discovery
            {
                public const string ItilTicketType = "ITIL Ticket Type";
                public const string TicketType = "Ticket Type";
                public const string SearchBy = "Search By";
            }

            public static class ParameterSet
            {
                /// <summary>
                /// Matches the "ID" literal that GetTicketCommand uses as its parameter set name.
                /// </summary>
                public const string Id = "ID";
                public const string Filters = "Filters";
                public const string Default = "Default";
            }
        }
    }
}
