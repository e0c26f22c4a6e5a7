/*
 * Body for creating a request: the target offering, an optional external id and the input data
 * items.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Data;

public sealed class CreateRequestData
{
    private List<RequestDataInput> _data;

    [JsonProperty("offeringId")]
    public int OfferingId { get; set; }

    /// <summary>
    /// When ExternalId is null, the externalId key is left out of the serialized body entirely.
    /// </summary>
    [JsonProperty("externalId", DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
    public string ExternalId { get; set; }

    [JsonProperty("data")]
    public List<RequestDataInput> Data
    {
        // Creates an empty list on first read, so the body can be filled with Add without setting
        // the list first.
        get => _data ??= new List<RequestDataInput>();
        set => _data = value;
    }
}
