using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Represents a time field on a Remedy form.
    /// </summary>
    public sealed class TimeField : HelixField
    {
        #region Ctors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="TimeField" /> class using the
        /// specified field id and name.
        /// </summary>
        /// <inheritdoc />
        public TimeField(int id, string name)
            : base(id, name)
        {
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
            // Rejects a null visitor before it is dispatched to the TimeField overload.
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

            // Returns the typed visitor's result for time fields unchanged.
            return visitor.Visit(this);
        }

        #endregion
    }
}
