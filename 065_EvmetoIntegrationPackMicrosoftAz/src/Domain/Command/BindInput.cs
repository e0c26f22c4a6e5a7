using System;
using System.Collections.Generic;
using System.Security;


namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
  /// <summary>
  /// Shorthand factories that start a binding with its internal name and CLR type; the caller
  /// finishes it with To(displayName).
  /// </summary>
  public static class BindInput
  {
    /// <summary>
    /// Binds an input to be read as a boolean.
    /// </summary>
    public static IDirectInputBuilder BoolParameter(string name)
    {
      return new BindingBuilder().InputBinding(name, typeof(bool));
    }

    /// <summary>
    /// Binds an input to be read as a DateTime.
    /// </summary>
    public static IDirectInputBuilder DateTimeParameter(string name)
    {
      return new BindingBuilder().InputBinding(name, typeof(DateTime));
    }

    /// <summary>
    /// Binds an input to be read as a 32-bit integer.
    /// </summary>
    public static IDirectInputBuilder IntegerParameter(string name)
    {
      return new BindingBuilder().InputBinding(name, typeof(int));
    }

    /// <summary>
    /// Binds an input to be read as a collection of 32-bit integers.
    /// </summary>
    public static IDirectInputBuilder IntegerListParameter(string name)
    {
      return new BindingBuilder().InputBinding(name, typeof(IEnumerable<int>));
    }

    /// <summary>
    /// Binds an input to be read as a 64-bit integer.
    /// </summary>
    public static IDirectInputBuilder LongParameter(string name)
    {
      return new BindingBuilder().InputBinding(name, typeof(long));
    }
    /// <summary>
    /// Declares an input parameter to be a string.
    /// </summary>
    public static IDirectInputBuilder StringParameter(string name)
    {
      return new BindingBuilder().InputBinding(name, typeof(string));
    }
    /// <summary>
    /// Declares an input parameter to be a collection of strings.
    /// </summary>
    public static IDirectInputBuilder StringListParameter(string name)
    {
      return new BindingBuilder().InputBinding(name, typeof(IEnumerable<string>));
    }
    /// <summary>
    /// Declares an input parameter to be a secure string.
    /// </summary>
    public static IDirectInputBuilder SecureStringParameter(string name)
    {
      return new BindingBuilder().InputBinding(name, typeof(SecureString));
    }

    /// <summary>
    /// Indirect input: the name given here provides the target property name, which is resolved
    /// later rather than fixed at binding time.
    /// </summary>
    public static IIndirectInputBuilder IndirectStringParameter(string name)
    {
      return new BindingBuilder().IndirectInput(name, typeof(string));
    }
  }

  /// <summary>
  /// Factories for output bindings. Overloads without a serialization type leave the builder's
  /// default serialize type in place.
  /// </summary>
  public static class BindOutput
  {
    /// <summary>
    /// Declares an output binding for a string; no serialization type is set.
    /// </summary>
    public static IOutputBindingBuilder StringProperty(string name)
    {
      return new BindingBuilder().OutputBinding(name, typeof(string));
    }
    /// <summary>
    /// Declares an output binding for a collection of strings. By default
    /// this will be serialized as JSON.
    /// </summary>
    public static IOutputBindingBuilder StringListProperty(string name)
    {
      return new BindingBuilder().OutputBinding(name, typeof(IEnumerable<string>), OutputSerializeType.Json);
    }
    /// <summary>
    /// Declares an output binding for a collection of strings.
    /// The collection will be serialized based upon the serialization
    /// type specified.
    /// </summary>
    public static IOutputBindingBuilder StringListProperty(string name, OutputSerializeType serialize)
    {
      return new BindingBuilder().OutputBinding(name, typeof(IEnumerable<string>), serialize);
    }
    /// <summary>
    /// Declares an output binding for any generic collection type that
    /// supports the non-generic IEnumerable interface. The collection
    /// will be serialized as Json.
    /// </summary>
    public static IOutputBindingBuilder ListProperty(string name)
    {
      return new BindingBuilder().OutputBinding(name, typeof(System.Collections.IEnumerable), OutputSerializeType.Json);
    }
    /// <summary>
    /// Declares an output binding for an IDictionary collection type.
    /// The dictionary will be serialized as a Json object.
    /// </summary>
    public static IOutputBindingBuilder MapProperty(string name)
    {
      return new BindingBuilder().OutputBinding(name, typeof(System.Collections.IDictionary), OutputSerializeType.Json);
    }
    /// <summary>
    /// Declares an output binding for a DateTime.
    /// </summary>
    public static IOutputBindingBuilder DateTimeProperty(string name)
    {
      return new BindingBuilder().OutputBinding(name, typeof(DateTime));
    }
    /// <summary>
    /// Declares an output binding for a Guid.
    /// </summary>
    public static IOutputBindingBuilder GuidProperty(string name)
    {
      return new BindingBuilder().OutputBinding(name, typeof(Guid));
    }
    /// <summary>
    /// Declares an output binding for a TimeSpan.
    /// </summary>
    public static IOutputBindingBuilder TimeSpanProperty(string name)
    {
      return new BindingBuilder().OutputBinding(name, typeof(TimeSpan));
    }
    /// <summary>
    /// Declares an output binding for a signed integer.
    /// </summary>
    public static IOutputBindingBuilder IntegerProperty(string name)
    {
      return new BindingBuilder().OutputBinding(name, typeof(int));
    }
    /// <summary>
    /// Declares an output binding for a collection of signed integers.
    /// The collection will be serialized as Json.
    /// </summary>
    public static IOutputBindingBuilder IntegerListProperty(string name)
    {
      return new BindingBuilder().OutputBinding(name, typeof(IEnumerable<int>), OutputSerializeType.Json);
    }
    /// <summary>
    /// Declares an output binding for an unsigned integer.
    /// </summary>
    public static IOutputBindingBuilder UnsignedIntegerProperty(string name)
    {
      return new BindingBuilder().OutputBinding(name, typeof(uint));
    }

    /// <summary>
    /// Declares an output binding for a signed 64-bit integer.
    /// </summary>
    public static IOutputBindingBuilder LongProperty(string name)
    {
      return new BindingBuilder().OutputBinding(name, typeof(long));
    }
    /// <summary>
    /// Declares an output binding for an unsigned long.
    /// </summary>
    public static IOutputBindingBuilder UnsignedLongProperty(string name)
    {
      return new BindingBuilder().OutputBinding(name, typeof(ulong));
    }
    /// <summary>
    /// Declares an output binding for a boolean.
    /// </summary>
    public static IOutputBindingBuilder BoolProperty(string name)
    {
      return new BindingBuilder().OutputBinding(name, typeof(bool));
    }
    /// <summary>
    /// Declares an output binding for any type that can be
    /// serialized to JSON.
    /// </summary>
    public static IOutputBindingBuilder Property(string name)
    {
      return new BindingBuilder().OutputBinding(name, typeof(object), OutputSerializeType.Json);
    }
    /// <summary>
    /// Declares an output binding for an arbitrary type or collection. The result property
    /// will be serialized to Json.
    /// </summary>
    public static IOutputBindingBuilder Property(string name, Type type)
    {
      return new BindingBuilder().OutputBinding(name, type, OutputSerializeType.Json);
    }
    /// <summary>
    /// Declares an output binding for an arbitrary type or collection. The result property
    /// will be serialized as specified in the passed parameter.
    /// </summary>
    public static IOutputBindingBuilder Property(string name, Type type, OutputSerializeType serialize)
    {
      return new BindingBuilder().OutputBinding(name, type, serialize);
    }
  }
}
