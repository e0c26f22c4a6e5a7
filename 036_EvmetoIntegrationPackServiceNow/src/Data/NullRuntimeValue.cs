/*
 * A runtime value that holds nothing: every typed accessor returns that type's default, so callers
 * get false, zero, '\0', DateTime.MinValue or a null string instead of an exception. The private
 * constructor limits it to the single Instance.
 */
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Data
{
    public class NullRuntimeValue : IRuntimeValue
    {
        public static readonly NullRuntimeValue Instance = new NullRuntimeValue();

        private NullRuntimeValue()
        {}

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
        /// Value types come back boxed at their default, for example a boxed 0 for typeof(int);
        /// reference types, including string, give null, which agrees with As&lt;T&gt;.
        /// </summary>
        public object As(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }

        /// <summary>
        /// Every typed method above routes here; for example, AsDateTime returns DateTime.MinValue
        /// and AsString returns null.
        /// </summary>
        public T As<T>()
        {
            return default(T);
        }
    }
}
