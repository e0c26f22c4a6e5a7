/*
 * Maps each of the four known field options to the shared FieldType member of the same name. Any
 * other value, including an undefined integer cast to FieldOption, takes the default branch.
 */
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
                    return FieldType.Required;

                case FieldOption.Optional:
                    return FieldType.Optional;

                case FieldOption.System:
                    return FieldType.System;

                case FieldOption.DisplayOnly:
                    return FieldType.DisplayOnly;

                // Unknown options fall back to System, so an unrecognised field is never
                // offered as writable.
                default:
                    return FieldType.System;
            }
        }
    }
}
