/*
 * Holds the JSON token reply: the token string, a validity value that VropsToken reads as Unix
 * milliseconds, and an expiry text.
 */
using System.Text.Json.Serialization;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

public class AcquireTokenResponse
{
    [JsonPropertyName("token")]
    public string Token { get; set; }

    [JsonPropertyName("validity")]
    public long Validity { get; set; }

    [JsonPropertyName("expiresAt")]
    public string ExpiresAt { get; set; }
}
