/*
 * Decides whether a Dynamics entity may be created, updated, retrieved, monitored or deleted. It
 * checks the entity's logical name against one name list per operation, or accepts the entity as
 * user defined when it is custom and its name starts with a configured prefix. Each list is built
 * lazily on its first query, either from a caller-supplied map of EntitySupportInfo flags or, when
 * no map was given, from the matching static list in Defaults. Once built, a list stays cached for
 * the life of the instance, so the five operations can be queried in any order and each list is
 * built at most once.
 */
namespace Evmeto.IntegrationLibrary.Microsoft.Dynamics.Support
{
    using Evmeto.IntegrationLibrary.Microsoft.Dynamics.Service.Metadata;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Holds one lazily filled name list per operation plus the prefix list. An instance built with
    /// a map never consults Defaults for the five operation lists, so the map replaces the built-in
    /// lists rather than extending them. Example: a map whose only value has LogicalName "account",
    /// CanCreate true and CanUpdate false yields a create list of ["account"] and an empty update
    /// list. A non-custom "account" is then refused for update, even though
    /// Defaults.SupportedForUpdate names it.
    /// </summary>
    public class EntitySupport
    {
        /// <summary>
        /// Source of the per-operation lists when non-null. Only its Values are read, so the
        /// dictionary keys play no part and need not match each value's LogicalName. It is null
        /// after the parameterless constructor, which makes every list fall back to Defaults.
        /// </summary>
        private readonly IDictionary<string, EntitySupportInfo> _supportMap;

        /// <summary>
        /// Cache for the create list; null means not built yet. Get fills it on first use and
        /// returns the same reference afterwards, so an empty list computed from the map is kept
        /// too and is never rebuilt.
        /// </summary>
        private IList<string> _supportedForCreate;
        /// <summary>
        /// Cache for the update list, filled by Get on the first IsSupportedForUpdate call.
        /// </summary>
        private IList<string> _supportedForUpdate;
        /// <summary>
        /// Cache for the retrieve list, filled on the first IsSupportedForRetrieve call.
        /// </summary>
        private IList<string> _supportedForRetrieve;
        /// <summary>
        /// Cache for the monitor list, filled on the first IsSupportedForMonitor call.
        /// </summary>
        private IList<string> _supportedForMonitor;
        /// <summary>
        /// Cache for the delete list, filled on the first IsSupportedForDelete call.
        /// </summary>
        private IList<string> _supportedForDelete;

        /// <summary>
        /// Prefixes that mark a custom entity as user defined. Each prefix is matched with
        /// StartsWith, so it is tested only against the beginning of the logical name, never
        /// against a later part of it.
        /// </summary>
        private readonly IList<string> _customPrefixes;

        /// <summary>
        /// Leaves the support map null, so all five lists come from Defaults, and accepts custom
        /// entities whose names begin with "new_".
        /// </summary>
        public EntitySupport()
        {
            // Each instance gets its own new prefix list here, holding the single prefix "new_".
            _customPrefixes = new List<string>
            {
                "new_"
            };
        }

        /// <summary>
        /// Stores the given map and prefixes as they are, without copying. Later changes to the
        /// prefix list are therefore seen by every later check, while changes to the map show up
        /// only in lists not built yet, because each list is a snapshot taken at its first use.
        /// Passing a null map selects Defaults, just like the parameterless constructor. An empty
        /// prefix list means no custom entity passes on its prefix alone.
        /// </summary>
        public EntitySupport(IDictionary<string, EntitySupportInfo> supportMap, IList<string> customPrefixes)
        {
            _supportMap = supportMap;
            // IsUserDefined enumerates this list with Any for every custom entity it checks. A
            // null list here makes that call throw ArgumentNullException once a custom entity is
            // queried; non-custom entities never reach it.
            _customPrefixes = customPrefixes;
        }

        /// <summary>
        /// Create list: names of map values with CanCreate set, or Defaults.SupportedForCreate when
        /// there is no map.
        /// </summary>
        private IList<string> SupportedForCreate => Get(ref _supportedForCreate, Defaults.SupportedForCreate, s => s.CanCreate);

        /// <summary>
        /// Update list: names of map values with CanUpdate set, or Defaults.SupportedForUpdate when
        /// there is no map.
        /// </summary>
        private IList<string> SupportedForUpdate => Get(ref _supportedForUpdate, Defaults.SupportedForUpdate, s => s.CanUpdate);

        /// <summary>
        /// Retrieve list: names of map values with CanRetrieve set, or
        /// Defaults.SupportedForRetrieve when there is no map.
        /// </summary>
        private IList<string> SupportedForRetrieve => Get(ref _supportedForRetrieve, Defaults.SupportedForRetrieve, s => s.CanRetrieve);

