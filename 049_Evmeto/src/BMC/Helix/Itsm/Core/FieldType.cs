namespace Evmeto.BMC.Helix.Itsm.Core
{
    // These integer values are really what's important here, so they're set explicitly here
    public enum FieldType
    {
        /// <summary>
        /// Lower values sort first when resolving duplicate names and labels.
        /// </summary>
        Required = 1,
        Optional = 2,
        System = 3,
        DisplayOnly = 4
    }
}
