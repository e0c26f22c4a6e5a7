/*
 * Holds the shared string constants the cmdlets use: parameter names, allowed option values,
 * display labels, cmdlet names, configuration keys and parameter-set names. Being const, most
 * values are copied into callers at compile time, so callers in other assemblies keep the old
 * value until they are rebuilt. The List fields, by contrast, are ordinary static lists built when
 * their class is first used. Several groups must stay equal to strings written elsewhere, such as
 * property names on the commands and the names in their Cmdlet attributes.
 */
using System.Collections.Generic;

namespace Evmeto.Freshservice.Domain
{
    public static class Names
    {
        /// <summary>
        /// Each value here equals the name of a cmdlet property, for example WorkspaceId, TicketId
        /// and IncludeAssets on the ticket commands. Renaming a property without changing its
        /// constant leaves the two out of step.
        /// </summary>
        public static class Parameter
        {
            public const string Connection = "Connection";

            public const string Values = "Values";
            public const string AssetDisplayId = "AssetDisplayId";
            public const string RequesterId = "RequesterId";
            public const string WorkspaceId = "WorkspaceId";
            public const string TicketId = "TicketId";
            public const string DisplayId = "DisplayId";
            public const string Email = "Email";
            public const string Filter = "Filter";
            public const string ViewId = "ViewId";
            public const string State = "State";
            public const string Phone = "Phone";
            public const string MobilePhone = "MobilePhone";
            public const string AgentId = "AgentId";
            public const string AttachmentFileName = "AttachmentFileName";
            public const string AttachmentContent = "AttachmentContent";
            public const string Name = "Name";
            public const string DepartmentId = "DepartmentId";
            public const string IncludeAssets = "IncludeAssets";

            /// <summary>
            /// These are lowercase values, some with underscores, for the ticket filter option.
            /// Each constant also appears in List below, nine in all.
            /// </summary>
            public static class FilterOptionsTicket
            {
                public const string AllTickets = "all_tickets";
                public const string Deleted = "deleted";
                public const string Incidents = "incidents";
                public const string MonitoredByMe = "monitored_by";
                public const string NewAndMyOpen = "new_and_my_open";
                public const string RequestedByMe = "requested_by_me";
                public const string ServiceRequests = "service_requests";
                public const string Unresolved = "unresolved";
                public const string Spam = "spam";

                /// <summary>
                /// Holds the nine filter values in declaration order, built once when
                /// FilterOptionsTicket is first used.
                /// </summary>
                public static List<string> List = new List<string>
                                                  {
                                                      AllTickets,
                                                      Deleted,
                                                      Incidents,
                                                      MonitoredByMe,
                                                      NewAndMyOpen,
                                                      RequestedByMe,
                                                      ServiceRequests,
                                                      Unresolved,
                                                      Spam
                                                  };
            }

            /// <summary>
            /// Deleted holds the same string as the ticket filter value of that name, but the two
            /// constants live in separate classes.
            /// </summary>
            public static class RequesterStateOptions
            {
                public const string Blocked = "blocked";
                public const string Verified = "verified";
                public const string Unverified = "unverified";
                public const string Deleted = "deleted";

                /// <summary>
                /// Listed in alphabetical order, which differs from the declaration order above.
                /// </summary>
                public static List<string> List = new List<string>
                                                  {
                                                      Blocked,
                                                      Deleted,
                                                      Unverified,
                                                      Verified
                                                  };
            }

            /// <summary>
            /// Two agent states, and List keeps their declaration order.
            /// </summary>
            public static class AgentStateOptions
            {
                public const string FullTime = "fulltime";
                public const string Occasional = "occasional";

                public static List<string> List = new List<string>
                                                  {
                                                      FullTime,
                                                      Occasional
                                                  };
            }
        }

        /// <summary>
        /// Human-readable labels with spaces and capitals, kept apart from the lowercase values in
        /// Parameter.
        /// </summary>
        public static class Discovery
        {
            public const string Search_By = "Search By";
            public const string WithAttachment = "With Attachment";
            public const string Workspace = "Workspace";

            /// <summary>
            /// Five labels, the same count as the parameter sets GetTicketCommand switches on
            /// (Default, ById, ByFilter, ByEmail, ByRequesterId). All comes first in List.
            /// </summary>
            public static class SearchByOptionsTicket
            {
                /// <summary>
                /// These label values differ from the parameter-set names, for example "Ticket ID"
                /// versus ById, so mapping one to the other needs an explicit lookup.
                /// </summary>
                public const string All = "All Tickets";
                public const string TicketId = "Ticket ID";
                public const string FreshserviceFilter = "Freshservice Filter";
                public const string RequesterEmail = "Requester Email";
                public const string RequesterId = "Requester ID";

                public static List<string> List = new List<string>
                                                  {
                                                      All,
                                                      TicketId,
                                                      FreshserviceFilter,
                                                      RequesterEmail,
                                                      RequesterId
                                                  };
            }