        /// <summary>
        /// Monitor list: names of map values with CanMonitor set, or Defaults.SupportedForMonitor
        /// when there is no map.
        /// </summary>
        private IList<string> SupportedForMonitor => Get(ref _supportedForMonitor, Defaults.SupportedForMonitor, s => s.CanMonitor);

        /// <summary>
        /// Delete list: names of map values with CanDelete set, or Defaults.SupportedForDelete when
        /// there is no map.
        /// </summary>
        private IList<string> SupportedForDelete => Get(ref _supportedForDelete, Defaults.SupportedForDelete, s => s.CanDelete);


        /// <summary>
        /// Returns the cached list if one is present. Otherwise it builds the list once and stores
        /// it through the ref parameter, which writes straight into the backing field the caller
        /// passed, so the next call returns at once. With a map, the values are filtered by
        /// predicate, projected to LogicalName and copied into a new List. Without one, the shared
        /// static default list itself is stored, not a copy. Example: map values for "account"
        /// (CanRetrieve true) and "lead" (CanRetrieve false) give a retrieve list of ["account"].
        /// </summary>
        private IList<string> Get(ref IList<string> supported, IList<string> defaultSupported, System.Func<EntitySupportInfo, bool> predicate)
        {
            // The assignment inside ?? runs only on the null path. Duplicate LogicalName values in
            // the map produce duplicate entries, which Contains tolerates. A map with no matching
            // values yields an empty but non-null list, which stays cached.
            return supported ?? (supported = _supportMap != null
                ? _supportMap.Values.Where(predicate).Select(s => s.LogicalName).ToList()
                : defaultSupported);
        }

        /// <summary>
        /// The entity must be non-null, since its LogicalName is read before anything else. The
        /// name test runs first, and the prefix test runs only when the name is not in the update
        /// list.
        /// </summary>
        public bool IsSupportedForUpdate(IEntityInfo entity)
        {
            // Contains uses default string equality, which is ordinal and case-sensitive, so
            // "Account" does not match "account". The default lists are all lowercase.
            return SupportedForUpdate.Contains(entity.LogicalName) || IsUserDefined(entity);
        }

        /// <summary>
        /// Same shape as the update check, against the create list. Under Defaults a non-custom
        /// "systemuser" passes here, because the create list names it.
        /// </summary>
        public bool IsSupportedForCreate(IEntityInfo entity)
        {
            // A custom entity with a matching prefix passes even when the create list is empty.
            return SupportedForCreate.Contains(entity.LogicalName) || IsUserDefined(entity);
        }

        /// <summary>
        /// Checks against the retrieve list. Under Defaults a non-custom "activityparty" passes
        /// here but fails IsSupportedForCreate, since only the retrieve list names it.
        /// </summary>
        public bool IsSupportedForRetrieve(IEntityInfo entity)
        {
            // The prefix test is shared by all five operations, so a user-defined entity is
            // accepted for retrieve exactly when it is accepted for any other operation.
            return SupportedForRetrieve.Contains(entity.LogicalName) || IsUserDefined(entity);
        }

        /// <summary>
        /// Checks against the monitor list. Under Defaults a non-custom "audit" passes here but
        /// fails IsSupportedForUpdate, since the update list does not name it.
        /// </summary>
        public bool IsSupportedForMonitor(IEntityInfo entity)
        {
            // Building the monitor list on the first call here does not build any of the other
            // four lists; each cache fills independently.
            return SupportedForMonitor.Contains(entity.LogicalName) || IsUserDefined(entity);
        }

        /// <summary>
        /// Checks against the delete list. Under Defaults a non-custom "systemuser" fails here even
        /// though IsSupportedForCreate accepts it, because the delete list does not name it.
        /// </summary>
        public bool IsSupportedForDelete(IEntityInfo entity)
        {
            // Either test alone is enough, because the two are joined by ||.
            return SupportedForDelete.Contains(entity.LogicalName) || IsUserDefined(entity);
        }

        /// <summary>
        /// True only for entities flagged IsCustom whose logical name starts with at least one
        /// prefix. Non-custom entities are rejected before the prefixes are read, because
        /// &amp;&amp; short-circuits.
        /// </summary>
        private bool IsUserDefined(IEntityInfo entity)
        {
            // StartsWith(string) compares using the current culture. Example with the default
            // prefix: a custom "new_project" matches, a custom "cr123_project" does not, and a
            // non-custom "new_project" does not.
            return entity.IsCustom && _customPrefixes.Any(prefix => entity.LogicalName.StartsWith(prefix));
        }

