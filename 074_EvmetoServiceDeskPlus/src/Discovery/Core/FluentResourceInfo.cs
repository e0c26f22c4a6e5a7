using System;
using Evmeto.ServiceDeskPlus.Helpers;
using Evmeto.ServiceDeskPlus.Model;
using static EnsureThat.Ensure;

namespace Evmeto.ServiceDeskPlus.Discovery.Core
{
    /// <summary>
    /// Fluent builder for one ResourceInfo. Each With method appends a new field to Fields and
    /// returns a builder for that field.
    /// </summary>
    internal sealed class FluentResourceInfo
    {
        readonly ResourceInfo _info;

        public FluentResourceInfo(FluentServiceDeskInfo parent, ResourceInfo info)
        {
            _ = parent;
            _info = info;
        }

        public FluentServiceDeskInfo _ { get; }

        public static implicit operator ServiceDeskInfo(FluentResourceInfo source) => source._;
        public static implicit operator ResourceInfo(FluentResourceInfo source) => source._info;

        /// <summary>
        /// Registers a <see cref="ResourceFieldType.Boolean"/> attribute.
        /// Unless .InputOnly() flag is specified, it will be included when
        /// sending requests.
        /// </summary>
        public FluentResourceField WithBoolField(string name, string displayName = null)
        {
            return WithField(name, ResourceFieldType.Boolean, displayName);
        }

        /// <summary>
        /// Registers a <see cref="ResourceFieldType.ClosureInfo"/> attribute.
        /// Unless .InputOnly() flag is specified, it will be included when
        /// sending requests.
        /// </summary>
        public FluentResourceField WithClosureInfoField(string name, string displayName = null)
        {
            // When displayName is null, the label is the name passed through ToCamelCase. The same
            // fallback applies in the typed overloads below.
            var fieldInfo = new ResourceFieldInfo(
                name,
                displayName ?? name.ToCamelCase(),
                ResourceFieldType.ClosureInfo);
            return WithField(fieldInfo);
        }

        /// <summary>
        /// Registers a <see cref="ResourceFieldType.OnHoldScheduler"/> attribute.
        /// Unless .InputOnly() flag is specified, it will be included when
        /// sending requests.
        /// </summary>
        public FluentResourceField WithOnHoldSchedulerField(string name, string displayName = null)
        {
            var fieldInfo = new ResourceFieldInfo(
                name,
                displayName ?? name.ToCamelCase(),
                ResourceFieldType.OnHoldScheduler);
            return WithField(fieldInfo);
        }

        /// <summary>
        /// Registers a <see cref="ResourceFieldType.DateTime"/> attribute.
        /// Unless .InputOnly() flag is specified, it will be included when
        /// sending requests.
        /// </summary>
        public FluentResourceField WithDateTimeField(string name, string displayName = null)
        {
            var fieldInfo = new ResourceFieldInfo(
                name,
                displayName ?? name.ToCamelCase(),
                ResourceFieldType.DateTime);
            return WithField(fieldInfo);
        }

        /// <summary>
        /// Registers a <see cref="ResourceFieldType.Double"/> attribute.
        /// Unless .InputOnly() flag is specified, it will be included when
        /// sending requests.
        /// </summary>
        public FluentResourceField WithDoubleField(string name, string displayName = null)
        {
            var fieldInfo = new ResourceFieldInfo(
                name,
                displayName ?? name.ToCamelCase(),
                ResourceFieldType.Double);
            return WithField(fieldInfo);
        }

        /// <summary>
        /// Registers a <see cref="ResourceFieldType.Html"/> attribute.
        /// Unless .InputOnly() flag is specified, it will be included when
        /// sending requests.
        /// </summary>
        public FluentResourceField WithHtmlField(string name, string displayName = null)
        {
            var fieldInfo = new ResourceFieldInfo(
                name,
                displayName ?? name.ToCamelCase(),
                ResourceFieldType.Html);
            return WithField(fieldInfo);
        }

        /// <summary>
        /// Registers a <see cref="ResourceFieldType.Integer"/> attribute.
        /// Unless .InputOnly() flag is specified, it will be included when
        /// sending requests.
        /// </summary>
        public FluentResourceField WithIntegerField(string name, string displayName = null)
        {
            var fieldInfo = new ResourceFieldInfo(
                name,
                displayName ?? name.ToCamelCase(),
                ResourceFieldType.Integer);
            return WithField(fieldInfo);
        }

        /// <summary>
        /// Registers a <see cref="ResourceFieldType.Long"/> attribute.
        /// Unless .InputOnly() flag is specified, it will be included when
        /// sending requests.
        /// </summary>
        public FluentResourceField WithLongField(string name, string displayName = null)
        {
            var fieldInfo = new ResourceFieldInfo(
                name,
                displayName ?? name.ToCamelCase(),
                ResourceFieldType.Long);
            return WithField(fieldInfo);
        }

        /// <summary>
        /// Register a reference (key) for the <see cref="ResourceInfo.ResourceType"/>.
        /// Typically used to register primary keys (such as requestId or ciId).
        /// </summary>
        public FluentResourceInfo WithReference(string id, string name)
        {
            // Registers the reference on the root builder, under this resource's own type.
            _.WithResource(_info.ResourceType, new ResourceReference(id, name));
            return this;
        }

