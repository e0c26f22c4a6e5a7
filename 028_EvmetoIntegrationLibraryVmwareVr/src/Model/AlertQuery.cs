/*
 * Request body for the alert query call, serialized with System.Text.Json. Each list or text
 * filter is left out of the JSON when null, while CompositeOperator is a fixed AND and the two
 * booleans are always written. AlertNoteQuery embeds one of these to pick the alerts whose notes
 * are read.
 */
using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

public class AlertQuery
{
    // https://developer.vmware.com/apis/vrealize-operations/latest/sdkandcodesamples/restapi-alerts-query/

    [JsonPropertyName("compositeOperator")]
    public string CompositeOperator => "AND";

    /// <summary>
    /// Always sent, so leaving it unset sends false rather than omitting the filter.
    /// </summary>
    [JsonPropertyName("activeOnly")]
    public bool ActiveOnly { get; set; }

    [JsonPropertyName("alertId")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<string>? AlertId { get; set; }

    [JsonPropertyName("alertDefinitionId")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<string>? AlertDefinitionId { get; set; }

    [JsonPropertyName("alertImpact")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<string>? AlertImpact { get; set; }

    /// <summary>
    /// Serialized as alertCriticality, not alertLevel.
    /// </summary>
    [JsonPropertyName("alertCriticality")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<string>? AlertLevel { get; set; }

    /// <summary>
    /// Serialized as alertName and holds one string rather than a list.
    /// </summary>
    [JsonPropertyName("alertName")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? AlertDefinition { get; set; }

    /// <summary>
    /// Each entry pairs a type number with optional subtype numbers.
    /// </summary>
    [JsonPropertyName("alertTypeSubtype")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<AlertTypeSubtype>? AlertTypeSubtype { get; set; }

    [JsonPropertyName("cancelTimeRange")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public DateTimeRange? CancelTimeRange { get; set; }

    [JsonPropertyName("alertControlState")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<string>? ControlState { get; set; }

    /// <summary>
    /// Owner filters go out as userId and userName.
    /// </summary>
    [JsonPropertyName("userId")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? OwnerId { get; set; }
        
    [JsonPropertyName("userName")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public string? OwnerName { get; set; }

    [JsonPropertyName("alertStatus")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public List<string>? Status { get; set; }

    [JsonPropertyName("startTimeRange")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public DateTimeRange? StartTimeRange { get; set; }

    [JsonPropertyName("updateTimeRange")]
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public DateTimeRange? UpdateTimeRange { get; set; }

    /// <summary>
    /// Defaults to true and, having no ignore condition, is always sent.
    /// </summary>
    [JsonPropertyName("extractOwnerName")]
    public bool ExtractOwnerName { get; set; } = true;
}
