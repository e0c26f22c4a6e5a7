/*
 * Result-returning form of IFieldVisitor with one Visit per field kind; TResult is covariant
 * (out), so a visitor yielding a derived type may stand where one yielding its base is expected.
 */
using Evmeto.Bmc.Helix.Itsm.Core.Shared;

namespace Evmeto.Bmc.Helix.Itsm.Core
{
    public interface IFieldVisitor<out TResult>
    {
        TResult Visit(IntegerField field);
        TResult Visit(RealField field);
        TResult Visit(CharacterField field);
        TResult Visit(DiaryField field);
        TResult Visit(EnumField field);
        TResult Visit(TimeField field);
        TResult Visit(BitmaskField field);
        TResult Visit(BytesField field);
        TResult Visit(DecimalField field);
        TResult Visit(CurrencyField field);
        TResult Visit(DateField field);
        TResult Visit(TimeOfDayField field);
        TResult Visit(AttachmentField field);
    }
}
