using System;
using System.Collections.Generic;
using System.Collections;
using System.Management.Automation;
using System.Linq;
using Evmeto.IntegrationModule.Common;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.SolarWinds.ServiceDesk.Common;
using Evmeto.SolarWinds.ServiceDesk.Library.Service;

namespace Evmeto.SolarWinds.ServiceDesk.Discovery
{
    /// <summary>
    /// Provides core discovery features
    /// </summary>
    public class DiscoveryBase
    {
        #region Constructors

        /// <summary>
        /// Creates a discovery provider with specified SolarWinds service access components
        /// </summary>
        /// <param name="service">SolarWinds service</param>
        protected DiscoveryBase(ISolarWindsService service)
        {
            // Both the configuration and the provider are built from the same service instance, so
            // record types, value lists and custom fields all reflect one connection.
            ModuleConfig = ModuleConfig.Create(service);
            SolarWindsProvider = new SolarWindsProvider(service);
        }

        #endregion

        #region Module configuration

        /// <summary>
        /// The lookup is by record type as the designer chose it; the result for an unknown type
        /// comes from ModuleConfig and is passed on unchanged.
        /// </summary>
        protected ObjectDef GetObjectDef(string recordType)
        {
            return ModuleConfig.GetObjectDef(recordType);
        }

        protected ListDef GetListDef(string name)
        {
            return ModuleConfig.GetListDef(name);
        }

        /// <summary>
        /// Accepts the record type with or without the space, so a value stored either way is
        /// treated as a service request.
        /// </summary>
        protected static bool IsServiceRequest(string recordType)
        {
            return recordType == "ServiceRequest" || recordType == "Service Request";
        }

        #endregion

        #region Service properties

        /// <summary>
        /// Gets a reference to the module configuration
        /// </summary>
        protected ModuleConfig ModuleConfig { get; }

        /// <summary>
        /// Gets a reference to the SolarWinds service provider
        /// </summary>
        protected SolarWindsProvider SolarWindsProvider { get; }

        #endregion
    }

    /// <summary>
    /// Base class for module discovery designers
    /// </summary>
    public abstract class DiscoveryDesigner : DiscoveryBase
    {
        #region Constructors

        /// <summary>
        /// Creates a discovery provider with specified SolarWinds service access components
        /// </summary>
        /// <param name="service">SolarWinds service</param>
        protected DiscoveryDesigner(ISolarWindsService service) : base(service)
        {
        }

        #endregion

        /// <summary>
        /// Designs the specified activity for discovery
        /// </summary>
        /// <param name="context">Designer context</param>
        public abstract void DesignActivity(IDesignContext context);

        #region Protected methods

        /// <summary>
        /// Designs the record type
        /// </summary>
        /// <param name="context">Designer context</param>
        protected string DesignRecordType(IDesignContext context)
        {
            // A missing property yields null, and the discovery still gets added with that null
            // value so the designer can pick from the options.
            var val = context.Properties.GetValueOrDefault("Record Type");
            context.AddDiscovery("Record Type")
                .WithValue(val)
                .WithOptions(GetRecordTypes());

            // Callers stop designing when this is null or empty, because nothing further can be
            // derived without a record type.
            return val;
        }

        /// <summary>
        /// Gets the supported record types for discovery
        /// </summary>
        protected abstract IEnumerable<string> GetRecordTypes();

        /// <summary>
        /// Determines standard and custom fields for discovery
        /// </summary>
        /// <param name="context">Designer context</param>
        /// <param name="recordType">Selected record type</param>
        protected void DesignDynamicParameters(IDesignContext context, string recordType)
        {
            // The same object definition drives both passes, and custom fields are looked up by
            // its RecordType rather than by the display name the designer picked.
            var objDef = GetObjectDef(recordType);

            DesignStandardFields(context, objDef);
            DesignCustomFields(context, objDef.RecordType);
        }

        /// <summary>
        /// Gets the name of a custom field's parameter
        /// </summary>
        /// <param name="id">Numeric ID of the field in SolarWinds</param>
        /// <returns>Name of the parameter for the specified field</returns>
        protected static string MakeCustomFieldId(long id)
        {
            // Custom fields get a parameter name built from their numeric ID, for example ID 42
            // becomes "CustomField_42", so display names that repeat or hold spaces cannot clash.
            return $"CustomField_{id}";
        }

