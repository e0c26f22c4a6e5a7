/*
 * Reads attributes from the field behind an enum value. It returns the Description text, or the
 * field name when there is none, and reports whether the value carries ObsoleteAttribute.
 */
using System;
using System.Reflection;

namespace Evmeto.AutomationPortal.Core.Internal
{
    public static class EnumExtensions
    {
        public static string GetEnumDescription(this Enum value)
        {
            var fieldInfo = value.GetType().GetField(value.ToString());
            var attribute = fieldInfo.GetCustomAttribute<System.ComponentModel.DescriptionAttribute>();
            return attribute?.Description ?? fieldInfo.Name;     
        }

        public static bool IsObsolete(this Enum value)
        {
            return value.GetType().GetField(value.ToString()).GetCustomAttribute<ObsoleteAttribute>() != null;
        }
    }
}
