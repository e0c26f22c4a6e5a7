/*
 * Wraps one ResourceFieldInfo in a fluent builder. Each modifier writes straight into that field
 * info and returns the same builder, so calls can be chained. The With...Attribute methods add
 * sub-field infos to the field's Attributes list and return attribute builders. The With...Field
 * methods forward to the parent FluentResourceInfo, so a chain can declare the next field without
 * stepping back out. Implicit conversions let a chain end wherever a ResourceFieldInfo or a
 * ServiceDeskInfo is expected.
 */
using System.Collections.Generic;
using EnsureThat;
using Evmeto.IntegrationModule.Common.Extensions;
using Evmeto.ServiceDeskPlus.Helpers;
using Evmeto.ServiceDeskPlus.Model;

namespace Evmeto.ServiceDeskPlus.Discovery.Core
{
    /// <summary>
    ///     Extended resource info and utilities
    /// </summary>
    internal sealed class FluentResourceField
    {
        /// <summary>
        /// Every modifier below writes into this instance, the same object the caller passed in.
        /// </summary>
        private readonly ResourceFieldInfo _fieldInfo;

        /// <summary>
        ///     Creates an instance of <see cref="FluentResourceField" />.
        /// </summary>
        /// <param name="parent">service knowledge info whose resource(s) are to be extended</param>
        /// <param name="fieldInfo">info about the field being extended</param>
        public FluentResourceField(FluentResourceInfo parent, ResourceFieldInfo fieldInfo)
        {
            // Because a property named _ is in scope, this assigns the parent to that get-only
            // property rather than discarding it.
            _ = parent;
            _fieldInfo = fieldInfo;
        }

        public static implicit operator ServiceDeskInfo(FluentResourceField source)
        {
            // Reads the parent's own _ member and casts it, so a field chain can end wherever a
            // ServiceDeskInfo is expected.
            return (ServiceDeskInfo) source._.@_;
        }

        public static implicit operator ResourceFieldInfo(FluentResourceField source)
        {
            return source._fieldInfo;
        }

        #region accessors

        /// <summary>
        ///     The parent.
        /// </summary>
        public FluentResourceInfo _
        {
            // Set only by the constructor; every forwarding With...Field method below goes through
            // it.
            get;
        }

        #endregion

        public FluentResourceField ShowAs(string name)
        {
            _fieldInfo.DisplayName = name;
            return this;
        }

        /// <summary>
        /// Values are appended, so repeated calls accumulate rather than replace earlier values.
        /// </summary>
        public FluentResourceField FieldValues(params string[] values)
        {
            _fieldInfo.FieldValues.AddRange(values);
            return this;
        }

        /// <summary>
        /// Mandatory, ReadOnly and Immediate take a flag, so a chain can also clear them;
        /// NotSearchable and InputOnly can only set their state.
        /// </summary>
        public FluentResourceField Mandatory(bool value = true)
        {
            _fieldInfo.IsMandatory = value;
            return this;
        }

        public FluentResourceField ReadOnly(bool value = true)
        {
            _fieldInfo.IsReadonly = value;
            return this;
        }

        public FluentResourceField InputOnly()
        {
            // The InputOnly fields don't appear in "List" calls, only in "Update".
            // This means they won't be seen in the results of a search, so the search parameters
            // should also be marked as not searchable.
            _fieldInfo.IsInputOnly = true;
            _fieldInfo.IsSearchable = false;
            return this;
        }

        public FluentResourceField NotSearchable()
        {
            _fieldInfo.IsSearchable = false;
            return this;
        }

        public FluentResourceField Immediate(bool value = true)
        {
            _fieldInfo.IsImmediate = value;
            return this;
        }

        /// <summary>
        /// The attribute copies the field's read-only flag when it is created. ReadOnly() must
        /// therefore be called before this to affect it, and later ReadOnly calls do not reach
        /// attributes already added. The display name defaults to the camel-cased name.
        /// </summary>
        public FluentAttribute WithStringAttribute(string name, string displayName = null)
        {
            var attribute = new ResourceFieldInfo(name, displayName ?? name.ToCamelCase(), ResourceFieldType.String)
            {
                IsReadonly = _fieldInfo.IsReadonly
            };

            _fieldInfo.Attributes.Add(attribute);
            return new FluentAttribute(this, attribute);
        }

        /// <summary>
        /// Unlike the string and bool attribute methods, this one takes no display name and always
        /// uses the camel-cased name.
        /// </summary>
        public FluentReferredAttribute WithReferredAttribute(string name)
        {
            var attribute = new ResourceFieldInfo(name, ResourceFieldType.Reference)
            {
                DisplayName = name.ToCamelCase(),
                IsReadonly = _fieldInfo.IsReadonly
            };
            // No ReferenceInfo yet since that can't be determined at this point in the discovery process.
            // It will be determined by calling WithReferencedResource. If that isn't called, the field will remain
            // as a simple string.

            _fieldInfo.Attributes.Add(attribute);
            return new FluentReferredAttribute(this, attribute);
        }

        public FluentAttribute WithBoolAttribute(string name, string displayName = null)
        {
            var attribute = new ResourceFieldInfo(name, displayName ?? name.ToCamelCase(), ResourceFieldType.Boolean)
            {
                IsReadonly = _fieldInfo.IsReadonly
            };

            _fieldInfo.Attributes.Add(attribute);
            return new FluentAttribute(this, attribute);
        }

        /// <summary>
        ///     Defines an attribute with a DateTime value.
        /// </summary>
        public FluentAttribute WithDateTimeAttribute(string name)
        {
            return WithAttribute(name, ResourceFieldType.DateTime);
        }

        /// <summary>
        /// Shared by WithDateTimeAttribute. As with the other attribute methods, the read-only flag
        /// is copied at creation time and no display name is passed in.
        /// </summary>
        public FluentAttribute WithAttribute(string name, ResourceFieldType fieldType)
        {
            var attribute = new ResourceFieldInfo(name, fieldType)
            {
                IsReadonly = _fieldInfo.IsReadonly
            };

            _fieldInfo.Attributes.Add(attribute);
            return new FluentAttribute(this, attribute);
        }

        /// <summary>
        /// Passes null as the display name, so the parent's handling of null decides the name.
        /// </summary>
        public FluentResourceField WithDisplayValue(string name, ResourceFieldType fieldType = ResourceFieldType.String) => _.WithDisplayValue(name, null, fieldType);

        public FluentResourceField WithParentKey(string name, string displayName = null) => _.WithParentKey(name, displayName);

        public FluentReferenceField WithReferredField(string name, string displayName = null) => _.WithReferredField(name, displayName);

        public FluentResourceField WithBoolField(string name, string displayName = null) => _.WithBoolField(name, displayName);

        public FluentResourceField WithDateTimeField(string name, string displayName = null) => _.WithDateTimeField(name, displayName);

        public FluentResourceField WithStringField(string name, string displayName = null) => _.WithStringField(name, displayName);

        public FluentResourceField WithDoubleField(string name, string displayName = null) => _.WithDoubleField(name, displayName);

        public FluentResourceField WithIntegerField(string name, string displayName = null) => _.WithIntegerField(name, displayName);

        public FluentResourceField WithTimeDiffField(string name, string displayName = null) => _.WithTimeDiffField(name, displayName);

        public FluentResourceField WithLongField(string name, string displayName = null) => _.WithLongField(name, displayName);

        public FluentResourceField WithResolutionField(string name, string displayName = null) => _.WithResolutionField(name, displayName);

        public FluentResourceField WithClosureInfoField(string name, string displayName = null) => _.WithClosureInfoField(name, displayName);
    }
}
