/*
 * Represents an absent value. Each typed conversion delegates to As<T>, which returns default(T):
 * numbers give 0, AsBoolean gives false, AsDateTime gives DateTime.MinValue and AsString gives
 * null. The private constructor makes Instance the only object; InputCollection,
 * NullInputCollection and the extension methods return it for missing or null values.
 */
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Common.Data
{
    /// <summary>
    /// Represents a non-entity state.
    /// </summary>
    public class NullRuntimeValue : IRuntimeValue
    {
        public static readonly NullRuntimeValue Instance = new NullRuntimeValue();

        private NullRuntimeValue()
        {
        }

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
            // default(string) is null, so callers get null here rather than an empty string.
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
        /// Mirrors As&lt;T&gt; for a runtime Type: Activator.CreateInstance gives a value type its
        /// zero value, for example 0 for typeof(int), and a reference type yields null.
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
