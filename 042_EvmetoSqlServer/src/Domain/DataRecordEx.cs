/*
 * Turns the current row of a data reader into PowerShell objects. ListProperties makes one note
 * property per field, and ToPsObject gathers them into a PSObject. Values are read while the
 * properties are listed, so the result stays usable after the reader moves to the next row.
 */
namespace Evmeto.SqlServer.Domain;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management.Automation;


public static class DataRecordEx
{
    public static IEnumerable<PSNoteProperty> ListProperties(this IDataRecord dataRecord)
    {
        var Result = new List<PSNoteProperty>();
        // Name matching ignores case, so "ID" and "Id" count as repeats. For fields "Id", "Name"
        // and "id", the third becomes "id_2".
        var Names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        for (var i = 0; i < dataRecord.FieldCount; i++)
        {
            var Name = dataRecord.GetName(i);

            // A repeated column name, as in a join, gets its field index appended.
            if (!Names.Add(Name))
            {
                Names.Add(Name = $"{Name}_{i}");
            }

            try
            {
                var InnerValue = dataRecord.GetValue(i);

                // SQL NULL comes back as DBNull and is stored as a plain null property value.
                if (InnerValue == DBNull.Value)
                {
                    InnerValue = null;
                }

                var Property = new PSNoteProperty(Name, InnerValue);
                Result.Add(Property);
            }
            catch (Exception)
            {
                // When reading the value throws, the field still gets a property. Value types get
                // their default, such as 0 or false, and reference types get null.
                var InnerType = dataRecord.GetFieldType(i);
                object InnerNameProperty = InnerType.IsValueType ? Activator.CreateInstance(InnerType) : null;
                var Property = new PSNoteProperty(Name, InnerNameProperty);

                Result.Add(Property);
            }
        }

        return Result;
    }

    public static PSObject ToPsObject(this IDataRecord dataRecord)
    {
        var Result = new PSObject();

        // Properties are sorted by column name, not by column order.
        var SortedProperties = ListProperties(dataRecord).OrderBy(x => x.Name);

        foreach (var item in SortedProperties)
        {
            Result.Properties.Add(item);
        }

        return Result;
    }
}
