/*
 * Creates design-time activity parameters from discovered resource metadata and records every
 * parameter it adds, so their mandatory flag can later be overridden in bulk. Callers can pass one
 * field, a list of field names, a whole ResourceInfo or a resource type, and each of these ends in
 * AddParameterForResourceField. That method names and types each parameter, marks it dynamic, then
 * attaches either fixed field values or reference options. The multi-field paths skip read-only
 * fields, and AllMandatory and AllOptional only affect parameters that were added before they are
 * called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using Evmeto.IntegrationModule.Discovery;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Designers
{
    internal sealed class DynamicParameterBuilder
    {
        private readonly IDesignContext _designContext;
        private readonly ServiceDeskInfo _serviceDeskInfo;

        /// <summary>
        /// Every parameter created through AddParameter, in creation order; the bulk mandatory and
        /// optional methods iterate this list.
        /// </summary>
        private readonly List<IActivityParameterBuilder> _parameters = new List<IActivityParameterBuilder>();

        public DynamicParameterBuilder(ServiceDeskInfo serviceDeskInfo, IDesignContext designContext)
        {
            _serviceDeskInfo = Ensure.Any.IsNotNull(serviceDeskInfo, nameof(serviceDeskInfo));
            _designContext = Ensure.Any.IsNotNull(designContext, nameof(designContext));
        }

        /// <summary>
        /// Unlike the multi-field methods, this adds a parameter even for a read-only field. Its
        /// mandatory flag comes from the field metadata, and AllMandatory or AllOptional can
        /// override it later.
        /// </summary>
        public IActivityParameterBuilder AddParameterForResourceField(ResourceFieldInfo fieldInfo)
        {
            Ensure.Any.IsNotNull(fieldInfo, nameof(fieldInfo));

            var parameter = AddParameter(fieldInfo.Name)
                .WithDisplayName(fieldInfo.DisplayName)
                .WithFieldType(fieldInfo.FieldType)
                .IsMandatory(fieldInfo.IsMandatory)
                .IsDynamic(true);

            // Fixed field values take priority: when the field lists any, they become the options
            // and reference data is ignored even if ReferenceInfo is set. Without either, the
            // parameter gets no options.
            if (fieldInfo.FieldValues.Any())
            {
                parameter.WithOptions(fieldInfo.FieldValues);
                return parameter;
            }

            var referenceInfo = fieldInfo.ReferenceInfo;

            if (referenceInfo == null)
            {
                return parameter;
            }

            // Reference values are indexed by the referenced resource type, not by the type that
            // owns this field.
            var referenceValues = GetReferences(fieldInfo);

            return parameter.WithReferences(referenceValues, referenceInfo.MustUsePrimaryKey);
        }

        public void AddParametersForFields(ResourceType resourceType, IEnumerable<string> fieldNames)
        {
            Ensure.Any.IsNotNull(resourceType, nameof(resourceType));
            Ensure.Any.IsNotNull(fieldNames, nameof(fieldNames));

            foreach (var fieldName in fieldNames)
            {
                // Names that do not resolve to a field of the resource type are skipped, and so
                // are read-only fields. The result can therefore hold fewer parameters than the
                // names given, and an empty list adds none.
                if (!TryGetField(resourceType, fieldName, out var frameworkTemplateField))
                {
                    continue;
                }

                if (frameworkTemplateField.IsReadonly)
                {
                    continue;
                }

                AddParameterForResourceField(frameworkTemplateField);
            }
        }

        public void AddParametersForResource(ResourceInfo resourceInfo)
        {
            Ensure.Any.IsNotNull(resourceInfo, nameof(resourceInfo));

            // Only writable fields become parameters; the query is deferred, so Fields is
            // enumerated by the loop below.
            var triggerFields = resourceInfo.Fields.Where(x => !x.IsReadonly);

            foreach (var triggerField in triggerFields)
            {
                AddParameterForResourceField(triggerField);
            }
        }

        public void AddParametersForResourceOfType(ResourceType resourceType)
        {
            Ensure.Any.IsNotNull(resourceType, nameof(resourceType));

            var resourceInfo = GetResourceInfo(resourceType);

            AddParametersForResource(resourceInfo);
        }

        /// <summary>
        /// Forces every parameter created so far to mandatory, overriding the per-field flag.
        /// Parameters added afterwards keep their own flag, and the method returns this for
        /// chaining.
        /// </summary>
        public DynamicParameterBuilder AllMandatory()
        {
            foreach (var parameter in _parameters)
            {
                parameter.IsMandatory(true);
            }

            return this;
        }

        /// <summary>
        /// Mirrors AllMandatory, but marks every tracked parameter optional.
        /// </summary>
        public DynamicParameterBuilder AllOptional()
        {
            foreach (var parameter in _parameters)
            {
                parameter.IsMandatory(false);
            }

            return this;
        }

        /// <summary>
        /// The only place where this class creates parameters. Recording each one here is what lets
        /// AllMandatory and AllOptional reach it.
        /// </summary>
        private IActivityParameterBuilder AddParameter(string parameterId)
        {
            Ensure.String.IsNotNullOrEmpty(parameterId, nameof(parameterId));

            var parameter = _designContext.AddParameter(parameterId);

            _parameters.Add(parameter);

            return parameter;
        }

        private IEnumerable<ResourceReference> GetReferences(ResourceFieldInfo fieldInfo)
        {
            return _serviceDeskInfo.References[fieldInfo.ReferenceInfo.ResourceType];
        }

        private ResourceInfo GetResourceInfo(ResourceType resourceType)
        {
            return _serviceDeskInfo.ResourceTypes[resourceType];
        }

        private bool TryGetField(ResourceType resourceType, string fieldName, out ResourceFieldInfo result)
        {
            return _serviceDeskInfo.TryGetField(resourceType, fieldName, out result);
        }
    }
}
