/*
 * Mutable fluent builder behind BindInput and BindOutput. A first call records a target name and
 * type, plus a serialization type for outputs. The matching To call, chosen by the interface that
 * first call returned, turns that state into a binding. One instance holds one pending binding, so
 * each chain needs its own builder, and the BindInput and BindOutput helpers create one per call.
 */
using System;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
  public class BindingBuilder : IDirectInputBuilder, IIndirectInputBuilder, IOutputBindingBuilder
  {
    private string _targetName;
    private Type _targetType;
    private OutputSerializeType _serializeType;

    public IIndirectInputBuilder IndirectInput(string name, Type type)
    {
      _targetName = name;
      _targetType = type;
      return this;
    }

    public IDirectInputBuilder InputBinding(string name, Type type)
    {
      _targetName = name;
      _targetType = type;
      return this;
    }

    public IOutputBindingBuilder OutputBinding(string name, Type type, OutputSerializeType serializeType)
    {
      _targetName = name;
      _targetType = type;
      _serializeType = serializeType;
      return this;
    }

    /// <summary>
    /// Leaves _serializeType at whatever it already holds, which is the enum's default on a fresh
    /// builder.
    /// </summary>
    public IOutputBindingBuilder OutputBinding(string name, Type type)
    {
      _targetName = name;
      _targetType = type;
      return this;
    }

    public IOutputBindingBuilder OutputBinding(string name)
    {
      _targetName = name;
      return this;
    }

    DirectInputBinding IDirectInputBuilder.To(string displayDisplayName)
    {
      return new DirectInputBinding(_targetName, _targetType, displayDisplayName);
    }

    public IndirectInputBinding To(string displayName)
    {
      return new IndirectInputBinding(_targetName, _targetType, displayName);
    }

    OutputBinding IOutputBindingBuilder.To(string name)
    {
      return new OutputBinding(_targetName, _targetType, _serializeType, name);
    }
  }
}