        /// <summary>
        /// Reports whether a name is on either retrieve-failure list in Defaults, checking
        /// FailsOnRetrieveNotSupported first. It reads only the static lists, so a support map
        /// given to the constructor has no effect on it. Like Contains elsewhere, the match is
        /// exact and case-sensitive.
        /// </summary>
        private static bool FailsOnRetrieve(string name) => Defaults.FailsOnRetrieveNotSupported.Contains(name) ||
                                                           Defaults.FailsOnRetrieveOther.Contains(name);

        /// <summary>
        /// One map entry: the logical name that the IsSupportedFor methods compare against, and one
        /// flag per operation. Each flag decides on its own whether the name goes into that
        /// operation's list, so an entry can allow retrieve and monitor while refusing create,
        /// update and delete.
        /// </summary>
        public class EntitySupportInfo
        {
            /// <summary>
            /// This value, not the dictionary key, is what goes into the lists. It is compared
            /// exactly, case included, with IEntityInfo.LogicalName.
            /// </summary>
            public string LogicalName { get; set; }

            /// <summary>
            /// When true, the name goes into the create list built by Get.
            /// </summary>
            public bool CanCreate { get; set; }

            /// <summary>
            /// When true, the name goes into the update list.
            /// </summary>
            public bool CanUpdate { get; set; }

            /// <summary>
            /// When true, the name goes into the retrieve list.
            /// </summary>
            public bool CanRetrieve { get; set; }

            /// <summary>
            /// When true, the name goes into the monitor list.
            /// </summary>
            public bool CanMonitor { get; set; }

            /// <summary>
            /// When true, the name goes into the delete list.
            /// </summary>
            public bool CanDelete { get; set; }
        }

        /// <summary>
        /// Built-in lowercase name lists, used when no map is supplied. The fields are readonly
        /// references to mutable List&lt;string&gt; instances, and a map-less EntitySupport stores
        /// those same references in its caches. Adding to or removing from one of these lists
        /// therefore changes the answers of every map-less instance, including instances whose list
        /// is already cached. The two FailsOnRetrieve lists are read by FailsOnRetrieve, not by the
        /// five support checks.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Entities failes with 
            /// "The SDK Message Request 'RetrieveRequest' is not supported for an entity of type 'MetadataDifference'."
            /// </summary>
            public static readonly IList<string> FailsOnRetrieveNotSupported = new List<string>
            {
                // The SDK Message Request 'RetrieveRequest' is not supported for an entity of type 'AuthorizationServer'.
                "authorizationserver",
                "businessdatalocalizedlabel",
                // The SDK Message Request 'RetrieveRequest' is not supported for an entity of type 'BusinessProcessFlowInstance'.
                "businessprocessflowinstance",
                "calendarrule",
                "childincidentcount",
                "complexcontrol",
                "dependencyfeature",
                "imagedescriptor",
                "integrationstatus",
                "localconfigstore",
                "mailboxtrackingfolder",
                // The SDK Message Request 'RetrieveRequest' is not supported for an entity of type 'MetadataDifference'.
                "metadatadifference",
                "multientitysearch",
                "multientitysearchentities",
                "officedocument",
                "partnerapplication",
                // The SDK Message Request 'RetrieveRequest' is not supported for an entity of type 'PostRegarding'.
                "postregarding",
                "postrole",
                // The SDK Message Request 'RetrieveRequest' is not supported for an entity of type 'PrincipalAttributeAccessMap'.
                "principalattributeaccessmap",
                "principalentitymap",
                "principalobjectaccessreadsnapshot",
                "principalsyncattributemap",
                "queueitemcount",
                "queuemembercount",
                "recordcountsnapshot",
                "rollupjob",
                "rollupproperties",
                "sqlencryptionaudit",
                // The SDK Message Request 'RetrieveRequest' is not supported for an entity of type 'Subscription'.
                "subscription",
                "subscriptionclients",
                "subscriptionmanuallytrackedobject",
                "subscriptionstatisticsoffline",
                "subscriptionstatisticsoutlook",
                "subscriptionsyncentryoffline",
                "subscriptionsyncentryoutlook",
                "subscriptionsyncinfo",
                "syncattributemapping",
                "syncattributemappingprofile",
                "systemapplicationmetadata",
                "systemusermanagermap",
                "systemusersyncmappingprofiles",
                "teamsyncattributemappingprofiles",
                "timestampdatemapping",
                "traceassociation",
                "traceregarding",
                "userapplicationmetadata",
                "workflowwaitsubscription"
            };

            /// <summary>
            /// Fails with "Attribute with specified name was not found in the given record."
            /// </summary>
            public static readonly IList<string> FailsOnRetrieveOther = new List<string>
            {
                // Attribute with specified name was not found in the given record.
                "lookupmapping",
                "dataperformance",
                "delveactionhub",
                "officegraphdocument",
                "recommendeddocument"
            };

