using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Represents a currency field on a Remedy form.
    /// </summary>
    public sealed class CurrencyField : HelixField
    {
        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrencyField" /> class using the
        /// specified field id and name.
        /// </summary>
        /// <inheritdoc />
        public CurrencyField(int id, string name)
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
            // Rejects a null visitor before it is dispatched to the CurrencyField overload.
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

            // Returns the typed visitor's result for currency fields unchanged.
            return visitor.Visit(this);
        }
    }
}
