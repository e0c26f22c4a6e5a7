using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Represents an integer field on a Remedy form.
    /// </summary>
    public sealed class IntegerField : HelixField
    {
        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="IntegerField" /> class using the
        /// specified field id and name.
        /// </summary>
        /// <inheritdoc />
        public IntegerField(int id, string name)
            : base(id, name)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets/sets the maximum permitted value of this integer field.
        /// </summary>
        /// <value>
        /// The maximum value.
        /// </value>
        public int Maximum { get; set; } = int.MaxValue;

        /// <summary>
        /// Gets/sets the minimum permitted value of this integer field.
        /// </summary>
        /// <value>
        /// The minimum value.
        /// </value>
        public int Minimum { get; set; } = int.MinValue + 1;

        #endregion

        /// <summary>
        /// Executes the operation using the provided <see cref="IFieldVisitor" />.
        /// </summary>
        /// <param name="visitor">
        /// The visitor, must not be <c>null</c>.
        /// </param>
        public override void Accept(IFieldVisitor visitor)
        {
            // Rejects a null visitor before it is dispatched to the IntegerField overload. Minimum
            // defaults to int.MinValue + 1, one above the type's lowest value, and neither bound
            // is clamped or checked against the other.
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

            // Returns the typed visitor's result for integer fields unchanged.
            return visitor.Visit(this);
        }
    }
}
