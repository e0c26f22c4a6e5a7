/*
 * Input binding that maps an internal property name and type to the input's display name, with an
 * optional table that translates display values into internal values. The table is built fluently:
 * WithValue(internal).FromValue(display) adds one entry and returns the parent binding for further
 * chaining. Until the first WithValue call there is no table, and every display value passes
 * through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SystemCenter.Orchestrator.Integration;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Exception;


namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
  public class DirectInputBinding : InputBinding
  {
    public DirectInputBinding(string internalName, Type inputType, string displayName)
      : base(internalName, inputType)
    {
      DisplayName = displayName;
    }

    /// <summary>
    /// Gets the friendly name of the input
    /// </summary>
    public string DisplayName { get; private set; }

    /// <summary>
    /// Keys are display values and values are internal values; null means there is no translation.
    /// </summary>
    IDictionary<object, object> ValueMap { get; set; }

    public override void BindInput(IInputBinder binder)
    {
      binder.AddAdRequestInput(this);
    }

    public ValueBinding WithValue(object internalValue)
    {
      if (ValueMap == null)
      {
        ValueMap = new Dictionary<object, object>();
      }

      return new ValueBinding(ValueMap, this).WithInternalValue(internalValue);
    }

    public object GetInternalValue(object displayValue)
    {
      if (ValueMap == null)
      {
        return displayValue;
      }
      
      if (ValueMap.Keys.Contains(displayValue))
      {
        return ValueMap[displayValue];
      }
      
      // With a table present, a display value that is not in it maps to null; HasInternalValue
      // tells this apart from a mapped null.
      return null;
    }

    public bool HasInternalValue(object displayValue)
    {
      return ValueMap == null || ValueMap.ContainsKey(displayValue);
    }

    public class ValueBinding
    {
      object _internalValue;
      readonly IDictionary<object, object> _map;
      readonly DirectInputBinding _parentBinding;

      public ValueBinding(IDictionary<object, object> map, DirectInputBinding parentBinding)
      {
        _map = map;
        _parentBinding = parentBinding;
      }

      public ValueBinding WithInternalValue(object internalValue)
      {
        _internalValue = internalValue;
        return this;
      }

      public DirectInputBinding FromValue(object displayValue)
      {
        // Dictionary.Add throws if the same display value is mapped twice.
        _map.Add(displayValue, _internalValue);
        return _parentBinding;
      }
    }
  }
}
