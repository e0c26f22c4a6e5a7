namespace Evmeto.SqlServer.Domain
{
    using System;
    using System.Data;

    /// <summary>
    /// What can be done with a column or parameter of a SQL Server type, and the CLR type that
    /// holds its values.
    /// </summary>
    public static class SqlDbTypeEx
    {
        /// <summary>
        /// Row versions are set by the server; table-valued, user-defined and variant values cannot
        /// be written from a single value.
        /// </summary>
        public static bool IsWriteable(this SqlDbType type)
        {
            return type != SqlDbType.Timestamp && type != SqlDbType.Structured && type != SqlDbType.Udt && type != SqlDbType.Variant;
        }

        /// <summary>
        /// Large text, binary and XML values cannot be compared in a WHERE clause.
        /// </summary>
        public static bool IsSearchable(this SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.Image:
                case SqlDbType.Text:
                case SqlDbType.NText:
                case SqlDbType.Binary:
                case SqlDbType.VarBinary:
                case SqlDbType.Xml:
                    return false;
                default:
                    return type.IsWriteable();
            }
        }

        public static Type ToDataType(this SqlDbType type)
        {
            switch (type)
            {
                case SqlDbType.BigInt: return typeof(long);
                case SqlDbType.Int: return typeof(int);
                case SqlDbType.SmallInt: return typeof(short);
                case SqlDbType.TinyInt: return typeof(byte);
                case SqlDbType.Bit: return typeof(bool);
                case SqlDbType.Decimal:
                case SqlDbType.Money:
                case SqlDbType.SmallMoney: return typeof(decimal);
                case SqlDbType.Float: return typeof(double);
                case SqlDbType.Real: return typeof(float);
                case SqlDbType.Date:
                case SqlDbType.DateTime:
                case SqlDbType.DateTime2:
                case SqlDbType.SmallDateTime: return typeof(DateTime);
                case SqlDbType.DateTimeOffset: return typeof(DateTimeOffset);
                case SqlDbType.Time: return typeof(TimeSpan);
                case SqlDbType.UniqueIdentifier: return typeof(Guid);
                case SqlDbType.Binary:
                case SqlDbType.VarBinary:
                case SqlDbType.Image:
                case SqlDbType.Timestamp: return typeof(byte[]);
                case SqlDbType.Variant: return typeof(object);
                default: return typeof(string);
            }
        }
    }
}
