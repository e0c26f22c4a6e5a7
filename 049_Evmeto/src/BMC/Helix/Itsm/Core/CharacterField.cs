using System;
using System.Collections.Generic;
using EnsureThat;
using Evmeto.BMC.Helix.Itsm.Core.Shared;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Represents a character field on a Remedy form.
    /// </summary>
    public sealed class CharacterField : HelixField
    {
        #region Data

        private readonly Lazy<IList<string>> _menuValues;
        private int? _maxLength;

        #endregion
        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="CharacterField" /> class using the
        /// specified field id and name.
        /// </summary>
        /// <inheritdoc />
        public CharacterField(int id, string name, ICharacterMenuResource menuResource = null)
            : base(id, name)
        {
            // The menu is read lazily on first access to Values and then cached, so later changes
            // to the resource are not seen.
            _menuValues = new Lazy<IList<string>>(() =>
            {
                var list = new List<string>();

                // With no menu resource, Values is an empty list rather than null.
                if (menuResource != null)
                {
                    // GetValues is called at most once per field.
                    list.AddRange(menuResource.GetValues());
                }

                return list;
            });
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets/sets the maximum number of characters permitted for this field.
        /// </summary>
        /// <value>
        /// The length of the maximum.
        /// </value>
        public int? MaxLength
        {
            get => _maxLength;
            // Zero is stored as null, so a zero limit reads back as "no limit": setting 0 makes
            // MaxLength return null.
            set => _maxLength = value == 0 ? null : value;
        }

        /// <summary>
        /// Provides the values and labels for each selection in a character menu.
        /// </summary>
        /// <value>
        /// The values.
        /// </value>
        public IList<string> Values => _menuValues.Value;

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
            // Rejects a null visitor before it is dispatched to the CharacterField overload.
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

            // Returns the typed visitor's result for character fields unchanged.
            return visitor.Visit(this);
        }

        #endregion
    }
}
