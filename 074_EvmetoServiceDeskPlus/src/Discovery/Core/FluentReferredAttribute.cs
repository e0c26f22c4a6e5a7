using Evmeto.ServiceDeskPlus.Model;
using System.Linq;

namespace Evmeto.ServiceDeskPlus.Discovery.Core
{
    /// <summary>
    /// Like FluentReferenceField, but reached through a FluentResourceField. Its constructor also
    /// resets ReferenceInfo.
    /// </summary>
    internal class FluentReferredAttribute
    {
        readonly ResourceFieldInfo _fieldInfo;

        public FluentReferredAttribute(FluentResourceField parent, ResourceFieldInfo fieldInfo)
        {
            _ = parent;
            _fieldInfo = fieldInfo;
            // Replaces any existing ReferenceInfo with an Undefined target and output mode Both,
            // so RefersTo must be called afterwards to give a real target.
            _fieldInfo.ReferenceInfo = new ReferenceInfo(
                ResourceTypes.Undefined,
                ReferenceOutputMode.Both);
        }

        public static implicit operator ServiceDeskInfo(FluentReferredAttribute source) => source._._._;
        public FluentResourceField _ { get; }

        /// <summary>
        /// Updates the field's DisplayName property.
        /// If not specified, the default value (blank) is sent.
        /// </summary>
        public FluentReferredAttribute ShowAs(string name)
        {
            _fieldInfo.DisplayName = name;
            return this;
        }

        /// <summary>
        /// Set's the field's ReferenceInfo.ResourceType property,
        /// which determines the type of resource to which this field relates.
        /// </summary>
        public FluentReferredAttribute RefersTo(ResourceType value)
        {
            // Unlike FluentReferenceField.RefersTo, a null value is not rejected here.
            _fieldInfo.ReferenceInfo.ResourceType = value;
            return this;
        }

        /// <summary>
        /// Updates the field's IsMandatory property, which determines whether
        /// the field is required as an input.
        /// </summary>
        public FluentReferredAttribute Mandatory(bool value = true)
        {
            _fieldInfo.IsMandatory = value;
            return this;
        }

        /// <summary>
        /// Update's the field's IsReadOnly property, which determines whether
        /// the field is immutable by the client.
        /// </summary>
        public FluentReferredAttribute ReadOnly(bool value = true)
        {
            _fieldInfo.IsReadonly = value;
            return this;
        }

        /// <summary>
        /// Updates the field's IsInputOnly property, which
        /// is not part of the POJO model used by ServiceDesk Plus
        /// when receiving or sending data.
        /// </summary>
        public FluentReferredAttribute InputOnly()
        {
            _fieldInfo.IsInputOnly = true;
            // Input-only always clears IsSearchable as well.
            _fieldInfo.IsSearchable = false;
            return this;
        }

        /// <summary>
        /// Removes this field from searches.
        /// </summary>
        public FluentReferredAttribute NotSearchable()
        {
            _fieldInfo.IsSearchable = false;
            return this;
        }

        /// <summary>
        /// Sets the <see cref="ReferenceOutputMode"/> property to <see cref="ReferenceOutputMode.DisplayValue"/>,
        /// meaning that the field should be output as a string containing its display value.
        /// </summary>
        public FluentReferredAttribute OutputDisplayValue()
        {
            // The output mode holds one value, so the last call between this and OutputId wins.
            _fieldInfo.ReferenceInfo.OutputMode = ReferenceOutputMode.DisplayValue;
            return this;
        }

        /// <summary>
        /// Sets the ReferenceInfo.MustUsePrimaryKey property,
        /// meaning that the field can only be set using the referenced object's primary key.
        /// </summary>
        public FluentReferredAttribute MustUsePrimaryKey(bool value = true)
        {
            // Independent of the output mode. It only restricts how the field is set.
            _fieldInfo.ReferenceInfo.MustUsePrimaryKey = value;
            return this;
        }

        /// <summary>
        /// Sets the <see cref="ReferenceOutputMode"/> property to <see cref="ReferenceOutputMode.PrimaryKey"/>,
        /// meaning that the field should be output as a string containing its primary key.
        /// </summary>
        public FluentReferredAttribute OutputId()
        {
            _fieldInfo.ReferenceInfo.OutputMode = ReferenceOutputMode.PrimaryKey;
            return this;
        }

        public FluentReferredAttribute WithReferredAttribute(string name) => _.WithReferredAttribute(name);

        public FluentResourceField WithClosureInfoField(string name, string displayName = null) => _.WithClosureInfoField(name, displayName);

        public FluentAttribute WithStringAttribute(string name, string displayName = null) => _.WithStringAttribute(name, displayName);
    }
}
