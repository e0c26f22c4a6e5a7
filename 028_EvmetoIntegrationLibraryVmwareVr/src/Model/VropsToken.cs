/*
 * Wraps a checked token response, exposing the token text and an expiry test against the current
 * UTC time.
 */
using System;
using EnsureThat;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Service;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

public class VropsToken
{
    private readonly AcquireTokenResponse _tokenResponse;
    public VropsToken(AcquireTokenResponse tokenResponse)
    {
        EnsureArg.IsNotNull(tokenResponse, nameof(tokenResponse));
        EnsureArg.IsNotNullOrEmpty(tokenResponse.Token, nameof(tokenResponse.Token));
        EnsureArg.IsGt(tokenResponse.Validity, 0, nameof(tokenResponse.Validity));

        _tokenResponse = tokenResponse;
        // Validity is read as Unix milliseconds and moved ten minutes earlier, so IsExpired turns
        // true before the server's time.
        ValidUntil = DateTimeOffset.FromUnixTimeMilliseconds(tokenResponse.Validity) - TimeSpan.FromMinutes(10);
    }

    public string Value => _tokenResponse.Token;

    public DateTimeOffset ValidUntil { get; }

    public bool IsExpired => DateTimeOffset.UtcNow > ValidUntil;
}
