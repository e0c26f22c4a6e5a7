/*
 * Chooses between showing fields by their names or their labels.
 */
namespace Evmeto.BMC.Helix.Itsm.Internal
{
    public enum OutputOptions
    {
        FieldName,
        FieldLabel,
    }
}
