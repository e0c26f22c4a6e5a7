/*
 * Models a service level deserialized from JSON by id and name, with the priorities it holds.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Evmeto.HaloItsm.Core.Models
{
  [System.Serializable]
  public sealed class ServiceLevel : NamedResource
  {
    private List<Priority>? _items;

    [JsonConstructor]
    public ServiceLevel(int id, string name) : base(id, name)
    {

    }

    [JsonPropertyName("priorities")]
    public List<Priority> Priorities
    {
      // Lazily creates an empty list on first read, so the getter never returns null, even after
      // null is assigned.
      get => _items ?? (_items = new List<Priority>());
      set => _items = value;
    }
  }
}
