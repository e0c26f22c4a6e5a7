/*
 * Provides one shared IRuntimeValue that carries no value. Every typed accessor returns its type's
 * default, so callers get 0, false, null or DateTime.MinValue instead of an error.
 * NullInputCollection returns this instance for any name, and the private constructor limits use
 * to Instance.
 */
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.BMC.Remedy.Data
{
    public class NullRuntimeValue : IRuntimeValue
    {
        private NullRuntimeValue()
        {
        }

        public static readonly NullRuntimeValue Instance = new NullRuntimeValue();

        public bool AsBoolean()
        {
            return As<bool>();
        }

        public byte AsByte()
        {
            return As<byte>();
        }

        public char AsChar()
        {
            return As<char>();
        }

        public DateTime AsDateTime()
        {
            return As<DateTime>();
        }

        public decimal AsDecimal()
        {
            return As<decimal>();
        }

        public double AsDouble()
        {
            return As<double>();
        }

        public short AsInt16()
        {
            return As<short>();
        }

        public float AsSingle()
        {
            return As<float>();
        }

        public int AsInt32()
        {
            return As<int>();
        }

        public long AsInt64()
        {
            return As<long>();
        }

        public sbyte AsSByte()
        {
            return As<sbyte>();
        }

        public string AsString()
        {
            return As<string>();
        }

        public ushort AsUInt16()
        {
            return As<ushort>();
        }

        public uint AsUInt32()
        {
            return As<uint>();
        }

        public ulong AsUInt64()
        {
            return As<ulong>();
        }

        /// <summary>
        /// Value types get a zero instance from Activator and reference types get null. For
        /// example, typeof(int) gives a boxed 0 and typeof(string) gives null. A Nullable type such
        /// as int? counts as a value type but still yields null, because boxing an empty Nullable
        /// gives null.
        /// </summary>
        public object As(Type type)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        public T As<T>()
        {
            return default(T);
        }
    }
}
