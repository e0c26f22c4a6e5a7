/*
 * Something referenced by a read-only id with a settable name.
 */
namespace Evmeto.HaloItsm.Core.Models
{
    public interface IReferenceValue
    {
        int Id { get; }
        string Name { get; set; }
    }
}
