using System;
using System.Linq.Expressions;
using System.Net;
using System.Security;
using System.Security.Authentication;
using Microsoft.SharePoint.Client;
using Evmeto.IntegrationPack.Microsoft.Office365.Domain;
using Evmeto.Common.Integration.Activity.Log;

namespace Evmeto.IntegrationPack.Microsoft.Office365.Service
{
    /// <summary>
    /// Owns a ClientContext authenticated with the configured user name and password; dispose to
    /// release it.
    /// </summary>
    public class SharePointContext : IDisposable
    {
        /// <summary>
        /// Create an instance of this object with <paramref name="url"/> where it will try to connect with the credentials provided.
        /// </summary>
        /// <param name="url">Site URL</param>
        /// <param name="config">Site Config.</param>
        public SharePointContext(string url, SharePointServiceConfig config, IActivityLogger logger)
        {
            // Must run before the first request, since the check below already talks to the
            // server.
            ConfigureServicePointManager();
            // Makes a separate round trip against the resource URL, so a bad login fails before
            // the context for the given URL is built.
            CheckAuthentication(config);

            ClientContext = CreateClientContext(url, config);
            // The logger is set after the check; only the logging ExecuteQuery overload uses it.
            _logger = logger;
        }

        ClientContext CreateClientContext(string url, SharePointServiceConfig config)
        {
            var clientContext = new ClientContext(url);
            clientContext.Credentials = new SharePointOnlineCredentials(config.UserName, ToSecureString(config.Password));
            return clientContext;
        }

        SecureString ToSecureString(string password)
        {
            var securePassword = new SecureString();

            // The characters are copied one by one because the credentials take a SecureString; a
            // null password throws here.
            foreach (char c in password.ToCharArray())
            {
                securePassword.AppendChar(c);
            }

            return securePassword;
        }

        void CheckAuthentication(SharePointServiceConfig config)
        {
            //An auth exception may be thrown when constructing the ClientContext
            // so capture it here. This may then be handled differently
            using (ClientContext ctx = CreateClientContext(config.ResourceUrl, config))
            {
                try
                {
                    //There's no FedAuth exceptions raised here (we only accept SharePointOnlineCredetials
                    // so the auth type is known.  Only need to check general web excptions. 
                    ctx.Load(ctx.Web.RegionalSettings.TimeZone);
                    // Loading a small object forces a real request, which is where credential
                    // failures surface.
                    ctx.ExecuteQuery();
                }
                catch (ClientRequestException)
                {
                    //A failure here will produce some auth exceptions that contain useful messages
                    //Don't re-throw as auth error - allow it to be passed up to the client.
                    throw;
                }
                catch(Exception ex)
                {
                    // Any non-request failure is wrapped as an authentication error, keeping the
                    // original as inner exception.
                    throw new AuthenticationException("Authentication exception: " + ex.Message + ".", ex);
                }
            }
        }

        /// <summary>
        /// The internal reference of the ClientContext.
        /// </summary>
        public ClientContext ClientContext { get; private set; }

        /// <summary>
        /// The Microsoft.SharePoint.Client.Web object.
        /// </summary>
        public Web Web
        {
            get { return ClientContext.Web; }
        }

        /// <summary>
        /// Allow implicity conversion of this object to a context object, which it encapsulates.
        /// </summary>
        /// <param name="context">SharePointContext created from client values.</param>
        /// <returns>The encapsulated ClientContext object.</returns>
        public static implicit operator ClientContext(SharePointContext context)
        {
            return context.ClientContext;
        }

        /// <summary>
        /// SharePoint Online sits behind an HTTPS handler. Make sure TLS 1.2 is enabled.
        /// </summary>
        public void ConfigureServicePointManager()
        {
            // OR-ing adds TLS 1.2 while keeping protocols other code in the process already
            // enabled.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        #region Query retrieval and loading

        /// <summary>
        /// Execute a remote query and log it.
        /// </summary>
        public void ExecuteQuery(string logMessage)
        {
            // Logged before and after, so a failed query leaves only the first line in the log.
            _logger.LogInfo("Trying to execute query: " + logMessage);
            ClientContext.ExecuteQuery();
            _logger.LogInfo("Successfully executed query.");
        }

        /// <summary>
        /// Directly call execute query
        /// </summary>
        public void ExecuteQuery()
        {
            ClientContext.ExecuteQuery();
        }

        /// <summary>
        /// Set up an initial query, by providing a retrieval expression that contains the
        /// properties that need to be set.
        /// </summary>
        /// <param name="clientObject">Object to load</param>
        /// <param name="retrievals">Expression that defines which properties will be loaded.</param>
        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals)
            where T : ClientObject
        {
            // Only queues the load; nothing is fetched until ExecuteQuery.
            ClientContext.Load(clientObject, retrievals);
        }

        /// <summary>
        /// Loads all properties of the query.
        /// </summary>
        public System.Collections.Generic.IEnumerable<T> LoadQuery<T>(
            System.Linq.IQueryable<T> clientObjects) where T : ClientObject
        {
            return ClientContext.LoadQuery(clientObjects);
        }
        #endregion
        
        private readonly IActivityLogger _logger;
        private bool _isDisposed;
 
        /// <summary>
        /// No finalizer, so the client context is released only through an explicit Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
 
        protected virtual void Dispose(bool disposing)
        {
            // Repeated Dispose calls do nothing.
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (ClientContext != null)
                {
                    ClientContext.Dispose();
                    // Cleared so later use of Web fails with a null reference rather than reaching
                    // a disposed context.
                    ClientContext = null;
                }
            }
            _isDisposed = true;
        }
    }
}
