/*
 * Supplies one shared IRuntimeValue for an absent value. Every typed accessor returns its type's
 * default: numbers read as zero, bool as false, DateTime as DateTime.MinValue and string as null.
 */
using System;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.RunbookManagement.Domain
{
    public class NullRuntimeValue : IRuntimeValue
    {
        public bool        AsBoolean()  => As<bool>();
        public byte        AsByte()     => As<byte>();
        public char        AsChar()     => As<char>();
        public DateTime    AsDateTime() => As<DateTime>();
        public decimal     AsDecimal()  => As<decimal>();
        public double      AsDouble()   => As<double>();
        public short       AsInt16()    => As<short>();
        public float       AsSingle()   => As<float>();
        public int         AsInt32()    => As<int>();
        public long        AsInt64()    => As<long>();
        public sbyte       AsSByte()    => As<sbyte>();
        public string      AsString()   => As<string>();
        public ushort      AsUInt16()   => As<ushort>();
        public uint        AsUInt32()   => As<uint>();
        public ulong       AsUInt64()   => As<ulong>();

        /// <summary>
        /// Matches As&lt;T&gt; for a Type known only at run time. For example, typeof(int) gives a
        /// boxed 0 and a reference type gives null.
        /// </summary>
        public object As(Type type)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        public T As<T>()
        {
            return default(T);
        }

        #region Singleton Pattern

        public static readonly NullRuntimeValue Instance = new NullRuntimeValue();

        /// <summary>
        /// The constructor is private, so Instance is the only object of this class.
        /// </summary>
        NullRuntimeValue() { }

        #endregion Singleton Pattern
    }
}
