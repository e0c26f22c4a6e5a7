namespace Evmeto.IntegrationPack.BMC.EnterpriseEventManager.WebService
{
    public class WebServiceConfig
    {
        /// <summary>
        /// Port is kept as a string and concatenated unparsed into the endpoint address; by default
        /// it holds "9443".
        /// </summary>
        private string initPort = DefaultPort.ToString();
        private int initTimeoutMinutes = DefaultTimeoutMinutes;
        /// <summary>
        /// Compared case-sensitively with "HTTPS" elsewhere, so "https" gets no transport security.
        /// </summary>
        private string initProtocol = "HTTPS";

        public const int DefaultTimeoutMinutes = 1;
        public const int DefaultPort = 9443;

        /// <summary>
        /// Gets or sets the web service host.  This could be a FQDN or machine name.
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// Gets and sets the web service port.
        /// </summary>
        public string Port { get { return initPort; } set { initPort = value; } }

        public bool SkipCertificateValidation { get; set; }
        /// <summary>
        /// Gets and sets the web service connection timeout in minutes.
        /// </summary>
        public int TimeoutMinutes { get { return initTimeoutMinutes; } set { initTimeoutMinutes = value; } }
        /// <summary>
        /// Gets and sets the web service protocol.
        /// </summary>
        public string Protocol { get { return initProtocol; } set { initProtocol = value; } }
    }
}
