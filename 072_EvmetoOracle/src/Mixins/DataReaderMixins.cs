using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management.Automation;
using Oracle.ManagedDataAccess.Client;
using Oracle.ManagedDataAccess.Types;

namespace Evmeto.Oracle.Mixins
{
    /// <summary>
    /// Data reader mixins.
    /// </summary>
    public static class DataReaderMixins
    {
        /// <summary>
        /// Retrieves the properties.
        /// </summary>
        /// <param name="dataRecord">The data record.</param>
        /// <returns>IEnumerable&lt;System.Management.Automation.PSNoteProperty&gt;.</returns>
        public static IEnumerable<PSNoteProperty> ListProperties(this IDataRecord dataRecord)
        {
            // This is an iterator, so the fields are read only when it is enumerated, and the
            // record must still be positioned on the row at that point.
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (var i = 0; i < dataRecord.FieldCount; i++)
            {
                // A repeated column name, as in a join, gets its field index appended, as in
                // ReadObjects.
                var name = dataRecord.GetName(i);
                if (!names.Add(name))
                    names.Add(name = $"{name}_{i}");
                yield return new PSNoteProperty(name, dataRecord.GetValue(i));
            }
        }

        /// <summary>
        /// Converts to ps object.
        /// </summary>
        /// <param name="dataRecord">The data record.</param>
        /// <returns>psObject.</returns>
        public static PSObject ToPsObject(this IDataRecord dataRecord)
        {
            var psObject = new PSObject();

            var properties = ListProperties(dataRecord);
            // Properties are sorted by name, so the column order of the query is not kept.
            foreach (var property in properties.OrderBy(x => x.Name))
                psObject.Properties.Add(property);

            return psObject;
        }

        /// <summary>
        /// Gets the field names.
        /// </summary>
        /// <param name="dataReader">The data reader.</param>
        /// <returns>IEnumerable&lt;System.String&gt;.</returns>
        public static IList<string> GetNames(this OracleDataReader dataReader)
        {
            var names = new List<string>();

            for(int fieldNumber = 0; fieldNumber < dataReader.FieldCount; fieldNumber++)
            {
                var name = dataReader.GetName(fieldNumber);
                names.Add(name);
            }

            return names;
        }

        /// <summary>
        /// Gets the data types.
        /// </summary>
        /// <param name="dataReader">The data reader.</param>
        /// <returns>IEnumerable&lt;System.Object&gt;.</returns>
        public static IList<Type> GetProviderTypes(OracleDataReader dataReader)
        {
            var types = new List<Type>();

            for (int fieldNumber = 0; fieldNumber < dataReader.FieldCount; fieldNumber++)
            {
                // The provider-specific type is needed to tell TIMESTAMP WITH TIME ZONE and WITH
                // LOCAL TIME ZONE apart from other columns.
                var dataType = dataReader.GetProviderSpecificFieldType(fieldNumber);
                types.Add(dataType);
            }

            return types;
        }

        /// <summary>
        /// Reads the PowerShell objects.
        /// </summary>
        /// <param name="dataReader">The data reader.</param>
        /// <returns>IEnumerable&lt;PSObject&gt;.</returns>
        public static IEnumerable<PSObject> ReadObjects(this OracleDataReader dataReader)
        {
            // Names and types are read once, before the first row, and reused for every row.
            var names = GetNames(dataReader);
            var dataTypes = GetProviderTypes(dataReader);

            var objects = new List<PSObject>();
            // All rows are buffered into a list, so a large result is held in memory in full.
            while (dataReader.Read())
            {
                var pso = new PSObject();

                for (int fieldIndex = 0; fieldIndex < dataReader.FieldCount; fieldIndex++)
                {
                    object? value;

                    // NOTE: Oracle handles TIMESTAMPs differently to anything else.
                    var dataType = dataTypes[fieldIndex];
                    if (dataType == typeof(OracleTimeStampTZ))
                    {
                        var oracleDateTime = dataReader.GetOracleTimeStampTZ(fieldIndex);
                        value = Convert(oracleDateTime);
                    }
                    else if (dataType == typeof(OracleTimeStampLTZ))
                    {
                        var oracleDateTime = dataReader.GetOracleTimeStampLTZ(fieldIndex);
                        value = Convert(oracleDateTime);
                    }
                    else
                    {
                        value = dataReader.GetValue(fieldIndex);
                        // DBNull becomes null so the PowerShell property is $null.
                        if (value == DBNull.Value)
                            value = null;
                    }

                    var name = names[fieldIndex];
                    if (pso.Properties[name] != null)
                        name = $"{name}_{fieldIndex}";
                    var psProperty = new PSNoteProperty(name, value);
                    pso.Properties.Add(psProperty);
                }

                objects.Add(pso);
            }

            return objects;
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>System&#46;Object.</returns>
        private static object? Convert(OracleTimeStampTZ value)
        {
            // A null timestamp maps to null instead of throwing on the cast.
            if (value.IsNull)
                return null;

            var dateTime = (DateTime)value;
            var timeZoneOffset = value.GetTimeZoneOffset();

            // The zone offset stored with the value is kept, so for example 10:00 at +02:00 stays
            // 10:00+02:00.
            return new DateTimeOffset(dateTime, timeZoneOffset);
        }

        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>System&#46;Object.</returns>
        private static object? Convert(OracleTimeStampLTZ value)
        {
            if (value.IsNull)
                return null;

            var dateTime = (DateTime)value;
            // The value is marked Local before ToLocalTime, so the conversion leaves the clock
            // time unchanged and only the kind is fixed.
            dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Local);

            return dateTime.ToLocalTime();
        }
    }
}
