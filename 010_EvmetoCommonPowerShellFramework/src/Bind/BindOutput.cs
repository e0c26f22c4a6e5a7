/*
 * Static entry points for declaring output property bindings, the output-side counterpart of
 * BindInput. Each call creates a fresh BindingBuilder holding the property name, the CLR type and,
 * for collection and general object types, a serialization mode. It returns the builder as an
 * IOutputBindingBuilder whose To(displayName) builds the OutputBinding. Scalar, DateTime, TimeSpan
 * and int[] properties use the two-argument builder call and so keep the builder's default
 * serialization value. Lists, maps and the Property overloads choose Json unless a mode is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Evmeto.Common.PowerShellFramework.Bind
{
    public static class BindOutput
    {
        public static IOutputBindingBuilder StringProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof(string));
        }

        /// <summary>
        /// Defaults to Json; use the overload below to pick another OutputSerializeType. Example:
        /// StringListProperty("Names").To("Names") gives PropertyName "Names", type
        /// IEnumerable&lt;string&gt; and SerializeType Json.
        /// </summary>
        public static IOutputBindingBuilder StringListProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof (IEnumerable<string>), OutputSerializeType.Json);
        }

        public static IOutputBindingBuilder StringListProperty(string name, OutputSerializeType serialize)
        {
            return new BindingBuilder().OutputBinding(name, typeof(IEnumerable<string>), serialize);
        }

        public static IOutputBindingBuilder ListProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof (IEnumerable), OutputSerializeType.Json);
        }

        public static IOutputBindingBuilder MapProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof (IDictionary), OutputSerializeType.Json);
        }

        public static IOutputBindingBuilder DateTimeProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof(DateTime));
        }

        public static IOutputBindingBuilder TimeSpanProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof (TimeSpan));
        }

        public static IOutputBindingBuilder IntegerProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof(int));
        }

        public static IOutputBindingBuilder IntegerListProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof (IEnumerable<int>), OutputSerializeType.Json);
        }

        /// <summary>
        /// Unlike IntegerListProperty, the int[] variant sets no serialization mode, so the builder
        /// keeps its default value.
        /// </summary>
        public static IOutputBindingBuilder IntegerArrayProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof (int[]));
        }

        public static IOutputBindingBuilder UnsignedIntegerProperty(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof(uint));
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
        /// Typed as object with Json serialization. The overloads below allow a specific type and,
        /// in the last one, a specific mode.
        /// </summary>
        public static IOutputBindingBuilder Property(string name)
        {
            return new BindingBuilder().OutputBinding(name, typeof (object), OutputSerializeType.Json);
        }

        public static IOutputBindingBuilder Property(string name, Type type)
        {
            return new BindingBuilder().OutputBinding(name, type, OutputSerializeType.Json);
        }

        public static IOutputBindingBuilder Property(string name, Type type, OutputSerializeType serialize)
        {
            return new BindingBuilder().OutputBinding(name, type, serialize);
        }
    }
}
