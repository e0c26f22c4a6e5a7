using System;
using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Represents a decimal field on a Remedy form.
    /// </summary>
    public sealed class DecimalField : HelixField
    {
        #region Data

        /// <summary>
        /// These defaults are the widest range the setters allow: 21 integer digits and 6
        /// fractional digits on each side.
        /// </summary>
        private decimal _maximum = 999999999999999999999.999999m;
        private decimal _minimum = -999999999999999999999.999999m;

        #endregion
        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="DecimalField" /> class using the
        /// specified field id and name.
        /// </summary>
        /// <inheritdoc />
        public DecimalField(int id, string name)
            : base(id, name)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets/sets the maximum permitted value of this decimal field.
        /// </summary>
        /// <value>
        /// The maximum value.
        /// </value>
        public decimal Maximum
        {
            get => _maximum;
            // Values above the cap are clamped rather than rejected, so setting 1e30m stores the
            // cap. Nothing checks that Maximum stays at or above Minimum.
            set => _maximum = Math.Min(999999999999999999999.999999m, value);
        }

        /// <summary>
        /// Gets/sets the minimum permitted value of this decimal field.
        /// </summary>
        /// <value>
        /// The minimum value.
        /// </value>
        public decimal Minimum
        {
            get => _minimum;
            // Values below the floor are clamped to it, in the same way as Maximum.
            set => _minimum = Math.Max(-999999999999999999999.999999m, value);
        }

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
            // Rejects a null visitor before it is dispatched to the DecimalField overload.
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

            // Returns the typed visitor's result for decimal fields unchanged.
            return visitor.Visit(this);
        }

        #endregion
    }
}
