/*
 * Maps a property of a result object to a published output's display name, together with its type,
 * its serialization and the filter relations allowed on the client or the server. Filter masks are
 * set fluently and default to Relation.And, which the IsClientFilter and IsServerFilter checks
 * treat as allowing any relation. GetBinding finds a binding by its display name or its property
 * name, and FilterBuilder uses it to match activity filters.
 */
using System;
using System.Linq;
using Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Exception;
using Microsoft.SystemCenter.Orchestrator.Integration;

namespace Evmeto.IntegrationPack.Microsoft.Azure.Ad.Domain.Command
{
  public class OutputBinding
  {
    public Relation ClientFilters { get; set; } = Relation.And;
    public Relation ServerFilters { get; set; } = Relation.And;

    public OutputBinding(string propertyName, Type propertyType, OutputSerializeType serializeType, string displayName)
    {
      PropertyName = propertyName;
      PropertyType = propertyType;
      DisplayName = displayName;
      SerializeType = serializeType;
    }

    public OutputBinding(string propertyName, Type propertyType, string displayName)
    {
      PropertyName = propertyName;
      PropertyType = propertyType;
      DisplayName = displayName;
      SerializeType = OutputSerializeType.None;
    }

    public OutputBinding(string propertyName, Type propertyType)
    {
      PropertyName = propertyName;
      PropertyType = propertyType;
      // Without a display name, the property name doubles as one.
      DisplayName = propertyName;
      SerializeType = OutputSerializeType.None;
    }

    public OutputBinding WithClientFilters(Relation filters)
    {
      ClientFilters = filters;
      return this;
    }

    public OutputBinding WithNoClientFilters()
    {
      ClientFilters = Relation.None;
      return this;
    }

    public OutputBinding WithServerFilters(Relation filters)
    {
      ServerFilters = filters;
      return this;
    }

    public OutputBinding WithNoServerFilters()
    {
      ServerFilters = Relation.None;
      return this;
    }

    public static OutputBinding GetBinding(string name, System.Collections.Generic.IEnumerable<OutputBinding> bindings)
    {
      // The match is case-sensitive, and the first binding wins if several share a name.
      var binding = bindings.FirstOrDefault(b => b.DisplayName.Equals(name) || b.PropertyName.Equals(name));

      if (binding == null)
      {
        throw ExceptionFactory.InvalidFilterPropertyName(name);
      }

      return binding;
    }

    public string PropertyName { get; set; }

    public Type PropertyType { get; set; }

    public string DisplayName { get; set; }

    /// <summary>
    /// Denotes the serialization used to convey the output.
    /// </summary>
    public OutputSerializeType SerializeType { get; set; }

    public bool IsClientFilter(Relation relation)
    {
      // Same rule as IsServerFilter, applied to the client mask.
      return ClientFilters == Relation.And || (relation & ClientFilters) == relation;
    }

    public bool IsServerFilter(Relation relation)
    {
      // Otherwise every bit of the relation must lie inside the mask: with EqualTo | Contains set,
      // Contains passes while NotEqualTo does not.
      return ServerFilters == Relation.And || (relation & ServerFilters) == relation;
    }
  }
}