            /// <summary>
            /// Entities names supported for Retrieve operation.
            /// </summary>
            public static readonly IList<string> SupportedForRetrieve = new List<string>
            {
                "account",
                "accountleads",
                "activitymimeattachment",
                "activityparty",
                "activitypointer",
                "annotation",
                "annualfiscalcalendar",
                "appointment",
                "asyncoperation",
                "attributemap",
                "audit",
                "bulkdeletefailure",
                "bulkdeleteoperation",
                "bulkoperation",
                "bulkoperationlog",
                "businessunit",
                "businessunitnewsarticle",
                "calendar",
                "campaign",
                "campaignactivity",
                "campaignactivityitem",
                "campaignitem",
                "campaignresponse",
                "columnmapping",
                "competitor",
                "competitorproduct",
                "competitorsalesliterature",
                "connection",
                "connectionrole",
                "connectionroleassociation",
                "connectionroleobjecttypecode",
                "constraintbasedgroup",
                "contact",
                "contactinvoices",
                "contactleads",
                "contactorders",
                "contactquotes",
                "contract",
                "contractdetail",
                "contracttemplate",
                "convertrule",
                "convertruleitem",
                "customeraddress",
                "customeropportunityrole",
                "customerrelationship",
                "dependency",
                "discount",
                "discounttype",
                "displaystring",
                "duplicaterecord",
                "duplicaterule",
                "duplicaterulecondition",
                "dynamicproperty",
                "dynamicpropertyassociation",
                "dynamicpropertyinstance",
                "dynamicpropertyoptionsetitem",
                "email",
                "emailserverprofile",
                "entitlement",
                "entitlementchannel",
                "entitlementcontacts",
                "entitlementproducts",
                "entitlementtemplate",
                "entitlementtemplatechannel",
                "entitlementtemplateproducts",
                "entitymap",
                "equipment",
                "exchangesyncidmapping",
                "fax",
                "fieldpermission",
                "fieldsecurityprofile",
                "fixedmonthlyfiscalcalendar",
                "goal",
                "goalrollupquery",
                "hierarchyrule",
                "hierarchysecurityconfiguration",
                "import",
                "importentitymapping",
                "importfile",
                "importjob",
                "importlog",
                "importmap",
                "incident",
                "incidentresolution",
                "invaliddependency",
                "invoice",
                "invoicedetail",
                "isvconfig",
                "kbarticle",
                "kbarticlecomment",
                "kbarticletemplate",
                "lead",
                "leadaddress",
                "leadcompetitors",
                "leadproduct",
                "letter",
                "license",
                "list",
                "listmember",
                "mailbox",
                "mailmergetemplate",
                "metric",
                "monthlyfiscalcalendar",
                "msdyn_postalbum",
                "msdyn_postconfig",
                "msdyn_postruleconfig",
                "msdyn_wallsavedquery",
                "msdyn_wallsavedqueryusersettings",
                "opportunity",
                "opportunityclose",
                "opportunitycompetitors",
                "opportunityproduct",
                "orderclose",
                "organization",
                "organizationui",
                "ownermapping",
                "phonecall",
                "picklistmapping",
                "pluginassembly",
                "plugintype",
                "plugintypestatistic",
                "position",
                "post",
                "postcomment",
                "postfollow",
                "postlike",
                "pricelevel",
                "principalobjectattributeaccess",
                "privilege",
                "processsession",
                "processstage",
                "processtrigger",
                "product",
                "productassociation",
                "productpricelevel",
                "productsalesliterature",
                "productsubstitute",
                "publisher",
                "publisheraddress",
                "quarterlyfiscalcalendar",
                "queue",
                "queueitem",
                "queuemembership",
                "quote",
                "quoteclose",
                "quotedetail",
                "recurrencerule",
                "recurringappointmentmaster",
                "relationshiprole",
                "relationshiprolemap",
                "report",
                "reportcategory",
                "reportentity",
                "reportlink",
                "reportvisibility",
                "resource",
                "resourcegroup",
                "resourcespec",
                "role",
                "roleprivileges",
                "rollupfield",
                "routingrule",
                "routingruleitem",
                "salesliterature",
                "salesliteratureitem",
                "salesorder",
                "salesorderdetail",
                "savedquery",
                "savedqueryvisualization",
                "sdkmessage",
                "sdkmessagefilter",
                "sdkmessagepair",
                "sdkmessageprocessingstep",
                "sdkmessageprocessingstepimage",
                "sdkmessageprocessingstepsecureconfig",
                "sdkmessagerequest",
                "sdkmessagerequestfield",
                "sdkmessageresponse",
                "sdkmessageresponsefield",
                "semiannualfiscalcalendar",
                "service",
                "serviceappointment",
                "servicecontractcontacts",
                "serviceendpoint",
                "sharepointdata",
                "sharepointdocument",
                "sharepointdocumentlocation",
                "sharepointsite",
                "site",
                "sitemap",
                "sla",
                "slaitem",
                "slakpiinstance",
                "socialactivity",
                "socialinsightsconfiguration",
                "socialprofile",
                "solution",
                "solutioncomponent",
                "subject",
                "subscriptiontrackingdeletedobject",
                "systemform",
                "systemuser",
                "systemuserlicenses",
                "systemuserprofiles",
                "systemuserroles",
                "task",
                "team",
                "teammembership",
                "teamprofiles",
                "teamroles",
                "teamtemplate",
                "template",
                "territory",
                "timezonedefinition",
                "timezonelocalizedname",
                "timezonerule",
                "tracelog",
                "transactioncurrency",
                "transformationmapping",
                "transformationparametermapping",
                "uom",
                "uomschedule",
                "userentityinstancedata",
                "userentityuisettings",
                "userform",
                "userquery",
                "userqueryvisualization",
                "usersettings",
                "webresource",
                "workflow",
                "workflowdependency",
                "workflowlog",
            };

