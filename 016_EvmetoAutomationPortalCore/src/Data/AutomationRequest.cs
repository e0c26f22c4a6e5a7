/*
 * A request raised against an offering, as read from the REST API. It holds who asked for it, its
 * state and state reason, approval flags, savings and the submitted field data as
 * RequestDataOutput items. State goes through RequestStateConverter, which reads either a number
 * or a description string and always writes the description. Updated and Created pass through
 * TrimMilliseconds when set. UpdateRequestData is the body used to change a request's state,
 * message, state reason and runbook owner.
 */
using System;
using System.Collections.Generic;
using Evmeto.AutomationPortal.Core.Internal;
using Newtonsoft.Json;

namespace Evmeto.AutomationPortal.Core.Data;

[Discovery("Evmeto.AutomationPortal.Request", "Request")]
public sealed class AutomationRequest : ResourceBase
{
    private List<RequestDataOutput> _data;
    private DateTimeOffset? _updated;

    /// <summary>
    /// This is the only public constructor and there is no parameterless one, so Newtonsoft calls
    /// it and passes in the JSON id; Id has no setter to fill it later.
    /// </summary>
    public AutomationRequest(int id)
    {
        Id = id;
    }

    [JsonProperty("canApprove")]
    [DiscoveryProperty("CanApprove", "Can Approve", Filterable = false)]
    public bool CanApprove { get; set; }

    /// <summary>
    /// The JSON key canSetRejectReason is exposed as MustSetRejectReason, under that discovery id.
    /// </summary>
    [JsonProperty("canSetRejectReason")]
    [DiscoveryProperty("MustSetRejectReason", "Must Set Reject Reason")]
    public bool MustSetRejectReason { get; set; }

    [JsonProperty("costSaved")]
    [DiscoveryProperty("CostSaved", "Cost Saved")]
    public double CostSaved { get; set; }

    /// <summary>
    /// Data has no DiscoveryProperty, so the discovery walkers skip it.
    /// </summary>
    [JsonProperty("data")]
    public List<RequestDataOutput> Data
    {
        get => _data ??= new List<RequestDataOutput>();
        set => _data = value;
    }

    /// <summary>
    /// Gets or sets the external ID of the request. This is only available if the offering
    /// requires an external ID to be specified at request time.
    /// </summary>
    [JsonProperty("externalId")]
    [DiscoveryProperty("ExternalId", "External ID")]
    public string ExternalId { get; set; }

    [JsonProperty("id")]
    [DiscoveryProperty("ID", "Request ID", ExcludeRelationalFilters = true)]
    public override int Id { get; }

    [JsonProperty("message")]
    [DiscoveryProperty("Message", "Message", ExcludeEqualityFilters = true)]
    public string Message { get; set; }

    [JsonProperty("offeringId")]
    [DiscoveryProperty("OfferingId", "Offering ID", ExcludeRelationalFilters = true)]
    public int OfferingId { get; set; }

    [JsonProperty("offeringName")]
    [DiscoveryProperty("OfferingName", "Offering Name")]
    public string OfferingName { get; set; }

    [JsonProperty("requestedBy")]
    [DiscoveryProperty("RequestedBy", "Requested By")]
    public string RequestedBy { get; set; }

    [JsonProperty("requiresApproval")]
    [DiscoveryProperty("RequiresApproval", "Requires Approval", Filterable = false)]
    public bool RequiresApproval { get; set; }

    [JsonProperty("runbookOwner")]
    [DiscoveryProperty("RunbookOwner", "Runbook Owner")]
    public string RunbookOwner { get; set; }

    [JsonProperty("serviceId")]
    [DiscoveryProperty("ServiceId", "Service ID", ExcludeRelationalFilters = true)]
    public int ServiceId { get; set; }

    [JsonProperty("serviceName")]
    [DiscoveryProperty("ServiceName", "Service Name")]
    public string ServiceName { get; set; }

    [JsonProperty("state")]
    [JsonConverter(typeof(RequestStateConverter))]
    [DiscoveryProperty("State", "Request State", OptionsSource = "States")]
    public RequestState State { get; set; }

    [JsonProperty("stateReason")]
    [DiscoveryProperty("StateReason", "State Reason")]
    public string StateReason { get; set; }

    [JsonProperty("updated")]
    [DiscoveryProperty("Updated")]
    public DateTimeOffset? Updated
    {
        get => _updated;
        // A null value stays null through ?.; any other value is stored as TrimMilliseconds
        // returns it, the same handling NamedResource and ResourceBase give their timestamps.
        set => _updated = value?.TrimMilliseconds();
    }

    /// <summary>
    /// Gets the descriptions associated with each Request state.
    /// </summary>
    public static IEnumerable<string> States => EnumHelper.GetEnumDescriptions<RequestState>();

    [JsonProperty("tag")]
    [DiscoveryProperty("Tag")]
    public string Tag { get; set; }

    [JsonProperty("timeSaved")]
    [DiscoveryProperty("TimeSaved", "Time Saved (Minutes)")]
    public int TimeSaved { get; set; }

    public override string ToString()
    {
        // The state appears as the enum member name, not its description, because interpolation
        // uses the enum's ToString; for example "ID: #12 State: " followed by that name.
        return $"ID: #{Id} State: {State}";
    }
}
