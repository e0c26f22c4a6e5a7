/*
 * Stands in for an Orchestrator runtime value that carries nothing, through one shared singleton.
 * Each typed As* method calls As<T>, which calls As(Type). Value types come back as their zero
 * value, and reference types such as strings, lists and SecureString come back as null.
 */
using System;
using System.Collections.Generic;
using System.Security;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain
{
    public class NullRuntimeValue : global::Microsoft.SystemCenter.Orchestrator.Integration.IRuntimeValue
    {
        /// <summary>
        /// The constructor is private, so this field is the only instance.
        /// </summary>
        public static readonly NullRuntimeValue Instance = new NullRuntimeValue();
        private NullRuntimeValue() { }

        public bool AsBoolean() { return this.As<bool>(); }
        public byte AsByte() { return this.As<byte>(); }
        public char AsChar() { return this.As<char>(); }
        public DateTime AsDateTime() { return this.As<DateTime>(); }
        public decimal AsDecimal() { return this.As<decimal>(); }
        public double AsDouble() { return this.As<double>(); }
        public short AsInt16() { return this.As<short>(); }
        public float AsSingle() { return this.As<float>(); }
        public int AsInt32() { return this.As<int>(); }
        public long AsInt64() { return this.As<long>(); }
        public sbyte AsSByte() { return this.As<sbyte>(); }
        public string AsString() { return this.As<string>(); }
        public ushort AsUInt16() { return this.As<ushort>(); }
        public uint AsUInt32() { return this.As<uint>(); }
        public ulong AsUInt64() { return this.As<ulong>(); }
        public IEnumerable<string> AsStringList() { return this.As<IEnumerable<string>>(); }
        public IEnumerable<int> AsIntegerList() { return this.As<IEnumerable<int>>(); }
        public bool AsSwitchParameter() { return AsBoolean(); }
        public SecureString AsSecureString() { return this.As<SecureString>(); }

        public object As(Type type)
        {
            // Activator.CreateInstance on a value type returns its boxed default, e.g. int gives
            // 0, bool gives false and DateTime gives DateTime.MinValue.
            return type.IsValueType ? Activator.CreateInstance(type) : (object)null;
        }

        public T As<T>()
        {
            // For a value type the boxed default unboxes to T; for a reference type both sides of
            // ?? are null, so the cast yields null.
            return (T)(As(typeof(T)) ?? (T)(object)null);
        }
    }
}
