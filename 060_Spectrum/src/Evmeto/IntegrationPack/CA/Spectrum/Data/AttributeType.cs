/*
 * Fixed catalogue of attribute kinds, each with a name, a display label and a CLR type, which
 * Parse searches by any of these.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evmeto.IntegrationPack.CA.Spectrum.Data
{
    #region Types
    
    /// <summary>
    /// Empty classes that serve as DataType values, marking model ids, IP addresses and enums as
    /// distinct types. Inside this namespace the name Enum resolves to the class below, not
    /// System.Enum.
    /// </summary>
    public class ModelId
    {
    }

    public class IpAddress
    {
    }

    public class Enum
    {
    }
    #endregion

    public class AttributeType
    {
        /// <summary>
        /// Order matters because Parse returns the first match. For example, "String" gives
        /// CSC_TEXT_STRING, and "IpAddress" gives CSC_INTERNET_ADDRESS rather than CSC_IP_ADDR.
        /// </summary>
        static readonly List<AttributeType> FieldTypes = new List<AttributeType> {
            new AttributeType(name: "CSC_INTEGER", label: "Integer", visible: true, dataType: typeof(int)),
            new AttributeType(name: "CSC_TEXT_STRING", label: "Text String", visible: true, dataType: typeof(string)),
            new AttributeType(name: "CSC_MODEL_TYPE_ID", label: "Model Type Id", visible: true, dataType: typeof(string)),
            new AttributeType(name: "CSC_DATE_TIME", label: "Date/Time", visible: true, dataType: typeof(DateTime)),
            new AttributeType(name: "CSC_ENUM", label: "Enum", visible: true, dataType: typeof(Enum)),
            new AttributeType(name: "CSC_BOOLEAN", label: "Boolean", visible: true, dataType: typeof(bool)),
            new AttributeType(name: "CSC_INTERNET_ADDRESS", label: "Internet Address", visible: true, dataType: typeof(IpAddress)),
            new AttributeType(name: "CSC_ATTRIBUTE_ID", label: "Attribute Id", visible: true, dataType: typeof(string)),
            new AttributeType(name: "CSC_IP_ADDR", label: "IP Address", visible: true, dataType: typeof(IpAddress)),
            new AttributeType(name: "CSC_OCTET_STRING", label: "Octet String", visible: true, dataType: typeof(string)),
            new AttributeType(name: "CSC_MODEL_ID", label: "Model Id", visible: true, dataType: typeof(ModelId))
        };

        /// <summary>
        /// Parse returns this for any value that matches no catalogue entry, including null.
        /// </summary>
        public static AttributeType Unknown = new AttributeType(name: "Unknown", label: "Unknown", visible: false, dataType: typeof(string));

        public AttributeType(string name, string label, bool visible, Type dataType)
        {
            Name = name;
            Label = label;
            DataType = dataType;
        }

        public static AttributeType Parse(string value)
        {
            // Matching is case-sensitive against the name, label, full CLR type name or short type
            // name. For example, "CSC_INTEGER", "Integer", "System.Int32" and "Int32" all return
            // the integer entry. The shared instance is returned, so setting its properties
            // affects every caller.
            return FieldTypes.FirstOrDefault(x => x.Name == value || x.Label == value || x.DataType.FullName == value || x.DataType.Name == value) ?? Unknown;
        }

        public string Name { get; set; }

        public string Label { get; set; }

        public Type DataType { get; set; }

        #region Overrides of Object

        public override string ToString()
        {
            return Name;
        }

        #endregion
    }
}
