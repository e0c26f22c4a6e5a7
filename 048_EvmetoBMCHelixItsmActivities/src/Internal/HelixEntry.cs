namespace Evmeto.BMC.Helix.Itsm.Activities.Internal
{
    using System;
    using System.Collections.Generic;
    using Evmeto.BMC.Helix.Itsm.Core;

    /// <summary>
    /// Represents a <see cref="IHelixFormResource"/> entry as a set of properties.
    /// </summary>
    public sealed class HelixEntry
    {
        private readonly IDictionary<string, object> _properties;
        private readonly IHelixFormResource _form;

        /// <summary>
        /// Initializes a new instance of the <see cref="HelixEntry"/> class.
        /// </summary>
        /// <param name="form">The form the entry belongs to.</param>
        /// <param name="properties">The properties.</param>
        public HelixEntry(IHelixFormResource form, IDictionary<string, object> properties = null)
        {
            _form = form;
            // A null property set becomes an empty dictionary, so PropertyNames and the indexer
            // never meet a null dictionary.
            _properties = properties ?? new Dictionary<string, object>();
        }

        /// <summary>
        /// Gets the date and time this entry was created.
        /// </summary>
        /// <value>The create date.</value>
        public DateTime CreateDate
        {
            get
            {
                // System fields are found by id and then looked up by the field's name. A missing
                // value gives DateTime.MinValue.
                return GetFieldValueOrDefault<DateTime>(CoreFields.CreateDate);
            }
        }

        /// <summary>
        /// Gets the names of all of the properties set on this entity.
        /// </summary>
        /// <value>The property names.</value>
        public IEnumerable<string> PropertyNames => _properties.Keys;

        /// <summary>
        /// Gets or sets the <see cref="System.Object"/> with the specified property name.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                // The getter throws KeyNotFoundException for an absent name. TryGetProperty is the
                // lookup that doesn't throw.
                return _properties[propertyName];
            }

            set
            {
                _properties[propertyName] = value;
            }
        }

        /// <summary>
        /// Gets the date and time this entry was modified.
        /// </summary>
        /// <value>The modified date.</value>
        public DateTime ModifiedDate
        {
            get
            {
                return GetFieldValueOrDefault<DateTime>(CoreFields.ModifiedDate);
            }
        }

        /// <summary>
        /// Attempts to retrieve a property by name.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="result">The property, if found.</param>
        /// <returns>True, if the property exists</returns>
        public bool TryGetProperty(string propertyName, out object result)
        {
            return _properties.TryGetValue(propertyName, out result);
        }

        /// <summary>
        /// Gets the Request ID for the BMC Helix ITSM entry.
        /// </summary>
        /// <value>The request identifier.</value>
        public string EntryId
        {
            get
            {
                // The value is coalesced to empty, so callers can test EntryId with
                // string.IsNullOrEmpty and never meet null.
                return GetFieldValueOrDefault<string>(CoreFields.RequestId) ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets the field value or default.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="fieldId">The field identifier.</param>
        /// <returns>T.</returns>
        private T GetFieldValueOrDefault<T>(int fieldId)
        {
            // This needs a form that isn't null, and it depends on the keys being field names.
            // With UseFieldLabels the keys may be labels, so the lookup can miss and return the
            // default.
            var field = _form.GetField(fieldId);
            if (!_properties.TryGetValue(field.Name, out var value))
            {
                return default(T);
            }

            // A direct cast: a stored value of another type throws InvalidCastException instead of
            // converting.
            return (T)value;
        }
    }
}
