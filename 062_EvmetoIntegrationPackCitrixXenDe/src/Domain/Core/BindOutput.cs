/*
 * Static entry points for declaring cmdlet result properties as activity outputs. Each method
 * creates a new BindingBuilder and records the property name and the .NET type the output is
 * published as. It returns an IOutputBindingBuilder whose To call supplies the display name and
 * builds the OutputBinding.
 */
using System;
using System.Collections;

namespace Evmeto.IntegrationPack.Citrix.XenDesktop.Domain.Core
{
    public static class BindOutput
    {
        public static IOutputBindingBuilder StringProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof (string));
        }

        /// <summary>
        /// Typed as the non-generic IEnumerable, so any collection of values fits this output.
        /// </summary>
        public static IOutputBindingBuilder EnumerableProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof (IEnumerable));
        }

        /// <summary>
        /// Typed as the non-generic IDictionary, so key and value types are not fixed.
        /// </summary>
        public static IOutputBindingBuilder DictionaryProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof(IDictionary));
        }

        public static IOutputBindingBuilder DateTimeProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof (DateTime));
        }

        public static IOutputBindingBuilder IntegerProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof (int));
        }

        public static IOutputBindingBuilder IntegerArrayProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof (int[]));
        }

        public static IOutputBindingBuilder UnsignedIntegerProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof (uint));
        }

        public static IOutputBindingBuilder LongProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof(long));
        }

        public static IOutputBindingBuilder UnsignedLongProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof(ulong));
        }

        public static IOutputBindingBuilder BoolProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof(bool));
        }
        /// <summary>
        /// Records no type, so the resulting OutputBinding has a null PropertyType, because a new
        /// builder's type field starts as null.
        /// </summary>
        public static IOutputBindingBuilder OutputProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name);
        }

        public static IOutputBindingBuilder TimeSpanProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof (TimeSpan));
        }
    }
}
