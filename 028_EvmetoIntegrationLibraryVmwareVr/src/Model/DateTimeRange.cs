/*
 * Time window for queries; an unset EndTime stays long.MaxValue, leaving the range open-ended.
 */
using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

public class DateTimeRange
{
    [JsonPropertyName("startTime")]
    public long StartTime { get; set; }

    [JsonPropertyName("endTime")]
    public long EndTime { get; set; } = long.MaxValue;
}
