/*
 * Result-returning twin of IFieldVisitor with the same thirteen overloads; the generic Accept
 * extension turns a field list into a lazy sequence of these results, one per field.
 */
namespace Evmeto.BMC.Helix.Itsm.Core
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
