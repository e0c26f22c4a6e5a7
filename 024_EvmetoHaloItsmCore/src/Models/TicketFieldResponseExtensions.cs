/*
 * Maps a TicketFieldResponse onto a TicketField, passing the id and name through the constructor
 * and setting the other properties through initializers.
 */
namespace Evmeto.HaloItsm.Core.Models
{
    public static class TicketFieldResponseExtensions
    {
        public static TicketField Map(this TicketFieldResponse source)
        {
            // A null source throws NullReferenceException here, since the extension dereferences
            // it directly.
            return new TicketField(source.Id, source.Name)
                   {
                       IsCustom = source.IsCustom,
                       FieldType = source.FieldType,
                       IsSecure = source.IsSecure,
                       IsReadonly = source.IsReadonly,
                       Label = source.Label,
                       Values = source.Values,
                       LookupType = source.LookupType
                   };
        }
    }
}
