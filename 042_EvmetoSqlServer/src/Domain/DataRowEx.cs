/*
 * Reads typed values from a DataRow column, converting through Convert.ChangeType when the stored
 * value is IConvertible.
 */
namespace Evmeto.SqlServer.Domain;

using System;
using System.Data;


public static class DataRowEx
{
    public static T GetValue<T>(this DataRow dataRow, string columnName)
    {
        var TargetType = typeof(T);

        // Nullable targets convert to their underlying type. Asking for int? on a stored long 5
        // runs ChangeType to int, and the result is then cast to int?.
        var UnderlyingType = Nullable.GetUnderlyingType(TargetType);

        if (UnderlyingType is not null)
        {
            TargetType = UnderlyingType;
        }

        var Value = dataRow[columnName];

        if (Value is IConvertible)
        {
            return (T)Convert.ChangeType(Value, TargetType);
        }

        return (T)Value;
    }

    public static T GetValueOrDefault<T>(this DataRow dataRow, string columnName)
    {
        // Checking IsNull first returns default(T) for a NULL column, so DBNull never reaches the
        // conversion.
        if (dataRow.IsNull(columnName))
        { 
            return default;
        }

        return dataRow.GetValue<T>(columnName);
    }
}
