/*
 * Maps a System.Data.DbType to the CLR type its values are held in, pairing a provider type with a
 * type for value conversion.
 */
using System;
using System.Data;

namespace Evmeto.SqlServer.Domain
{
    public static class DbTypeEx
    {
        /// <summary>
        /// Several provider types share one CLR type: all four string kinds give string, Date,
        /// DateTime and DateTime2 give DateTime, and Currency, Decimal and VarNumeric give decimal.
        /// Any DbType not listed falls back to object rather than throwing.
        /// </summary>
        public static Type ToDataType( this DbType providerType )
        {
            switch ( providerType )
            {
                case DbType.AnsiString:
                case DbType.String:
                case DbType.AnsiStringFixedLength:
                case DbType.StringFixedLength:
                    return typeof(string);
                case DbType.Binary:
                    return typeof(byte[]);
                case DbType.Byte:
                    return typeof(byte);
                case DbType.Boolean:
                    return typeof(bool);
                case DbType.Date:
                case DbType.DateTime:
                case DbType.DateTime2:
                    return typeof(DateTime);
                case DbType.DateTimeOffset:
                    return typeof(DateTimeOffset);
                case DbType.Currency:
                case DbType.Decimal:
                case DbType.VarNumeric:
                    return typeof(decimal);
                case DbType.Double:
                    return typeof(double);
                case DbType.Guid:
                    return typeof(Guid);
                case DbType.Int16:
                    return typeof(short);
                case DbType.Int32:
                    return typeof(int);
                case DbType.Int64:
                    return typeof(long);
                case DbType.Object:
                    return typeof(object);
                case DbType.SByte:
                    return typeof(sbyte);
                case DbType.Single:
                    return typeof(float);
                case DbType.Time:
                    return typeof(TimeSpan);
                case DbType.UInt16:
                    return typeof(ushort);
                case DbType.UInt32:
                    return typeof(uint);
                case DbType.UInt64:
                    return typeof(ulong);
                // Xml is returned as text, not as an XML type.
                case DbType.Xml:
                    return typeof(string);
                default:
                    return typeof(object);
            }
        }
    }
}
