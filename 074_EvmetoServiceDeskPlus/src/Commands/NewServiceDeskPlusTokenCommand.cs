/*
 * Exchanges an OAuth authorization code for a refresh token and writes that token as a string. It
 * derives from PSCmdlet directly and does not use the domain service. It posts a form-encoded
 * authorization_code grant to the token endpoint under Authority and reads refresh_token from the
 * JSON reply. Binding, HTTP and JSON failures are all converted into a single refresh-token
 * exception type.
 */
using System;
using System.Management.Automation;
using System.Threading.Tasks;
using Flurl;
using Flurl.Http;
using Evmeto.ServiceDeskPlus.Exceptions;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;

namespace Evmeto.ServiceDeskPlus.Commands
{
    [Cmdlet(VerbsCommon.New, "ServiceDeskPlusRefreshToken")]
    [OutputType(typeof(string))]
    public sealed class NewServiceDeskPlusTokenCommand : PSCmdlet
    {
        [Parameter(Mandatory = true)]
        [ValidateNotNull]
        public string Authority { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string ClientId { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string ClientSecret { get; set; }

        [Parameter(Mandatory = true)]
        [ValidateNotNullOrEmpty]
        public string AuthorizationCode { get; set; }


        protected override void ProcessRecord()
        {
            // Task.Run moves the async exchange onto the thread pool, and GetAwaiter().GetResult()
            // blocks until it finishes. That call rethrows the original exception instead of an
            // AggregateException.
            var result = Task.Run(async () => await GenerateToken()).GetAwaiter().GetResult();

            WriteObject(result);
        }

        private async Task<string> GenerateToken()
        {
            try
            {
                // AppendPathSegment joins "oauth/v2/token" onto Authority and handles the slash
                // between them. The anonymous object's property names become the form field names,
                // including the fixed redirect_uri and grant_type.
                var content = await Authority
                    .AppendPathSegment("oauth/v2/token")
                    .PostUrlEncodedAsync(new
                    {
                        client_id = ClientId,
                        client_secret = ClientSecret,
                        code = AuthorizationCode,
                        grant_type = "authorization_code",
                        redirect_uri = "https://www.zoho.com"
                    })
                    .ReceiveJson()
                    .ConfigureAwait(false);

                // The reply is read as dynamic, so a body with no refresh_token member fails at
                // runtime binding rather than at compile time.
                return content.refresh_token;
            }
            catch (RuntimeBinderException)
            {
                // This catches the binding failure from a reply that lacks the expected member and
                // reports it with a fixed message.
                throw ExceptionFactory.RefreshTokenException("Unexpected result from OAuth authority.");
            }
            catch (FlurlHttpException ex)
            {
                // This covers HTTP error responses and failed calls. Only the message is carried
                // over into the new exception.
                throw ExceptionFactory.RefreshTokenException(ex.Message);
            }
            catch (JsonException ex)
            {
                throw ExceptionFactory.RefreshTokenException(ex.Message);
            }
        }
    }
}
