using Evmeto.ServiceDeskPlus.Model;
using System.Linq;

namespace Evmeto.ServiceDeskPlus.Discovery.Core
{
    /// <summary>
    /// Fluent wrapper that sets flags on one ResourceFieldInfo in place.
    /// </summary>
    internal class FluentAttribute
    {
        readonly ResourceFieldInfo _fieldInfo;

        public FluentAttribute(FluentResourceField parent, ResourceFieldInfo fieldInfo)
        {
            _ = parent;
            _fieldInfo = fieldInfo;
        }

        /// <summary>
        /// Walks up three builder levels, from field to resource info to service desk, to reach the
        /// setup.
        /// </summary>
        public static implicit operator ServiceDeskInfo(FluentAttribute source) => source._._._;
        public FluentResourceField _ { get; }

        /// <summary>
        /// Updates the field's DisplayName property.
        /// If not specified, the default value (blank) is sent.
        /// </summary>
        public FluentAttribute ShowAs(string name)
        {
            _fieldInfo.DisplayName = name;
            return this;
        }

        /// <summary>
        /// Updates the field's IsMandatory property, which determines whether
        /// the field is required as an input.
        /// </summary>
        public FluentAttribute Mandatory(bool value = true)
        {
            _fieldInfo.IsMandatory = value;
            return this;
        }

        /// <summary>
        /// Update's the field's IsReadOnly property, which determines whether
        /// the field is immutable by the client.
        /// </summary>
        public FluentAttribute ReadOnly(bool value = true)
        {
            _fieldInfo.IsReadonly = value;
            return this;
        }

        /// <summary>
        /// Updates the field's IsInputOnly property, which
        /// is not part of the POJO model used by ServiceDesk Plus
        /// when receiving or sending data.
        /// </summary>
        public FluentAttribute InputOnly()
        {
            // Input-only always turns off searching as well. No method here turns searching back
            // on.
            _fieldInfo.IsInputOnly = true;
            _fieldInfo.IsSearchable = false;
            return this;
        }

        /// <summary>
        /// Removes this field from searches.
        /// </summary>
        public FluentAttribute NotSearchable()
        {
            _fieldInfo.IsSearchable = false;
            return this;
        }

        public FluentAttribute WithStringAttribute(string name, string displayName = null) => _.WithStringAttribute(name, displayName);

        public FluentReferredAttribute WithReferredAttribute(string name) => _.WithReferredAttribute(name);
    }
}
