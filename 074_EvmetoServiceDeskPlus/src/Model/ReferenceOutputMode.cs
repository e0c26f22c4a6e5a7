/*
 * Chooses how a reference field is output: its primary key, its display value, or both.
 */
namespace Evmeto.ServiceDeskPlus.Model
{
    internal enum ReferenceOutputMode
    {
        PrimaryKey,
        DisplayValue,
        Both
    }
}
