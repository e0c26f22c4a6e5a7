/*
 * Describes how a named property of a given type is exposed as an output, with a display name and
 * a serialization mode.
 */
using System;

namespace Evmeto.Common.PowerShellFramework.Bind
{
    public class OutputBinding
    {
        public OutputBinding(string propertyName, Type propertyType, OutputSerializeType serializeType, string displayName)
        {
            PropertyName = propertyName;
            PropertyType = propertyType;
            DisplayName = displayName;
            SerializeType = serializeType;
        }

        /// <summary>
        /// Without a mode argument, the serialization type is None.
        /// </summary>
        public OutputBinding(string propertyName, Type propertyType, string displayName)
        {
            PropertyName = propertyName;
            PropertyType = propertyType;
            DisplayName = displayName;
            SerializeType = OutputSerializeType.None;
        }

        /// <summary>
        /// The shortest form reuses the property name as the display name. So
        /// OutputBinding("Count", typeof(int)) has DisplayName "Count" and SerializeType None.
        /// </summary>
        public OutputBinding(string propertyName, Type propertyType)
        {
            PropertyName = propertyName;
            PropertyType = propertyType;
            DisplayName = propertyName;
            SerializeType = OutputSerializeType.None;
        }

        public string PropertyName { get; set; }
        public Type PropertyType { get; set; }
        public string DisplayName { get; set; }
        public OutputSerializeType SerializeType { get; set; }
    }
}
