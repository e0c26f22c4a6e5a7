using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Represents a date field on a Remedy form.
    /// </summary>
    public sealed class DateField : HelixField
    {
        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="DateField" /> class using the
        /// specified field id and name.
        /// </summary>
        /// <inheritdoc />
        public DateField(int id, string name)
            : base(id, name)
        {
        }

        #endregion

        /// <summary>
        /// Executes the operation using the provided <see cref="IFieldVisitor" />.
        /// </summary>
        /// <param name="visitor">
        /// The visitor, must not be <c>null</c>.
        /// </param>
        public override void Accept(IFieldVisitor visitor)
        {
            // Rejects a null visitor before it is dispatched to the DateField overload.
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

            // Returns the typed visitor's result for date fields unchanged.
            return visitor.Visit(this);
        }
    }
}
