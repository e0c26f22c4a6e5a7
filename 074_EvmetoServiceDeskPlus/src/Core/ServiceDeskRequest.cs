/*
 * Base for typed ServiceDesk Plus API calls: a subclass supplies ExecuteAsync from the protected
 * DELETE, GET, POST and PUT helpers, and callers run it synchronously through Execute. Each helper
 * builds its request from Path with the authenticator applied, parses the reply as JSON and
 * returns it as an object. Flurl and JSON failures are rethrown as
 * ServiceDeskPlusRequestException, and, except in DeleteAsync, a RuntimeBinderException becomes
 * the ResourceType's unexpected-response exception.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using EnsureThat;
using Flurl.Http;
using Evmeto.ServiceDeskPlus.Exceptions;
using Evmeto.ServiceDeskPlus.Interfaces;
using Evmeto.ServiceDeskPlus.Model;
using Newtonsoft.Json;

namespace Evmeto.ServiceDeskPlus.Core
{
    internal abstract class ServiceDeskRequest<TResponse>
        where TResponse : ServiceDeskResponse
    {
        private readonly IAuthenticator _authenticator;

        /// <summary>
        /// A null authenticator or resource type, or a null or empty path, throws at construction,
        /// so the helpers can rely on all three.
        /// </summary>
        protected ServiceDeskRequest(IAuthenticator authenticator, ResourceType resourceType, string path)
        {
            _authenticator = Ensure.Any.IsNotNull(authenticator, nameof(authenticator));
            ResourceType = Ensure.Any.IsNotNull(resourceType, nameof(resourceType));
            Path = Ensure.String.IsNotNullOrEmpty(path, nameof(path));
        }

        /// <summary>
        /// Execute runs this; implementations call the protected helpers and wrap their parsed JSON
        /// in TResponse, as RemoveResourceRequest does with DeleteAsync.
        /// </summary>
        protected abstract Task<TResponse> ExecuteAsync();

        protected string Path { get; }

        protected ResourceType ResourceType { get; }
        
        /// <summary>
        /// Allowing any HTTP status means an error status raises no FlurlHttpException; its body is
        /// parsed as JSON and returned like a success, so the FlurlHttpException handlers below
        /// deal with failures other than status codes.
        /// </summary>
        private IFlurlRequest CreateRequest()
        {
            var request = Path
                .AllowAnyHttpStatus()
                .AllowHttpStatus("4xx")
                .WithAuthenticator(_authenticator);

            return request;
        }

        /// <summary>
        /// CancellationToken.None here and in every helper means the caller cannot cancel a running
        /// call.
        /// </summary>
        protected async Task<object> DeleteAsync()
        {
            try
            {
                var response = await CreateRequest()
                    .DeleteAsync(CancellationToken.None)
                    .ReceiveJson()
                    .ConfigureAwait(false);

                return response;
            }
            catch (FlurlHttpException exc)
            {
                throw new ServiceDeskPlusRequestException(exc.Message, exc);
            }
            catch (JsonException exc)
            {
                throw new ServiceDeskPlusRequestException(exc.Message, exc);
            }
        }

        /// <summary>
        /// The input data is serialized to JSON and sent as the input_data query parameter; null
        /// input is rejected by Ensure there, and that exception is not caught below.
        /// </summary>
        protected async Task<object> GetAsync(object inputData)
        {
            try
            {
                var dynamicResponse = await CreateRequest()
                    .SetInputDataQueryParam(inputData)
                    .GetJsonAsync(CancellationToken.None)
                    .ConfigureAwait(false);

                return dynamicResponse;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
            {
                throw ExceptionFactory.UnexpectedResponseException(ResourceType);
            }
            catch (FlurlHttpException exc)
            {
                throw new ServiceDeskPlusRequestException(exc.Message, exc);
            }
            catch (JsonException exc)
            {
                throw new ServiceDeskPlusRequestException(exc.Message, exc);
            }
        }

        /// <summary>
        /// Same as the overload above but sends no input_data, for a resource addressed by Path
        /// alone.
        /// </summary>
        protected async Task<object> GetAsync()
        {
            try
            {
                var dynamicResponse = await CreateRequest()
                    .GetJsonAsync(CancellationToken.None)
                    .ConfigureAwait(false);

                return dynamicResponse;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
            {
                throw ExceptionFactory.UnexpectedResponseException(ResourceType);
            }
            catch (FlurlHttpException exc)
            {
                throw new ServiceDeskPlusRequestException(exc.Message, exc);
            }
            catch (JsonException exc)
            {
                throw new ServiceDeskPlusRequestException(exc.Message, exc);
            }
        }

        protected async Task<object> PostUrlEncodedAsync(object data)
        {
            try
            {
                var response = await CreateRequest()
                    .PostUrlEncodedAsync(data)
                    .ReceiveJson()
                    .ConfigureAwait(false);

                return response;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
            {
                throw ExceptionFactory.UnexpectedResponseException(ResourceType);
            }
            catch (FlurlHttpException exc)
            {
                throw new ServiceDeskPlusRequestException(exc.Message, exc);
            }
            catch (JsonException exc)
            {
                throw new ServiceDeskPlusRequestException(exc.Message, exc);
            }
        }

        /// <summary>
        /// Uses the PutUrlEncodedAsync extension in this namespace, which sends the URL-encoded
        /// body with HTTP PUT.
        /// </summary>
        protected async Task<object> PutUrlEncodedAsync(object data)
        {
            try
            {
                var response = await CreateRequest()
                    .PutUrlEncodedAsync(data)
                    .ReceiveJson()
                    .ConfigureAwait(false);

                return response;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
            {
                throw ExceptionFactory.UnexpectedResponseException(ResourceType);
            }
            catch (FlurlHttpException exc)
            {
                throw new ServiceDeskPlusRequestException(exc.Message, exc);
            }
            catch (JsonException exc)
            {
                throw new ServiceDeskPlusRequestException(exc.Message, exc);
            }
        }

        public TResponse Execute()
        {
            // Task.Run moves the async work onto the thread pool, so continuations don't try to
            // resume on a blocked caller's synchronization context and deadlock.
            var executeTask = Task.Run(async () => { return await this.ExecuteAsync(); });
            // GetAwaiter().GetResult() rethrows the original exception, such as
            // ServiceDeskPlusRequestException, rather than an AggregateException.
            return executeTask.GetAwaiter().GetResult();
        }
    }
}
