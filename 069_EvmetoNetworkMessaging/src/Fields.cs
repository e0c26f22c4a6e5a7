namespace Evmeto.NetworkMessaging
{
    /// <summary>
    /// Defines field names that identify specific inputs, outputs or options that can be set on the send/receive activities.
    /// </summary>
    public static class Fields
    {
        #region SendHttpActivity fields

        /// <summary>
        /// Defines the HTTP method assigned to the request
        /// </summary>
        public const string HttpMethod = "Http Method";

        /// <summary>
        /// Defines the query string included in the requset
        /// </summary>
        public const string Query = "Query";

        /// <summary>
        /// Defines the absolute path of the request
        /// </summary>
        public const string Path = "Path";

        /// <summary>
        /// Defines the full URL of the request
        /// </summary>
        public const string RequestUrl = "Request URL";

        /// <summary>
        /// Defines the content type sent with the request
        /// </summary>
        public const string ContentType = "Content Type";

        /// <summary>
        /// Defines the request body
        /// </summary>
        public const string MessageBody = "Message Body";

        /// <summary>
        /// Defines the content encoding sent with the request
        /// </summary>
        public const string ContentEncoding = "Content Encoding";

        /// <summary>
        /// Defines the length of the content sent with the request
        /// </summary>
        public const string ContentLength = "Content Length";

        /// <summary>
        /// Defines the returned message body
        /// </summary>
        public const string ResponseText = "Response Text";

        /// <summary>
        /// Defines the URI of the returned resource
        /// </summary>
        public const string ResponseUri = "Response Uri";

        /// <summary>
        /// Defines the server responding to the request
        /// </summary>
        public const string Server = "Server";

        /// <summary>
        /// Defines the HTTP status code sent with the response
        /// </summary>
        public const string StatusCode = "Status Code";

        /// <summary>
        /// Defines the HTTP status description sent with the response
        /// </summary>
        public const string StatusDescription = "Status Description";

        /// <summary>
        /// Defines whether cookies should be included when sending/receiving data
        /// </summary>
        public const string EnableCookies = "Enable Cookies";

        /// <summary>
        /// Defines the configuration file to use when determining how to send a request
        /// </summary>
        public const string ConfigurationFile = "Configuration File";

        /// <summary>
        /// Defines the authentication scheme used when connecting
        /// </summary>
        public const string AuthenticationScheme = "Authentication Scheme";

        /// <summary>
        /// Defines the complete entity body of an HTTP webRequest
        /// </summary>
        public const string EntityBody = "Entity Body";

        /// <summary>
        /// Defines whether the identity of the connecting client is authenticated
        /// </summary>
        public const string IsAuthenticated = "Is Authenticated";

        /// <summary>
        /// Defines whether the incoming request is being made from the local computer
        /// </summary>
        public const string IsLocal = "Is Local";

        /// <summary>
        /// Defines whether the connection is an HTTPS (secure) connection
        /// </summary>
        public const string IsSecureConnection = "Is Secure Connection";

        /// <summary>
        /// Defines the raw, unencoded URL of the request
        /// </summary>
        public const string RawURL = "Raw URL";

        /// <summary>
        /// Defines the encoded URL of the request
        /// </summary>
        public const string URL = "URL";

        /// <summary>
        /// Defines the URL the client was referred from
        /// </summary>
        public const string URLReferrer = "URLReferrer";

        /// <summary>
        /// Defines the user agent sent on the request
        /// </summary>
        public const string UserAgent = "User Agent";

        /// <summary>
        /// Defines the origin IP address of the sending client
        /// </summary>
        public const string UserHostAddress = "User Host Address";

        /// <summary>
        /// Defines the host name of the sending client
        /// </summary>
        public const string UserHostName = "User Host Name";

        /// <summary>
        /// Defines the MIME accept types the client will accept in the resource
        /// </summary>
        public const string AcceptTypes = "Accept Types";

        /// <summary>
        /// Defines the outgoing text, such as an email body or text to send to a FTP resource
        /// </summary>
        public const string OutgoingText = "Outgoing Text";

        /// <summary>
        /// Defines whether the monitor should wait for an acknowledgement before finishing
        /// </summary>
        public const string WaitForResponse = "Wait For Response";

        /// <summary>
        /// Defines whether the monitor should timeout after it expires by set value
        /// </summary>
        public const string FailOnTimeout = "Fail On Timeout";

        /// <summary>
        /// Defines whether the monitor timed out
        /// </summary>
        public const string ConnectionTimedOut = "Connection Timed Out";

        /// <summary>
        /// Defines the custom text encoding to read the monitored data using
        /// </summary>
        public const string TextEncoding = "Text Encoding";

        /// <summary>
        /// Defines the received data read from the responding service
        /// </summary>
        public const string IncomingText = "Incoming Text";

        /// <summary>
        /// Defines the HTTP connection timeout error
        /// </summary>
        public const string ConnectionTimeoutError = "Connection Timeout Error";

        /// <summary>
        /// Defines how send should handle control characters in request bodies
        /// </summary>
        public const string ControlCharacterHandling = "Control Character Handling";

        /// <summary>
        /// Defines what character to use as the replacement for control characters
        /// </summary>
        public const string ReplacementCharacter = "Replacement Character";

        #endregion
    }
}
