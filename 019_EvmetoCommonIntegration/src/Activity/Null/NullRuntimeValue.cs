/*
 * An IRuntimeValue that never holds a value: each accessor returns the default of the requested
 * type. Every typed accessor goes through the generic As<T>, and As(Type) uses the GetDefault
 * extension for types known only at run time. A single shared Instance exists, and the indexer of
 * NullInputCollection returns it for any name.
 */
using Evmeto.Common.Extensions;
using Microsoft.SystemCenter.Orchestrator.Integration;
using System;

namespace Evmeto.Common.Integration.Activity.Null
{
    public class NullRuntimeValue : IRuntimeValue
    {
        private NullRuntimeValue()
        {
        }

        public static readonly NullRuntimeValue Instance = new NullRuntimeValue();


        /// <summary>
        /// Each typed accessor returns default(T) through As&lt;T&gt;: false for Boolean, zero for
        /// the numeric types, the zero char for Char, DateTime.MinValue for DateTime and null for
        /// String.
        /// </summary>
        public bool AsBoolean()
        {
            return As<Boolean>();
        }

        public byte AsByte()
        {
            return As<Byte>();
        }

        public char AsChar()
        {
            return As<Char>();
        }

        public DateTime AsDateTime()
        {
            return As<DateTime>();
        }

        public decimal AsDecimal()
        {
            return As<Decimal>();
        }

        public Double AsDouble()
        {
            return As<Double>();
        }

        public Int16 AsInt16()
        {
            return As<Int16>();
        }

        public Single AsSingle()
        {
            return As<Single>();
        }

        public Int32 AsInt32()
        {
            return As<Int32>();
        }

        public Int64 AsInt64()
        {
            return As<Int64>();
        }

        public SByte AsSByte()
        {
            return As<SByte>();
        }

        public String AsString()
        {
            return As<String>();
        }

        public UInt16 AsUInt16()
        {
            return As<UInt16>();
        }

        public UInt32 AsUInt32()
        {
            return As<UInt32>();
        }

        public UInt64 AsUInt64()
        {
            return As<UInt64>();
        }

        /// <summary>
        /// The type is only known at run time here, so the default comes from the GetDefault
        /// extension in Evmeto.Common.Extensions rather than from default(T).
        /// </summary>
        public Object As(Type type)
        {
            return type.GetDefault();
        }

        /// <summary>
        /// Never fails and never converts; it yields the same default whatever the caller asks for.
        /// </summary>
        public T As<T>()
        {
            return default(T);
        }
    }
}