            /// <summary>
            /// Entities names supported for create operation.
            /// </summary>
            public static readonly IList<string> SupportedForCreate = new List<string>
            {
                "account",
                "activitymimeattachment",
                "annotation",
                "annualfiscalcalendar",
                "appointment",
                "asyncoperation",
                "attributemap",
                "businessunit",
                "businessunitnewsarticle",
                "calendar",
                "campaign",
                "campaignactivity",
                "campaignresponse",
                "columnmapping",
                "competitor",
                "connection",
                "connectionrole",
                "connectionroleobjecttypecode",
                "constraintbasedgroup",
                "contact",
                "contract",
                "contractdetail",
                "contracttemplate",
                "convertrule",
                "convertruleitem",
                "customeraddress",
                "customeropportunityrole",
                "customerrelationship",
                "discount",
                "discounttype",
                "duplicaterule",
                "duplicaterulecondition",
                "dynamicproperty",
                "dynamicpropertyassociation",
                "dynamicpropertyinstance",
                "dynamicpropertyoptionsetitem",
                "email",
                "emailserverprofile",
                "entitlement",
                "entitlementchannel",
                "entitlementtemplate",
                "entitlementtemplatechannel",
                "equipment",
                "exchangesyncidmapping",
                "fax",
                "fieldpermission",
                "fieldsecurityprofile",
                "fixedmonthlyfiscalcalendar",
                "goal",
                "goalrollupquery",
                "hierarchyrule",
                "hierarchysecurityconfiguration",
                "import",
                "importentitymapping",
                "importfile",
                "importjob",
                "importmap",
                "incident",
                "incidentresolution",
                "invoice",
                "invoicedetail",
                "isvconfig",
                "kbarticle",
                "kbarticlecomment",
                "kbarticletemplate",
                "lead",
                "letter",
                "list",
                "lookupmapping",
                "mailbox",
                "mailmergetemplate",
                "metric",
                "monthlyfiscalcalendar",
                "msdyn_postalbum",
                "msdyn_postconfig",
                "msdyn_postruleconfig",
                "msdyn_wallsavedquery",
                "msdyn_wallsavedqueryusersettings",
                "opportunity",
                "opportunityclose",
                "opportunityproduct",
                "orderclose",
                "organizationui",
                "ownermapping",
                "phonecall",
                "picklistmapping",
                "pluginassembly",
                "plugintype",
                "position",
                "post",
                "postcomment",
                "postfollow",
                "postlike",
                "pricelevel",
                "principalobjectattributeaccess",
                "processsession",
                "processtrigger",
                "product",
                "productassociation",
                "productpricelevel",
                "productsubstitute",
                "publisher",
                "publisheraddress",
                "quarterlyfiscalcalendar",
                "queue",
                "queueitem",
                "quote",
                "quoteclose",
                "quotedetail",
                "recurrencerule",
                "recurringappointmentmaster",
                "relationshiprole",
                "relationshiprolemap",
                "report",
                "reportcategory",
                "reportentity",
                "reportvisibility",
                "resourcespec",
                "role",
                "rollupfield",
                "routingrule",
                "routingruleitem",
                "salesliterature",
                "salesliteratureitem",
                "salesorder",
                "salesorderdetail",
                "savedquery",
                "savedqueryvisualization",
                "sdkmessageprocessingstep",
                "sdkmessageprocessingstepimage",
                "sdkmessageprocessingstepsecureconfig",
                "semiannualfiscalcalendar",
                "service",
                "serviceappointment",
                "serviceendpoint",
                "sharepointdocument",
                "sharepointdocumentlocation",
                "sharepointsite",
                "site",
                "sla",
                "slaitem",
                "slakpiinstance",
                "socialactivity",
                "socialinsightsconfiguration",
                "socialprofile",
                "solution",
                "subject",
                "systemform",
                "systemuser",
                "task",
                "team",
                "teamtemplate",
                "template",
                "territory",
                "tracelog",
                "transactioncurrency",
                "transformationmapping",
                "transformationparametermapping",
                "uom",
                "uomschedule",
                "userentityinstancedata",
                "userentityuisettings",
                "userform",
                "userquery",
                "userqueryvisualization",
                "webresource",
                "workflow",
                "workflowdependency",
                "workflowlog"
            };