            /// <summary>
            /// Email, Phone and State hold the same strings as in SearchByOptionsAgent, but each
            /// class keeps its own constants.
            /// </summary>
            public static class SearchByOptionsRequester
            {
                public const string All = "All Requesters";
                public const string Email = "Email";
                public const string RequesterId = "Requester ID";
                public const string Phone = "Phone";
                public const string MobilePhone = "Mobile Phone";
                public const string State = "State";

                public static List<string> List = new List<string>
                                                  {
                                                      All,
                                                      Email,
                                                      RequesterId,
                                                      Phone,
                                                      MobilePhone,
                                                      State
                                                  };
            }

            /// <summary>
            /// The agent group differs from the requester group by an Agent ID label and has no
            /// Mobile Phone entry.
            /// </summary>
            public static class SearchByOptionsAgent
            {
                public const string All = "All Agents";
                public const string Email = "Email";
                public const string AgentId = "Agent ID";
                public const string Phone = "Phone";
                public const string State = "State";

                public static List<string> List = new List<string>
                                                  {
                                                      All,
                                                      Email,
                                                      AgentId,
                                                      Phone,
                                                      State
                                                  };
            }

            /// <summary>
            /// The department and asset groups each offer three labels, with the All entry first in
            /// List.
            /// </summary>
            public static class SearchByOptionsDepartment
            {
                public const string All = "All Departments";
                public const string DepartmentId = "Department ID";
                public const string DepartmentName = "Department Name";

                public static List<string> List = new List<string>
                {
                    All,
                    DepartmentId,
                    DepartmentName
                };
            }

            public static class SearchByOptionsAsset
            {
                public const string All = "All Assets";
                public const string DisplayId = "Display ID";
                public const string AssetName = "Asset Name";

                public static List<string> List = new List<string>
                                                  {
                                                      All,
                                                      DisplayId,
                                                      AssetName
                                                  };
            }

            /// <summary>
            /// Yes and No labels, in that order in List.
            /// </summary>
            public static class YesNoOptions
            {
                public const string Yes = "Yes";
                public const string No = "No";

                public static List<string> List = new List<string>
                                                  {
                                                      Yes,
                                                      No
                                                  };
            }
        }

        /// <summary>
        /// Full cmdlet names. Each must equal the verb and noun from the matching Cmdlet attribute,
        /// so Get plus FreshserviceTicket gives Get-FreshserviceTicket.
        /// </summary>
        public static class Command
        {
            public const string AddTicketNote = "Add-FreshserviceTicketNote";
            public const string NewTicket = "New-FreshserviceTicket";
            public const string GetTicket = "Get-FreshserviceTicket";
            public const string GetTicketNote = "Get-FreshserviceTicketNote";
            public const string SetTicket = "Set-FreshserviceTicket";
            public const string RemoveTicket = "Remove-FreshserviceTicket";
            public const string GetRequester = "Get-FreshserviceRequester";
            public const string GetAgent = "Get-FreshserviceAgent";
            public const string GetDepartment = "Get-FreshserviceDepartment";
            public const string GetAsset = "Get-FreshserviceAsset";
        }

        /// <summary>
        /// Activity names, as the designer knows them: the cmdlet names.
        /// </summary>
        public static class Activity
        {
            /// <summary>
            /// Defined as Command.GetTicket, so it follows any change to that constant.
            /// </summary>
            public const string GetFreshserviceTicket = Command.GetTicket;
        }

        /// <summary>
        /// Key names for connection settings. Only the names are stored here, not any values.
        /// </summary>
        public static class Configuration
        {
            public const string LicenseKey = "LicenseKey";
            public const string ServerUrl = "ServerUrl";
            public const string Username = "Username";
            public const string Password = "Password";
            public const string ApiKey = "ApiKey";
            public const string ProxyServerUrl = "ProxyServerUrl";
            public const string ProxyUsername = "ProxyUsername";
            public const string ProxyPassword = "ProxyPassword";
            public const string ProxyDomain = "ProxyDomain";
            public const string RequestTimeoutSeconds = "RequestTimeoutSeconds";
        }

        /// <summary>
        /// GetTicketCommand's DefaultParameterSetName and its switch compare ParameterSetName
        /// against these strings. They stay equal to the names in the Parameter attributes because
        /// both refer to the same constant.
        /// </summary>
        public static class ParameterSet
        {
            /// <summary>
            /// Default is the set PowerShell chooses when no other set's mandatory parameters are
            /// supplied, as declared on GetTicketCommand.
            /// </summary>
            public const string Default = "Default";
            public const string ById = "ById";
            public const string ByRequesterId = "ByRequesterId";
            public const string ByEmail = "ByEmail";
            public const string ByState = "ByState";
            public const string ByFilter = "ByFilter";
            public const string ByPhone = "ByPhone";
            public const string ByMobilePhone = "ByMobilePhone";
            public const string ByName = "ByName";
        }
    }
}