        /// <summary>
        /// Gets the values for a value list
        /// </summary>
        /// <param name="valueList">Value list definition</param>
        /// <returns>Collection of valid values</returns>
        protected IEnumerable<object> GetValues(ValueList valueList)
        {
            // A null list fails at once, before any configuration lookups happen.
            if (valueList == null)
            {
                throw new ArgumentNullException(nameof(valueList));
            }

            var valuesList = new List<string>();

            // One value list can name several configuration lists, and their values are merged
            // into one set of options.
            foreach (string listName in valueList.Name)
            {
                var listValues = GetListDef(listName).Values.Select(v => v.Name);

                foreach (string listVal in listValues)
                {
                    // Duplicates are dropped with an ordinal-style invariant comparison, so values
                    // that differ only in case both stay; the first one seen wins and keeps its
                    // position until the sort.
                    if (!valuesList.Contains(listVal, StringComparer.InvariantCulture))
                    {
                        valuesList.Add(listVal);
                    }
                }
            }

            // Sorting follows the current culture's default string order, so the options come out
            // alphabetical whatever order the configuration lists use. For example, lists {B, A}
            // and {A, C} give A, B, C.
            valuesList.Sort();
            return valuesList;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Discovers and designs standard fields
        /// </summary>
        /// <param name="context">Designer context</param>
        /// <param name="objDef">Object definition</param>
        private void DesignStandardFields(IDesignContext context, ObjectDef objDef)
        {
            foreach (FieldDef field in objDef.Fields)
            {
                // Fields with no input definition or no declared data type cannot become
                // parameters, so they are skipped.
                if (field.Input?.DataType == null)
                {
                    continue;
                }

                // A create activity only offers fields that may be set on creation, and an update
                // activity only offers fields that may be changed; any other activity gets every
                // field that has an input.
                if (context.ActivityName == "New-SolarWindsRecord" && !field.Input.CanCreate)
                {
                    continue;
                }

                if (context.ActivityName == "Set-SolarWindsRecord" && !field.Input.CanUpdate)
                {
                    continue;
                }

                InputDef input = field.Input;
                // The data type is resolved from its configured type name, and the resulting Type
                // is passed through as is.
                Type paramType = Type.GetType(input.DataType);
                // Required fields are mandatory only when creating a record, because an update
                // must be able to leave them untouched.
                bool isMandatory = input.Required && (context.ActivityName == "New-SolarWindsRecord");

                IActivityParameterBuilder paramBuilder = context.AddParameter(field.Name)
                    .WithDataType(paramType)
                    .IsMandatory(isMandatory)
                    .IsDynamic();

                if (input.ValueList != null)
                {
                    IEnumerable<object> values = GetValues(input.ValueList);
                    paramBuilder.WithOptions(values);
                }
            }
        }

        /// <summary>
        /// Discovers and designs custom fields
        /// </summary>
        /// <param name="context">Designer context</param>
        /// <param name="recordType">Record type for which to discover fields</param>
        private void DesignCustomFields(IDesignContext context, string recordType)
        {
            IEnumerable<Library.Service.Data.CustomField> customFields
                = SolarWindsProvider.GetCustomFields(recordType);

            foreach (var customField in customFields)
            {
                // Binary custom fields cannot be offered as parameters here, so they are left out.
                if (customField.Type == typeof(byte[]))
                {
                    continue;
                }

                IActivityParameterBuilder paramBuilder = context.AddParameter(MakeCustomFieldId(customField.Id))
                    .WithDisplayName(customField.Name)
                    .WithDataType(customField.Type)
                    .IsDynamic();

                // Options are attached only when the service returns values, so free-form custom
                // fields stay free-form.
                if (customField.Values.Any())
                {
                    paramBuilder.WithOptions(customField.Values);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Base class for finalizers that run post-discovery
    /// </summary>
    public abstract class DiscoveryFinalizer : DiscoveryBase
    {
        #region Constructors

        /// <summary>
        /// Creates a discovery provider with specified SolarWinds service access components
        /// </summary>
        /// <param name="service">SolarWinds service</param>
        protected DiscoveryFinalizer(ISolarWindsService service) : base(service)
        {
        }

        #endregion

        /// <summary>
        /// Finalizes the discovered activity with the given parameters
        /// </summary>
        /// <param name="context">Finalizer context</param>
        public abstract void FinalizeActivity(IFinalizeContext context);

        #region Protected methods

        /// <summary>
        /// Gets the record type from the designer context
        /// </summary>
        /// <param name="context">Finalizer context</param>
        /// <returns>SolarWinds record type</returns>
        /// <exception cref="IntegrationModuleException">'Record Type' designer property is missing</exception>
        protected string GetRecordType(IFinalizeContext context)
        {
            var val = context.Properties.GetValueOrDefault("Record Type");

            // Null and empty are both rejected, so finalizing cannot go ahead without a chosen
            // record type.
            if (val.IsNullOrEmpty())
            {
                throw ExceptionFactory.RequiredParameter("Record Type");
            }
            return val;
        }

        /// <summary>
        /// Gets the service request catalog to which to raise service requests
        /// </summary>
        /// <param name="context">Finalizer context</param>
        /// <returns>Name of the service request catalog</returns>
        /// <exception cref="IntegrationModuleException">'Service Request Catalog' designer property is missing</exception>
        protected string GetServiceRequestCatalog(IFinalizeContext context)
        {
            var catalog = context.Properties.GetValueOrDefault("Service Request Catalog");

            if (catalog.IsNullOrEmpty())
            {
                throw ExceptionFactory.RequiredParameter("Service Request Catalog");
            }
            return catalog;
        }

        /// <summary>
        /// Gets the activity's search parameter from the designer context
        /// </summary>
        /// <param name="context">Finalizer context</param>
        /// <returns>Search by option</returns>
        protected static string GetSearchBy(IFinalizeContext context)
        {
            // An unset search method falls back to "Record ID". This default has to match what the
            // designers treat as the default, or the finalizer picks a different parameter set
            // than the one the designer showed.
            return context.Properties.GetValueOrDefault("Search By") ?? "Record ID";
        }

        #endregion
    }

    /// <summary>
    /// Dispatches design and finalize calls by activity name. Each call builds a fresh service from
    /// the connection properties in its context.
    /// </summary>
    public class DiscoveryGateway : IDiscoveryGateway
    {
        #region IDiscovery

        public void DesignActivity(IDesignContext context)
        {
            ISolarWindsService service = CreateSolarWindsService(context.Properties);
            DiscoveryDesigner activityDesigner = CreateActivityDesigner(context, service);

            activityDesigner.DesignActivity(context);
        }

        public void FinalizeActivity(IFinalizeContext context)
        {
            ISolarWindsService service = CreateSolarWindsService(context.Properties);
            DiscoveryFinalizer finalizer = CreateActivityFinalizer(context, service);

            finalizer.FinalizeActivity(context);
        }

        #endregion

        /// <summary>
        /// Creates an object for discovering and designing parameters for the specified activity
        /// </summary>
        /// <param name="context">Designer context</param>
        /// <param name="service">SolarWinds service access</param>
        /// <returns>Object that can discover and design parameters for the given activity</returns>
        /// <exception cref="DiscoveryException">Specified activity not found</exception>
        private DiscoveryDesigner CreateActivityDesigner(IDesignContext context, ISolarWindsService service)
        {
            // These activity names have to stay in step with the finalizer switch below; a name
            // that appears in only one of them fails in the other phase.
            switch (context.ActivityName)
            {
                case "Get-SolarWindsComment":
                    return new GetCommentDesigner(service);
                case "Get-SolarWindsRecord":
                    return new GetRecordDesigner(service);
                case "New-SolarWindsComment":
                    return new NewCommentDesigner(service);
                case "New-SolarWindsRecord":
                    return new NewRecordDesigner(service);
                case "Remove-SolarWindsRecord":
                    return new RemoveRecordDesigner(service);
                case "Set-SolarWindsRecord":
                    return new SetRecordDesigner(service);
                default:
                    throw ExceptionFactory.ActivityNotFound(context.ActivityName);
            }
        }

        /// <summary>
        /// Creates an object for finalizing the configuration of a discovered activity
        /// </summary>
        /// <param name="context">Finalizer context</param>
        /// <param name="service">SolarWinds service access</param>
        /// <returns>Object that can finalize the configuration of the given activity</returns>
        /// <exception cref="DiscoveryException">Specified activity not found</exception>
        private static DiscoveryFinalizer CreateActivityFinalizer(IFinalizeContext context, ISolarWindsService service)
        {
            switch (context.ActivityName)
            {
                case "Get-SolarWindsComment":
                    return new GetCommentFinalizer(service);
                case "Get-SolarWindsRecord":
                    return new GetRecordFinalizer(service);
                case "New-SolarWindsComment":
                    return new NewCommentFinalizer(service);
                case "New-SolarWindsRecord":
                    return new NewRecordFinalizer(service);
                case "Remove-SolarWindsRecord":
                    return new RemoveRecordFinalizer(service);
                case "Set-SolarWindsRecord":
                    return new SetRecordFinalizer(service);
                default:
                    throw ExceptionFactory.ActivityNotFound(context.ActivityName);
            }
            
        }

        /// <summary>
        /// Creates a new instance of the SolarWinds service from the given connection properties
        /// </summary>
        /// <param name="contextProperties">Designer context properties</param>
        /// <exception cref="IntegrationModuleException">'ServiceUrl' field doesn't exist</exception>
        /// <exception cref="IntegrationModuleException">'UserToken' field doesn't exist</exception>
        public static ISolarWindsService CreateSolarWindsService(IDictionary<string, string> contextProperties)
        {
            string serverName;

            // TryGetValue leaves the output null when the key is absent, so a missing key and an
            // empty value fail in the same way.
            contextProperties.TryGetValue("ServiceUrl", out serverName);
            
            if (serverName.IsNullOrEmpty())
            {
                throw ExceptionFactory.InvalidConnectionProperty("ServiceUrl");
            }
            
            contextProperties.TryGetValue("UserToken", out string userToken);

            if (userToken.IsNullOrEmpty())
            {
                throw ExceptionFactory.InvalidConnectionProperty("UserToken");
            }

            Library.Service.SolarWindsServiceConfig config = new Library.Service.SolarWindsServiceConfig
            {
                ServiceUrl = serverName,
                UserToken = userToken
            };

            // Both the URL and the token are checked for null or empty before the service is
            // built; their format is not checked here.
            return new SolarWindsService(config);
        }
    }
}
