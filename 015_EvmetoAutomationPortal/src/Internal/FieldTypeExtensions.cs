/*
 * Maps portal field types to the .NET types used for their values, and says which types may be
 * edited. Date and DateTime share DateTime, Time becomes TimeSpan, and table selections become
 * PowerShell objects. Any type not listed falls back to string.
 */
using System;
using System.Management.Automation;
using Evmeto.AutomationPortal.Core.Data;

namespace Evmeto.AutomationPortal.Internal
{
    public static class FieldTypeExtensions
    {
        public static Type GetDataType(this FieldType fieldType)
        {
            switch (fieldType)
            {
                case FieldType.DateTime:
                case FieldType.Date:
                    return typeof(DateTime);

                case FieldType.Time:
                    return typeof(TimeSpan);

                case FieldType.ListMultipleSelection:
                    return typeof(string[]);

                case FieldType.TableSingleSelection:
                    return typeof(PSObject);

                case FieldType.TableMultipleSelection:
                    return typeof(PSObject[]);

                case FieldType.CheckBox:
                    return typeof(bool);

                default:
                    return typeof(string);
            }
        }

        /// <summary>
        /// Only Hidden and TableDisplayOnly are fixed; every other value, listed or not, counts as
        /// mutable.
        /// </summary>
        public static bool IsMutable(this FieldType fieldType)
        {
            switch (fieldType)
            {
                case FieldType.Hidden:
                case FieldType.TableDisplayOnly:
                    return false;
            }

            return true;
        }
    }
}
