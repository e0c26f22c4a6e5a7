/*
 * Tags a member with a numeric id and a field name, "N/A" unless one is given; ToString returns
 * just that name.
 */
namespace Evmeto.HaloItsm.Core.Internal.Models
{
    public sealed class TicketFieldAttribute : System.Attribute
    {
        public TicketFieldAttribute(int id, string fieldName = "N/A")
        {
            Id = id;
            FieldName = fieldName;
        }

        public int Id { get; }
        public string FieldName { get; }

        public override string ToString()
        {
            return FieldName;
        }
    }
}
