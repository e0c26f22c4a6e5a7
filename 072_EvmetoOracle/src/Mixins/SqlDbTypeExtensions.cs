/*
 * Translates OracleDbType values into the capability flags and type mappings used elsewhere in the
 * module. Each method is a single switch over the enum with no shared state. The flag methods
 * (supported, searchable, size required) return false for any type they don't list. ToClrType
 * falls back to object, while ToDbType throws for unlisted types. The lists differ from method to
 * method, so a type can be supported but not searchable, or have a CLR type but no DbType.
 */
using System;
using System.Data;
using Oracle.ManagedDataAccess.Client;


namespace Evmeto.Oracle.Mixins
{
    /// <summary>
    /// Extensions to the OracleDbType object
    /// </summary>
    public static class SqlDbTypeExtensions
    {
        /// <summary>
        /// Determines whether the specified OracleDbType is supported.
        /// </summary>
        /// <param name="dbType">The OracleDbType.</param>
        /// <returns>
        ///   <c>true</c> if the specified OracleDbType is supported; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSupported(this OracleDbType dbType)
        {
            // Includes LOB, raw and RefCursor types but not Boolean, BFile or XmlType, so those
            // three return false here.
            switch (dbType)
            {
                case OracleDbType.TimeStampLTZ:
                case OracleDbType.TimeStampTZ:
                case OracleDbType.IntervalDS:
                case OracleDbType.IntervalYM:
                case OracleDbType.Byte:
                case OracleDbType.Blob:
                case OracleDbType.Clob:
                case OracleDbType.Decimal:
                case OracleDbType.Double:
                case OracleDbType.Date:
                case OracleDbType.Single:
                case OracleDbType.Int16:
                case OracleDbType.Int32:
                case OracleDbType.Int64:
                case OracleDbType.Long:
                case OracleDbType.LongRaw:
                case OracleDbType.NChar:
                case OracleDbType.NClob:
                case OracleDbType.NVarchar2:
                case OracleDbType.Raw:
                case OracleDbType.RefCursor:
                case OracleDbType.Varchar2:
                case OracleDbType.TimeStamp:
                case OracleDbType.Char:
                case OracleDbType.BinaryDouble:
                case OracleDbType.BinaryFloat:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines whether the specified OracleDbType is searchable.
        /// </summary>
        /// <param name="dbType">The OracleDbType.</param>
        /// <returns>
        ///   <c>true</c> if the specified OracleDbType is searchable; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSearchable(this OracleDbType dbType)
        {
            // Includes Boolean and NClob but leaves out Clob, Blob, Long, Raw, LongRaw and
            // RefCursor. Searchable is therefore not a subset of supported: Boolean is searchable
            // here yet not supported above.
            switch (dbType)
            {
                case OracleDbType.Byte:
                case OracleDbType.Decimal:
                case OracleDbType.Double:
                case OracleDbType.Date:
                case OracleDbType.Single:
                case OracleDbType.Int16:
                case OracleDbType.Int32:
                case OracleDbType.Int64:
                case OracleDbType.IntervalDS:
                case OracleDbType.IntervalYM:
                case OracleDbType.NChar:
                case OracleDbType.NClob:
                case OracleDbType.NVarchar2:
                case OracleDbType.Varchar2:
                case OracleDbType.TimeStamp:
                case OracleDbType.TimeStampLTZ:
                case OracleDbType.TimeStampTZ:
                case OracleDbType.Char:
                case OracleDbType.BinaryDouble:
                case OracleDbType.BinaryFloat:
                case OracleDbType.Boolean:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determine if full column size parameter is required for creating table action.
        /// </summary>
        /// <param name="dbType">The OracleDbType.</param>
        /// <returns>
        ///  <c>true</c> if the specified OracleDbType is requred; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSizeParameterRequired(this OracleDbType dbType)
        {
            // Lists the character, raw and LOB types; numeric, date and interval types return
            // false.
            switch (dbType)
            {
                case OracleDbType.Char:
                case OracleDbType.NChar:
                case OracleDbType.NVarchar2:
                case OracleDbType.Raw:
                case OracleDbType.Varchar2:
                case OracleDbType.NClob:
                case OracleDbType.Blob:
                case OracleDbType.Clob:
                case OracleDbType.LongRaw:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Determines the equivalent CLR type
        /// </summary>
        /// <param name="dbType">The OracleDbType.</param>
        /// <returns>A CLR type</returns>
        public static Type ToClrType(this OracleDbType dbType)
        {
            switch (dbType)
            {
                // BFile, LongRaw, Raw and Blob all map to byte arrays, although BFile is absent
                // from the supported list.
                case OracleDbType.BFile:
                case OracleDbType.LongRaw:
                case OracleDbType.Raw:
                case OracleDbType.Blob:
                    return typeof(byte[]);
                case OracleDbType.Boolean:
                    return typeof(bool);
                case OracleDbType.Byte:
                    return typeof(byte);
                case OracleDbType.NChar:
                case OracleDbType.NVarchar2:
                case OracleDbType.Char:
                case OracleDbType.Clob:
                case OracleDbType.Long:
                case OracleDbType.NClob:
                case OracleDbType.XmlType:
                    return typeof(string);
                // Date, TimeStamp and TimeStampLTZ share DateTime, while TimeStampTZ alone maps to
                // DateTimeOffset to keep its offset.
                case OracleDbType.Date:
                case OracleDbType.TimeStamp:
                case OracleDbType.TimeStampLTZ:
                    return typeof(DateTime);
                case OracleDbType.TimeStampTZ:
                    return typeof(DateTimeOffset);
                // IntervalDS maps to TimeSpan, but IntervalYM maps to Int64, and ToDbType below
                // uses Int64 for it as well.
                case OracleDbType.IntervalDS:
                    return typeof(TimeSpan);
                case OracleDbType.IntervalYM:
                    return typeof(Int64);
                case OracleDbType.Double:
                case OracleDbType.BinaryDouble:
                    return typeof(double);
                case OracleDbType.Decimal:
                    return typeof(decimal);
                case OracleDbType.Int16:
                    return typeof(Int16);
                case OracleDbType.Int32:
                    return typeof(Int32);
                case OracleDbType.Int64:
                    return typeof(Int64);
                case OracleDbType.Single:
                case OracleDbType.BinaryFloat:
                    return typeof(float);
                // Covers RefCursor and any other unlisted value, so callers get object rather than
                // an exception.
                default:
                    return typeof(object);

            }
        }
        
        /// <summary>
        /// Converts the OracleDbType to the equivalent DbType
        /// </summary>
        /// <param name="value">The OracleDbType.</param>
        /// <returns>A DbType</returns>
        public static DbType ToDbType(this OracleDbType value)
        {
            // Only the listed types have a DbType. Blob, Clob, NClob, BFile, Boolean and RefCursor
            // fall through to the exception after the switch.
            switch (value)
            {
                case OracleDbType.Byte:
                    return DbType.Byte;
                case OracleDbType.Char:
                case OracleDbType.NChar:
                    return DbType.StringFixedLength;
                // Date maps to DbType.Date here, although ToClrType maps it to DateTime.
                case OracleDbType.Date:
                    return DbType.Date;
                case OracleDbType.Decimal:
                    return DbType.Decimal;
                case OracleDbType.Double:
                case OracleDbType.BinaryDouble:
                    return DbType.Double;
                case OracleDbType.Int16:
                    return DbType.Int16;
                case OracleDbType.Int32:
                    return DbType.Int32;
                case OracleDbType.Int64:
                    return DbType.Int64;
                case OracleDbType.IntervalDS:
                    return DbType.Time;
                case OracleDbType.IntervalYM:
                    return DbType.Int64;
                case OracleDbType.LongRaw:
                case OracleDbType.Raw:
                    return DbType.Binary;
                case OracleDbType.Single:
                case OracleDbType.BinaryFloat:
                    return DbType.Single;
                // TimeStampTZ maps to DbType.DateTime here, although ToClrType maps it to
                // DateTimeOffset.
                case OracleDbType.TimeStampTZ:
                case OracleDbType.TimeStampLTZ:
                case OracleDbType.TimeStamp:
                    return DbType.DateTime;
                case OracleDbType.Long:
                case OracleDbType.NVarchar2:
                case OracleDbType.Varchar2:
                case OracleDbType.XmlType:
                    return DbType.String;
            }
            // Reached for every type without a case above, for example Clob, which ToClrType maps
            // to string.
            throw new ArgumentException("Oracle data type is not supported");
        }
    }
}
