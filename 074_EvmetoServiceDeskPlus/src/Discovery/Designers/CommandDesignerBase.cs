/*
 * Base class for designers that describe one command activity. The protected helpers register
 * parameters, filters, outputs, output types and discovery parameters with an IDesignContext,
 * using resource metadata, references and request templates from ServiceDeskInfo. A subclass
 * implements DesignActivity and calls these helpers. Each entry lands in the shared design context
 * in the order the helpers are called. Field-driven helpers branch on ResourceFieldType: composite
 * fields expand into one "Field.Attribute" entry per attribute, Reference fields are resolved
 * through ReferenceInfo, and every other field maps to a single entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Exceptions;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal abstract class CommandDesignerBase
    {
        /// <summary>
        /// Receives every parameter, filter, output and output type the helpers add, and supplies
        /// the Properties read by TryGetDiscoveryProperty.
        /// </summary>
        private readonly IDesignContext _designContext;
        /// <summary>
        /// Source of all resource, reference and request-template metadata; it is also handed to
        /// each DynamicParameterBuilder created below.
        /// </summary>
        private readonly ServiceDeskInfo _serviceDeskInfo;

        protected CommandDesignerBase(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
        {
            // Both dependencies are rejected here if null, so the helpers can use them without
            // further checks.
            _serviceDeskInfo = Ensure.Any.IsNotNull(serviceDeskInfo, nameof(serviceDeskInfo));
            _designContext = Ensure.Any.IsNotNull(designContext, nameof(designContext));
        }

        /// <summary>
        /// The base class never calls this itself; each subclass's implementation decides which
        /// helpers run and in what order.
        /// </summary>
        public abstract void DesignActivity();

        public RequestTemplate GetDefaultRequestTemplate()
        {
            return _serviceDeskInfo.GetDefaultRequestTemplate();
        }

        public RequestTemplate GetRequestTemplate(string idOrName)
        {
            // Pure delegation to the RequestTemplates indexer, so what happens with an unknown id
            // or name is up to that collection.
            return _serviceDeskInfo.RequestTemplates[idOrName];
        }

        /// <summary>
        /// Registers the paging and sorting parameters: Ascending (default false), Limit (default
        /// 100), OrderBy (no default) and Offset (default 0). It is virtual, so a subclass can
        /// replace or extend the set.
        /// </summary>
        protected virtual void AddBatchParametersForResourceOfType(ResourceType resourceType)
        {
            AddParameter("Ascending")
                .WithDescription("Indicates whether to return the results in ascending order.")
                .WithDefaultValue(false)
                .WithDataType(typeof (bool));

            AddParameter("Limit")
                .WithDescription("Specifies the maxium number or items to retrieve.")
                .WithDefaultValue(100)
                .WithDataType(typeof (int));

            // The builder is kept in a variable because the loop below adds its options after it
            // is created.
            var orderByActivityParameterBuilder = AddParameter("OrderBy")
                .WithDescription("Specifies the name of the field used to order the results.")
                .WithDataType(typeof (string));

            // Only searchable, non-complex fields become OrderBy choices; each option uses the
            // field Name as its value and DisplayName as its label.
            foreach (var fieldInfo in GetResourceFields(resourceType).Where(x => !x.FieldType.IsComplexType() && x.IsSearchable))
            {
                orderByActivityParameterBuilder
                    .WithOption(fieldInfo.Name)
                    .WithDisplayName(fieldInfo.DisplayName);
            }

            AddParameter("Offset")
                .WithDescription("Specifies the number or items to skip.")
                .WithDefaultValue(0)
                .WithDataType(typeof (int));
        }

        protected void AddConnectionParameter()
        {
            // The connection data is typed as a Hashtable and must be supplied.
            AddParameter("Connection")
                .WithDescription("Specifies information used to connect to ServiceDesk Plus.")
                .WithDataType(typeof (Hashtable))
                .IsMandatory();
        }

        protected IDiscoveryParameterBuilder AddDiscoveryParameter(string name)
        {
            // A null or empty name throws before anything reaches the design context.
            Ensure.String.IsNotNullOrEmpty(name, nameof(name));

            return _designContext.AddDiscovery(name);
        }

        protected IActivityFilterBuilder AddFilter(string filterId)
        {
            Ensure.String.IsNotNullOrEmpty(filterId, nameof(filterId));

            return _designContext.AddFilter(filterId);
        }

        /// <summary>
        /// OnHoldScheduler and ServiceApprovers are expanded here as well as ClosureInfo, whereas
        /// AddOutputsForResourceField expands only ClosureInfo.
        /// </summary>
        protected void AddFilterForField(ResourceFieldInfo fieldInfo)
        {
            switch (fieldInfo.FieldType)
            {
                case ResourceFieldType.ClosureInfo:
                case ResourceFieldType.OnHoldScheduler:
                case ResourceFieldType.ServiceApprovers:
                    AddFiltersForFieldAttributes(fieldInfo);
                    break;
                case ResourceFieldType.Reference:
                    AddFilterForReferredField(fieldInfo);
                    break;
                default:
                    // Plain fields get a single filter whose options are the field's FieldValues
                    // as given.
                    AddFilter(fieldInfo.Name)
                        .WithDisplayName(fieldInfo.DisplayName)
                        .WithFieldType(fieldInfo.FieldType)
                        .WithOptions(fieldInfo.FieldValues);
                    break;
            }
        }

        protected void AddFilterForReferredField(ResourceFieldInfo fieldInfo)
        {
            var filterBuilder = AddFilter(fieldInfo.Name)
              .WithDisplayName(fieldInfo.DisplayName)
              .WithFieldType(fieldInfo.FieldType);

            // Explicit FieldValues take precedence. References are looked up only when there are
            // none, and if ReferenceInfo is also null the filter ends up with no options.
            if (fieldInfo.FieldValues.Any())
            {
                filterBuilder.WithOptions(fieldInfo.FieldValues);
            }
            else if (fieldInfo.ReferenceInfo != null)
            {
                var references = GetReferences(fieldInfo.ReferenceInfo.ResourceType);

                filterBuilder.WithReferences(fieldInfo.ReferenceInfo, references);
            }
        }

        protected void AddFiltersForFieldAttributes(ResourceFieldInfo fieldInfo)
        {
            foreach (var attribute in fieldInfo.Attributes)
            {
                // The filter id joins the names, so a field "Status" with an attribute "Name"
                // yields the filter id "Status.Name".
                var attributeFilterBuilder = AddFilter(fieldInfo.Name + "." + attribute.Name)
                    .WithDisplayName(fieldInfo.DisplayName + "." + attribute.DisplayName)
                    .WithFieldType(attribute.FieldType);

                // This tests the parent field's FieldValues, not the attribute's. When the parent
                // has values, every attribute filter gets the same options and the reference
                // lookup is skipped.
                if (fieldInfo.FieldValues.Any())
                {
                    attributeFilterBuilder.WithOptions(fieldInfo.FieldValues);
                    continue;
                }

                // Otherwise only attributes carrying their own ReferenceInfo get reference
                // options; the rest have none.
                if (attribute.ReferenceInfo != null)
                {
                    var references = GetReferences(attribute.ReferenceInfo.ResourceType);
                    attributeFilterBuilder.WithReferences(attribute.ReferenceInfo, references);
                }
            }
        }

        protected void AddFiltersForResourceOfType(ResourceType resourceType)
        {
            var resourceInfo = GetResourceInfo(resourceType);

            // Non-searchable fields get no filter at all.
            foreach (var fieldInfo in resourceInfo.Fields.Where(x => x.IsSearchable))
            {
                AddFilterForField(fieldInfo);
            }
        }

        protected void AddImmediateOutputsForResource(ResourceInfo resourceInfo)
        {
            Ensure.Any.IsNotNull(resourceInfo, nameof(resourceInfo));

            // Only fields that are immediate and not input-only produce outputs.
            foreach (var fieldInfo in resourceInfo.Fields.Where(x => !x.IsInputOnly && x.IsImmediate))
            {
                AddOutputsForResourceField(fieldInfo);
            }
        }

        protected IActivityParameterBuilder AddMandatoryParameter(string parameterId)
        {
            Ensure.String.IsNotNullOrEmpty(parameterId, nameof(parameterId));

            // Same as AddParameter, except the parameter is marked mandatory before the builder is
            // returned.
            return _designContext.AddParameter(parameterId)
                .IsMandatory();
        }

        protected IActivityOutputBuilder AddOutput(string outputId)
        {
            Ensure.String.IsNotNullOrEmpty(outputId, nameof(outputId));

            return _designContext.AddOutput(outputId);
        }

        /// <summary>
        /// Adds the outputs for the supplied resource
        /// </summary>
        protected void AddOutputsForResource(ResourceInfo resourceInfo)
        {
            Ensure.Any.IsNotNull(resourceInfo, nameof(resourceInfo));

            // Input-only fields are skipped; every other field goes through the type switch in
            // AddOutputsForResourceField.
            foreach (var fieldInfo in resourceInfo.Fields.Where(x => !x.IsInputOnly))
            {
                AddOutputsForResourceField(fieldInfo);
            }
        }

        protected void AddOutputsForResourceField(ResourceFieldInfo fieldInfo)
        {
            switch (fieldInfo.FieldType)
            {
                case ResourceFieldType.Reference:
                    AddOutputsForReferredField(fieldInfo);
                    break;
                // These are just a flattened key-value pairs
                case ResourceFieldType.ClosureInfo:
                    AddOutputsForAttributes(fieldInfo);
                    break;
                default:
                    // OnHoldScheduler and ServiceApprovers also fall through to here, so each
                    // becomes a single output.
                    AddOutput(fieldInfo.Name)
                        .WithDisplayName(fieldInfo.DisplayName)
                        .WithFieldType(fieldInfo.FieldType);
                    break;
            }
        }

        /// <summary>
        /// Adds the outputs for resources of the supplied resource type.
        /// </summary>
        protected void AddOutputsForResourceOfType(ResourceType resourceType)
        {
            Ensure.Any.IsNotNull(resourceType, nameof(resourceType));

            var resourceInfo = GetResourceInfo(resourceType);

            AddOutputsForResource(resourceInfo);
        }

        protected void AddImmediateOutputsForResourceOfType(ResourceType resourceType)
        {
            Ensure.Any.IsNotNull(resourceType, nameof(resourceType));

            var resourceInfo = GetResourceInfo(resourceType);

            AddImmediateOutputsForResource(resourceInfo);
        }

        protected void AddOutputType(System.Type outputType)
        {
            Ensure.Any.IsNotNull(outputType, nameof(outputType));

            _designContext.AddOutputType(outputType);
        }

        protected IActivityParameterBuilder AddParameter(string parameterId)
        {
            Ensure.String.IsNotNullOrEmpty(parameterId, nameof(parameterId));

            return _designContext.AddParameter(parameterId);
        }

        protected DynamicParameterBuilder AddParametersForResourceFields(ResourceType resourceType, IEnumerable<string> fieldNames)
        {
            // Each call creates a new builder over the same context, so its parameters join those
            // added by the other helpers. The builder is returned so the caller can configure it
            // further.
            var parameterBuilder = new DynamicParameterBuilder(_serviceDeskInfo, _designContext);
            parameterBuilder.AddParametersForFields(resourceType, fieldNames);

            return parameterBuilder;
        }

        protected DynamicParameterBuilder AddParametersForResourceOfType(ResourceType resourceType)
        {
            var parameterBuilder = new DynamicParameterBuilder(_serviceDeskInfo, _designContext);
            parameterBuilder.AddParametersForResourceOfType(resourceType);

            return parameterBuilder;
        }

        protected string GetDiscoveryPropertyOrDefault(string propertyName, string defaultValue = null)
        {
            Ensure.String.IsNotNullOrEmpty(propertyName, nameof(propertyName));

            // When the property is absent, the result is defaultValue, which is null unless the
            // caller supplies one.
            return TryGetDiscoveryProperty(propertyName, out var value) ? value : defaultValue;
        }

        protected IEnumerable<ResourceReference> GetReferences(ResourceType resourceType)
        {
            return _serviceDeskInfo.References[resourceType];
        }

        protected IEnumerable<string> GetRequestTemplates()
        {
            // Returns the template names only.
            return _serviceDeskInfo.RequestTemplates.Select(x => x.Name);
        }

        protected IEnumerable<ResourceFieldInfo> GetResourceFields(ResourceType resourceType)
        {
            var resourceInfo = GetResourceInfo(resourceType);

            return resourceInfo.Fields;
        }

        protected ResourceInfo GetResourceInfo(ResourceType resourceType)
        {
            // Every resource-based helper resolves its metadata through this indexer.
            return _serviceDeskInfo.ResourceTypes[resourceType];
        }

        protected bool TryGetDiscoveryProperty(string propertyName, out string result)
        {
            Ensure.String.IsNotNullOrEmpty(propertyName, nameof(propertyName));

            // Returns false when the design context has no property with this name.
            return _designContext.Properties.TryGetValue(propertyName, out result);
        }

        private void AddOutputsForAttributes(ResourceFieldInfo field)
        {
            // Unlike referred-field outputs, these get only the attribute's DisplayName as the
            // label and no field type.
            foreach (var subfield in field.Attributes)
            {
                AddOutput($"{field.Name}.{subfield.Name}")
                    .WithDisplayName(subfield.DisplayName);
            }
        }

        private void AddOutputsForReferredField(ResourceFieldInfo field)
        {
            // Builds a sub-output whose id is "Field.Sub" and whose label is
            // "FieldDisplay.SubDisplay", typed as the referred field.
            void AddSubOutput(ResourceFieldInfo subField)
            {
                AddOutput($"{field.Name}.{subField.Name}")
                    .WithDisplayName(field.DisplayName + "." + subField.DisplayName)
                    .WithFieldType(subField.FieldType);
            }

            // A Reference field without ReferenceInfo produces no output.
            if (field.ReferenceInfo == null)
            {
                return;
            }

            var outputMode = field.ReferenceInfo.OutputMode;

            // PrimaryKey and DisplayValue each add one output under the field's own name, typed as
            // the referred resource's key field or display field respectively. Both adds two
            // sub-outputs instead. For example, a field "Owner" whose referred key field is "Id"
            // and display field is "Name" yields "Owner.Id" and "Owner.Name". Any other mode adds
            // nothing.
            switch (outputMode)
            {
                case ReferenceOutputMode.PrimaryKey:
                {
                    var fieldInfo = GetPrimaryKeyField(field.ReferenceInfo.ResourceType);
                    AddOutput(field.Name)
                        .WithDisplayName(field.DisplayName)
                        .WithFieldType(fieldInfo.FieldType);
                    break;
                }
                case ReferenceOutputMode.DisplayValue:
                {
                    var fieldInfo = GetDisplayValueField(field.ReferenceInfo.ResourceType);
                    AddOutput(field.Name)
                        .WithDisplayName(field.DisplayName)
                        .WithFieldType(fieldInfo.FieldType);
                    break;
                }
                case ReferenceOutputMode.Both:
                {
                    var fieldInfo = GetPrimaryKeyField(field.ReferenceInfo.ResourceType);
                    AddSubOutput(fieldInfo);

                    fieldInfo = GetDisplayValueField(field.ReferenceInfo.ResourceType);
                    AddSubOutput(fieldInfo);
                    break;
                }
            }
        }

        private ResourceFieldInfo GetDisplayValueField(ResourceType resourceType)
        {
            return _serviceDeskInfo.GetDisplayValueField(resourceType);
        }

        private ResourceFieldInfo GetPrimaryKeyField(ResourceType resourceType)
        {
            // A missing primary key field throws the factory exception, so the PrimaryKey and Both
            // modes never go on with a null field.
            return _serviceDeskInfo.GetPrimaryKeyField(resourceType) ?? throw ExceptionFactory.PrimaryKeyFieldNotFoundException(resourceType);
        }
    }
}
