using System;
using System.Collections.Generic;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core.Shared;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Represents an enumerated field on a Remedy form.
    /// </summary>
    public sealed class EnumField : HelixField
    {
        #region Data
        
        private readonly Lazy<IDictionary<int, string>> _values;

        #endregion
        #region Ctors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="EnumField" /> class using the
        /// specified field id and name.
        /// </summary>
        /// <inheritdoc />
        public EnumField(int id, string name, IEnumValueResource enumValueResource)
            : base(id, name)
        {
            _values = new Lazy<IDictionary<int, string>>(() =>
            {
                // The resource is null-checked only when Values is first read, not in the
                // constructor, so a null resource builds a field that later throws. The lookup
                // runs once with this field's id and is then cached.
                return Ensure.Any.IsNotNull(enumValueResource, nameof(enumValueResource)).GetValues(id);
            });
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Gets a default display value for the field. For enumerated fields, this will return
        /// the value as it is displayed on the menu and not the menu's integer value.
        /// </summary>
        /// <returns>
        /// A display value.
        /// </returns>
        public override string GetDefaultDisplayValue()
        {
            var displayValue = base.GetDefaultDisplayValue();

            // A numeric default is taken as a menu key and mapped to its label, so "2" with an
            // entry {2: "High"} shows "High". An unknown key or non-numeric text is returned as it
            // was.
            if (int.TryParse(displayValue, out var value))
            {
                return Values.TryGetValue(value, out var label) ? label : displayValue;   
            }

            return displayValue;
        }

        /// <summary>
        /// Gets/sets a collection of the field's key-value pairs.
        /// </summary>
        /// <value>
        /// The values.
        /// </value>
        public IDictionary<int, string> Values => _values.Value;

        #endregion

        #region Public Methods

        /// <summary>
        /// Executes the operation using the provided <see cref="IFieldVisitor" />.
        /// </summary>
        /// <param name="visitor">
        /// The visitor, must not be <c>null</c>.
        /// </param>
        public override void Accept(IFieldVisitor visitor)
        {
            // Rejects a null visitor before it is dispatched to the EnumField overload.
            Ensure.That(visitor, nameof(visitor)).IsNotNull();

            visitor.Visit(this);
        }

        /// <summary>
        /// Executes the operation using the provided <see cref="IFieldVisitor" />.
        /// </summary>
        /// <param name="visitor">
        /// The visitor, must not be <c>null</c>.
        /// </param>
        /// <returns>
        /// A value.
        /// </returns>
        public override T Accept<T>(IFieldVisitor<T> visitor)
        {
            Ensure.That(visitor, nameof(visitor)).IsNotNull();

            // Returns the typed visitor's result for enum fields unchanged.
            return visitor.Visit(this);
        }

        #endregion
    }
}