            /// <summary>
            /// Entities names supported for update operation.
            /// </summary>
            public static readonly IList<string> SupportedForUpdate = new List<string>
            {
                "account",
                "activitymimeattachment",
                "annotation",
                "annualfiscalcalendar",
                "appointment",
                "asyncoperation",
                "businessunit",
                "businessunitnewsarticle",
                "calendar",
                "campaign",
                "campaignactivity",
                "campaignresponse",
                "competitor",
                "connection",
                "connectionrole",
                "constraintbasedgroup",
                "contact",
                "contract",
                "contractdetail",
                "contracttemplate",
                "convertrule",
                "convertruleitem",
                "customeraddress",
                "customeropportunityrole",
                "customerrelationship",
                "discount",
                "discounttype",
                "displaystring",
                "duplicaterule",
                "duplicaterulecondition",
                "dynamicproperty",
                "dynamicpropertyassociation",
                "dynamicpropertyinstance",
                "dynamicpropertyoptionsetitem",
                "email",
                "emailserverprofile",
                "entitlement",
                "entitlementchannel",
                "entitlementtemplate",
                "entitlementtemplatechannel",
                "equipment",
                "exchangesyncidmapping",
                "fax",
                "fieldpermission",
                "fieldsecurityprofile",
                "fixedmonthlyfiscalcalendar",
                "goal",
                "goalrollupquery",
                "hierarchyrule",
                "import",
                "importfile",
                "importjob",
                "importmap",
                "incident",
                "incidentresolution",
                "invoice",
                "invoicedetail",
                "isvconfig",
                "kbarticle",
                "kbarticlecomment",
                "kbarticletemplate",
                "lead",
                "letter",
                "list",
                "mailbox",
                "mailmergetemplate",
                "metric",
                "monthlyfiscalcalendar",
                "msdyn_postalbum",
                "msdyn_postconfig",
                "msdyn_postruleconfig",
                "msdyn_wallsavedquery",
                "msdyn_wallsavedqueryusersettings",
                "opportunity",
                "opportunityclose",
                "opportunityproduct",
                "orderclose",
                "organization",
                "organizationui",
                "phonecall",
                "pluginassembly",
                "plugintype",
                "position",
                "pricelevel",
                "principalobjectattributeaccess",
                "processsession",
                "processtrigger",
                "product",
                "productassociation",
                "productpricelevel",
                "productsubstitute",
                "publisher",
                "publisheraddress",
                "quarterlyfiscalcalendar",
                "queue",
                "queueitem",
                "quote",
                "quoteclose",
                "quotedetail",
                "recurrencerule",
                "recurringappointmentmaster",
                "relationshiprole",
                "relationshiprolemap",
                "report",
                "reportcategory",
                "reportentity",
                "reportvisibility",
                "resourcespec",
                "role",
                "rollupfield",
                "routingrule",
                "routingruleitem",
                "salesliterature",
                "salesliteratureitem",
                "salesorder",
                "salesorderdetail",
                "savedquery",
                "savedqueryvisualization",
                "sdkmessageprocessingstep",
                "sdkmessageprocessingstepimage",
                "sdkmessageprocessingstepsecureconfig",
                "semiannualfiscalcalendar",
                "service",
                "serviceappointment",
                "serviceendpoint",
                "sharepointdata",
                "sharepointdocumentlocation",
                "sharepointsite",
                "site",
                "sitemap",
                "sla",
                "slaitem",
                "slakpiinstance",
                "socialactivity",
                "socialinsightsconfiguration",
                "socialprofile",
                "solution",
                "subject",
                "systemform",
                "systemuser",
                "task",
                "team",
                "teamtemplate",
                "template",
                "territory",
                "transactioncurrency",
                "uom",
                "uomschedule",
                "userentityinstancedata",
                "userentityuisettings",
                "userform",
                "userquery",
                "userqueryvisualization",
                "usersettings",
                "webresource",
                "workflow",
                "workflowdependency",
                "workflowlog"
            };

