namespace Evmeto.BMC.Helix.Itsm.Core.v10
{
    using Evmeto.BMC.Helix.Itsm.Core.Shared;

    public static class FieldOptionExtensions
    {
        public static FieldType ToFieldType(this FieldOption option)
        {
            switch (option)
            {
                case FieldOption.Required:
                    return FieldType.RequiredCore;

                case FieldOption.Optional:
                    return FieldType.OptionalCore;

                case FieldOption.System:
                    return FieldType.ReadOnlyCore;

                case FieldOption.DisplayOnly:
                    return FieldType.ReadOnly;

                // Unknown options fall back to read-only core, so an unrecognised field is never
                // offered as writable.
                default:
                    return FieldType.ReadOnlyCore;
            }
        }
    }
}
