using EnsureThat;

namespace Evmeto.BMC.Helix.Itsm.Core
{
    /// <summary>
    /// Represents an attachment field on a Remedy form.
    /// </summary>
    public sealed class AttachmentField : HelixField
    {
        #region Ctors

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="AttachmentField" /> class using the
        /// specified field id and name.
        /// </summary>
        /// <inheritdoc />
        public AttachmentField(int id, string name)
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
            // Fails fast on a null visitor so the call never reaches Visit with nothing to
            // dispatch to.
            Ensure.That(visitor, nameof(visitor)).IsNotNull();

            // This overload resolves to the AttachmentField Visit overload, which is the point of
            // double dispatch.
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

            // Returns whatever the typed visitor produces for attachment fields, passed through
            // unchanged.
            return visitor.Visit(this);
        }

        #endregion
    }
}
