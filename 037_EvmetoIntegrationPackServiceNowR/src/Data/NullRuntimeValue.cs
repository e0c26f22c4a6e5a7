/*
 * A runtime value with no content. Every conversion returns the default of the target type, so
 * AsString gives null, AsInt32 gives 0, AsBoolean gives false and AsDateTime gives
 * DateTime.MinValue. The private constructor makes Instance the only object of this class, and
 * NullInputCollection returns it for every name.
 */
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.ServiceNow.Rest.Data
{
    public class NullRuntimeValue : IRuntimeValue
    {
        public static readonly NullRuntimeValue Instance = new NullRuntimeValue();

        private NullRuntimeValue() { }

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
            return As<Int16>();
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

        public object As(Type type)
        {
            // The Type overload matches As<T>. Value types get a new default instance, such as 0
            // for typeof(int), and reference types get null.
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        public T As<T>()
        {
            return default(T);
        }
    }
}
