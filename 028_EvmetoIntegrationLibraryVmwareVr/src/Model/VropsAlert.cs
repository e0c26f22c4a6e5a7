/*
 * Alert record deserialized from the alert query response. Time fields arrive as Unix millisecond
 * counts. Each has a JsonIgnore companion that turns the count into a DateTimeOffset, or into null
 * when the count is zero or negative, as when the field is missing from the JSON.
 */
using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

public class VropsAlert
{
    [JsonPropertyName("alertId")]
    public string? AlertId { get; set; }

    [JsonPropertyName("alertDefinitionId")]
    public string? AlertDefinitionId { get; set; }

    [JsonPropertyName("alertDefinitionName")]
    public string? AlertDefinitionName { get; set; }

    [JsonPropertyName("alertImpact")]
    public string? AlertImpact { get; set; }

    [JsonPropertyName("alertLevel")]
    public string? AlertLevel { get; set; }

    [JsonPropertyName("cancelTimeUtc")]
    public long CancelTimeUtcUnixTime { get; set; }

    [JsonIgnore]
    public DateTimeOffset? CancelTimeUtc
    {
        get 
        {
            // Zero stands for no time set; the fake service sets cancel and suspend times to 0,
            // which read back as null here.
            if (CancelTimeUtcUnixTime <= 0)
            {
                return null;
            }

            // Example: 60000 becomes one minute past the Unix epoch, with zero offset.
            return DateTimeOffset.FromUnixTimeMilliseconds(CancelTimeUtcUnixTime);
        }
    }

    [JsonPropertyName("controlState")]
    public string? ControlState { get; set; }

    [JsonPropertyName("ownerId")]
    public string? OwnerId { get; set; }

    [JsonPropertyName("ownerName")]
    public string? OwnerName { get; set; }

    [JsonPropertyName("resourceId")]
    public string? ResourceId { get; set; }

    [JsonPropertyName("startTimeUtc")]
    public long StartTimeUtcUnixTime { get; set; }

    [JsonIgnore]
    public DateTimeOffset? StartTimeUtc
    {
        get 
        {
            if (StartTimeUtcUnixTime <= 0)
            {
                return null;
            }

            return DateTimeOffset.FromUnixTimeMilliseconds(StartTimeUtcUnixTime);
        }
    }

    [JsonPropertyName("status")]
    public string? Status { get; set; }

    /// <summary>
    /// Read from the subType key; AlertTypeMapper matches it against a subtype Id converted to
    /// text, so it holds a number as a string.
    /// </summary>
    [JsonPropertyName("subType")]
    public string? Subtype { get; set; }

    [JsonPropertyName("suspendUntilTimeUtc")]
    public long SuspendUntilTimeUtcUnixTime { get; set; }

    [JsonIgnore]
    public DateTimeOffset? SuspendUntilTimeUtc
    {
        get 
        {
            if (SuspendUntilTimeUtcUnixTime <= 0)
            {
                return null;
            }

            return DateTimeOffset.FromUnixTimeMilliseconds(SuspendUntilTimeUtcUnixTime);
        }
    }
    

    /// <summary>
    /// AlertTypeMapper matches this against the numeric type Id in text form.
    /// </summary>
    [JsonPropertyName("type")]
    public string? Type { get; set; }
    
    [JsonPropertyName("updateTimeUtc")]
    public long UpdateTimeUtcUnixTime { get; set; }

    [JsonIgnore]
    public DateTimeOffset? UpdateTimeUtc
    {
        get 
        {
            if (UpdateTimeUtcUnixTime <= 0)
            {
                return null;
            }

            return DateTimeOffset.FromUnixTimeMilliseconds(UpdateTimeUtcUnixTime);
        }
    }
}
