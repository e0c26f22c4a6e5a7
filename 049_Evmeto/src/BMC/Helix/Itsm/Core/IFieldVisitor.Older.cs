/*
 * Visitor over the thirteen concrete field kinds, one void Visit overload each, so a caller acts
 * per field type through field.Accept without casting; FieldVisitorBase supplies empty defaults.
 */
using Evmeto.Bmc.Helix.Itsm.Core.Shared;

namespace Evmeto.Bmc.Helix.Itsm.Core
{
    public interface IFieldVisitor
    {
        void Visit(IntegerField field);
        void Visit(RealField field);
        void Visit(CharacterField field);
        void Visit(DiaryField field);
        void Visit(EnumField field);
        void Visit(TimeField field);
        void Visit(BitmaskField field);
        void Visit(BytesField field);
        void Visit(DecimalField field);
        void Visit(CurrencyField field);
        void Visit(DateField field);
        void Visit(TimeOfDayField field);
        void Visit(AttachmentField field);
    }
}