            /// <summary>
            /// Entities names supported for monitoring.
            /// </summary>
            public static readonly IList<string> SupportedForMonitor = new List<string>
            {
                "account",
                "activitypointer",
                "annotation",
                "annualfiscalcalendar",
                "appointment",
                "asyncoperation",
                "attributemap",
                "audit",
                "bulkdeleteoperation",
                "bulkoperation",
                "businessunit",
                "businessunitnewsarticle",
                "calendar",
                "campaign",
                "campaignactivity",
                "campaignresponse",
                "columnmapping",
                "competitor",
                "connection",
                "connectionrole",
                "constraintbasedgroup",
                "contact",
                "contract",
                "contractdetail",
                "contracttemplate",
                "convertrule",
                "convertruleitem",
                "customeraddress",
                "customeropportunityrole",
                "customerrelationship",
                "discount",
                "discounttype",
                "displaystring",
                "duplicaterecord",
                "duplicaterule",
                "duplicaterulecondition",
                "dynamicproperty",
                "dynamicpropertyassociation",
                "dynamicpropertyinstance",
                "dynamicpropertyoptionsetitem",
                "email",
                "emailserverprofile",
                "entitlement",
                "entitlementchannel",
                "entitlementtemplate",
                "entitlementtemplatechannel",
                "entitymap",
                "equipment",
                "exchangesyncidmapping",
                "fax",
                "fieldsecurityprofile",
                "fixedmonthlyfiscalcalendar",
                "goal",
                "goalrollupquery",
                "import",
                "importentitymapping",
                "importfile",
                "importjob",
                "importlog",
                "importmap",
                "incident",
                "incidentresolution",
                "invoice",
                "invoicedetail",
                "isvconfig",
                "kbarticle",
                "kbarticlecomment",
                "kbarticletemplate",
                "lead",
                "leadaddress",
                "letter",
                "list",
                "listmember",
                "mailbox",
                "mailmergetemplate",
                "metric",
                "monthlyfiscalcalendar",
                "msdyn_postalbum",
                "msdyn_postconfig",
                "msdyn_postruleconfig",
                "msdyn_wallsavedquery",
                "msdyn_wallsavedqueryusersettings",
                "opportunity",
                "opportunityclose",
                "opportunityproduct",
                "orderclose",
                "organization",
                "ownermapping",
                "phonecall",
                "picklistmapping",
                "pluginassembly",
                "plugintype",
                "plugintypestatistic",
                "position",
                "post",
                "postcomment",
                "postfollow",
                "postlike",
                "pricelevel",
                "processsession",
                "processtrigger",
                "product",
                "productassociation",
                "productpricelevel",
                "productsubstitute",
                "publisher",
                "publisheraddress",
                "quarterlyfiscalcalendar",
                "queue",
                "queueitem",
                "quote",
                "quoteclose",
                "quotedetail",
                "recurrencerule",
                "recurringappointmentmaster",
                "relationshiprole",
                "relationshiprolemap",
                "report",
                "reportcategory",
                "reportentity",
                "reportlink",
                "reportvisibility",
                "resourcespec",
                "role",
                "rollupfield",
                "routingrule",
                "routingruleitem",
                "salesliterature",
                "salesliteratureitem",
                "salesorder",
                "salesorderdetail",
                "savedquery",
                "savedqueryvisualization",
                "sdkmessage",
                "sdkmessagefilter",
                "sdkmessagepair",
                "sdkmessageprocessingstep",
                "sdkmessageprocessingstepimage",
                "sdkmessageprocessingstepsecureconfig",
                "sdkmessagerequest",
                "sdkmessagerequestfield",
                "sdkmessageresponse",
                "sdkmessageresponsefield",
                "semiannualfiscalcalendar",
                "service",
                "serviceappointment",
                "serviceendpoint",
                "sharepointdata",
                "sharepointdocument",
                "sharepointdocumentlocation",
                "sharepointsite",
                "site",
                "sla",
                "slaitem",
                "slakpiinstance",
                "socialactivity",
                "socialinsightsconfiguration",
                "socialprofile",
                "solution",
                "solutioncomponent",
                "subject",
                "systemuser",
                "task",
                "team",
                "teamtemplate",
                "template",
                "territory",
                "timezonedefinition",
                "timezonelocalizedname",
                "timezonerule",
                "tracelog",
                "transactioncurrency",
                "transformationmapping",
                "transformationparametermapping",
                "uom",
                "uomschedule",
                "userform",
                "userquery",
                "userqueryvisualization",
                "usersettings",
                "webresource",
                "workflow",
                "workflowdependency",
                "workflowlog"
            };