        /// <summary>
        /// Registers a <see cref="ResourceFieldType.Reference"/> attribute,
        /// which refers to a primary key field of another type resource.
        /// </summary>
        public FluentReferenceField WithReferredField(string name, string displayName = null)
        {
            // Built with an Undefined target and output mode Both. The FluentReferenceField
            // constructor then sets a ReferenceInfo with the same values.
            var fieldInfo = new ResourceFieldInfo(
                name,
                displayName ?? name.ToCamelCase(),
                ResourceFieldType.Reference)
            {
                ReferenceInfo = new ReferenceInfo(
                    ResourceTypes.Undefined,
                    ReferenceOutputMode.Both)
            };

            // Added directly to Fields, so an existing field with the same name goes undetected.
            _info.Fields.Add(fieldInfo);
            return new FluentReferenceField(this, fieldInfo);
        }

        /// <summary>
        /// Registers a <see cref="ResourceFieldType.Resolution"/> attribute.
        /// Unless .InputOnly() flag is specified, it will be included when
        /// sending requests.
        /// </summary>
        public FluentResourceField WithResolutionField(string name, string displayName = null)
        {
            var fieldInfo = new ResourceFieldInfo(
                name,
                displayName ?? name.ToCamelCase(),
                ResourceFieldType.Resolution);
            return WithField(fieldInfo);
        }

        /// <summary>
        /// Registers a <see cref="ResourceFieldType.ServiceApprovers"/> attribute.
        /// Unless .InputOnly() flag is specified, it will be included when
        /// sending requests.
        /// </summary>
        public FluentResourceField WithServiceApproversField(string name)
        {
            // There is no displayName parameter, so the label is always the camel-cased name.
            return WithField(name, ResourceFieldType.ServiceApprovers);
        }

        /// <summary>
        /// Registers a <see cref="ResourceFieldType.String"/> attribute.
        /// Unless .InputOnly() flag is specified, it will be included when
        /// sending requests.
        /// </summary>
        public FluentResourceField WithStringField(string name, string displayName = null)
        {
            EnsureThat.Ensure.String.IsNotNullOrEmpty(name, nameof(name));
            return WithField(name, ResourceFieldType.String, displayName);
        }

        /// <summary>
        /// Registers a <see cref="ResourceFieldType.String"/> attribute,
        /// which is the primary key for the resource, updating this resource's
        /// <see cref="ResourceInfo.PrimaryKeyField"/> property.
        /// </summary>
        public FluentResourceField WithPrimaryKey(string name, string displayName = null)
        {
            EnsureThat.Ensure.String.IsNotNullOrEmpty(name, nameof(name));
            // The primary key is always registered as read-only and immediate.
            var field = WithField(name, ResourceFieldType.String, displayName).ReadOnly(true).Immediate(true);

            // Points at the same field that was just added to Fields, so later changes to either
            // are shared.
            _info.PrimaryKeyField = field;
            return field;
        }

        /// <summary>
        /// Registers a <see cref="ResourceFieldType.Reference"/> attribute,
        /// which is the parent key for the resource, updating the <see cref="ResourceInfo.ParentKeyField"/> property.
        /// </summary>
        public FluentResourceField WithParentKey(string name, string displayName = null)
        {
            EnsureThat.Ensure.String.IsNotNullOrEmpty(name, nameof(name));
            // The parent key refers to ResourceType.ParentType and is read-only and immediate, so
            // its value only comes from the parent record.
            var requestIdField = new ResourceFieldInfo(
                name, 
                displayName ?? name.ToCamelCase(),
                ResourceFieldType.Reference)
            {
                IsReadonly = true,
                IsImmediate = true,
                ReferenceInfo = new ReferenceInfo(
                    _info.ResourceType.ParentType,
                    ReferenceOutputMode.Both)
            };

            _info.Fields.Add(requestIdField);
            // Fields and ParentKeyField hold the same object.
            _info.ParentKeyField = requestIdField;
            return new FluentResourceField(this, requestIdField);
        }

        /// <summary>
        /// Registers a <see cref="ResourceFieldType.String"/> attribute,
        /// which describes the entity, updating this resource's
        /// <see cref="ResourceInfo.DisplayValueField"/> property.
        /// </summary>
        public FluentResourceField WithDisplayValue(
            string name,
            string displayName = null,
            ResourceFieldType fieldType = ResourceFieldType.String)
        {
            EnsureThat.Ensure.String.IsNotNullOrEmpty(name, nameof(name));
            // The field type defaults to String but can be overridden for a display value of
            // another type. Like the primary key, it is always read-only and immediate.
            var field = WithField(name, fieldType, displayName).ReadOnly(true).Immediate(true);

            _info.DisplayValueField = field;
            return field;
        }

        /// <summary>
        /// Registers a <see cref="ResourceFieldType.TimeDiff"/> attribute.
        /// Unless .InputOnly() flag is specified, it will be included when
        /// sending requests.
        /// </summary>
        public FluentResourceField WithTimeDiffField(string name, string displayName = null)
        {
            EnsureThat.Ensure.String.IsNotNullOrEmpty(name, nameof(name));
            return WithField(name, ResourceFieldType.TimeDiff, displayName);
        }

        /// <summary>
        /// Registers a custom <see cref="ResourceFieldInfo"/> object.
        /// </summary>
        public FluentResourceField WithField(ResourceFieldInfo fieldInfo)
        {
            // Added exactly as given; the name and display name are not checked.
            _info.Fields.Add(fieldInfo);
            return new FluentResourceField(this, fieldInfo);
        }

        FluentResourceField WithField(string name, ResourceFieldType fieldType, string displayName = null)
        {
            // Shared path for simple types. For example, a name "Foo" with no displayName gets
            // ToCamelCase("Foo") as its label.
            EnsureThat.Ensure.String.IsNotNullOrEmpty(name, nameof(name));
            var fieldInfo = new ResourceFieldInfo(
                name,
                displayName ?? name.ToCamelCase(),
                fieldType);
            _info.Fields.Add(fieldInfo);
            return new FluentResourceField(this, fieldInfo);
        }
    }
}
