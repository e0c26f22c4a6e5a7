/*
 * Describes stored procedure parameters read from a data reader. ProcedureInfo.Load turns each
 * record into a ParameterInfo. ParameterInfoParser maps the Oracle data type name to a CLR type
 * and the direction text to a ParameterDirection, and a failed lookup stops the load with an
 * exception. HasParameter then answers case-insensitive name queries against the loaded list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Evmeto.Oracle.Mixins;
using Oracle.ManagedDataAccess.Client;

namespace Evmeto.Oracle.Domain
{
    public class ParameterInfoParser
    {
        /// <summary>
        /// Keys match case-insensitively but otherwise exactly, so "number" maps to decimal while
        /// "NUMBER(10)" or "TIMESTAMP(6)" finds no entry. The interval types map to long and
        /// TimeSpan, the kinds OracleConvert accepts for those provider types.
        /// </summary>
        private static readonly Dictionary<string, Type> DataTypeDictionary =
            new Dictionary<string, Type>(StringComparer.InvariantCultureIgnoreCase)
            {
                {"BFILE", typeof (byte[])},
                {"BINARY_DOUBLE", typeof (decimal)},
                {"BINARY_FLOAT", typeof (decimal)},
                {"BINARY_INTEGER", typeof (decimal)},
                {"BLOB", typeof (byte[])},
                {"BOOLEAN", typeof (bool)},
                {"CHAR", typeof (string)},
                {"CLOB", typeof (string)},
                {"DATE", typeof (DateTime)},
                {"FLOAT", typeof (decimal)},
                {"INTERVAL DAY TO SECOND", typeof (TimeSpan)},
                {"INTERVAL YEAR TO MONTH", typeof (long)},
                {"LONG", typeof (string)},
                {"LONG RAW", typeof (byte[])},
                {"NCHAR", typeof (string)},
                {"NCLOB", typeof (string)},
                {"NUMBER", typeof (decimal)},
                {"NVARCHAR2", typeof (string)},
                {"PLS_INTEGER", typeof (decimal)},
                {"RAW", typeof (byte[])},
                {"REF", typeof (string)},
                {"ROWID", typeof (string)},
                {"TIMESTAMP", typeof (DateTime)},
                {"TIMESTAMP WITH LOCAL TIME ZONE", typeof (DateTime)},
                {"TIMESTAMP WITH TIME ZONE", typeof (DateTime)},
                {"UROWID", typeof (string)},
                {"VARCHAR2", typeof (string)},
                {"XMLType", typeof (string)},
            };

        /// <summary>
        /// Has no entries for BOOLEAN, REF, ROWID and UROWID, which DataTypeDictionary does map, so
        /// TryParseProviderType returns false for those names.
        /// </summary>
        private static readonly Dictionary<string, OracleDbType> ProviderTypeDictionary =
            new Dictionary<string, OracleDbType>(StringComparer.InvariantCultureIgnoreCase)
            {
                {"BFILE", OracleDbType.BFile},
                {"BINARY_DOUBLE", OracleDbType.BinaryDouble},
                {"BINARY_FLOAT", OracleDbType.BinaryFloat},
                {"BINARY_INTEGER", OracleDbType.Int64},
                {"BLOB", OracleDbType.Blob},
                {"CHAR", OracleDbType.Char},
                {"CLOB", OracleDbType.Clob},
                {"DATE", OracleDbType.Date},
                {"FLOAT", OracleDbType.Single},
                {"INTERVAL DAY TO SECOND", OracleDbType.IntervalDS},
                {"INTERVAL YEAR TO MONTH", OracleDbType.IntervalYM},
                {"LONG", OracleDbType.Long},
                {"LONG RAW", OracleDbType.LongRaw},
                {"NCHAR", OracleDbType.NChar},
                {"NCLOB", OracleDbType.NClob},
                {"NUMBER", OracleDbType.Decimal},
                {"NVARCHAR2", OracleDbType.NVarchar2},
                {"PLS_INTEGER", OracleDbType.Decimal},
                {"RAW", OracleDbType.Raw},
                {"TIMESTAMP", OracleDbType.TimeStamp},
                {"TIMESTAMP WITH LOCAL TIME ZONE", OracleDbType.TimeStampLTZ},
                {"TIMESTAMP WITH TIME ZONE", OracleDbType.TimeStampTZ},
                {"VARCHAR2", OracleDbType.Varchar2},
                {"XMLType", OracleDbType.XmlType},
            };

        /// <summary>
        /// Only IN, OUT and IN/OUT, in any letter case, are recognised; a form such as "IN OUT"
        /// fails the lookup.
        /// </summary>
        private static readonly Dictionary<string, ParameterDirection> ParameterDirectionDictionary = new Dictionary<string, ParameterDirection>(StringComparer.InvariantCultureIgnoreCase)
        {
            {"IN", ParameterDirection.Input},
            {"OUT", ParameterDirection.Output},
            {"IN/OUT", ParameterDirection.InputOutput},
        };

        /// <summary>
        /// A null value makes TryGetValue throw ArgumentNullException rather than return false; the
        /// same holds for the other dictionary lookups.
        /// </summary>
        public static bool TryParseDataType(string value, out Type result)
        {
            return DataTypeDictionary.TryGetValue(value, out result);
        }

        public static bool TryParseProviderType(string value, out OracleDbType result)
        {
            return ProviderTypeDictionary.TryGetValue(value, out result);
        }

        /// <summary>
        /// Always returns true. The result is true only for "YES" in any case, so "Y" or "NO" give
        /// false. A null value throws NullReferenceException.
        /// </summary>
        public static bool TryParsePipelined(string value, out bool result)
        {
            result = value.Equals("YES", StringComparison.OrdinalIgnoreCase);
            return true;
        }

        public static bool ParseIsPipelined(string value)
        {
            return value.Equals("YES", StringComparison.OrdinalIgnoreCase);
        }

        public static bool TryParseParameterDirection(string value, out ParameterDirection result)
        {
            return ParameterDirectionDictionary.TryGetValue(value, out result);
        }
    }

    /// <summary>
    /// Holds one parameter's name, CLR type, provider type and direction; each property keeps its
    /// default until set.
    /// </summary>
    public class ParameterInfo
    {
        public ParameterInfo(string name)
        {
            ParameterName = name;
        }

        public ParameterInfo()
        {
        }

        public string ParameterName { get; set; }

        public Type DataType { get; set; }

        public OracleDbType ProviderType { get; set; }

        public ParameterDirection Direction { get; set; }
    }

    public class ProcedureInfo
    {
        /// <summary>
        /// Created with the instance and never null. Load appends to it, so loading twice lists
        /// every parameter twice.
        /// </summary>
        public virtual List<ParameterInfo> Parameters { get; } = new List<ParameterInfo>();

        public ProcedureInfo(string name)
        {
            ProcedureName = name;
        }

        public string ProcedureName { get; set; }

        public bool IsPipelined { get; set; }

        /// <summary>
        /// Enumerating the reader yields DbDataRecord objects, and each becomes a parameter in
        /// reader order. If a record fails to parse, parameters added before it stay in the list.
        /// </summary>
        public void Load(DbDataReader reader)
        {
            foreach (DbDataRecord record in reader)
            {
                var procedureParameter = ToParameterInfo(record);
                Parameters.Add(procedureParameter);
            }
        }

        /// <summary>
        /// Expects the name, data type name and direction as strings in columns 0, 1 and 2; a
        /// DBNull in any of them makes GetString throw. A failed lookup of either the type or the
        /// direction throws the exception built by InvalidParameterDataTypeException for the
        /// parameter name.
        /// </summary>
        private static ParameterInfo ToParameterInfo(DbDataRecord dataRecord)
        {
            var name = dataRecord.GetString(0);
            var result = new ParameterInfo(name);

            Type dataType;

            if (!ParameterInfoParser.TryParseDataType(dataRecord.GetString(1), out dataType))
                throw ExceptionFactory.InvalidParameterDataTypeException(name);

            ParameterDirection direction;

            if (!ParameterInfoParser.TryParseParameterDirection(dataRecord.GetString(2), out direction))
                throw ExceptionFactory.InvalidParameterDataTypeException(name);

            result.DataType = dataType;
            result.Direction = direction;

            return result;
        }
    }

    public static class ProcedureInfoExtensions
    {
        public static bool HasParameter(this ProcedureInfo procedureInfo, string parameterName)
        {
            // Compares names ignoring case with invariant culture, so "p_id" finds "P_ID".
            // Reaching a loaded parameter whose name is null throws NullReferenceException.
            return procedureInfo.Parameters.Any(x => x.ParameterName.Equals(parameterName, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
