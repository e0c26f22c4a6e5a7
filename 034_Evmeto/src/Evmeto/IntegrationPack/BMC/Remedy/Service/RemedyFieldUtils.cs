using Evmeto.IntegrationPack.BMC.Remedy.Interface;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.BMC.Remedy.Service
{
    /// <summary>
    /// Utilities for creating Remedy fields
    /// </summary>
    public partial class RemedyFieldUtils
    {
        /// <summary>
        /// Compared with enumLimits.listStyle to choose which member of the enum limits union is
        /// read. Any other style leaves FieldLimit unset.
        /// </summary>
        private const uint EnumStyleRegular = 1;
        private const uint EnumStyleCustom = 2;

        private InteropUtils _interopUtils;

        /// <summary>
        /// Private constructor, so instances only come from Create.
        /// </summary>
        private RemedyFieldUtils(InteropUtils interopUtils)
        {
            _interopUtils = interopUtils;
        }

        /// <summary>
        /// Create a new RemedyFieldUtils
        /// </summary>
        /// <param name="interopUtils">InteropUtils instance</param>
        /// <returns>A RemedyFieldUtils instance</returns>
        public static RemedyFieldUtils Create(InteropUtils interopUtils)
        {
            return new RemedyFieldUtils(interopUtils);
        }

        /// <summary>
        /// Create a field from Remedy native C++ objects
        /// </summary>
        /// <param name="fieldName">C string for field name</param>
        /// <param name="fieldId">Native field ID</param>
        /// <param name="fieldDataType">Native field data type</param>
        /// <param name="fieldOption">Native field option</param>
        /// <param name="defaultValue">Native default value</param>
        /// <param name="fieldLimits">Native field limits</param>
        /// <returns></returns>
        public unsafe RemedyField CreateRemedyField(sbyte* fieldName, uint fieldId, uint fieldDataType, uint fieldOption, ARValueStruct* defaultValue, ARFieldLimitStruct* fieldLimits)
        {
            // The name is decoded with the encoding chosen for _interopUtils. A null fieldName
            // gives a null name.
            var remedyField = new RemedyField(fieldId, _interopUtils.NativeToManagedString(fieldName));

            // Required and DisplayOnly are true only when the option equals the constant exactly.
            // Any other option value leaves both false.
            remedyField.Required = fieldOption == RemedyFieldOptions.AR_FIELD_REQUIRED;
            remedyField.DisplayOnly = fieldOption == RemedyFieldOptions.AR_FIELD_DISPLAY;

            // The cast does not validate the value. A number with no RemedyDataType member passes
            // through unchanged.
            remedyField.DataType = (RemedyDataType)fieldDataType;            
            // The default value is converted with the same InteropUtils, so its strings use the
            // same encoding as the name.
            remedyField.DefaultValue = RemedyValueUtils.Create(_interopUtils).RemedyValueFromARValueStruct(defaultValue);

            // fieldLimits is dereferenced only for enum fields. For every other type its value is
            // never read.
            if (remedyField.DataType == RemedyDataType.RD_ENUM)
            {
                // listStyle says which union member holds valid data. Reading the other member
                // would interpret the same bytes as a different structure.
                uint fieldLimitsType = (*fieldLimits).u.enumLimits.listStyle;

                if (fieldLimitsType == EnumStyleRegular)
                {
                    AddRegularEnumFieldLimits(remedyField, &((*fieldLimits).u.enumLimits.u.regularList));
                }
                else if (fieldLimitsType == EnumStyleCustom)
                {
                    AddCustomEnumFieldLimits(remedyField, &((*fieldLimits).u.enumLimits.u.customList));
                }
            }

            return remedyField;
        }

        /// <summary>
        /// Add limits to existing field
        /// </summary>
        /// <param name="field">Field</param>
        /// <param name="fieldLimits">Limits struct</param>
        /// <param name="fieldDataType">Field data type</param>
        public unsafe void AddFieldLimits(RemedyField field, RemedyDataType fieldDataType, ARFieldLimitStruct* fieldLimits)
        {
            // The data type comes from the caller rather than the field. For non-enum types the
            // method does nothing.
            if (fieldDataType == RemedyDataType.RD_ENUM)
            {
                uint fieldLimitsType = (*fieldLimits).u.enumLimits.listStyle;

                if (fieldLimitsType == EnumStyleRegular)
                {
                    AddRegularEnumFieldLimits(field, &((*fieldLimits).u.enumLimits.u.regularList));
                }
                else if (fieldLimitsType == EnumStyleCustom)
                {
                    AddCustomEnumFieldLimits(field, &((*fieldLimits).u.enumLimits.u.customList));
                }
            }
        }

        /// <summary>
        /// Add regular enum field limits
        /// </summary>
        /// <param name="field">Field</param>
        /// <param name="regularLimits">Regular enum field limits structure</param>
        private unsafe void AddRegularEnumFieldLimits(RemedyField field, ARNameList* regularLimits)
        {
            // Zero items still produce an empty EnumFieldLimit, which replaces any limit the field
            // had before.
            int nameListSize = (int)(*regularLimits).numItems;
            List<string> enumFieldLimits = new List<string>(nameListSize);

            if (nameListSize > 0)
            {
                sbyte* namePointer = (sbyte*)(*regularLimits).nameList;

                // Names are stored inline as fixed slots of AR_MAX_NAME_SIZE + 1 bytes (the name
                // plus its terminator), not as pointers. Item i therefore starts i *
                // (AR_MAX_NAME_SIZE + 1) bytes after nameList, and the step has to match the
                // native layout.
                for (int i = 0; i < nameListSize; ++i, namePointer += Constants.AR_MAX_NAME_SIZE + 1)
                {
                    enumFieldLimits.Add(_interopUtils.NativeToManagedString(namePointer));
                }
            }

            // This overwrites any existing FieldLimit on the field.
            field.FieldLimit = new EnumFieldLimit(enumFieldLimits);
        }
    }
}
