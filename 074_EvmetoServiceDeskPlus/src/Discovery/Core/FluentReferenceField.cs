using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Model;
using System;
using System.Collections.Generic;
using static EnsureThat.Ensure;

namespace Evmeto.ServiceDeskPlus.Discovery.Core
{
    /// <summary>
    /// Fluent wrapper for a Reference field. It replaces the field's ReferenceInfo when it is
    /// constructed.
    /// </summary>
    internal sealed class FluentReferenceField
    {
        readonly ResourceFieldInfo _fieldInfo;

        public FluentReferenceField(FluentResourceInfo parent, ResourceFieldInfo fieldInfo)
        {
            _ = parent;
            _fieldInfo = fieldInfo;

            // Overwrites any ReferenceInfo the caller set. Until RefersTo is called, the target is
            // Undefined and the output mode is Both.
            _fieldInfo.ReferenceInfo = new ReferenceInfo(
                ResourceTypes.Undefined,
                ReferenceOutputMode.Both);
        }

        public FluentResourceInfo _ { get; }

        public static implicit operator ServiceDeskInfo(FluentReferenceField source) => source._._;

        /// <summary>
        /// Updates the <see cref="ResourceFieldInfo.DisplayName"/> property,
        /// which is how the field is labelled in a user interface.
        /// If not specified, the <see cref="ResourceFieldInfo.DisplayName"/> is blank.
        /// </summary>
        public FluentReferenceField ShowAs(string name)
        {
            _fieldInfo.DisplayName = name;
            return this;
        }

        /// <summary>
        /// Updates the <see cref="ResourceFieldInfo.IsMandatory"/> property, which determines whether
        /// the field is required as an input.
        /// </summary>
        public FluentReferenceField Mandatory(bool value = true)
        {
            _fieldInfo.IsMandatory = value;
            return this;
        }

        /// <summary>
        /// Updates the <see cref="ResourceFieldInfo.IsReadonly"/> property, which determines whether
        /// the field is immutable by the client.
        /// </summary>
        public FluentReferenceField ReadOnly(bool value = true)
        {
            _fieldInfo.IsReadonly = value;
            return this;
        }

        /// <summary>
        /// Sets the <see cref="ReferenceInfo.ResourceType"/>, which specifies the type of resource to which this field refers.
        /// Used when <see cref="ResourceFieldInfo.FieldType"/> is <see cref="ResourceFieldType.Reference"/>.
        /// </summary>
        public FluentReferenceField RefersTo(ResourceType resourceType)
        {
            // Ensure throws on null, so a reference target has to be given explicitly, even when
            // it is Undefined.
            Any.IsNotNull(resourceType, nameof(resourceType));
            _fieldInfo.ReferenceInfo.ResourceType = resourceType;
            return this;
        }

        /// <summary>
        /// For <see cref="ResourceFieldType.Reference"/> or <see cref="ResourceFieldType.String"/> fields, updates the
        /// <see cref="ResourceFieldInfo.FieldValues"/> collection, which identifies the expected input values. 
        /// </summary>
        public FluentReferenceField FieldValues(params string[] values)
        {
            // Appends values. Existing values are kept and duplicates are not removed.
            _fieldInfo.FieldValues.AddRange(values);
            return this;
        }

        /// <summary>
        /// Updates the <see cref="ResourceFieldInfo.IsImmediate"/>, which indicates that a request
        /// should be submitted to the ServiceDeskPlus when the field's value is updated. 
        /// </summary>
        public FluentReferenceField Immediate()
        {
            // IsImmediate stays set once called, since this wrapper has no way to clear it.
            _fieldInfo.IsImmediate = true;
            return this;
        }

        /// <summary>
        /// Sets the <see cref="ReferenceInfo.OutputMode"/> property to <see cref="ReferenceOutputMode.DisplayValue"/>,
        /// meaning that the field should be output as a string containing its display value.
        /// </summary>
        public FluentReferenceField IsDisplayValue()
        {
            // Has the same effect as OutputDisplayValue; both set the mode to DisplayValue.
            _fieldInfo.ReferenceInfo.OutputMode = ReferenceOutputMode.DisplayValue;
            return this;
        }

        /// <summary>
        /// Sets the <see cref="ReferenceInfo.OutputMode"/> property to <see cref="ReferenceOutputMode.DisplayValue"/>,
        /// meaning that the field should be output as a string containing its display value.
        /// </summary>
        public FluentReferenceField OutputDisplayValue()
        {
            _fieldInfo.ReferenceInfo.OutputMode = ReferenceOutputMode.DisplayValue;
            return this;
        }

        /// <summary>
        /// Sets the <see cref="ReferenceInfo.OutputMode"/> property to <see cref="ReferenceOutputMode.PrimaryKey"/>,
        /// meaning that the field should be output as a string containing its primary key value.
        /// </summary>
        public FluentReferenceField OutputId()
        {
            // The output mode holds a single value, so whichever of IsDisplayValue,
            // OutputDisplayValue or OutputId is called last wins.
            _fieldInfo.ReferenceInfo.OutputMode = ReferenceOutputMode.PrimaryKey;
            return this;
        }

        /// <summary>
        /// Sets the <see cref="ReferenceInfo.MustUsePrimaryKey"/> property,
        /// meaning that the field can only be set using the referenced object's primary key.
        /// </summary>
        public FluentReferenceField MustUsePrimaryKey(bool value = true)
        {
            // Independent of the output mode. It restricts how the field is set, not how it is
            // output.
            _fieldInfo.ReferenceInfo.MustUsePrimaryKey = value;
            return this;
        }

        /// <summary>
        /// Sets the <see cref="ResourceFieldInfo.IsSearchable"/> property to false,
        /// meaning that the field cannot be used when querying records.
        /// </summary>
        public FluentReferenceField NotSearchable()
        {
            _fieldInfo.IsSearchable = false;
            return this;
        }

        public FluentResourceField WithBoolField(string name, string displayName = null) => _.WithBoolField(name, displayName);

        public FluentReferenceField WithReferredField(string name, string displayName = null) => _.WithReferredField(name, displayName);

        public FluentResourceField WithStringField(string name, string displayName = null) => _.WithStringField(name, displayName);

        public FluentResourceField WithDateTimeField(string name, string displayName = null) => _.WithDateTimeField(name, displayName);

        public FluentResourceField WithDoubleField(string name, string displayName = null) => _.WithDoubleField(name, displayName);

        public FluentResourceField WithOnHoldSchedulerField(string name, string displayName = null) => _.WithOnHoldSchedulerField(name, displayName);
    }
}
