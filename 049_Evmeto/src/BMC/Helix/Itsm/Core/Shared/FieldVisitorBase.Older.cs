/*
 * No-op base for IFieldVisitor: every Visit body is empty, so a subclass overrides only the field
 * kinds it handles and the rest pass silently when RemedyFieldExtensions.Accept walks a field
 * list.
 */
using Evmeto.Bmc.Helix.Itsm.Core.Shared;

namespace Evmeto.Bmc.Helix.Itsm.Core.Shared
{
    public abstract class FieldVisitorBase : IFieldVisitor
    {
        /// <summary>
        /// Empty bodies mean an unhandled kind raises no error; a visitor that must cover a kind
        /// has to override it.
        /// </summary>
        public virtual void Visit(IntegerField field)
        {
        }

        public virtual void Visit(RealField field)
        {
        }

        public virtual void Visit(CharacterField field)
        {
        }

        public virtual void Visit(DiaryField field)
        {
        }

        public virtual void Visit(EnumField field)
        {
        }

        public virtual void Visit(TimeField field)
        {
        }

        public virtual void Visit(BitmaskField field)
        {
        }

        public virtual void Visit(BytesField field)
        {
        }

        public virtual void Visit(DecimalField field)
        {
        }

        public virtual void Visit(CurrencyField field)
        {
        }

        public virtual void Visit(DateField field)
        {
        }

        public virtual void Visit(TimeOfDayField field)
        {
        }

        public void Visit(AttachmentField field)
        {
        }
    }
}