            /// <summary>
            /// Fallback delete list, used by SupportedForDelete when there is no map. A custom
            /// entity whose name starts with a configured prefix passes IsSupportedForDelete even
            /// when it is absent from this list, because the list test and the prefix test are
            /// joined by ||.
            /// </summary>
            public static readonly IList<string> SupportedForDelete = new List<string>()
            {
                "account",
                "activitymimeattachment",
                "annotation",
                "annualfiscalcalendar",
                "appointment",
                "asyncoperation",
                "attributemap",
                "bulkdeleteoperation",
                "bulkoperation",
                "businessunit",
                "businessunitnewsarticle",
                "calendar",
                "campaign",
                "campaignactivity",
                "campaignresponse",
                "columnmapping",
                "competitor",
                "connection",
                "connectionrole",
                "connectionroleobjecttypecode",
                "constraintbasedgroup",
                "contact",
                "contract",
                "contractdetail",
                "contracttemplate",
                "convertrule",
                "convertruleitem",
                "customeraddress",
                "customeropportunityrole",
                "customerrelationship",
                "discount",
                "discounttype",
                "duplicaterule",
                "duplicaterulecondition",
                "dynamicproperty",
                "dynamicpropertyassociation",
                "dynamicpropertyinstance",
                "dynamicpropertyoptionsetitem",
                "email",
                "emailserverprofile",
                "entitlement",
                "entitlementchannel",
                "entitlementtemplate",
                "entitlementtemplatechannel",
                "equipment",
                "exchangesyncidmapping",
                "fax",
                "fieldpermission",
                "fieldsecurityprofile",
                "fixedmonthlyfiscalcalendar",
                "goal",
                "goalrollupquery",
                "hierarchyrule",
                "hierarchysecurityconfiguration",
                "import",
                "importentitymapping",
                "importfile",
                "importjob",
                "importmap",
                "incident",
                "incidentresolution",
                "invoice",
                "invoicedetail",
                "isvconfig",
                "kbarticle",
                "kbarticlecomment",
                "kbarticletemplate",
                "lead",
                "letter",
                "list",
                "lookupmapping",
                "mailbox",
                "mailmergetemplate",
                "metric",
                "monthlyfiscalcalendar",
                "msdyn_postalbum",
                "msdyn_postconfig",
                "msdyn_postruleconfig",
                "msdyn_wallsavedquery",
                "msdyn_wallsavedqueryusersettings",
                "opportunity",
                "opportunityclose",
                "opportunityproduct",
                "orderclose",
                "ownermapping",
                "phonecall",
                "picklistmapping",
                "pluginassembly",
                "plugintype",
                "position",
                "post",
                "postcomment",
                "postfollow",
                "postlike",
                "pricelevel",
                "principalobjectattributeaccess",
                "processsession",
                "processtrigger",
                "product",
                "productassociation",
                "productpricelevel",
                "productsubstitute",
                "publisher",
                "publisheraddress",
                "quarterlyfiscalcalendar",
                "queue",
                "queueitem",
                "quote",
                "quoteclose",
                "quotedetail",
                "recurrencerule",
                "recurringappointmentmaster",
                "relationshiprole",
                "relationshiprolemap",
                "report",
                "reportcategory",
                "reportentity",
                "reportvisibility",
                "resourcespec",
                "role",
                "rollupfield",
                "routingrule",
                "routingruleitem",
                "salesliterature",
                "salesliteratureitem",
                "salesorder",
                "salesorderdetail",
                "savedquery",
                "savedqueryvisualization",
                "sdkmessageprocessingstep",
                "sdkmessageprocessingstepimage",
                "sdkmessageprocessingstepsecureconfig",
                "semiannualfiscalcalendar",
                "service",
                "serviceappointment",
                "serviceendpoint",
                "sharepointdocument",
                "sharepointdocumentlocation",
                "sharepointsite",
                "site",
                "sla",
                "slaitem",
                "slakpiinstance",
                "socialactivity",
                "socialinsightsconfiguration",
                "socialprofile",
                "solution",
                "subject",
                "systemform",
                "task",
                "team",
                "teamtemplate",
                "template",
                "territory",
                "tracelog",
                "transactioncurrency",
                "transformationmapping",
                "transformationparametermapping",
                "uom",
                "uomschedule",
                "userentityinstancedata",
                "userentityuisettings",
                "userform",
                "userquery",
                "userqueryvisualization",
                "webresource",
                "workflow",
                "workflowdependency",
                "workflowlog"
            };
        }
    }
}
