using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using Evmeto.IntegrationPack.BMC.EnterpriseEventManager.Activities;
using System.Globalization;

namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService
{
    public abstract class WebServiceWrapper<TChannel> : IDisposable
    {
        private TChannel _serviceChannel;
        private bool _disposed = false;

        protected WebServiceWrapper(string servicePath, IActivityLogger logger)
        {
            ServicePath = servicePath;
            Logger = logger;
        }

        ~WebServiceWrapper()
        {
            Dispose(false);
        }

        protected TChannel CreateChannel(WebServiceConfig config, string bindingName)
        {           
            var host = config.Host;
            var port = config.Port;
            var timeoutMinutes = config.TimeoutMinutes;
            var protocol = config.Protocol;

            try
            {
                ConfigureServicePointManager(config);
                var endpointAddress = new EndpointAddress(string.Concat(protocol, "://", host, ":", port, ServicePath));
                var binding = new BasicHttpBinding
                {
                    Name = bindingName,
                    Security =
                    {
                        Mode = protocol == "HTTPS" ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None
                    },
                    MaxBufferSize = Int32.MaxValue,
                    MaxReceivedMessageSize = Int32.MaxValue,
                    ReaderQuotas = { MaxStringContentLength = Int32.MaxValue },
                    SendTimeout = GetSendTimeout(timeoutMinutes)
                };

                return CreateChannel(binding, endpointAddress);
            }
            catch (Exception ex)
            {
                // Put the BMC message here and re-throw.     
                var errorMessage = string.Format(CultureInfo.InvariantCulture, "Web service connection exception: {0}.  Host: {1}.  Port: {2}.  Exception type info: {3}", 
                                                                               ex.Message, host, port, ex.GetType().FullName);

                Logger.LogError("{0}", errorMessage);

                throw new WebServiceException(errorMessage);
            }
        }

        /// <summary>
        /// Sets up the global ServicePointManager that will be used in the channel to communicate with Event Manager.  Mainly this
        /// configures .NET to acceptable secure protocols and either performs or skips (if SkipCertificateValidation is set)
        /// the certificate verification process.
        /// </summary>
        /// <param name="config"></param>
        private void ConfigureServicePointManager(WebServiceConfig config)
        {
            // In the secure case, we need to set up the certificate policy and confugure acceptible SSL protocols
            if (config.Protocol != "HTTPS")
            {
                return;
            }

            // Force Orchestrator's proxy object to use TLS
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls
                                                    | SecurityProtocolType.Tls11
                                                    | SecurityProtocolType.Tls12;

            if (config.SkipCertificateValidation == true)
            {
                ServicePointManager.ServerCertificateValidationCallback = AcceptAnyCertificate;
            }
            else if (ServicePointManager.ServerCertificateValidationCallback == AcceptAnyCertificate)
            {
                ServicePointManager.ServerCertificateValidationCallback = null;
            }
        }

        private static readonly RemoteCertificateValidationCallback AcceptAnyCertificate = new RemoteCertificateValidationCallback
            (delegate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
            {
                return true;
            });

        private TChannel CreateChannel(BasicHttpBinding binding, EndpointAddress endpointAddress)
        {
            Logger.LogInfo(string.Format(CultureInfo.InvariantCulture, "Attempting to create channel to: {0}", endpointAddress.Uri));

            TChannel serviceChannel = ChannelFactory<TChannel>.CreateChannel(binding, endpointAddress);

            Logger.LogInfo(string.Format(CultureInfo.InvariantCulture, "Successfully create channel to: {0}", endpointAddress.Uri));

            return serviceChannel;
        }

        protected string ServicePath { get; private set; }
        protected IActivityLogger Logger { get; private set; }
        protected TChannel ServiceChannel { get { return _serviceChannel; } set { _serviceChannel = value; } }

        #region Implements IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                SafeDispose(_serviceChannel as ICommunicationObject);
            }
        }

        private void SafeDispose(ICommunicationObject commObject)
        {
            try
            {
                SafeClose(commObject);
            }
            finally
            {
                _disposed = true;
            }
        }

        private void SafeClose(ICommunicationObject commObject)
        {
            if (commObject == null)
            {
                return;
            }

            try
            {
                Logger.LogInfo(string.Format(CultureInfo.InvariantCulture, "Closing service channel ..."));

                commObject.Close();
                commObject = null;

                Logger.LogInfo (string.Format(CultureInfo.InvariantCulture, "Service channel closed successfully."));
            }
            catch (CommunicationException comEx)  // Could be called if there's a network issue
            {
                commObject.Abort();
                LogChannelCleanupError(comEx);
            }
            catch (TimeoutException tEx)  // Could be called if there's a server issue
            {
                commObject.Abort();
                LogChannelCleanupError(tEx);
            }
            catch (Exception ex)
            {
                commObject.Abort();
                LogChannelCleanupError(ex);
                throw;
            }
        }

        #endregion

        private static TimeSpan GetSendTimeout(int sendTimeoutMinutes)
        {
            return new TimeSpan(0 ,0, sendTimeoutMinutes, 0);
        }

        private void LogChannelCleanupError(Exception ex)
        {
            Logger.LogError("Web service channel cleanup error: {0}.", ex.Message);
        }
    }
}
