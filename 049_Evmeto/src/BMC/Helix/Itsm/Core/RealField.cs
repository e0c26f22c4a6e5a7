using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Represents a real field on a Remedy form.
    /// </summary>
    public sealed class RealField : HelixField
    {
        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="RealField" /> class using the
        /// specified field id and name.
        /// </summary>
        /// <inheritdoc />
        public RealField(int id, string name)
            : base(id, name)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets/sets the maximum permitted value of this double field.
        /// </summary>
        /// <value>
        /// The maximum value.
        /// </value>
        public double Maximum { get; set; } = double.MaxValue;

        /// <summary>
        /// Gets/sets the minimum permitted value of this double field.
        /// </summary>
        /// <value>
        /// The minimum value.
        /// </value>
        public double Minimum { get; set; } = double.MinValue;

        #endregion

        /// <summary>
        /// Executes the operation using the provided <see cref="IFieldVisitor" />.
        /// </summary>
        /// <param name="visitor">
        /// The visitor, must not be <c>null</c>.
        /// </param>
        public override void Accept(IFieldVisitor visitor)
        {
            // Rejects a null visitor before it is dispatched to the RealField overload. The bounds
            // default to the full double range and are stored without validation.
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

            // Returns the typed visitor's result for real fields unchanged.
            return visitor.Visit(this);
        }
    }
}
