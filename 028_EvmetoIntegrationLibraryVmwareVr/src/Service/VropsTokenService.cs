/*
 * Gets an API token. It validates the configuration, builds a Flurl client from it, posts the
 * trimmed username and the password as JSON to the token endpoint, and wraps the parsed
 * AcquireTokenResponse in a VropsToken. Flurl HTTP failures and all other exceptions are turned by
 * ExceptionHandler into the exception that is thrown.
 */
using Flurl.Http;
using Evmeto.IntegrationLibrary.Vmware.Vrops.Model;

namespace Evmeto.IntegrationLibrary.Vmware.Vrops.Service;

public class VropsTokenService : IVropsTokenService
{
    private const string TokenEndpoint = "suite-api/api/auth/token/acquire";

    private readonly ILogger _logger;

    public VropsTokenService(ILogger logger)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    public async Task<VropsToken> AcquireTokenAsync(VropsServiceConfiguration configuration)
    {
        // Runs before the try, so validation errors escape unwrapped.
        VropsServiceConfiguration.Validate(configuration);

        try
        {
            IFlurlClient flurlClient = FlurlClientFactory.CreateFlurlClient(configuration);

            _logger.LogInfo($"Acquiring vROps token for user '{configuration.Username}' at '{configuration.ServerUrl}'.");

            AcquireTokenRequest parameters = new()
            {
                Username = configuration.Username.Trim(),
                Password = configuration.Password,
            };
            
            AcquireTokenResponse response = await flurlClient.Request(TokenEndpoint)
                .PostJsonAsync(parameters)
                .ReceiveJson<AcquireTokenResponse>();

            // The VropsToken constructor rejects an empty token or a validity of zero or less;
            // that failure goes through the general catch.
            VropsToken tokenOut = new(response);
            _logger.LogInfo($"Successfully acquired token. Token valid until {tokenOut.ValidUntil}.");

            return tokenOut;
        }
        catch (FlurlHttpException httpException)
        {
            throw new ExceptionHandler(nameof(AcquireTokenAsync))
                .FlurlHttpException(httpException);
        }
        catch (Exception ex)
        {
            throw new ExceptionHandler(nameof(AcquireTokenAsync))
                .Exception(ex);
        }
    }
}
